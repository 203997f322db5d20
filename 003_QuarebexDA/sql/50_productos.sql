-- Products, inventory categories and the restaurant configuration (issues 11 and 16).

-- uspCatalogo_Item_Listar, uspCatalogo_Inventario_Listar, uspReporte_Inventario_Listar/_Cantidad
create table if not exists dbo.inventario (
    emis_idemisor varchar(11),
    inve_codigo varchar(15),
    inve_codigosunat varchar(8),
    inve_descripcion varchar(150),
    inve_valorunitario numeric, inve_preciounitario numeric, inve_porcentajeotrocargo numeric,
    inve_unidad varchar(3),
    inve_afectacion varchar(2),
    inve_icbper boolean,
    inve_precioid int,
    rubr_idrubro int,
    sucu_idsucursal text,
    icat_id text,
    primary key (emis_idemisor, inve_codigo)
);

-- uspReporte_InventarioCategoria_Listar, and the category of each product
create table if not exists dbo.inventario_categoria (
    emis_idemisor varchar(11),
    icat_id text,
    icat_nombre text, icat_descripcion text,
    rubr_idrubro int,
    primary key (emis_idemisor, icat_id)
);

-- Items of one issuer, rubro and branch; description (contains) and code are optional filters.
create or replace function dbo."uspCatalogo_Item_Listar"(p_ruc text, p_rubro int, p_sede text, p_descripcion text default null, p_codigo text default null)
returns table("Descripcion" text, "ValorUnitario" numeric, "PrecioUnitario" numeric, "Codigo" text, "CodigoSunat" text,
    "Unidad" text, "PorcentajeOtroCargo" numeric, "IdTipoAfectacionIgv" text, "Inve_Icbper" boolean)
language sql stable as $$
    select i.inve_descripcion, i.inve_valorunitario, i.inve_preciounitario, i.inve_codigo, i.inve_codigosunat,
           i.inve_unidad, i.inve_porcentajeotrocargo, i.inve_afectacion, i.inve_icbper
    from dbo.inventario i
    where i.emis_idemisor = p_ruc and i.rubr_idrubro = p_rubro and i.sucu_idsucursal = p_sede
      and (p_descripcion is null or i.inve_descripcion ilike '%' || p_descripcion || '%')
      and (p_codigo is null or i.inve_codigo = p_codigo)
    order by i.inve_codigo
$$;

-- The whole inventory of one issuer, rubro and branch with unit, affectation and category names.
create or replace function dbo."uspCatalogo_Inventario_Listar"(p_ruc text, p_rubro int, p_sede text)
returns table("Descripcion" text, "ValorUnitario" numeric, "PrecioUnitario" numeric, "Codigo" text, "CodigoSunat" text,
    "Unidad" text, "UnidadDes" text, "PorcentajeOtroCargo" numeric, "IdTipoAfectacionIgv" text, "TipoAfectacionIgv" text,
    "CategoriaID" text, "Categoria" text, "CategoriaDes" text, "Inve_Icbper" boolean)
language sql stable as $$
    select i.inve_descripcion, i.inve_valorunitario, i.inve_preciounitario, i.inve_codigo, i.inve_codigosunat,
           i.inve_unidad, u.cata_descripcion, i.inve_porcentajeotrocargo, i.inve_afectacion, a.cata_descripcion,
           i.icat_id, c.icat_nombre, c.icat_descripcion, i.inve_icbper
    from dbo.inventario i
    left join dbo.catalogo u on u.cata_idcatalogo = '03' and u.cata_id = i.inve_unidad
    left join dbo.catalogo a on a.cata_idcatalogo = '07' and a.cata_id = i.inve_afectacion
    left join dbo.inventario_categoria c on c.emis_idemisor = i.emis_idemisor and c.icat_id = i.icat_id
    where i.emis_idemisor = p_ruc and i.rubr_idrubro = p_rubro and i.sucu_idsucursal = p_sede
    order by i.inve_codigo
$$;

