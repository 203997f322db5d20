-- Clients of an issuer, pre-documents (comanda 102, cotización 100, nota de pedido 101, orden de trabajo 104,
-- documento de cobranza 99 as brStockDocumentosEmitidos counts it) and dispatch guides (issues 12 and 13).

-- Guides are documento_electronico rows of type 09 (remitente) or 31 (transportista); only the remark is added.
alter table dbo.documento_electronico add column if not exists doce_observacion text;

-- Clients of one issuer and document type; Cantidad counts their documents in the main database ('') or the API one ('Api').
create or replace function dbo."uspCatalogo_Cliente_Listar"(p_rucemisor text, p_tipo text, p_dbname text default '')
returns table("RazonSocial" text, "DocIdentidad" text, "Direccion" text, "Ubigeo" text, "Departamento" text,
    "Provincia" text, "Distrito" text, "Email" text, "Cantidad" int)
language sql stable as $$
    select c.clie_razonsocial, c.clie_idcliente, c.clie_direccion, c.clie_ubigeo, dp.depa_descripcion, pr.prov_descripcion,
           di.dist_descripcion, c.clie_correo,
           (select count(*)::int from dbo.documento_electronico d
            where d.emis_idemisor = c.emis_idemisor and d.doce_clientetipodocumento = c.clie_tipo
              and d.doce_clientedocumento = c.clie_idcliente and coalesce(d.doce_bdnombre, '') = coalesce(p_dbname, ''))
    from dbo.cliente c
    left join dbo.distrito di on di.dist_iddistrito = c.clie_ubigeo
    left join dbo.provincia pr on pr.prov_idprovincia = di.prov_idprovincia
    left join dbo.departamento dp on dp.depa_iddepartamento = pr.depa_iddepartamento
    where c.emis_idemisor = p_rucemisor and c.clie_tipo = p_tipo
    order by c.clie_razonsocial
$$;

-- Pre-document header as the ListarSinGenerarPdf/Xml readers want it (the cobranza one reads a subset plus the last four).
create or replace view dbo.v_predocumento as
select p.prdo_baja as "Baja", p.sucu_idsucursal as "IdSucursal", p.prdo_ublversionid as "UblVersionId",
       p.prdo_customizationid as "CustomizationId", p.prdo_serie as "Serie", p.prdo_numero as "Numero",
       p.prdo_fechaemision as "FechaEmision", p.prdo_fechavencimiento as "FechaVencimiento",
       p.prdo_tipodocumento as "TipoDocumentoEmision", t.cata_descripcion as "TipoDocumentoEmisionText",
       p.prdo_tipomoneda as "TipoMoneda", m.cata_descripcion as "TipoMonedaText", m.cata_abreviatura as "TipoMonedaSimbolo",
       p.emis_idemisor as "NroDocumentoIdentidadEmisor", e.emis_razonsocial as "RazonSocialEmisor", e.emis_ubigeo as "UbigeoEmisor",
       e.emis_pais as "PaisIdEmisor", pa.cata_descripcion as "PaisEmisor",
       edp.depa_iddepartamento as "DepartamentoIdEmisor", edp.depa_descripcion as "DepartamentoEmisor",
       epr.prov_idprovincia as "ProvinciaIdEmisor", epr.prov_descripcion as "ProvinciaEmisor",
       edi.dist_iddistrito as "DistritoIdEmisor", edi.dist_descripcion as "DistritoEmisor",
       e.emis_correo as "CorreoEmisor", e.emis_fax as "FaxEmisor", e.emis_telefono as "TelefonoEmisor", e.rubr_idrubro as "RubroIdEmisor",
       p.prdo_tipodocumentoidentidadcliente as "TipoDocumentoIdentidadCliente", p.prdo_nrodocumentoidentidadcliente as "NroDocumentoIdentidadCliente",
       p.prdo_razonsocialcliente as "RazonSocialCliente", p.prdo_ubigeocliente as "UbigeoCliente", p.prdo_paiscliente as "PaisCliente",
       cdp.depa_descripcion as "DepartamentoCliente", cpr.prov_descripcion as "ProvinciaCliente", cdi.dist_descripcion as "DistritoCliente",
       p.prdo_direccioncliente as "DireccionCliente",
       '1001'::text as "CodigoGravado", p.prdo_gravado as "Gravado", '1002'::text as "CodigoInafecto", p.prdo_inafecto as "Inafecto",
       '1003'::text as "CodigoExonerado", p.prdo_exonerado as "Exonerado", '1004'::text as "CodigoGratuito", p.prdo_gratuito as "Gratuito",
       '2005'::text as "CodigoDescuento", p.prdo_descuento as "Descuento", '1000'::text as "CodigoExportacion", p.prdo_exportacion as "Exportacion",
       '1000'::text as "IdIgv", p.prdo_igv as "Igv", '2000'::text as "IdIsc", p.prdo_isc as "Isc", '9999'::text as "IdOth", p.prdo_oth as "Oth",
       p.prdo_descuentoglobal as "DescuentoGlobal", p.prdo_otrocargo as "OtroCargo", p.prdo_importetotal as "ImporteTotal",
       p.prdo_importecobrar as "ImporteCobrar", p.prdo_observacion as "Observacion", p.prdo_usuario as "Usuario",
       e.emis_rutapfx as "RutaPFX", e.emis_clavepfx as "ClavePFX", e.emis_usuariosunat as "UsuarioSunat", e.emis_clavesunat as "ClaveSunat",
       p.prdo_tipocambio as "TipoCambio",
       s.sucu_codigolocalsunat as "CodigoLocalSunat", p.prdo_pctotrocargo as "PctOtroCargo",
       p.prdo_pctdescuentoglobal as "PctDescuentoGlobal", p.prdo_baseimponible as "BaseImponible"
