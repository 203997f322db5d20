-- Issued sales documents: dashboard, sales and SUNAT-submission reports, and the look-up of one
-- document (lines, taxes, voids, perceptions, advances, payment terms). Re-runnable.
set client_min_messages = warning;

-- uspReporte_EnvioSunat_Listar (FechaEnvioSunat)
alter table dbo.documento_electronico add column if not exists doce_fechaenviosunat timestamp;

-- text @Numero → int; anything but digits matches no document
create or replace function dbo.docs_numero(p text) returns int language sql immutable as $$
    select case when trim(p) ~ '^\d{1,9}$' then trim(p)::int end
$$;

-- one document by issuer, type, series and number
create or replace function dbo.docs_documento(p_ruc text, p_tipo text, p_serie text, p_numero text)
returns setof dbo.documento_electronico language sql stable as $$
    select * from dbo.documento_electronico
    where emis_idemisor = p_ruc and doce_tipodocumento = p_tipo and doce_serie = p_serie and doce_numero = dbo.docs_numero(p_numero)
$$;

-- the filters shared by the sales and submission reports (NULL, '' or -1 = not given)
create or replace function dbo.docs_filtrados(p_ruc text, p_cat01 text, p_serie text, p_numero text, p_finicio timestamp,
    p_ffin timestamp, p_razonsocial text, p_estado text, p_estadocdr int)
returns setof dbo.documento_electronico language sql stable as $$
    select * from dbo.documento_electronico d
    where d.emis_idemisor = p_ruc
      and (coalesce(p_cat01, '') = '' or d.doce_tipodocumento = p_cat01)
      and (p_serie is null or d.doce_serie = p_serie)
      and (p_numero is null or d.doce_numero = dbo.docs_numero(p_numero))
      and (p_finicio is null or d.doce_fechaemision >= p_finicio::date)
      and (p_ffin is null or d.doce_fechaemision < p_ffin::date + 1)
      and (p_razonsocial is null or d.doce_clienterazonsocial ilike '%' || p_razonsocial || '%')
      and (coalesce(p_estado, '') in ('', '-1') or coalesce(d.doce_estado, 1) = dbo.docs_numero(p_estado))
      and (coalesce(p_estadocdr, -1) = -1 or coalesce(d.doce_estadocdr, 2) = p_estadocdr)
$$;

-- amount of one row of documento_electronico_total
create or replace function dbo.docs_total(p_id int, p_tipo text, p_codigo text) returns numeric language sql stable as $$
    select coalesce((select doto_monto from dbo.documento_electronico_total where doce_id = p_id and doto_tipo = p_tipo and doto_codigo = p_codigo), 0)
$$;

create or replace function dbo."uspReporte_Documento_Dashboard"(p_ruc text, p_cat01 text)
returns setof refcursor language plpgsql as $$
declare c1 refcursor; c2 refcursor;
begin
    open c1 for
        select count(*) filter (where date_trunc('year', doce_fechaemision) = date_trunc('year', localtimestamp))::int as cantidadanioactual,
               count(*) filter (where date_trunc('month', doce_fechaemision) = date_trunc('month', localtimestamp))::int as cantidadmesactual
        from dbo.documento_electronico where emis_idemisor = p_ruc and doce_tipodocumento = p_cat01;
    return next c1;
    open c2 for
        select extract(day from doce_fechaemision)::int as "Dia", count(*)::int as "Cantidaddia"
        from dbo.documento_electronico
        where emis_idemisor = p_ruc and doce_tipodocumento = p_cat01 and date_trunc('month', doce_fechaemision) = date_trunc('month', localtimestamp)
        group by 1 order by 1;
    return next c2;
end $$;

create or replace function dbo."uspReporte_Cliente_Listar"(p_ruc text)
returns table("RUC" text, "RazonSocial" text, cantidad int) language sql stable as $$
    select c.clie_idcliente, c.clie_razonsocial, count(d.doce_id)::int
    from dbo.cliente c
    left join dbo.documento_electronico d on d.emis_idemisor = c.emis_idemisor and d.doce_clientedocumento = c.clie_idcliente
    where c.emis_idemisor = p_ruc
    group by c.clie_idcliente, c.clie_razonsocial
    order by 3 desc, 2
