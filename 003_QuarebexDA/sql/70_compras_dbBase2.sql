-- Purchase register on dbBase2 (database quarebex2): documents a client (buyer) received from its suppliers.
set client_min_messages = warning;
create schema if not exists dbo;

-- spDocumentoElectronico_Listar
create table if not exists dbo.documento_compra (
    doce_idcliente text, doce_tipoidcliente text, doce_tipoidclientetext text, doce_cliente text,
    doce_idproveedor text, doce_tipoidproveedor text, doce_tipoidproveedortext text, doce_proveedor text,
    doce_fechaemision timestamp, doce_horaemision time,
    doce_idcat01 text, doce_idcat01text text, doce_serie text, doce_numero text, doce_moneda text,
    doce_baseimponible numeric, doce_igv numeric, doce_isc numeric, doce_otroscargos numeric, doce_otrostributos numeric,
    doce_gravada numeric, doce_inafecta numeric, doce_exonerada numeric, doce_exportacion numeric, doce_importe numeric,
    doce_tipocambio numeric, doce_importetipocambio numeric, doce_percepcion numeric, doce_importetotal numeric,
    doce_idcat01relacionado text, doce_idcat01relacionadotext text, doce_serierelacionado text, doce_numerorelacionado text,
    doce_codestadocdr text, doce_estadocdr text, doce_lastdatecdr timestamp, doce_nroenvios int, doce_estado int,
    doce_fechacreacion timestamp, doce_fechaactualizacion timestamp, doce_createdby text,
    primary key (doce_idcliente, doce_idproveedor, doce_idcat01, doce_serie, doce_numero)
);

-- @TipoFecha 'FE' bounds the issue date, 'FR' the registration date, inclusive; a NULL bound is open.
-- @NombreProveedor NULL lists every supplier.
create or replace function dbo."spDocumentoElectronico_Listar"(p_idcliente text, p_fechainicio timestamp default null,
    p_fechafin timestamp default null, p_tipofecha text default 'FE', p_nombreproveedor text default null)
returns table("DocE_IdCliente" text, "DocE_TipoIdCliente" text, "DocE_TipoIdClienteText" text, "DocE_Cliente" text,
    "DocE_IdProveedor" text, "DocE_TipoIdProveedor" text, "DocE_TipoIdProveedorText" text, "DocE_Proveedor" text,
    "DocE_FechaEmision" timestamp, "DocE_HoraEmision" time, "DocE_IdCat01" text, "DocE_IdCat01Text" text,
    "DocE_Serie" text, "DocE_Numero" text, "DocE_Moneda" text,
    "DocE_BaseImponible" numeric, "DocE_Igv" numeric, "DocE_Isc" numeric, "DocE_OtrosCargos" numeric, "DocE_OtrosTributos" numeric,
    "DocE_Gravada" numeric, "DocE_Inafecta" numeric, "DocE_Exonerada" numeric, "DocE_Exportacion" numeric, "DocE_Importe" numeric,
    "DocE_TipoCambio" numeric, "DocE_ImporteTipoCambio" numeric, "DocE_Percepcion" numeric, "DocE_ImporteTotal" numeric,
    "DocE_IdCat01Relacionado" text, "DocE_IdCat01RelacionadoText" text, "DocE_SerieRelacionado" text, "DocE_NumeroRelacionado" text,
    "DocE_CodEstadoCdr" text, "DocE_EstadoCdr" text, "DocE_LastDateCdr" timestamp, "DocE_NroEnvios" int, "DocE_Estado" int,
    "DocE_FechaCreacion" timestamp, "DocE_FechaActualizacion" timestamp, "DocE_CreatedBy" text)
language sql stable as $$
    select c.doce_idcliente, c.doce_tipoidcliente, c.doce_tipoidclientetext, c.doce_cliente,
        c.doce_idproveedor, c.doce_tipoidproveedor, c.doce_tipoidproveedortext, c.doce_proveedor,
        c.doce_fechaemision, c.doce_horaemision, c.doce_idcat01, c.doce_idcat01text, c.doce_serie, c.doce_numero, c.doce_moneda,
        c.doce_baseimponible, c.doce_igv, c.doce_isc, c.doce_otroscargos, c.doce_otrostributos,
        c.doce_gravada, c.doce_inafecta, c.doce_exonerada, c.doce_exportacion, c.doce_importe,
        c.doce_tipocambio, c.doce_importetipocambio, c.doce_percepcion, c.doce_importetotal,
        c.doce_idcat01relacionado, c.doce_idcat01relacionadotext, c.doce_serierelacionado, c.doce_numerorelacionado,
        c.doce_codestadocdr, c.doce_estadocdr, c.doce_lastdatecdr, c.doce_nroenvios, c.doce_estado,
        c.doce_fechacreacion, c.doce_fechaactualizacion, c.doce_createdby
    from dbo.documento_compra c
    cross join lateral (select case when upper(p_tipofecha) = 'FR' then c.doce_fechacreacion else c.doce_fechaemision end::date as fecha) f
    where c.doce_idcliente = p_idcliente
      and (p_fechainicio is null or f.fecha >= p_fechainicio::date)
      and (p_fechafin is null or f.fecha <= p_fechafin::date)
      and (p_nombreproveedor is null or upper(c.doce_proveedor) = upper(p_nombreproveedor))
    order by c.doce_fechaemision desc, c.doce_serie, c.doce_numero
$$;