-- Rows of the inventory report: the same filters for the page and for the count.
create or replace function dbo.inventario_filtrado(p_ruc text, p_codinventario text, p_codsunat text, p_descripcion text, p_afectacion text, p_unidad text)
returns setof dbo.inventario language sql stable as $$
    select * from dbo.inventario i
    where i.emis_idemisor = p_ruc
      and (p_codinventario is null or i.inve_codigo ilike p_codinventario || '%')
      and (p_codsunat is null or i.inve_codigosunat ilike p_codsunat || '%')
      and (p_descripcion is null or i.inve_descripcion ilike '%' || p_descripcion || '%')
      and (p_afectacion is null or i.inve_afectacion = p_afectacion)
      and (p_unidad is null or i.inve_unidad = p_unidad)
$$;

-- One page (nowPage from 1) of the inventory report.
create or replace function dbo."uspReporte_Inventario_Listar"(p_ruc text, p_codinventario text default null, p_codsunat text default null,
    p_descripcion text default null, p_afectacion text default null, p_unidad text default null, p_lenpage int default 10, p_nowpage int default 1)
returns table("Item" bigint, "Ruc" text, "CodigoInventario" text, "CodigoSunat" text, "Rubro" int, "RubroDes" text, "Descripcion" text,
    "Afectacion" text, "AfectacionDes" text, "Unidad" text, "UnidadDes" text, "precioID" int, "ValorUnitario" numeric,
    "PrecioUnitario" numeric, "PorcentajeOtroCargo" numeric, "ICat_Id" text, "ICat_Nombre" text, "ICat_Descripcion" text, "Inve_Icbper" boolean)
language sql stable as $$
    select * from (
        select row_number() over (order by i.inve_codigo), i.emis_idemisor::text, i.inve_codigo::text, i.inve_codigosunat::text,
               i.rubr_idrubro, r.rubr_descripcion, i.inve_descripcion::text, i.inve_afectacion::text, a.cata_descripcion,
               i.inve_unidad::text, u.cata_descripcion, i.inve_precioid, i.inve_valorunitario, i.inve_preciounitario,
               i.inve_porcentajeotrocargo, i.icat_id, c.icat_nombre, c.icat_descripcion, i.inve_icbper
        from dbo.inventario_filtrado(p_ruc, p_codinventario, p_codsunat, p_descripcion, p_afectacion, p_unidad) i
        left join dbo.rubro r on r.rubr_idrubro = i.rubr_idrubro
        left join dbo.catalogo u on u.cata_idcatalogo = '03' and u.cata_id = i.inve_unidad
        left join dbo.catalogo a on a.cata_idcatalogo = '07' and a.cata_id = i.inve_afectacion
        left join dbo.inventario_categoria c on c.emis_idemisor = i.emis_idemisor and c.icat_id = i.icat_id
    ) t
    order by 1 offset greatest(p_nowpage - 1, 0) * p_lenpage limit p_lenpage
$$;

create or replace function dbo."uspReporte_Inventario_Cantidad"(p_ruc text, p_codinventario text default null, p_codsunat text default null,
    p_descripcion text default null, p_afectacion text default null, p_unidad text default null)
returns table("Cantidad" int) language sql stable as $$
    select count(*)::int from dbo.inventario_filtrado(p_ruc, p_codinventario, p_codsunat, p_descripcion, p_afectacion, p_unidad)
$$;

-- One page (nowPage from 1) of an issuer's categories; a blank code or rubro is no filter.
create or replace function dbo."uspReporte_InventarioCategoria_Listar"(p_emisorid text, p_codigo text default null, p_rubroid text default null,
    p_lenpage int default 10, p_nowpage int default 1)