$$;

create or replace function dbo."uspReporte_Cantidad_Documentos_PorEstado"(p_ruc text)
returns table("DESCRIPCION" text, "CANTIDAD" int) language sql stable as $$
    select case coalesce(doce_estadocdr, 2) when 1 then 'ACEPTADO' when 0 then 'RECHAZADO' else 'PENDIENTE' end, count(*)::int
    from dbo.documento_electronico where emis_idemisor = p_ruc
    group by 1 order by 1
$$;

create or replace function dbo."uspReporte_Ventas_Listar"(p_ruc text, p_cat01 text, p_serie text default null, p_numero text default null,
    p_finicio timestamp default null, p_ffin timestamp default null, p_razonsocial text default null, p_estado text default null,
    p_estadocdr int default -1, p_indicepagina int default 1, p_cantidadregistro int default null)
returns setof refcursor language plpgsql as $$
declare c1 refcursor; c2 refcursor;
begin
    open c1 for
        select d.doce_id as "Codigo", d.doce_tipodocumento as "CodigoTipo", d.doce_tipodocumentoreferencia as "CodigoTipoReferencia",
               d.doce_serie as "Serie", d.doce_numero::text as "Numero", t.cata_descripcion as "Tipo", d.doce_fechaemision as "FechaEmision",
               d.doce_moneda as "Moneda", d.doce_importetotal as "Importe", d.doce_clientetipodocumento as "TipoDocumentoIdentidadCliente",
               d.doce_clientedocumento as "NroDocumentoIdentidadCliente", d.doce_clienterazonsocial as "RazonSocial",
               b.cbaj_serie as "BajaSerie", b.cbaj_tipo as "BajaTipo", b.cbaj_fecha as "BajaFecha", b.cbaj_numero as "BajaNumero",
               r.resu_serie as "ResumenSerie", r.resu_tipo as "ResumenTipo", r.resu_fecha as "ResumenFecha", r.resu_numero as "ResumenNumero",
               d.doce_clientecorreo as "CorreoCliente", d.doce_codigocdr as "CodigoCDR", d.doce_descripcioncdr as "DescripcionCDR",
               d.doce_osebalanceado as "OSEBalanceado", d.doce_osebalanceadorazonsocial as "OSEBalanceadoRazonSocial",
               d.doce_estadocdr as "EstadoCDR", d.doce_idcuentacontable as "IdCuentaContable", cc.ecco_descripcion as "DescripcionCuentaContable",
               d.doce_bdnombre as "BdNombre"
        from dbo.docs_filtrados(p_ruc, p_cat01, p_serie, p_numero, p_finicio, p_ffin, p_razonsocial, p_estado, p_estadocdr) d
        left join dbo.catalogo t on t.cata_idcatalogo = '01' and t.cata_id = d.doce_tipodocumento
        left join dbo.comunicacion_baja b on b.doce_id = d.doce_id
        left join dbo.resumen r on r.doce_id = d.doce_id
        left join dbo.emisor_cuenta_contable cc on cc.emis_idemisor = d.emis_idemisor and cc.ca01_id = d.doce_tipodocumento
            and cc.ecco_idcuentacontable::text = d.doce_idcuentacontable
        order by d.doce_fechaemision desc, d.doce_id desc
        limit p_cantidadregistro offset greatest(coalesce(p_indicepagina, 1) - 1, 0) * coalesce(p_cantidadregistro, 0);
    return next c1;
    open c2 for
        select count(*)::int as "CantidadTotalRegistro"
        from dbo.docs_filtrados(p_ruc, p_cat01, p_serie, p_numero, p_finicio, p_ffin, p_razonsocial, p_estado, p_estadocdr);
    return next c2;
end $$;

-- daEnvioSunat.fEnvioSunat: the documents of the sales-report filters with their submission status
create or replace function dbo."uspReporte_EnvioSunat_Listar"(p_ruc text, p_cat01 text, p_serie text default null, p_numero text default null,
    p_finicio timestamp default null, p_ffin timestamp default null, p_estado text default null,
    p_estadocdr int default -1, p_indicepagina int default 1, p_cantidadregistro int default null)
