-- Quarebex shared tables (PostgreSQL stand-in for the SQL Server procedures): re-runnable, no rows.
set client_min_messages = warning;
create schema if not exists dbo;

-- Emisor_Listar, Emisor_ObtenerLogo, Emisor_Obtener_x_ruc, Comanda_ObtenerConfig, usp_ObtenerCuentaEmisor, ListarFacturacionConfigEmisor, ObtenerStockDocumentos, FacturacionElectronica_Listar, Asesor_Obtener, pre-document headers
create table if not exists dbo.emisor (
    emis_idemisor varchar(11) primary key,
    emis_razonsocial text, emis_direccion text, emis_correo text, emis_telefono text, emis_fax text,
    emis_ubigeo text, emis_pais text,
    emis_enproduccion smallint,
    emis_rutapfx text, emis_clavepfx text, emis_usuariosunat text, emis_clavesunat text,
    rubr_idrubro int,
    emis_osebalanceado text,
    emis_logo bytea, emis_representacion bytea,
    ases_idasesor int,
    emis_cantidaddocumento text, emis_cuotadocumento numeric, emis_cantidaddocumentoemitido text,
    emis_tipoplan text, emis_monedadocumento text, emis_fechafacturacion timestamp, emis_costoplan numeric,
    emis_facturacionespecial boolean, emis_servicioemisionfacil boolean, emis_massivefiles boolean,
    emis_servicioinventario boolean, emis_cantusuario int,
    emis_indicadorguia boolean, emis_costoplanguia numeric, emis_fechafacturacionguia timestamp, emis_monedaguia text,
    emis_indicadordoccobranza boolean, emis_costoplandoccobranza numeric, emis_fechafacturaciondoccobranza timestamp, emis_monedadoccobranza text,
    emis_indicadorplanose boolean, emis_tipoplanose text,
    emis_indicadoremisionescala boolean,
    emis_linkanalitica text not null default '',
    emis_esweb boolean, emis_esapi boolean, emis_emisionmasiva boolean,
    emis_tiposdocumentosweb text, emis_tiposdocumentosapi text,
    emis_fechasuscripcion timestamp, emis_fechapago timestamp,
    emis_usuariosdisponiblesweb int, emis_usuariosdisponiblesapi int,
    emis_costoadicionales numeric, emis_cuotaxdocumento text,
    emis_aceptocuotadocumento boolean, emis_fechacontratacion date, emis_fechafinplan date, emis_message text
);

-- Rubro_Listar, Emisor_Listar (RubroDescripcion), Inventario reports (RubroDes)
create table if not exists dbo.rubro (
    rubr_idrubro int primary key,
    rubr_descripcion text
);

-- uspServicio_Asesor_Obtener (joined through emisor.ases_idasesor)
create table if not exists dbo.asesor_comercial (
    ases_idasesor int primary key,
    ases_firstname text, ases_lastname text, ases_email text, ases_telephone text, ases_whatsapp text
);

-- uspServicio_EmisorSunat_Obtener
create table if not exists dbo.emisor_sunat (
    emis_idemisor varchar(11) primary key,
    clientid text, clientsecret text, username text, password text
);

-- SucursalUsuario_Listar, Sucursal_Todos_Listar, Comanda_ObtenerConfig, Formato_Emisor_Listar, DocumentoCobranza header (CodigoLocalSunat)
create table if not exists dbo.sucursal (
    emis_idemisor varchar(11),
    sucu_idsucursal text,
    sucu_nombre text, sucu_codigolocalsunat text, sucu_direccion text, sucu_ubigeo text, sucu_pais text,
    sucu_idrubro int,
    sucu_telefono text, sucu_correo text, sucu_categoria text, sucu_contacto text,
    sucu_estado boolean,
    primary key (emis_idemisor, sucu_idsucursal)
);

-- uspCatalogo_SucursalUsuario_Listar
create table if not exists dbo.usuario_sucursal (
    emis_idemisor varchar(11),
    usua_idusuario text,
    sucu_idsucursal text,
    primary key (emis_idemisor, usua_idusuario, sucu_idsucursal)
);

