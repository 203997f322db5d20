-- Accounting reports (accounting accounts, ContaSis export) and the GARTEVO collections and airlines reports.
set client_min_messages = warning;

-- Posting lines of an issuer's accounting accounts (dbo.emisor_cuenta_contable, in 30_emisores_usuarios.sql).
-- eccd_tipoanexo: 'I' income (tax base), 'V' receivable (total), 'T' other taxes.

create table if not exists dbo.emisor_cuenta_contable_detalle (
    emis_idemisor varchar(11),
    ca01_id text,
    ecco_idcuentacontable int,
    eccd_iddetalle int,
    eccd_tipo text, eccd_codigocuentacontable text, eccd_debehaber text, eccd_subdiario text, eccd_tipoanexo text,
    primary key (emis_idemisor, ca01_id, ecco_idcuentacontable, eccd_iddetalle)
);

create or replace function dbo."uspServicio_ObtenerCuentaContableIV"(p_idemisor text)
returns table("Emis_idemisor" text, "Ca01_id" text, "ECCo_IdCuentaContable" int, "ECCD_IdDetalle" int, "ECCD_Tipo" text,
    "ECCD_CodigoCuentaContable" text, "ECCD_DebeHaber" text, "ECCD_SubDiario" text, "ECCD_TipoAnexo" text, "ECCo_Descripcion" text)
language sql stable as $$
    select c.emis_idemisor::text, c.ca01_id, c.ecco_idcuentacontable, d.eccd_iddetalle, d.eccd_tipo,
        d.eccd_codigocuentacontable, d.eccd_debehaber, d.eccd_subdiario, d.eccd_tipoanexo, c.ecco_descripcion
    from dbo.emisor_cuenta_contable c
    join dbo.emisor_cuenta_contable_detalle d on d.emis_idemisor = c.emis_idemisor and d.ca01_id = c.ca01_id
        and d.ecco_idcuentacontable = c.ecco_idcuentacontable
    where c.emis_idemisor = p_idemisor
    order by c.ca01_id, c.ecco_idcuentacontable, d.eccd_iddetalle
$$;

-- Sales documents of an issuer issued between two days (inclusive), numbered per month. @ESTADO true lists active
-- documents, false voided ones. The accounts of a document are those of the issuer for its type (its
-- doce_idcuentacontable one when set).
create or replace function dbo."uspReporte_DocumentoElectronico_ListarContaSis"(p_idemisor text, p_desde timestamp, p_hasta timestamp,
    p_tipodocumentoemision text default null, p_serie text default null, p_numero text default null,
    p_razonsocial text default null, p_estadocdr text default null, p_estado boolean default true)
returns table("CorrelativoMes" int, "FechaEmision" timestamp, "FechaVencimiento" timestamp, "TipoDocumentoEmision" text,
    "SerieEmision" text, "NumeroEmision" int, "FechaEmisionModifica" timestamp, "TipoDocumentoEmisionModifica" text,
    "SerieEmisionModifica" text, "NumeroEmisionModifica" int, "TipoDocumentoCliente" text, "NumeroDocumentoCliente" text,
    "RazonSocialCliente" text, "Moneda" text, "TotalBaseImponible" numeric, "TotalGravado" numeric, "TotalExonerado" numeric,
    "TotalInafecto" numeric, "TotalExportacion" numeric, "TotalIGV" numeric, "TotalISC" numeric, "TotalOtroTributos" numeric,
    "TotalOtrosCargos" numeric, "ImporteTotal" numeric, "TipoCambio" numeric, "ImporteTotalDolares" numeric,
    "CondicionPago" text, "CodigoCentroCosto" text, "CodigoCentroCosto2" text, "CuentaContableBaseImponible" text,
    "CuentaContableOtrosTributos" text, "CuentaContableTotal" text, "RegimenEspecial" text, "PorcentajeRegimenEspecial" numeric,
    "ImporteRegimenEspecial" numeric, "SerieRegimenEspecial" text, "NumeroRegimenEspecial" int, "FechaRegimenEspecial" timestamp,
    "CodigoPresupuesto" text, "PorcentajeIGV" numeric, "Glosa" text, "MedioPago" text, "CondicionPercepcion" text)