returns table("Codigo" int, "Tipo" text, "CodigoTipo" text, "Serie" text, "Numero" int, "FechaEnvioSunat" timestamp,
    "CodigoTipoReferencia" text, "SerieReferencia" text, "NumeroReferencia" int, "TipoDocumentoIdentidadCliente" text,
    "NroDocumentoIdentidadCliente" text, "CodigoCDR" text, "DescripcionCDR" text) language sql stable as $$
    select d.doce_id, t.cata_descripcion, d.doce_tipodocumento, d.doce_serie, d.doce_numero, d.doce_fechaenviosunat,
           d.doce_tipodocumentoreferencia, d.doce_seriereferencia, d.doce_numeroreferencia, d.doce_clientetipodocumento,
           d.doce_clientedocumento, d.doce_codigocdr, d.doce_descripcioncdr
    from dbo.docs_filtrados(p_ruc, p_cat01, p_serie, p_numero, p_finicio, p_ffin, null, p_estado, p_estadocdr) d
    left join dbo.catalogo t on t.cata_idcatalogo = '01' and t.cata_id = d.doce_tipodocumento
    order by d.doce_fechaemision desc, d.doce_id desc
    limit p_cantidadregistro offset greatest(coalesce(p_indicepagina, 1) - 1, 0) * coalesce(p_cantidadregistro, 0)
$$;

-- five result sets for a sale (fObtener); header and lines with int Numero/Id and PrecioUnitario for guides 09/31 (GuiaObtener)
create or replace function dbo."uspReporte_DocumentoElectronico_Obtener"(p_ruc text, p_tipodocumento text, p_serie text, p_numero text)
returns setof refcursor language plpgsql as $$
declare c1 refcursor; c2 refcursor; c3 refcursor; c4 refcursor; c5 refcursor; v_id int;
begin
    select doce_id into v_id from dbo.docs_documento(p_ruc, p_tipodocumento, p_serie, p_numero);
    if p_tipodocumento in ('09', '31') then
        open c1 for
            select doce_id as "Id", doce_serie as "Serie", doce_numero as "Numero", doce_fechaemision as "FechaEmision",
                   doce_clienterazonsocial as "ClienteRazonSocial", doce_clientedocumento as "ClienteDocumento", doce_clientetipodocumento as "ClienteTipoDocumento"
            from dbo.documento_electronico where doce_id = v_id;
        return next c1;
        open c2 for
            select dede_item as "Id", dede_cantidad as "Cantidad", dede_unidad as "Unidad", dede_preciounitario as "PrecioUnitario",
                   dede_descripcion as "Descripcion", dede_codigoproducto as "CodigoProducto", dede_codigosunat as "CodigoSunat"
            from dbo.documento_electronico_detalle where doce_id = v_id order by dede_item;
        return next c2;
        return;
    end if;
    open c1 for
        select doce_id as "Id", doce_serie as "Serie", doce_numero::text as "Numero", doce_fechaemision as "FechaEmision",
               doce_fechavencimiento as "FechaVencimiento", doce_moneda as "Moneda", doce_clienterazonsocial as "ClienteRazonSocial",
               doce_clientedocumento as "ClienteDocumento", doce_clientetipodocumento as "ClienteTipoDocumento",
               doce_clientedireccion as "ClienteDireccion", doce_clienteubigeo as "ClienteUbigeo", doce_valorventa as "ValorVenta",
               doce_precioventa as "PrecioVenta", doce_descuento as "Descuento", doce_otrocargo as "OtroCargo",
               doce_anticipo as "Anticipo", doce_importetotal as "ImporteTotal"
        from dbo.documento_electronico where doce_id = v_id;
    return next c1;
    open c2 for
        select l.dede_item::text as "Id", l.dede_cantidad as "Cantidad", l.dede_unidad as "Unidad", u.cata_descripcion as "DescripcionUnidad",
               l.dede_preciounitario as "PrecioVenta", l.dede_codigotipoprecio as "CodigoTipoPrecio", l.dede_descripcion as "Descripcion",
               l.dede_codigoproducto as "CodigoProducto", l.dede_codigosunat as "CodigoSunat", l.dede_conceptotributario as "ConceptoTributario",
               l.dede_codigoconceptotributario as "CodigoConceptoTributario", l.dede_bienserviciodetraccion as "BienServicioDetraccion",
               l.dede_fechainicio as "FechaInicio", l.dede_valorunitario as "ValorUnitario", l.dede_descuento as "Descuento",
               l.dede_montodescuento as "MontoDescuento",
               (select cata_id from dbo.catalogo where cata_idcatalogo = '65' and cata_cat03id = l.dede_unidad order by cata_id limit 1) as "unidadMedida65",
               l.dede_otrocargo as "OtroCargo", l.dede_codigodescuento as "CodigoDescuento", l.dede_codigootrocargo as "CodigoOtroCargo",
               l.dede_porcentajeotrocargo as "PorcentajeOtroCargo", l.dede_preciounitarioicbper as "PrecioUnitarioIcbper"
        from dbo.documento_electronico_detalle l
        left join dbo.catalogo u on u.cata_idcatalogo = '03' and u.cata_id = l.dede_unidad
        where l.doce_id = v_id order by l.dede_item;
    return next c2;
    open c3 for
        select doto_tipo as "Tipo", doto_codigo as "Codigo", doto_descripcion as "Descripcion", doto_monto as "Monto", doto_moneda as "Moneda"
        from dbo.documento_electronico_total where doce_id = v_id order by doto_tipo, doto_codigo;
    return next c3;
    open c4 for
        select dede_item as "Item", deim_monto as "Monto", deim_moneda as "Moneda", deim_codigo as "Codigo", deim_afectacion as "Afectacion",
               deim_afectaciondetalle as "AFectacionDetalle", deim_porcentaje as "ProcentajeImpuesto", deim_nombre as "NombreImpuesto",
               deim_codigotipo as "CodigoTipoImpuesto"
        from dbo.documento_electronico_impuesto where doce_id = v_id order by dede_item, deim_codigo;
    return next c4;
    open c5 for
        select deca_codigocargo as "CodigoCargo", deca_factornumerico as "FactorNumerico", deca_monto as "Monto", deca_basemonto as "BaseMonto"
        from dbo.documento_electronico_cargo where doce_id = v_id order by deca_codigocargo;
    return next c5;