-- spAdmin_Usuario, Usuario_Obtener_x_Id/_x_Correo, Emisor_CantidadUsuario, usp_ObtenerCuentaEmisor (UsuariosActivosWeb/Api), spAdmin_MenuEmisorRolUsuarios_Lista
create table if not exists dbo.usuario (
    emis_idemisor varchar(11),
    usua_idusuario text,
    usua_nombres text, usua_paterno text, usua_materno text, usua_correo text,
    usua_restauroclave boolean, usua_fecharestauroclave timestamp,
    usua_estado smallint,
    rol_id smallint,
    usua_plataforma text,
    primary key (emis_idemisor, usua_idusuario)
);

-- uspCatalogo_Rol_Todos_Listar, uspCatalogo_Rol_Obtener
create table if not exists dbo.rol (
    emis_idemisor varchar(11),
    rol_id smallint,
    rol_nombre text, rol_descripcion text,
    primary key (emis_idemisor, rol_id)
);

-- uspCatalogo_Menu_Emisor_Listar, uspServicio_MenuEmisorRol_Listar (Menu_Id, Nombre)
create table if not exists dbo.menu (
    menu_id smallint primary key,
    menu_nombre text
);

-- uspCatalogo_Menu_Emisor_Listar, uspServicio_MenuEmisorRol_Listar (Id = memi_id)
create table if not exists dbo.menu_emisor (
    memi_id smallint primary key,
    emis_idemisor varchar(11),
    menu_id smallint
);

-- uspServicio_MenuEmisorRol_Listar
create table if not exists dbo.menu_emisor_rol (
    memi_id smallint,
    rol_id smallint,
    primary key (memi_id, rol_id)
);

-- SerieUsuario_Listar(_array), SerieTodos_Listar, Usuario_x_Serie_Listar, Formato_Emisor_Listar, DocumentoFecha_Obtener
create table if not exists dbo.serie (
    emis_idemisor varchar(11),
    seri_ca01 text,
    seri_idserie text,
    seri_referencia text, seri_nivel text, seri_tipo text,
    primary key (emis_idemisor, seri_ca01, seri_idserie)
);

-- uspCatalogo_SerieUsuario_Listar(_array), uspCatalogo_Usuario_x_Serie_Listar
create table if not exists dbo.usuario_serie (
    emis_idemisor varchar(11),
    usua_idusuario text,
    seri_ca01 text,
    seri_idserie text,
    primary key (emis_idemisor, usua_idusuario, seri_ca01, seri_idserie)
);

-- uspTransaccion_ConfiguracionSucursal_Obtener, uspServicio_Comanda_ObtenerConfig, uspCatalogo_Formatos_Listar
create table if not exists dbo.configuracion_sucursal (
    emis_idemisor varchar(11),
    sucu_idsucursal text,
    csuc_personalizado boolean,
    frim_idformatorepresentacionimpresadefault text,
    csuc_estilocss text, csuc_colorcss text, csuc_vistapdf text, csuc_vistacorreo text, csuc_nombrefunciondll text,
    csuc_cantidaddecimal int, csuc_cantidaddecimaldetalle int,
    csuc_formatonumerico text, csuc_formatonumericodetalle text,
    ca02_iddefault text, ca03_iddefault text, ca06_iddefault text, ca54_iddefault text,
    csuc_tipoproducto text, csuc_tipocalculo text,
    csuc_comentariolegal text, csuc_comentariolegaldetraccion text, csuc_comentariolegalexportacion text,
    csuc_cuentacorriente text, csuc_nroresolucion text, csuc_anotacion text, csuc_anotacionaerolinea text,
    csuc_porcentajeigv numeric,
    csuc_asignarcuentacontable boolean,
    csuc_reportecierreturno text,
    csuc_reporteventabtnventa text, csuc_reporteventabtnstarsoft text, csuc_reporteventabtnconcar text,
    csuc_reporteventabtncontasis text, csuc_reporteventabtncontasisdetallado text,
    csuc_reporteventabtncontablerestaurant text, csuc_reporteventabtncontablepersonalizado text,
    primary key (emis_idemisor, sucu_idsucursal)
);