from dbo.predocumento p
left join dbo.emisor e on e.emis_idemisor = p.emis_idemisor
left join dbo.sucursal s on s.emis_idemisor = p.emis_idemisor and s.sucu_idsucursal = p.sucu_idsucursal
left join dbo.catalogo t on t.cata_idcatalogo = '01' and t.cata_id = p.prdo_tipodocumento
left join dbo.catalogo m on m.cata_idcatalogo = '02' and m.cata_id = p.prdo_tipomoneda
left join dbo.catalogo pa on pa.cata_idcatalogo = '04' and pa.cata_id = e.emis_pais
left join dbo.distrito edi on edi.dist_iddistrito = e.emis_ubigeo
left join dbo.provincia epr on epr.prov_idprovincia = edi.prov_idprovincia
left join dbo.departamento edp on edp.depa_iddepartamento = epr.depa_iddepartamento
left join dbo.distrito cdi on cdi.dist_iddistrito = p.prdo_ubigeocliente
left join dbo.provincia cpr on cpr.prov_idprovincia = cdi.prov_idprovincia
left join dbo.departamento cdp on cdp.depa_iddepartamento = cpr.depa_iddepartamento;

-- Pre-document lines (the four *Detalle_Listar procedures), keyed by issuer, type, series and number.
create or replace view dbo.v_predocumento_detalle as
select p.emis_idemisor, p.prdo_tipodocumento, p.prdo_serie, p.prdo_numero,
       d.prde_nroitem::text as "NroItem", d.prde_cantidad as "Cantidad", d.prde_unidadmedida as "UnidadMedida",
       u.cata_descripcion as "UnidadMedidaText", d.prde_bienservicio as "BienServicio",
       case d.prde_bienservicio when '1' then 'Bien' when '2' then 'Servicio' end as "BienServicioText",
       d.prde_descripcion as "Descripcion", d.prde_preciounitario as "PrecioUnitario", d.prde_valorunitario as "ValorUnitario",
       d.prde_descuento as "Descuento", d.prde_otrocargo as "OtroCargo", d.prde_baseimponible as "BaseImponible",
       d.prde_valorventa as "ValorVenta", d.prde_codigotipoigv as "CodigoTipoIgv", d.prde_igv as "Igv",
       d.prde_codigotipoisc as "CodigoTipoIsc", d.prde_isc as "Isc", d.prde_codigotipooth as "CodigoTipoOth", d.prde_oth as "Oth",
       d.prde_codigogravexoina as "CodigoGravExoIna", d.prde_gravexoina as "GravExoIna", d.prde_codigo as "Codigo"
from dbo.predocumento p
join dbo.predocumento_detalle d on d.prdo_id = p.prdo_id
left join dbo.catalogo u on u.cata_idcatalogo = '03' and u.cata_id = d.prde_unidadmedida;