end $$;

-- latest issue date of a series; no row when the series has no document
create or replace function dbo."uspCatalogo_DocumentoFecha_Obtener"(p_ruc text, p_tipodocumento text, p_serie text)
returns table("Fecha" timestamp) language sql stable as $$
    select max(doce_fechaemision) from dbo.documento_electronico
    where emis_idemisor = p_ruc and doce_tipodocumento = p_tipodocumento and doce_serie = p_serie
    having max(doce_fechaemision) is not null
$$;

create or replace function dbo."uspCatalogo_DocumentoElectronico_EstadoPercepcionAplicada"(p_idemisor text, p_tipodocumento text, p_serie text, p_numero int)
returns table("PercepcionAplicada" boolean) language sql stable as $$
    select coalesce(doce_percepcionaplicada, false) from dbo.documento_electronico
    where emis_idemisor = p_idemisor and doce_tipodocumento = p_tipodocumento and doce_serie = p_serie and doce_numero = p_numero
$$;

-- Estado: 0 when voided (doce_estado 0 or a comunicación de baja), else 1
create or replace function dbo."uspReporte_DocumentoComunicacionBaja_Obtener"(p_ruc text, p_cat01 text, p_serie text, p_numero text)
returns table("Codigo" int, "Tipo" text, "CodigoTipo" text, "Serie" text, "Numero" text, "CodigoTipoReferencia" text,
    "SerieReferencia" text, "NumeroReferencia" text, "FechaEmision" timestamp, "Moneda" text,
    "IdGravado" text, "Gravado" numeric, "IdInafecto" text, "Inafecto" numeric, "IdExonerado" text, "Exonerado" numeric,
    "IdGratuito" text, "Gratuito" numeric, "IdExportacion" text, "Exportacion" numeric,
    "IndicadorOtrosCargos" boolean, "OtrosCargos" numeric, "IndicadorDescuento" boolean, "Descuento" numeric,
    "IdIgv" text, "NombreIgv" text, "CodigoIgv" text, "Igv" numeric, "IdIsc" text, "NombreIsc" text, "CodigoIsc" text, "Isc" numeric,
    "IdOth" text, "NombreOth" text, "CodigoOth" text, "Oth" numeric, "IdIcbp" text, "NombreIcbp" text, "CodigoIcbp" text, "Icbp" numeric,
    "Importe" numeric, "Regimen" text, "PorcentajePercepcion" numeric, "BaseImponible" numeric, "ImportePercepcion" numeric,
    "ImporteCobrar" numeric, "IdTipoDocumentoCliente" text, "NroDocumentoCliente" text, "RazonSocial" text, "Estado" int)