-- usp_ObtenerCuentaEmisor (CEmi_Reporte*), uspServicio_Comanda_ObtenerConfig (CEmi_CantidadDecimalDetalle)
create table if not exists dbo.configuracion_emisor (
    emis_idemisor varchar(11) primary key,
    cemi_cantidaddecimaldetalle int,
    cemi_reportecierreturno text,
    cemi_reporteventabtnventa text not null default '',
    cemi_reporteventabtnstarsoft text not null default '',
    cemi_reporteventabtnconcar text not null default '',
    cemi_reporteventabtncontasis text not null default '',
    cemi_reporteventabtncontasisdetallado text not null default '',
    cemi_reporteventabtnstarsoftventas text, cemi_reporteventabtnstarsoftactualizado text,
    cemi_reporteventabtndetalladoplacafono text,
    cemi_reportenofiscal text, cemi_reporteguias text
);

-- uspServicio_Formato_Emisor_Listar
create table if not exists dbo.formato (
    form_idformato text primary key,
    form_nombrecss text, form_estiloclases text, form_nombrefunciondll text, form_icono text
);

-- uspServicio_Formato_Emisor_Listar
create table if not exists dbo.formato_sucursal_serie (
    emis_idemisor varchar(11),
    sucu_idsucursal text,
    seri_ca01 text,
    seri_idserie text,
    form_idformato text,
    primary key (emis_idemisor, sucu_idsucursal, seri_ca01, seri_idserie, form_idformato)
);

-- uspCatalogo_CondicionPago_Listar, ListarContaSis (CondicionPago)
create table if not exists dbo.condicion_pago (
    emis_idemisor varchar(11),
    cpag_idcondicionpago int,
    cpag_descripcion text,
    primary key (emis_idemisor, cpag_idcondicionpago)
);

-- Ubigeo_Listar (RS3), Comanda_ObtenerConfig, Sucursal lists, Cliente_Listar, ObtenerUbigeo, pre-document headers
create table if not exists dbo.departamento (
    depa_iddepartamento text primary key,
    depa_descripcion text
);

-- Ubigeo_Listar (RS2), same readers as departamento
create table if not exists dbo.provincia (
    prov_idprovincia text primary key,
    prov_descripcion text,
    depa_iddepartamento text
);

-- Ubigeo_Listar (RS1), same readers as departamento; dist_iddistrito is the 6-digit ubigeo
create table if not exists dbo.distrito (
    dist_iddistrito text primary key,
    dist_descripcion text,
    prov_idprovincia text
);

-- uspCatalogo_CatalogoNN_Listar (01..65, D37) and the *Text/Simbolo/Des look-ups of document procedures
create table if not exists dbo.catalogo (
    cata_idcatalogo text,
    cata_id text,
    cata_descripcion text,
    cata_abreviatura text, cata_formato text, cata_tasa numeric, cata_codigo text,
    cata_typeassoc text, cata_bienservicio text, cata_cat03id text,
    primary key (cata_idcatalogo, cata_id)
);

-- uspCatalogo_CatalogoBanco_Listar
create table if not exists dbo.banco (
    banc_idbanco text primary key,
    banc_descripcion text
);

-- uspCatalogo_CatalogoEstado_Listar
create table if not exists dbo.estado (
    esta_idestado int primary key,
    esta_descripcion text
);

-- uspCatalogo_Cliente_Obtener, uspCatalogo_Cliente_Listar, uspReporte_Cliente_Listar
create table if not exists dbo.cliente (
    emis_idemisor varchar(11),
    clie_tipo text,
    clie_idcliente text,
    clie_razonsocial text, clie_direccion text, clie_ubigeo text, clie_correo text,
    primary key (emis_idemisor, clie_tipo, clie_idcliente)
);