language sql stable as $$
    select (row_number() over (partition by date_trunc('month', d.doce_fechaemision)
                order by d.doce_fechaemision, d.doce_tipodocumento, d.doce_serie, d.doce_numero))::int,
        d.doce_fechaemision, d.doce_fechavencimiento, d.doce_tipodocumento, d.doce_serie, d.doce_numero,
        r.doce_fechaemision, d.doce_tipodocumentoreferencia, d.doce_seriereferencia, d.doce_numeroreferencia,
        d.doce_clientetipodocumento, d.doce_clientedocumento, d.doce_clienterazonsocial, d.doce_moneda,
        coalesce(d.doce_baseimponible, 0), coalesce(t.gravado, 0), coalesce(t.exonerado, 0), coalesce(t.inafecto, 0),
        coalesce(t.exportacion, 0), coalesce(t.igv, 0), coalesce(t.isc, 0), coalesce(t.otros, 0),
        coalesce(d.doce_otrocargo, 0), coalesce(d.doce_importetotal, 0), d.doce_tipocambio,
        case when d.doce_moneda = 'USD' then coalesce(d.doce_importetotal, 0) else 0 end,
        cp.cpag_descripcion, d.doce_codigocentrocosto, d.doce_codigocentrocosto2, cc.base, cc.otros, cc.total,
        d.doce_regimen, d.doce_porcentajepercepcion, d.doce_importepercepcion, d.doce_serieregimen, d.doce_numeroregimen, d.doce_fecharegimen,
        d.doce_codigopresupuesto, d.doce_porcentajeigv, d.doce_glosa, d.doce_mediopago, d.doce_condicionpercepcion
    from dbo.documento_electronico d
    left join dbo.documento_electronico r on r.emis_idemisor = d.emis_idemisor and r.doce_tipodocumento = d.doce_tipodocumentoreferencia
        and r.doce_serie = d.doce_seriereferencia and r.doce_numero = d.doce_numeroreferencia
    left join dbo.condicion_pago cp on cp.emis_idemisor = d.emis_idemisor and cp.cpag_idcondicionpago = d.cpag_idcondicionpago
    left join lateral (
        select sum(x.doto_monto) filter (where x.doto_tipo = 'T' and x.doto_codigo = '1001') gravado,
            sum(x.doto_monto) filter (where x.doto_tipo = 'T' and x.doto_codigo = '1002') inafecto,
            sum(x.doto_monto) filter (where x.doto_tipo = 'T' and x.doto_codigo = '1003') exonerado,
            sum(x.doto_monto) filter (where x.doto_tipo = 'T' and x.doto_codigo = '1000') exportacion,
            sum(x.doto_monto) filter (where x.doto_tipo = 'I' and x.doto_codigo = '1000') igv,
            sum(x.doto_monto) filter (where x.doto_tipo = 'I' and x.doto_codigo = '2000') isc,
            sum(x.doto_monto) filter (where x.doto_tipo = 'I' and x.doto_codigo = '9999') otros
        from dbo.documento_electronico_total x where x.doce_id = d.doce_id) t on true
    left join lateral (
        select max(l.eccd_codigocuentacontable) filter (where l.eccd_tipoanexo = 'I') base,
            max(l.eccd_codigocuentacontable) filter (where l.eccd_tipoanexo = 'T') otros,
            max(l.eccd_codigocuentacontable) filter (where l.eccd_tipoanexo = 'V') total
        from dbo.emisor_cuenta_contable c
        join dbo.emisor_cuenta_contable_detalle l on l.emis_idemisor = c.emis_idemisor and l.ca01_id = c.ca01_id
            and l.ecco_idcuentacontable = c.ecco_idcuentacontable
        where c.emis_idemisor = d.emis_idemisor
          and c.ca01_id = d.doce_tipodocumento and coalesce(c.ecco_idcuentacontable::text = d.doce_idcuentacontable, true)) cc on true
    where d.emis_idemisor = p_idemisor
      and d.doce_fechaemision::date between p_desde::date and p_hasta::date
      and (coalesce(p_tipodocumentoemision, '') = '' or d.doce_tipodocumento = p_tipodocumentoemision)
      and (coalesce(p_serie, '') = '' or d.doce_serie = p_serie)
      and (coalesce(p_numero, '') = '' or d.doce_numero = p_numero::int)
      and (coalesce(p_razonsocial, '') = '' or d.doce_clienterazonsocial ilike '%' || p_razonsocial || '%')
      and (p_estadocdr is null or d.doce_estadocdr = p_estadocdr::int)
      and (coalesce(d.doce_estado, 1) <> 0) = p_estado
    order by d.doce_fechaemision, d.doce_tipodocumento, d.doce_serie, d.doce_numero