language sql stable as $$
    select d.doce_id, t.cata_descripcion, d.doce_tipodocumento, d.doce_serie, d.doce_numero::text, d.doce_tipodocumentoreferencia,
           d.doce_seriereferencia, d.doce_numeroreferencia::text, d.doce_fechaemision, d.doce_moneda,
           '1001', dbo.docs_total(d.doce_id, 'T', '1001'), '1002', dbo.docs_total(d.doce_id, 'T', '1002'),
           '1003', dbo.docs_total(d.doce_id, 'T', '1003'), '1004', dbo.docs_total(d.doce_id, 'T', '1004'),
           '1000', dbo.docs_total(d.doce_id, 'T', '1000'),
           d.doce_indicadorotroscargos, d.doce_otrocargo, d.doce_indicadordescuento, d.doce_descuento,
           '1000', 'IGV', 'VAT', dbo.docs_total(d.doce_id, 'I', '1000'), '2000', 'ISC', 'EXC', dbo.docs_total(d.doce_id, 'I', '2000'),
           '9999', 'OTROS', 'OTH', dbo.docs_total(d.doce_id, 'I', '9999'), '7152', 'ICBPER', 'OTH', dbo.docs_total(d.doce_id, 'I', '7152'),
           d.doce_importetotal, d.doce_regimen, d.doce_porcentajepercepcion, d.doce_baseimponible, d.doce_importepercepcion,
           d.doce_importecobrar, d.doce_clientetipodocumento, d.doce_clientedocumento, d.doce_clienterazonsocial,
           case when b.doce_id is null and coalesce(d.doce_estado, 1) <> 0 then 1 else 0 end
    from dbo.docs_documento(p_ruc, p_cat01, p_serie, p_numero) d
    left join dbo.catalogo t on t.cata_idcatalogo = '01' and t.cata_id = d.doce_tipodocumento
    left join dbo.comunicacion_baja b on b.doce_id = d.doce_id
$$;

create or replace function dbo."uspReporte_Percepcion_Obtener"(p_ruc text, p_cat01 text, p_serie text, p_numero text)
returns table("Codigo" int, "CodigoTipo" text, "Serie" text, "Numero" text, "Tipo" text, "FechaEmision" timestamp,
    "Moneda" text, "Importe" numeric, "RazonSocial" text, "FormaPago" text) language sql stable as $$
    select d.doce_id, d.doce_tipodocumento, d.doce_serie, d.doce_numero::text, t.cata_descripcion, d.doce_fechaemision,
           d.doce_moneda, d.doce_importetotal, d.doce_clienterazonsocial, f.fact_formapago
    from dbo.docs_documento(p_ruc, p_cat01, p_serie, p_numero) d
    left join dbo.catalogo t on t.cata_idcatalogo = '01' and t.cata_id = d.doce_tipodocumento
    left join dbo.forma_pago f on f.fact_idemisor = d.emis_idemisor and f.fact_serie = d.doce_serie and f.fact_numero = d.doce_numero::text
$$;

create or replace function dbo."usp_ObtenerDocumentoDetalle_Baja"(p_ruc text, p_cat01 text, p_serie text, p_numero text)
returns table("Cantidad" int, "CodigoProducto" text) language sql stable as $$
    select round(l.dede_cantidad)::int, l.dede_codigoproducto
    from dbo.docs_documento(p_ruc, p_cat01, p_serie, p_numero) d
    join dbo.documento_electronico_detalle l on l.doce_id = d.doce_id
    order by l.dede_item