-- DocumentoElectronico_Obtener (RS1), DocumentoComunicacionBaja_Obtener, Percepcion_Obtener, Ventas_Listar, ListarContaSis, Documento_Listar, Dashboard, Cliente lists, Cantidad_Documentos_PorEstado, Factura/BoletaAnticipo_Listar, DocumentoFecha_Obtener, EstadoPercepcionAplicada
create table if not exists dbo.documento_electronico (
    doce_id int generated by default as identity primary key,
    emis_idemisor varchar(11),
    sucu_idsucursal text,
    usua_idusuario text,
    doce_tipodocumento text,
    doce_serie text,
    doce_numero int,
    doce_fechaemision timestamp, doce_fechavencimiento timestamp,
    doce_moneda text,
    doce_clientetipodocumento text, doce_clientedocumento text, doce_clienterazonsocial text,
    doce_clientedireccion text, doce_clienteubigeo text, doce_clientecorreo text,
    doce_valorventa numeric, doce_precioventa numeric, doce_descuento numeric, doce_otrocargo numeric,
    doce_anticipo numeric, doce_baseimponible numeric, doce_importetotal numeric, doce_importecobrar numeric,
    doce_indicadorotroscargos boolean, doce_indicadordescuento boolean,
    doce_regimen text, doce_porcentajepercepcion numeric, doce_importepercepcion numeric,
    doce_serieregimen text, doce_numeroregimen int, doce_fecharegimen timestamp,
    doce_percepcionaplicada boolean,
    doce_tipocambio numeric, doce_porcentajeigv numeric,
    doce_tipodocumentoreferencia text, doce_seriereferencia text, doce_numeroreferencia int,
    doce_estado int,
    doce_estadocdr int, doce_codigocdr text, doce_descripcioncdr text,
    doce_bdnombre text,
    doce_osebalanceado text, doce_osebalanceadorazonsocial text,
    doce_idcuentacontable text,
    cpag_idcondicionpago int,
    doce_mediopago text, doce_glosa text, doce_codigocentrocosto text, doce_codigocentrocosto2 text,
    doce_codigopresupuesto text, doce_condicionpercepcion text
);

-- DocumentoElectronico_Obtener (RS2, also GuiaObtener), usp_ObtenerDocumentoDetalle_Baja
create table if not exists dbo.documento_electronico_detalle (
    doce_id int,
    dede_item int,
    dede_cantidad numeric,
    dede_unidad text,
    dede_descripcion text, dede_codigoproducto text, dede_codigosunat text,
    dede_preciounitario numeric, dede_valorunitario numeric, dede_codigotipoprecio text,
    dede_descuento numeric, dede_montodescuento numeric, dede_codigodescuento text,
    dede_otrocargo numeric, dede_porcentajeotrocargo numeric, dede_codigootrocargo text,
    dede_preciounitarioicbper numeric,
    dede_conceptotributario text, dede_codigoconceptotributario text,
    dede_bienserviciodetraccion text, dede_fechainicio text,
    primary key (doce_id, dede_item)
);

-- DocumentoElectronico_Obtener (RS3: Tipo 'T' concept / 'I' tax totals), ComunicacionBaja_Obtener, ListarContaSis, Anticipo_Listar
create table if not exists dbo.documento_electronico_total (
    doce_id int,
    doto_tipo text,
    doto_codigo text,
    doto_descripcion text,
    doto_monto numeric,
    doto_moneda text,
    primary key (doce_id, doto_tipo, doto_codigo)
);

-- DocumentoElectronico_Obtener (RS4: per-line taxes)
create table if not exists dbo.documento_electronico_impuesto (
    doce_id int,
    dede_item int,
    deim_codigo text,
    deim_monto numeric, deim_moneda text,
    deim_afectacion text, deim_afectaciondetalle text,
    deim_porcentaje numeric, deim_nombre text, deim_codigotipo text,
    primary key (doce_id, dede_item, deim_codigo)
);

-- DocumentoElectronico_Obtener (RS5: global charges/discounts, catálogo 53)
create table if not exists dbo.documento_electronico_cargo (
    doce_id int,
    deca_codigocargo text,
    deca_factornumerico numeric, deca_monto numeric, deca_basemonto numeric,
    primary key (doce_id, deca_codigocargo)
);

-- uspReporte_Ventas_Listar (Baja*), ListarContaSis/ComunicacionBaja (voided state): one row per voided document
create table if not exists dbo.comunicacion_baja (
    doce_id int primary key,
    cbaj_serie text, cbaj_tipo text, cbaj_fecha timestamp, cbaj_numero int
);

-- uspReporte_Ventas_Listar (Resumen*): one row per document sent in a daily summary
create table if not exists dbo.resumen (
    doce_id int primary key,
    resu_serie text, resu_tipo text, resu_fecha timestamp, resu_numero int
);

-- uspServicio_FacturaFormaPago_Listar, uspReporte_Percepcion_Obtener (FormaPago)
create table if not exists dbo.forma_pago (
    fact_idemisor varchar(11),
    fact_serie text,
    fact_numero text,
    fact_formapago text, fact_montopendientepago numeric, fact_fechapago timestamp,
    fact_pagocuotas boolean not null default false,
    primary key (fact_idemisor, fact_serie, fact_numero)
);

