/*
 * Runs two reporting stored procedures on a SqlConnection the caller supplies and maps each result
 * row to a business-entity object. ListarReporteContaSis is synchronous: it turns string filter
 * values into typed parameters, maps a few sentinel texts to "no filter" and sends the optional
 * parameters only when they are set. ListarReporteFacturacion is asynchronous: it passes its date
 * strings through unchanged and stores several numeric and date columns as text. Both methods read
 * columns by name, and a DBNull column leaves that property at its default. Neither method opens
 * or closes the connection, so it must already be open.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quarebex.DA
{
    public class daReporte
    {
        /// <summary>
        /// The filters arrive as strings with sentinel defaults: "" means no document type, series
        /// or company name, "0" means no number, "-1" means any CDR state, and "false" means
        /// documents that are not cancellations. The literal text "null" is also treated as empty
        /// for Serie and RazonSocial.
        /// </summary>
        public List<beReporteDocumentoElectronicoContaSis> ListarReporteContaSis(SqlConnection oConnection, string IdEmisor, string Desde, string Hasta, string TipoDocumentoEmision = "", string Serie = "", string Numero = "0", string RazonSocial = "", string EstadoCDR = "-1", string EsBaja = "false")
        {
            var lReporte = new List<beReporteDocumentoElectronicoContaSis>();
            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot parse. The same conversion is applied to Hasta.
            var dDesde = Convert.ToDateTime(Desde);
            var dHasta = Convert.ToDateTime(Hasta);
            var iEstadoCDR = Convert.ToInt32(EstadoCDR);
            // Only the exact text "false" gives false. "False", "0" and "" all give true.
            var bEsBaja = EsBaja == "false" ? false : true;
            // Both this line and the next map the literal text "null", which can arrive from a
            // query string, to empty so the matching parameter is skipped below.
            var sRazonSocial = RazonSocial == "null" ? "" : RazonSocial;
            var sSerie = Serie == "null" ? "" : Serie;

            using (var oCommand = new SqlCommand("dbo.uspReporte_DocumentoElectronico_ListarContaSis", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // The timeout is 600 seconds, for large date ranges.
                oCommand.CommandTimeout = 600;
                oCommand.Parameters.AddWithValue("@IDEMISOR", IdEmisor);
                oCommand.Parameters.AddWithValue("@DESDE", dDesde);
                oCommand.Parameters.AddWithValue("@HASTA", dHasta);
                // Parameters left out here and below are not sent at all. SQL Server then uses the
                // default declared by the procedure for each one.
                if (!string.IsNullOrEmpty(TipoDocumentoEmision)) { oCommand.Parameters.AddWithValue("@TIPODOCUMENTOEMISION", TipoDocumentoEmision); }
                if (!string.IsNullOrEmpty(sSerie)) { oCommand.Parameters.AddWithValue("@SERIE", sSerie); }
                // Numero is passed as text, not parsed. "0" gives the parameter a null value
                // instead of sending a number.
                oCommand.Parameters.AddWithValue("@NUMERO", Numero == "0" ? null : Numero);
                if (!string.IsNullOrEmpty(sRazonSocial)) { oCommand.Parameters.AddWithValue("@RAZONSOCIAL", sRazonSocial); }
                // The parsed integer decides whether the parameter is added, but the original
                // string is sent. For example, "2" gives 2 != -1, so the parameter value is "2".
                if (iEstadoCDR != -1) { oCommand.Parameters.AddWithValue("@ESTADOCDR", EstadoCDR); }
                // @ESTADO is the inverse of EsBaja. EsBaja "false" sends true and any other text
                // sends false.
                oCommand.Parameters.AddWithValue("@ESTADO", !bEsBaja);

                using (var oDr = oCommand.ExecuteReader())
                {
                    // When there are no rows the loop is skipped and an empty list is returned,
                    // never null.
                    if (oDr.HasRows)
                    {
                        while (oDr.Read())
                        {
                            var oReporte = new beReporteDocumentoElectronicoContaSis();
                            // Each cast below unboxes directly, so the column's SQL type must
                            // match exactly: int, datetime, varchar or decimal. A bigint or float
                            // column would throw InvalidCastException, and a missing column name
                            // throws IndexOutOfRangeException.
                            if (!DBNull.Value.Equals(oDr["CorrelativoMes"])) { oReporte.CorrelativoMes = (int)oDr["CorrelativoMes"]; }
                            if (!DBNull.Value.Equals(oDr["FechaEmision"])) { oReporte.FechaEmision = (DateTime)oDr["FechaEmision"]; }
                            if (!DBNull.Value.Equals(oDr["FechaVencimiento"])) { oReporte.FechaVencimiento = (DateTime)oDr["FechaVencimiento"]; }
                            if (!DBNull.Value.Equals(oDr["TipoDocumentoEmision"])) { oReporte.TipoDocumentoEmision = (string)oDr["TipoDocumentoEmision"]; }
                            if (!DBNull.Value.Equals(oDr["SerieEmision"])) { oReporte.SerieEmision = (string)oDr["SerieEmision"]; }
                            if (!DBNull.Value.Equals(oDr["NumeroEmision"])) { oReporte.NumeroEmision = (int)oDr["NumeroEmision"]; }
                            if (!DBNull.Value.Equals(oDr["FechaEmisionModifica"])) { oReporte.FechaEmisionModifica = (DateTime)oDr["FechaEmisionModifica"]; }
                            if (!DBNull.Value.Equals(oDr["TipoDocumentoEmisionModifica"])) { oReporte.TipoDocumentoEmisionModifica = (string)oDr["TipoDocumentoEmisionModifica"]; }
                            if (!DBNull.Value.Equals(oDr["SerieEmisionModifica"])) { oReporte.SerieEmisionModifica = (string)oDr["SerieEmisionModifica"]; }
                            if (!DBNull.Value.Equals(oDr["NumeroEmisionModifica"])) { oReporte.NumeroEmisionModifica = (int)oDr["NumeroEmisionModifica"]; }
                            if (!DBNull.Value.Equals(oDr["TipoDocumentoCliente"])) { oReporte.TipoDocumentoCliente = (string)oDr["TipoDocumentoCliente"]; }
                            if (!DBNull.Value.Equals(oDr["NumeroDocumentoCliente"])) { oReporte.NumeroDocumentoCliente = (string)oDr["NumeroDocumentoCliente"]; }
                            if (!DBNull.Value.Equals(oDr["RazonSocialCliente"])) { oReporte.RazonSocialCliente = (string)oDr["RazonSocialCliente"]; }
                            if (!DBNull.Value.Equals(oDr["Moneda"])) { oReporte.Moneda = (string)oDr["Moneda"]; }
                            // Money columns are cast to decimal, so they must come back as SQL
                            // decimal or numeric, not money stored as float.
                            if (!DBNull.Value.Equals(oDr["TotalBaseImponible"])) { oReporte.TotalBaseImponible = (decimal)oDr["TotalBaseImponible"]; }
                            if (!DBNull.Value.Equals(oDr["TotalGravado"])) { oReporte.TotalGravado = (decimal)oDr["TotalGravado"]; }
                            if (!DBNull.Value.Equals(oDr["TotalExonerado"])) { oReporte.TotalExonerado = (decimal)oDr["TotalExonerado"]; }
                            if (!DBNull.Value.Equals(oDr["TotalInafecto"])) { oReporte.TotalInafecto = (decimal)oDr["TotalInafecto"]; }
                            if (!DBNull.Value.Equals(oDr["TotalExportacion"])) { oReporte.TotalExportacion = (decimal)oDr["TotalExportacion"]; }
                            if (!DBNull.Value.Equals(oDr["TotalIGV"])) { oReporte.TotalIGV = (decimal)oDr["TotalIGV"]; }
                            if (!DBNull.Value.Equals(oDr["TotalISC"])) { oReporte.TotalISC = (decimal)oDr["TotalISC"]; }
                            if (!DBNull.Value.Equals(oDr["TotalOtroTributos"])) { oReporte.TotalOtroTributos = (decimal)oDr["TotalOtroTributos"]; }
                            if (!DBNull.Value.Equals(oDr["TotalOtrosCargos"])) { oReporte.TotalOtrosCargos = (decimal)oDr["TotalOtrosCargos"]; }
                            if (!DBNull.Value.Equals(oDr["ImporteTotal"])) { oReporte.ImporteTotal = (decimal)oDr["ImporteTotal"]; }
                            if (!DBNull.Value.Equals(oDr["TipoCambio"])) { oReporte.TipoCambio = (decimal)oDr["TipoCambio"]; }
                            if (!DBNull.Value.Equals(oDr["ImporteTotalDolares"])) { oReporte.ImporteTotalDolares = (decimal)oDr["ImporteTotalDolares"]; }
                            if (!DBNull.Value.Equals(oDr["CondicionPago"])) { oReporte.CondicionPago = (string)oDr["CondicionPago"]; }
                            if (!DBNull.Value.Equals(oDr["CodigoCentroCosto"])) { oReporte.CodigoCentroCosto = (string)oDr["CodigoCentroCosto"]; }
                            if (!DBNull.Value.Equals(oDr["CodigoCentroCosto2"])) { oReporte.CodigoCentroCosto2 = (string)oDr["CodigoCentroCosto2"]; }
                            if (!DBNull.Value.Equals(oDr["CuentaContableBaseImponible"])) { oReporte.CuentaContableBaseImponible = (string)oDr["CuentaContableBaseImponible"]; }
                            if (!DBNull.Value.Equals(oDr["CuentaContableOtrosTributos"])) { oReporte.CuentaContableOtrosTributos = (string)oDr["CuentaContableOtrosTributos"]; }
                            if (!DBNull.Value.Equals(oDr["CuentaContableTotal"])) { oReporte.CuentaContableTotal = (string)oDr["CuentaContableTotal"]; }
                            if (!DBNull.Value.Equals(oDr["RegimenEspecial"])) { oReporte.RegimenEspecial = (string)oDr["RegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["PorcentajeRegimenEspecial"])) { oReporte.PorcentajeRegimenEspecial = (decimal)oDr["PorcentajeRegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["ImporteRegimenEspecial"])) { oReporte.ImporteRegimenEspecial = (decimal)oDr["ImporteRegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["SerieRegimenEspecial"])) { oReporte.SerieRegimenEspecial = (string)oDr["SerieRegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["NumeroRegimenEspecial"])) { oReporte.NumeroRegimenEspecial = (int)oDr["NumeroRegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["FechaRegimenEspecial"])) { oReporte.FechaRegimenEspecial = (DateTime)oDr["FechaRegimenEspecial"]; }
                            if (!DBNull.Value.Equals(oDr["CodigoPresupuesto"])) { oReporte.CodigoPresupuesto = (string)oDr["CodigoPresupuesto"]; }
                            if (!DBNull.Value.Equals(oDr["PorcentajeIGV"])) { oReporte.PorcentajeIGV = (decimal)oDr["PorcentajeIGV"]; }
                            if (!DBNull.Value.Equals(oDr["Glosa"])) { oReporte.Glosa = (string)oDr["Glosa"]; }
                            if (!DBNull.Value.Equals(oDr["MedioPago"])) { oReporte.MedioPago = (string)oDr["MedioPago"]; }
                            if (!DBNull.Value.Equals(oDr["CondicionPercepcion"])) { oReporte.CondicionPercepcion = (string)oDr["CondicionPercepcion"]; }
                            // Every row gets its own new instance, so the list holds no shared
                            // references.
                            lReporte.Add(oReporte);
                        }
                    }
                }
            }
            return lReporte;
        }

        /// <summary>
        /// The two date strings are sent as nvarchar through AddWithValue. SQL Server converts them
        /// to dates itself, so the accepted text format depends on the server's language and date
        /// settings.
        /// </summary>
        public async Task<List<beReporteFacturacion>> ListarReporteFacturacion(SqlConnection oConnection, string FechaInicio, string FechaFin)
        {
            var lReporte = new List<beReporteFacturacion>();
            using (var oCommand = new SqlCommand("dbo.uspReporte_FacturacionElectronica_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.CommandTimeout = 600;
                oCommand.Parameters.AddWithValue("@FechaInicio", FechaInicio);
                oCommand.Parameters.AddWithValue("@FechaFin", FechaFin);

                // The await needs an open connection. No other command may be running on it unless
                // MARS is enabled.
                using (var oDr = await oCommand.ExecuteReaderAsync())
                {
                    if (oDr.HasRows)
                    {
                        while (await oDr.ReadAsync())
                        {
                            var oReporte = new beReporteFacturacion();
                            // IndicadorEmisionEscala must be a SQL bit column for this bool cast
                            // to succeed.
                            if (!DBNull.Value.Equals(oDr["IndicadorEmisionEscala"])) { oReporte.IndicadorEmisionEscala = (bool)oDr["IndicadorEmisionEscala"]; }
                            // Convert.ToString uses the current thread culture, so 3.75 becomes
                            // "3,75" under a culture whose decimal separator is a comma.
                            // MontoDeuda below behaves the same way.
                            if (!DBNull.Value.Equals(oDr["TipoCambio"])) { oReporte.TipoCambio = Convert.ToString((decimal)oDr["TipoCambio"]); }
                            // The TipoFacturacion column is stored in the Detalle property, not in
                            // a property of the same name.
                            if (!DBNull.Value.Equals(oDr["TipoFacturacion"])) { oReporte.Detalle = (string)oDr["TipoFacturacion"]; }
                            if (!DBNull.Value.Equals(oDr["Ruc"])) { oReporte.Ruc = (string)oDr["Ruc"]; }
                            if (!DBNull.Value.Equals(oDr["RazonSocial"])) { oReporte.RazonSocial = (string)oDr["RazonSocial"]; }
                            // The count is read as int and then turned into text, so the column
                            // must be int, not bigint.
                            if (!DBNull.Value.Equals(oDr["CantidadDocumentoEmitido"])) { oReporte.CantidadDocumentoEmitido = Convert.ToString((int)oDr["CantidadDocumentoEmitido"]); }
                            // The three Emis_ columns are cast straight to string, so they must be
                            // character columns.
                            if (!DBNull.Value.Equals(oDr["Emis_CuotaDocumento"])) { oReporte.Emis_CuotaDocumento = (string)oDr["Emis_CuotaDocumento"]; }
                            if (!DBNull.Value.Equals(oDr["Emis_MonedaDocumento"])) { oReporte.Emis_MonedaDocumento = (string)oDr["Emis_MonedaDocumento"]; }
                            if (!DBNull.Value.Equals(oDr["Emis_CantidadDocumento"])) { oReporte.Emis_CantidadDocumento = (string)oDr["Emis_CantidadDocumento"]; }
                            if (!DBNull.Value.Equals(oDr["MontoDeuda"])) { oReporte.MontoDeuda = Convert.ToString((decimal)oDr["MontoDeuda"]); }
                            if (!DBNull.Value.Equals(oDr["Tipoplan"])) { oReporte.Tipoplan = (string)oDr["Tipoplan"]; }
                            // The date is formatted with the current culture's default date and
                            // time pattern, so the text differs between cultures.
                            if (!DBNull.Value.Equals(oDr["FechaFacturada"])) { oReporte.FechaFacturada = Convert.ToString((DateTime)oDr["FechaFacturada"]); }
                            lReporte.Add(oReporte);
                        }
                    }
                }
            }
            return lReporte;
        }
    }
}