$$;

-- advance invoice (01); the receipt (03) procedure calls it with its own type
create or replace function dbo."uspCatalogo_FacturaAnticipo_Listar"(p_idemisor text, p_doccliente text, p_tipodoccliente text, p_serie text, p_numero text, p_tipo text default '01')
returns table("IdEmisor" text, "DocCliente" text, "TipoDocCliente" text, "FechaEmision" timestamp, "BaseImponible" numeric,
    "Gravado" numeric, "Exonerado" numeric, "Inafecto" numeric, "Exportacion" numeric, "IGV" numeric, "ISC" numeric,
    "OtroTributos" numeric, "ImporteTotal" numeric, "Moneda" text) language sql stable as $$
    select d.emis_idemisor::text, d.doce_clientedocumento, d.doce_clientetipodocumento, d.doce_fechaemision, coalesce(d.doce_baseimponible, 0),
           dbo.docs_total(d.doce_id, 'T', '1001'), dbo.docs_total(d.doce_id, 'T', '1003'), dbo.docs_total(d.doce_id, 'T', '1002'),
           dbo.docs_total(d.doce_id, 'T', '1000'), dbo.docs_total(d.doce_id, 'I', '1000'), dbo.docs_total(d.doce_id, 'I', '2000'),
           dbo.docs_total(d.doce_id, 'I', '9999'), coalesce(d.doce_importetotal, 0), d.doce_moneda
    from dbo.docs_documento(p_idemisor, p_tipo, p_serie, p_numero) d
    where d.doce_clientedocumento = p_doccliente and d.doce_clientetipodocumento = p_tipodoccliente
$$;

create or replace function dbo."uspCatalogo_BoletaAnticipo_Listar"(p_idemisor text, p_doccliente text, p_tipodoccliente text, p_serie text, p_numero text)
returns table("IdEmisor" text, "DocCliente" text, "TipoDocCliente" text, "FechaEmision" timestamp, "BaseImponible" numeric,
    "Gravado" numeric, "Exonerado" numeric, "Inafecto" numeric, "Exportacion" numeric, "IGV" numeric, "ISC" numeric,
    "OtroTributos" numeric, "ImporteTotal" numeric, "Moneda" text) language sql stable as $$
    select * from dbo."uspCatalogo_FacturaAnticipo_Listar"(p_idemisor, p_doccliente, p_tipodoccliente, p_serie, p_numero, '03')
$$;

-- payment terms and instalments (TipoDocumento is not sent)
create or replace function dbo."uspServicio_FacturaFormaPago_Listar"(p_fact_idemisor text, p_serie text, p_numero text)
returns table("Fact_IdEmisor" text, "Fact_serie" text, "Fact_numero" text, "Fact_FormaPago" text, "Fact_MontoPendientePago" numeric,
    "Fact_FechaPago" timestamp, "Fact_PagoCuotas" boolean) language sql stable as $$
    select fact_idemisor::text, fact_serie, fact_numero, fact_formapago, fact_montopendientepago, fact_fechapago, fact_pagocuotas
    from dbo.forma_pago where fact_idemisor = p_fact_idemisor and fact_serie = p_serie and fact_numero = p_numero
$$;

create or replace function dbo."uspServicio_FacturaFormaPagoCuotas_Listar"(p_fact_idemisor text, p_serie text, p_numero text)
returns table("Fact_IdEmisor" text, "Fact_serie" text, "Fact_numero" text, "Fact_IdCuota" text, "Fact_MontoPagoCuota" numeric,
    "Fact_FechaPagoCuota" timestamp) language sql stable as $$
    select fact_idemisor::text, fact_serie, fact_numero, fact_idcuota, fact_montopagocuota, fact_fechapagocuota
    from dbo.forma_pago_cuota where fact_idemisor = p_fact_idemisor and fact_serie = p_serie and fact_numero = p_numero
    order by fact_idcuota
$$;