-- @Numero arrives as text ("00000123" or "123").
create or replace function dbo.predocumento_cabecera(p_tipo text, p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$
    select * from dbo.v_predocumento v
    where v."NroDocumentoIdentidadEmisor" = p_idemisor and v."TipoDocumentoEmision" = p_tipo
      and v."Serie" = p_serie and v."Numero"::text = ltrim(p_numero, '0')
$$;

create or replace function dbo.predocumento_lineas(p_tipo text, p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento_detalle language sql stable as $$
    select * from dbo.v_predocumento_detalle v
    where v.emis_idemisor = p_idemisor and v.prdo_tipodocumento = p_tipo
      and v.prdo_serie = p_serie and v.prdo_numero::text = ltrim(p_numero, '0')
    order by v.prdo_numero, v."NroItem"::int
$$;

create or replace function dbo."uspServicio_Comanda_ListarSinGenerarPdf"(p_idemisor text, p_idserie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$ select * from dbo.predocumento_cabecera('102', p_idemisor, p_idserie, p_numero) $$;
create or replace function dbo."uspServicio_Cotizacion_ListarSinGenerarPdf"(p_idemisor text, p_idserie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$ select * from dbo.predocumento_cabecera('100', p_idemisor, p_idserie, p_numero) $$;
create or replace function dbo."uspServicio_NotaPedido_ListarSinGenerarPdf"(p_idemisor text, p_idserie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$ select * from dbo.predocumento_cabecera('101', p_idemisor, p_idserie, p_numero) $$;
create or replace function dbo."uspServicio_OrdenTrabajo_ListarSinGenerarPdf"(p_idemisor text, p_idserie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$ select * from dbo.predocumento_cabecera('104', p_idemisor, p_idserie, p_numero) $$;
create or replace function dbo."uspServicio_DocumentoCobranza_ListarSinGenerarXml"(p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento language sql stable as $$ select * from dbo.predocumento_cabecera('99', p_idemisor, p_serie, p_numero) $$;

create or replace function dbo."uspServicio_CotizacionDetalle_Listar"(p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento_detalle language sql stable as $$ select * from dbo.predocumento_lineas('100', p_idemisor, p_serie, p_numero) $$;
create or replace function dbo."uspServicio_NotaPedidoDetalle_Listar"(p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento_detalle language sql stable as $$ select * from dbo.predocumento_lineas('101', p_idemisor, p_serie, p_numero) $$;
create or replace function dbo."uspServicio_OrdenTrabajoDetalle_Listar"(p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento_detalle language sql stable as $$ select * from dbo.predocumento_lineas('104', p_idemisor, p_serie, p_numero) $$;
create or replace function dbo."uspServicio_DocumentoCobranzaDetalle_Listar"(p_idemisor text, p_serie text, p_numero text)
returns setof dbo.v_predocumento_detalle language sql stable as $$ select * from dbo.predocumento_lineas('99', p_idemisor, p_serie, p_numero) $$;

-- Issue date of a guide of type 09 (remitente) or 31 (transportista); no row when it does not exist.
create or replace function dbo.guia_fecha(p_tipo text, p_idemisor text, p_serie text, p_numero text)
returns table("FechaEmision" timestamp) language sql stable as $$
    select d.doce_fechaemision from dbo.documento_electronico d
    where d.emis_idemisor = p_idemisor and d.doce_tipodocumento = p_tipo and d.doce_serie = p_serie
      and d.doce_numero::text = ltrim(p_numero, '0') and d.doce_fechaemision is not null
$$;

create or replace function dbo."uspServicio_GuiaRemision_ObtenerFecha"(p_idemisor text, p_serie text, p_numero text)
returns table("FechaEmision" timestamp) language sql stable as $$ select * from dbo.guia_fecha('09', p_idemisor, p_serie, p_numero) $$;
create or replace function dbo."uspServicio_GuiaRemisionTransportista_ObtenerFecha"(p_idemisor text, p_serie text, p_numero text)
returns table("FechaEmision" timestamp) language sql stable as $$ select * from dbo.guia_fecha('31', p_idemisor, p_serie, p_numero) $$;

create or replace function dbo."uspServicio_GuiaRemision_Obtener"(p_idemisor text, p_serie text, p_numero text)
returns table("IdSucursal" text, "FechaEmision" timestamp, "Observacion" text) language sql stable as $$
    select coalesce(d.sucu_idsucursal, ''), d.doce_fechaemision, coalesce(d.doce_observacion, '') from dbo.documento_electronico d
    where d.emis_idemisor = p_idemisor and d.doce_tipodocumento = '09' and d.doce_serie = p_serie
      and d.doce_numero::text = ltrim(p_numero, '0') and d.doce_fechaemision is not null
$$;

-- @Numero is sent as int here. ValorVenta = quantity x unit value.
create or replace function dbo."uspServicio_GuiaRemisionDetalle_Listar"(p_idemisor text, p_serie text, p_numero int)
returns table("UnidadMedida" text, "UnidadMedidaText" text, "CantidadBien" numeric, "PrecioUnitario" numeric, "CodigoBien" text,
    "DescripcionBien" text, "ItemBien" int, "ValorVenta" numeric)
language sql stable as $$
    select coalesce(l.dede_unidad, ''), coalesce(u.cata_descripcion, ''), coalesce(l.dede_cantidad, 0), coalesce(l.dede_preciounitario, 0),
           coalesce(l.dede_codigoproducto, ''), l.dede_descripcion, l.dede_item,
           round(coalesce(l.dede_cantidad, 0) * coalesce(l.dede_valorunitario, 0), 2)
    from dbo.documento_electronico d
    join dbo.documento_electronico_detalle l on l.doce_id = d.doce_id
    left join dbo.catalogo u on u.cata_idcatalogo = '03' and u.cata_id = l.dede_unidad
    where d.emis_idemisor = p_idemisor and d.doce_tipodocumento = '09' and d.doce_serie = p_serie and d.doce_numero = p_numero
    order by l.dede_item
$$;
