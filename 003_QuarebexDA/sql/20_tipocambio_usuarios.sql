-- Exchange rates (dbo.tipo_cambio) and the issuer/user look-ups of password recovery (dbo.emisor, dbo.usuario).

-- daTipoCambio.fObtener (TipoCambio_Obtener): @Fecha is the operation's text, read as 'yyyy-MM-dd' like the Fecha of
-- TipoCambioSunat_Obtener (another form raises an error, which the caller logs and turns into 0); @Moneda a catálogo 02 code.
create or replace function dbo."uspTransaccion_TipoCambio_Obtener"(p_fecha text, p_moneda text)
returns table("Venta" numeric) language sql stable as $$
    select tcam_montocambio from dbo.tipo_cambio
    where tcam_fecha = to_date(p_fecha, 'YYYY-MM-DD') and ca02_id = p_moneda
$$;

-- daTipoCambioSunat.fObtenerSunat: the stored rate of one day and currency.
create or replace function dbo."uspTransaccion_TipoCambio_Obtener2"(p_tcam_fecha date, p_ca02_id text)
returns table("TCam_MontoCambio" numeric) language sql stable as $$
    select tcam_montocambio from dbo.tipo_cambio where tcam_fecha = p_tcam_fecha and ca02_id = p_ca02_id
$$;

create or replace function dbo."uspServicio_Emisor_Obtener_x_ruc"(p_ruc text)
returns table("Emis_IdEmisor" text, "Emis_RazonSocial" text, "Emis_Direccion" text, "Emis_EnProduccion" smallint)
language sql stable as $$
    select emis_idemisor, emis_razonsocial, emis_direccion, emis_enproduccion from dbo.emisor where emis_idemisor = p_ruc
$$;

-- User by login name or by e-mail within an issuer; both compared ignoring case, as SQL Server's default collation does.
create or replace function dbo."uspServicio_Usuario_Obtener_x_Id"(p_usuarioid text, p_emisorid text)
returns table("Usua_IdUsuario" text, "Emis_IdEmisor" text, "Usua_Nombres" text, "Usua_Paterno" text, "Usua_Materno" text,
              "Usua_Correo" text, "Usua_RestauroClave" boolean, "Usua_FechaRestauroClave" timestamp, "Usua_Estado" smallint)
language sql stable as $$
    select usua_idusuario, emis_idemisor, usua_nombres, usua_paterno, usua_materno, usua_correo,
           usua_restauroclave, usua_fecharestauroclave, usua_estado
    from dbo.usuario where emis_idemisor = p_emisorid and lower(usua_idusuario) = lower(p_usuarioid)
$$;

create or replace function dbo."uspServicio_Usuario_Obtener_x_Correo"(p_correo text, p_emisorid text)
returns table("Usua_IdUsuario" text, "Emis_IdEmisor" text, "Usua_Nombres" text, "Usua_Paterno" text, "Usua_Materno" text,
              "Usua_Correo" text, "Usua_RestauroClave" boolean, "Usua_FechaRestauroClave" timestamp, "Usua_Estado" smallint)
language sql stable as $$
    select usua_idusuario, emis_idemisor, usua_nombres, usua_paterno, usua_materno, usua_correo,
           usua_restauroclave, usua_fecharestauroclave, usua_estado
    from dbo.usuario where emis_idemisor = p_emisorid and lower(usua_correo) = lower(p_correo)
$$;