returns table("Item" bigint, "EmisorId" text, "Codigo" text, "Nombre" text, "Descripcion" text, "Rubro" int, "RubroDes" text)
language sql stable as $$
    select row_number() over (order by c.icat_id), c.emis_idemisor::text, c.icat_id, c.icat_nombre, c.icat_descripcion,
           c.rubr_idrubro, r.rubr_descripcion
    from dbo.inventario_categoria c
    left join dbo.rubro r on r.rubr_idrubro = c.rubr_idrubro
    where c.emis_idemisor = p_emisorid
      and (coalesce(trim(p_codigo), '') = '' or c.icat_id = trim(p_codigo))
      and (coalesce(trim(p_rubroid), '') = '' or c.rubr_idrubro = trim(p_rubroid)::int)
    order by c.icat_id offset greatest(p_nowpage - 1, 0) * p_lenpage limit p_lenpage
$$;

-- Issuer, branch and print configuration of one branch (restaurant orders).
create or replace function dbo."uspServicio_Comanda_ObtenerConfig"(p_idemisor text, p_idsede text)
returns table("Emis_IdEmisor" text, "Emis_RazonSocial" text, "Emis_Direccion" text, "Emis_Correo" text, "Emis_Telefono" text,
    "Rubr_IdRubro" int, "Emis_RutaPFX" text, "Emis_ClavePFX" text, "Emis_UsuarioSunat" text, "Emis_ClaveSunat" text,
    "Emis_OSEBalanceado" text, "Sucu_IdSucursal" text, "Sucu_CodigoLocalSunat" text, "Sucu_Nombre" text, "Sucu_Direccion" text,
    "Sucu_Ubigeo" text, "Anotacion" text, "CSuc_CantidadDecimal" int, "CEmi_CantidadDecimalDetalle" int, "CSuc_ColorCss" text,
    "CSuc_EstiloCss" text, "CSuc_FormatoNumericoDetalle" text, "CSuc_FormatoNumerico" text, "CSuc_NombreFuncionDll" text,
    "CSuc_NroResolucion" text, "CSuc_VistaPdf" text, "CSuc_ComentarioLegal" text, "CSuc_CuentaCorriente" text,
    "CSuc_ComentarioLegalExportacion" text, "CSuc_PorcentajeIGV" numeric, "Logo" bytea,
    "Dist_Descripcion" text, "Prov_Descripcion" text, "Depa_Descripcion" text)
language sql stable as $$
    select e.emis_idemisor::text, e.emis_razonsocial, e.emis_direccion, e.emis_correo, e.emis_telefono,
           e.rubr_idrubro, e.emis_rutapfx, e.emis_clavepfx, e.emis_usuariosunat, e.emis_clavesunat,
           e.emis_osebalanceado, s.sucu_idsucursal, s.sucu_codigolocalsunat, s.sucu_nombre, s.sucu_direccion,
           s.sucu_ubigeo, cs.csuc_anotacion, cs.csuc_cantidaddecimal, ce.cemi_cantidaddecimaldetalle, cs.csuc_colorcss,
           cs.csuc_estilocss, cs.csuc_formatonumericodetalle, cs.csuc_formatonumerico, cs.csuc_nombrefunciondll,
           cs.csuc_nroresolucion, cs.csuc_vistapdf, cs.csuc_comentariolegal, cs.csuc_cuentacorriente,
           cs.csuc_comentariolegalexportacion, cs.csuc_porcentajeigv, e.emis_logo,
           d.dist_descripcion, p.prov_descripcion, dp.depa_descripcion
    from dbo.emisor e
    join dbo.sucursal s on s.emis_idemisor = e.emis_idemisor and s.sucu_idsucursal = p_idsede
    left join dbo.configuracion_sucursal cs on cs.emis_idemisor = s.emis_idemisor and cs.sucu_idsucursal = s.sucu_idsucursal
    left join dbo.configuracion_emisor ce on ce.emis_idemisor = e.emis_idemisor
    left join dbo.distrito d on d.dist_iddistrito = s.sucu_ubigeo
    left join dbo.provincia p on p.prov_idprovincia = d.prov_idprovincia
    left join dbo.departamento dp on dp.depa_iddepartamento = p.depa_iddepartamento
    where e.emis_idemisor = p_idemisor
$$;
