-- Issuers, branches, series, print formats, taxpayer look-up; users, roles and menus.
set client_min_messages = warning;

-- uspCatalogo_CampoAdicional_Listar (daCampoAdicional)
create table if not exists dbo.campo_adicional (
    emis_idemisor varchar(11),
    rubr_idrubro int,
    caad_tipodocumento text,
    caad_esdetalle boolean,
    caad_codigo text,
    caad_nombre text,
    primary key (emis_idemisor, rubr_idrubro, caad_tipodocumento, caad_esdetalle, caad_codigo)
);

-- uspCatalogo_CuentaContable_Listar (header of the issuer's accounting accounts)
create table if not exists dbo.emisor_cuenta_contable (
    emis_idemisor varchar(11),
    ca01_id text,
    ecco_idcuentacontable int,
    ecco_descripcion text,
    ecco_estado text,
    primary key (emis_idemisor, ca01_id, ecco_idcuentacontable)
);

-- Issuers

create or replace function dbo."uspCatalogo_Emisor_Listar"()
returns table("RUC" text, "RazonSocial" text, "Direccion" text, "Correo" text, "Estado" smallint, "Telefono" text, "Fax" text,
              "RutaPFX" text, "ClavePFX" text, "UsuarioSunat" text, "ClaveSunat" text, "RubroId" int, "RubroDescripcion" text)
language sql stable as $$
    select e.emis_idemisor, e.emis_razonsocial, e.emis_direccion, e.emis_correo, e.emis_enproduccion, e.emis_telefono, e.emis_fax,
           e.emis_rutapfx, e.emis_clavepfx, e.emis_usuariosunat, e.emis_clavesunat, e.rubr_idrubro, r.rubr_descripcion
    from dbo.emisor e left join dbo.rubro r on r.rubr_idrubro = e.rubr_idrubro
    order by e.emis_idemisor
$$;

create or replace function dbo."uspCatalogo_Emisor_ObtenerLogo"(p_ruc text)
returns table("Logo" bytea, "Representacion" bytea) language sql stable as $$
    select emis_logo, emis_representacion from dbo.emisor where emis_idemisor = p_ruc
$$;

create or replace function dbo."uspServicio_Asesor_Obtener"(p_ruc text)
returns table("Ases_FirstName" text, "Ases_LastName" text, "Ases_Email" text, "Ases_Telephone" text, "Ases_Whatsapp" text)
language sql stable as $$
    select a.ases_firstname, a.ases_lastname, a.ases_email, a.ases_telephone, a.ases_whatsapp
    from dbo.emisor e join dbo.asesor_comercial a on a.ases_idasesor = e.ases_idasesor
    where e.emis_idemisor = p_ruc
$$;

create or replace function dbo."uspCatalogo_CuentaContable_Listar"(p_idemisor text, p_ca01_id text)
returns table("Emis_IdEmisor" text, "Ca01_Id" text, "ECCo_IdCuentaContable" int, "ECCo_Descripcion" text, "ECCo_Estado" text)
language sql stable as $$
    select emis_idemisor, ca01_id, ecco_idcuentacontable, ecco_descripcion, ecco_estado
    from dbo.emisor_cuenta_contable where emis_idemisor = p_idemisor and ca01_id = p_ca01_id
    order by ecco_idcuentacontable
$$;

create or replace function dbo."uspCatalogo_CampoAdicional_Listar"(p_ruc text, p_idrubro text, p_tipodocumentoemision text, p_esdetalle boolean)
returns table("Codigo" text, "Nombre" text) language sql stable as $$
    select caad_codigo, caad_nombre from dbo.campo_adicional
    where emis_idemisor = p_ruc and rubr_idrubro::text = p_idrubro and caad_tipodocumento = p_tipodocumentoemision and caad_esdetalle = p_esdetalle
    order by caad_codigo
$$;

create or replace function dbo."uspCatalogo_CondicionPago_Listar"(p_emis_idemisor text, p_cpag_descripcion text default null)
returns table("Emis_IdEmisor" text, "CPag_IdCondicionPago" int, "CPag_Descripcion" text) language sql stable as $$
    select emis_idemisor, cpag_idcondicionpago, cpag_descripcion from dbo.condicion_pago
    where emis_idemisor = p_emis_idemisor and (p_cpag_descripcion is null or cpag_descripcion ilike '%' || p_cpag_descripcion || '%')
    order by cpag_idcondicionpago
$$;

-- Print formats and branch settings

create or replace function dbo."uspCatalogo_Formatos_Listar"(p_emis_idemisor text default null)
returns table("Estilo" text, "Color" text, "Vista" text, "VistaName" text, "NombreDll" text) language sql stable as $$
    select csuc_estilocss, csuc_colorcss, csuc_vistapdf, csuc_vistacorreo, csuc_nombrefunciondll from dbo.configuracion_sucursal
    where p_emis_idemisor is null or emis_idemisor = p_emis_idemisor
    order by emis_idemisor, sucu_idsucursal
$$;

create or replace function dbo."uspServicio_Formato_Emisor_Listar"(p_ruc text)
returns table("Emis_IdEmisor" text, "Form_IdFormato" text, "Susu_IdSucursal" text, "Seri_Ca01" text, "Seri_IdSerie" text,
              "Form_NombreCss" text, "Form_EstiloClases" text, "Form_NombreFuncionDll" text, "Form_Icono" text)
language sql stable as $$
    select x.emis_idemisor, x.form_idformato, x.sucu_idsucursal, x.seri_ca01, x.seri_idserie,
           f.form_nombrecss, f.form_estiloclases, f.form_nombrefunciondll, f.form_icono
    from dbo.formato_sucursal_serie x join dbo.formato f on f.form_idformato = x.form_idformato
    where x.emis_idemisor = p_ruc
    order by x.sucu_idsucursal, x.seri_ca01, x.seri_idserie, x.form_idformato
$$;

create or replace function dbo."uspTransaccion_ConfiguracionSucursal_Obtener"(p_emis_idemisor text, p_sucu_idsucursal text)
returns table("Personalizado" boolean, "Emis_IdEmisor" text, "Sucu_IdSucursal" text, "FRIm_IdFormatoRepresentacionImpresaDefault" text,
              "CSuc_EstiloCss" text, "CSuc_ColorCss" text, "CSuc_VistaPdf" text, "CSuc_VistaCorreo" text, "CSuc_NombreFuncionDll" text,
              "CSuc_CantidadDecimal" int, "CSuc_CantidadDecimalDetalle" int, "CSuc_FormatoNumerico" text, "CSuc_FormatoNumericoDetalle" text,
              "Ca02_IdDefault" text, "CSuc_TipoProducto" text, "Ca03_IdDefault" text, "Ca06_IdDefault" text, "Ca54_IdDefault" text,
              "CSuc_TipoCalculo" text, "CSuc_ComentarioLegal" text, "CSuc_ComentarioLegalDetraccion" text, "CSuc_ComentarioLegalExportacion" text,
              "CSuc_CuentaCorriente" text, "CSuc_NroResolucion" text, "CSuc_Anotacion" text, "CSuc_AsignarCuentaContable" boolean,
              "CSuc_ReporteVentaBtnVenta" text, "CSuc_ReporteVentaBtnStarSoft" text, "CSuc_ReporteVentaBtnConcar" text,
              "CSuc_ReporteVentaBtnContaSis" text, "CSuc_ReporteVentaBtnContaSisDetallado" text,
              "CSuc_ReporteVentaBtnContableRestaurant" text, "CSuc_ReporteVentaBtnContablePersonalizado" text,
              "CSuc_AnotacionAerolinea" text, "CSuc_ReporteCierreTurno" text)
language sql stable as $$
    select csuc_personalizado, emis_idemisor, sucu_idsucursal, frim_idformatorepresentacionimpresadefault,
           csuc_estilocss, csuc_colorcss, csuc_vistapdf, csuc_vistacorreo, csuc_nombrefunciondll,
           csuc_cantidaddecimal, csuc_cantidaddecimaldetalle, csuc_formatonumerico, csuc_formatonumericodetalle,
           ca02_iddefault, csuc_tipoproducto, ca03_iddefault, ca06_iddefault, ca54_iddefault,
           csuc_tipocalculo, csuc_comentariolegal, csuc_comentariolegaldetraccion, csuc_comentariolegalexportacion,
           csuc_cuentacorriente, csuc_nroresolucion, csuc_anotacion, csuc_asignarcuentacontable,
           csuc_reporteventabtnventa, csuc_reporteventabtnstarsoft, csuc_reporteventabtnconcar,
           csuc_reporteventabtncontasis, csuc_reporteventabtncontasisdetallado,
           csuc_reporteventabtncontablerestaurant, csuc_reporteventabtncontablepersonalizado,
           csuc_anotacionaerolinea, csuc_reportecierreturno
    from dbo.configuracion_sucursal where emis_idemisor = p_emis_idemisor and sucu_idsucursal = p_sucu_idsucursal
$$;

-- Branches and SUNAT addresses

create or replace function dbo."uspCatalogo_Sucursal_Todos_Listar"(p_ruc text)
returns table("Nombre" text, "Codigo" text, "CodigoLocalSunat" text, "Direccion" text, "Ubigeo" text, "Pais" text,
              "Departamento" text, "Provincia" text, "Distrito" text, "IdRubro" int, "Telefono" text, "Correo" text,
              "Estado" boolean, "Categoria" text, "Contacto" text)
language sql stable as $$
    select s.sucu_nombre, s.sucu_idsucursal, s.sucu_codigolocalsunat, s.sucu_direccion, s.sucu_ubigeo, s.sucu_pais,
           de.depa_descripcion, pr.prov_descripcion, di.dist_descripcion, s.sucu_idrubro, s.sucu_telefono, s.sucu_correo,
           s.sucu_estado, s.sucu_categoria, s.sucu_contacto
    from dbo.sucursal s
    left join dbo.distrito di on di.dist_iddistrito = s.sucu_ubigeo
    left join dbo.provincia pr on pr.prov_idprovincia = di.prov_idprovincia
    left join dbo.departamento de on de.depa_iddepartamento = pr.depa_iddepartamento
    where s.emis_idemisor = p_ruc
    order by s.sucu_idsucursal
$$;

create or replace function dbo."uspCatalogo_SucursalUsuario_Listar"(p_ruc text, p_usuarioid text)
returns table("Nombre" text, "Codigo" text, "CodigoLocalSunat" text, "Direccion" text, "Ubigeo" text, "Pais" text,
              "Departamento" text, "Provincia" text, "Distrito" text, "IdRubro" int, "Telefono" text, "Correo" text)
language sql stable as $$
    select s."Nombre", s."Codigo", s."CodigoLocalSunat", s."Direccion", s."Ubigeo", s."Pais",
           s."Departamento", s."Provincia", s."Distrito", s."IdRubro", s."Telefono", s."Correo"
    from dbo."uspCatalogo_Sucursal_Todos_Listar"(p_ruc) s
    join dbo.usuario_sucursal u on u.emis_idemisor = p_ruc and u.sucu_idsucursal = s."Codigo"
    where u.usua_idusuario = p_usuarioid
$$;

-- Fiscal address (dbo.ruc) when it is at that ubigeo, else the annex there (dbo.ruc_anexo).
create or replace function dbo."uspServicio_ObtenerDireccionUbigeo"(p_ruc text, p_ubigeo text)
returns table("RSAn_TipoVia" text, "RSAn_NombreVia" text, "RSAn_CodigoZona" text, "RSAn_Tipozona" text, "RSAn_Numero" text,
              "RSAn_Kilometro" text, "RSAn_Interior" text, "RSAn_Lote" text, "RSAn_Departamento" text, "RSAn_Manzana" text)
language sql stable as $$
    select rsun_tipovia, rsun_nombrevia, rsun_codigozona, rsun_tipozona, rsun_numero,
           rsun_kilometro, rsun_interior, rsun_lote, rsun_departamento, rsun_manzana
    from dbo.ruc where rsun_ruc = p_ruc and rsun_ubigeo = p_ubigeo
    union all
    select rsan_tipovia, rsan_nombrevia, rsan_codigozona, rsan_tipozona, rsan_numero,
           rsan_kilometro, rsan_interior, rsan_lote, rsan_departamento, rsan_manzana
    from dbo.ruc_anexo where rsan_ruc = p_ruc and rsan_ubigeo = p_ubigeo
      and not exists (select 1 from dbo.ruc where rsun_ruc = p_ruc and rsun_ubigeo = p_ubigeo)
$$;

create or replace function dbo."uspServicio_ObtenerUbigeo"(p_ruc text)
returns table("RSAn_Ubigeo" text, "Direccion" text, "Ubigeo_Descripcion" text) language sql stable as $$
    select a.rsan_ubigeo, a.rsan_direccion, concat_ws(' - ', de.depa_descripcion, pr.prov_descripcion, di.dist_descripcion)
    from dbo.ruc_anexo a
    left join dbo.distrito di on di.dist_iddistrito = a.rsan_ubigeo
    left join dbo.provincia pr on pr.prov_idprovincia = di.prov_idprovincia
    left join dbo.departamento de on de.depa_iddepartamento = pr.depa_iddepartamento
    where a.rsan_ruc = p_ruc
    order by a.rsan_ubigeo
$$;

-- Series

create or replace function dbo."uspCatalogo_SerieTodos_Listar"(p_ruc text, p_tipodocumento text)
returns table("Serie" text, "TipoDocumento" text, "Referencia" text, "Nivel" text, "Tipo" text) language sql stable as $$
    select seri_idserie, seri_ca01, seri_referencia, seri_nivel, seri_tipo from dbo.serie
    where emis_idemisor = p_ruc and seri_ca01 = p_tipodocumento
    order by seri_idserie
$$;

create or replace function dbo."uspCatalogo_SerieUsuario_Listar"(p_ruc text, p_usuarioid text, p_tipodocumento text)
returns table("Serie" text, "TipoDocumento" text, "Referencia" text, "Nivel" text) language sql stable as $$
    select s.seri_idserie, s.seri_ca01, s.seri_referencia, s.seri_nivel
    from dbo.serie s join dbo.usuario_serie u using (emis_idemisor, seri_ca01, seri_idserie)
    where s.emis_idemisor = p_ruc and u.usua_idusuario = p_usuarioid and s.seri_ca01 = p_tipodocumento
    order by s.seri_idserie
$$;

create or replace function dbo."uspCatalogo_SerieUsuario_Listar_array"(p_ruc text, p_usuarioid text)
returns table("TipoDocumento" text, "Serie" text) language sql stable as $$
    select s.seri_ca01, s.seri_idserie
    from dbo.serie s join dbo.usuario_serie u using (emis_idemisor, seri_ca01, seri_idserie)
    where s.emis_idemisor = p_ruc and u.usua_idusuario = p_usuarioid
    order by s.seri_ca01, s.seri_idserie
$$;

-- Taxpayer registry (SUNAT padrón): the three look-ups return the rows of this view.
create or replace view dbo.ruc_padron as
    select rsun_ruc "Ruc", rsun_razonsocial "RazonSocial", rsun_estado "Estado", rsun_condicion "Condicion", rsun_ubigeo "Ubigeo",
           rsun_tipovia "TipoVia", rsun_nombrevia "NombreVia", rsun_codigozona "CodigoZona", rsun_tipozona "Tipozona", rsun_numero "Numero",
           rsun_kilometro "Kilometro", rsun_interior "Interior", rsun_lote "Lote", rsun_departamento "Departamento", rsun_manzana "Manzana"
    from dbo.ruc;

create or replace function dbo."uspCatalogo_Ruc_Obtener"(p_ruc text)
returns setof dbo.ruc_padron language sql stable as $$
    select * from dbo.ruc_padron where "Ruc" = p_ruc
$$;

create or replace function dbo."uspCatalogo_Ruc_Listar"(p_ruc text)
returns setof dbo.ruc_padron language sql stable as $$
    select * from dbo.ruc_padron where "Ruc" like p_ruc || '%' order by "Ruc"
$$;

create or replace function dbo."uspCatalogo_Ruc_ListarRazonSocial"(p_razonsocial text)
returns setof dbo.ruc_padron language sql stable as $$
    select * from dbo.ruc_padron where "RazonSocial" ilike '%' || p_razonsocial || '%' order by "RazonSocial", "Ruc"
$$;

-- Users, roles and menus

create or replace function dbo."spAdmin_Usuario"(p_idemisor text)
returns table("IdUsuario" text, "IdEmisor" text, "Nombres" text, "Paterno" text, "Materno" text, "Correo" text, "Estado" smallint)
language sql stable as $$
    select usua_idusuario, emis_idemisor, usua_nombres, usua_paterno, usua_materno, usua_correo, usua_estado
    from dbo.usuario where emis_idemisor = p_idemisor
    order by usua_idusuario
$$;

-- Active users of the web platform, the ones the issuer's plan counts.
create or replace function dbo."uspServicio_Emisor_CantidadUsuario"(p_emis_idemisor text)
returns table("CantidadUsuarios" int) language sql stable as $$
    select count(*)::int from dbo.usuario where emis_idemisor = p_emis_idemisor and usua_plataforma = 'WEB' and usua_estado = 1
$$;

create or replace function dbo."uspCatalogo_Usuario_x_Serie_Listar"(p_ruc text, p_serieid text, p_tipodocumento text, p_tipodocumentoref text)
returns table("Usuario" text) language sql stable as $$
    select u.usua_idusuario
    from dbo.usuario_serie u join dbo.serie s using (emis_idemisor, seri_ca01, seri_idserie)
    where u.emis_idemisor = p_ruc and u.seri_idserie = p_serieid and u.seri_ca01 = p_tipodocumento
      and (coalesce(p_tipodocumentoref, '') = '' or s.seri_referencia = p_tipodocumentoref)
    order by u.usua_idusuario
$$;

create or replace function dbo."uspCatalogo_Rol_Todos_Listar"(p_ruc text)
returns table("Id" smallint, "Nombre" text, "Descripcion" text) language sql stable as $$
    select rol_id, rol_nombre, rol_descripcion from dbo.rol where emis_idemisor = p_ruc order by rol_id
$$;

create or replace function dbo."uspCatalogo_Rol_Obtener"(p_ruc text, p_rolid smallint)
returns table("Id" smallint, "Nombre" text, "Descripcion" text) language sql stable as $$
    select rol_id, rol_nombre, rol_descripcion from dbo.rol where emis_idemisor = p_ruc and rol_id = p_rolid
$$;

create or replace function dbo."spAdmin_MenuEmisorRolUsuarios_Lista"(p_emisor_id text, p_rol_id smallint)
returns table("Usuario" text) language sql stable as $$
    select usua_idusuario from dbo.usuario where emis_idemisor = p_emisor_id and rol_id = p_rol_id order by usua_idusuario
$$;

create or replace function dbo."uspCatalogo_Menu_Emisor_Listar"(p_emis_idemisor text)
returns table("Id" smallint, "Menu_Id" smallint, "Nombre" text) language sql stable as $$
    select me.memi_id, me.menu_id, m.menu_nombre
    from dbo.menu_emisor me join dbo.menu m on m.menu_id = me.menu_id
    where me.emis_idemisor = p_emis_idemisor
    order by me.memi_id
$$;

create or replace function dbo."uspServicio_MenuEmisorRol_Listar"(p_emis_idemisor text, p_rol_id smallint)
returns table("Id" smallint, "Menu_Id" smallint, "Nombre" text) language sql stable as $$
    select me.memi_id, me.menu_id, m.menu_nombre
    from dbo.menu_emisor me join dbo.menu m on m.menu_id = me.menu_id
    join dbo.menu_emisor_rol r on r.memi_id = me.memi_id
    where me.emis_idemisor = p_emis_idemisor and r.rol_id = p_rol_id
    order by me.memi_id
$$;