$$;

-- GARTEVO: collection state of an issued invoice (no row = pending, Estado 1 by the reader's default).
create table if not exists dbo.gartevo_cobranza (
    doce_id int primary key,
    gcob_tipooperacion text, gcob_estado smallint, gcob_observaciones text
);

-- Active invoices of an issuer (one client, or all when @RucCliente is not sent) with the last credit note that
-- modifies each one; DateLastEmision is the client's latest invoice date; Plataforma that of the issuing user.
create or replace function dbo."spGARTEVO_Reporte_Cobranzas"(p_rucempresa text, p_ruccliente text default null)
returns table("Ruc" text, "RazonSocial" text, "Serie" text, "Numero" text, "FechaEmision" timestamp, "FechaVencimiento" timestamp,
    "Moneda" text, "Importe" numeric, "DateLastEmision" timestamp, "TipoOperacion" text, "Plataforma" text, "SerieNC" text,
    "NumeroNC" text, "FechaEmisionNC" timestamp, "Estado" smallint, "Observaciones" text)
language sql stable as $$
    select d.doce_clientedocumento, d.doce_clienterazonsocial, d.doce_serie, d.doce_numero::text, d.doce_fechaemision,
        d.doce_fechavencimiento, d.doce_moneda, d.doce_importetotal,
        max(d.doce_fechaemision) over (partition by d.doce_clientedocumento), g.gcob_tipooperacion, u.usua_plataforma,
        nc.doce_serie, nc.doce_numero::text, nc.doce_fechaemision, g.gcob_estado, g.gcob_observaciones
    from dbo.documento_electronico d
    left join dbo.gartevo_cobranza g on g.doce_id = d.doce_id
    left join dbo.usuario u on u.emis_idemisor = d.emis_idemisor and u.usua_idusuario = d.usua_idusuario
    left join lateral (
        select n.doce_serie, n.doce_numero, n.doce_fechaemision from dbo.documento_electronico n
        where n.emis_idemisor = d.emis_idemisor and n.doce_tipodocumento = '07' and coalesce(n.doce_estado, 1) <> 0
          and n.doce_tipodocumentoreferencia = d.doce_tipodocumento and n.doce_seriereferencia = d.doce_serie
          and n.doce_numeroreferencia = d.doce_numero
        order by n.doce_fechaemision desc limit 1) nc on true
    where d.emis_idemisor = p_rucempresa and d.doce_tipodocumento = '01' and coalesce(d.doce_estado, 1) <> 0
      and (p_ruccliente is null or d.doce_clientedocumento = p_ruccliente)
    order by d.doce_fechaemision, d.doce_serie, d.doce_numero
$$;

-- GARTEVO: airlines an issuer works with.
create table if not exists dbo.gartevo_aerolinea (
    emis_idemisor varchar(11),
    aero_codigo text,
    aero_nombre text, aero_estado text,
    primary key (emis_idemisor, aero_codigo)
);

create or replace function dbo."spGARTEVO_Reporte_Aerolineas"(p_rucempresa text)
returns table(codigo text, nombre text, estado text) language sql stable as $$
    select aero_codigo, aero_nombre, aero_estado from dbo.gartevo_aerolinea where emis_idemisor = p_rucempresa order by aero_codigo
$$;