-- uspServicio_FacturaFormaPagoCuotas_Listar
create table if not exists dbo.forma_pago_cuota (
    fact_idemisor varchar(11),
    fact_serie text,
    fact_numero text,
    fact_idcuota text,
    fact_montopagocuota numeric, fact_fechapagocuota timestamp,
    primary key (fact_idemisor, fact_serie, fact_numero, fact_idcuota)
);

-- Comanda/Cotizacion/NotaPedido_ListarSinGenerarPdf, DocumentoCobranza_ListarSinGenerarXml, OrdenTrabajo (daOrdenTrabajo)
create table if not exists dbo.predocumento (
    prdo_id int generated by default as identity primary key,
    emis_idemisor varchar(11),
    prdo_tipodocumento text,
    sucu_idsucursal text,
    prdo_serie text,
    prdo_numero int,
    prdo_baja int,
    prdo_ublversionid text, prdo_customizationid text,
    prdo_fechaemision timestamp, prdo_fechavencimiento timestamp,
    prdo_tipomoneda text,
    prdo_tipodocumentoidentidadcliente text, prdo_nrodocumentoidentidadcliente text, prdo_razonsocialcliente text,
    prdo_ubigeocliente text, prdo_paiscliente text, prdo_direccioncliente text,
    prdo_gravado numeric, prdo_inafecto numeric, prdo_exonerado numeric, prdo_gratuito numeric,
    prdo_descuento numeric, prdo_exportacion numeric, prdo_igv numeric, prdo_isc numeric, prdo_oth numeric,
    prdo_descuentoglobal numeric, prdo_pctdescuentoglobal numeric, prdo_otrocargo numeric, prdo_pctotrocargo numeric,
    prdo_baseimponible numeric, prdo_importetotal numeric, prdo_importecobrar numeric,
    prdo_tipocambio numeric,
    prdo_observacion text, prdo_usuario text
);

-- CotizacionDetalle_Listar, NotaPedidoDetalle_Listar, DocumentoCobranzaDetalle_Listar, OrdenTrabajoDetalle
create table if not exists dbo.predocumento_detalle (
    prdo_id int,
    prde_nroitem int,
    prde_cantidad float8,
    prde_unidadmedida text, prde_bienservicio text, prde_descripcion text, prde_codigo text,
    prde_preciounitario numeric, prde_valorunitario numeric, prde_descuento numeric, prde_otrocargo numeric,
    prde_baseimponible numeric, prde_valorventa numeric,
    prde_codigotipoigv text, prde_igv numeric, prde_codigotipoisc text, prde_isc numeric,
    prde_codigotipooth text, prde_oth numeric,
    prde_codigogravexoina text, prde_gravexoina text,
    primary key (prdo_id, prde_nroitem)
);

-- uspTransaccion_TipoCambio_Obtener2 (and daTipoCambio)
create table if not exists dbo.tipo_cambio (
    tcam_fecha date,
    ca02_id text,
    tcam_montocambio numeric,
    primary key (tcam_fecha, ca02_id)
);

-- uspCatalogo_Ruc_Obtener/_Listar/_ListarRazonSocial (daRUC), uspServicio_ObtenerDireccionUbigeo (fiscal address)
create table if not exists dbo.ruc (
    rsun_ruc varchar(11) primary key,
    rsun_razonsocial text, rsun_estado text, rsun_condicion text, rsun_ubigeo text,
    rsun_tipovia text, rsun_nombrevia text, rsun_codigozona text, rsun_tipozona text, rsun_numero text,
    rsun_kilometro text, rsun_interior text, rsun_lote text, rsun_departamento text, rsun_manzana text
);

-- uspServicio_ObtenerDireccionUbigeo, uspServicio_ObtenerUbigeo (establishments / anexos of a RUC)
create table if not exists dbo.ruc_anexo (
    rsan_ruc varchar(11),
    rsan_ubigeo text,
    rsan_direccion text,
    rsan_tipovia text, rsan_nombrevia text, rsan_codigozona text, rsan_tipozona text, rsan_numero text,
    rsan_kilometro text, rsan_interior text, rsan_lote text, rsan_departamento text, rsan_manzana text
);
