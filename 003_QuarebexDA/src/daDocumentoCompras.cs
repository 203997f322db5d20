/*
 * Reads purchase-report rows from a SQL Server stored procedure into a report object. Listar turns
 * its string filters into typed parameters on a caller-supplied connection. It then maps each
 * reader row to a beDocumentoCompradb, converting decimals to doubles and dates to es-PE formatted
 * strings, and collects the rows in beReporteCompra. ExecuteReader needs an open connection, and
 * this code neither opens nor closes it, so the caller must open it first and owns its lifetime.
 * ListarUltimasEmisiones returns an empty report without running a command.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quarebex.DA
{
    public class daDocumentoCompras
    {
        /// <summary>
        /// FechaInicio and FechaFin must be null, empty or in "yyyy-MM-dd" form, or ParseExact
        /// throws FormatException before the query runs. RucCliente and tipoFecha must not be null,
        /// since Trim is called on them. When the procedure returns no rows, the result has an
        /// empty list and CantidadRegistro keeps its default.
        /// </summary>
        public beReporteCompra Listar(SqlConnection oConnection, string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            // The list is created up front so callers get an empty list rather than null when no
            // rows come back.
            var result = new beReporteCompra()
            {
                DocumentoCompradb = new List<beDocumentoCompradb>()
            };
            beDocumentoCompradb oResult = null;

            if (nombreProveedor == "todos")
            {
                nombreProveedor = null;
            }

            using (var oCommand = new SqlCommand("dbo.spDocumentoElectronico_Listar", oConnection))
            {
                // The timeout is 600 seconds (ten minutes), instead of the ADO.NET default of 30
                // seconds.
                oCommand.CommandTimeout = 600;
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdCliente", SqlDbType.VarChar).Value = RucCliente.Trim();
                // A null or empty date is sent as DBNull. A parsed date carries a midnight time
                // part, because the format has no time.
                oCommand.Parameters.Add("@FechaInicio", SqlDbType.DateTime).Value = String.IsNullOrEmpty(FechaInicio) ? DBNull.Value : (object)DateTime.ParseExact(FechaInicio, "yyyy-MM-dd", System.Globalization.CultureInfo.GetCultureInfo("es-PE"));
                oCommand.Parameters.Add("@FechaFin", SqlDbType.DateTime).Value = String.IsNullOrEmpty(FechaFin) ? DBNull.Value : (object)DateTime.ParseExact(FechaFin, "yyyy-MM-dd", System.Globalization.CultureInfo.GetCultureInfo("es-PE"));
                oCommand.Parameters.Add("@TipoFecha", SqlDbType.VarChar).Value = tipoFecha.Trim();
                // A whitespace-only name is neither null nor empty, so it is trimmed to "" and
                // sent as an empty string, not DBNull.
                oCommand.Parameters.Add("@NombreProveedor", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(nombreProveedor) ? nombreProveedor.Trim() : (object)DBNull.Value;

                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    // CantidadRegistro is only assigned inside this branch, so it is set only when
                    // at least one row exists.
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            // A new object is created for each row, so each list entry is distinct
                            // even though the oResult variable is reused.
                            oResult = new beDocumentoCompradb();

                            // Every column is checked for DBNull before it is cast, and a null
                            // column leaves the property at its default. Each cast assumes the
                            // column's SQL type, so a varchar read as DateTime, for instance,
                            // throws InvalidCastException.
                            if (!DBNull.Value.Equals(oReader["DocE_IdCliente"])) { oResult.IdCliente = (String)oReader["DocE_IdCliente"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_TipoIdCliente"])) { oResult.TipoIdCliente = (String)oReader["DocE_TipoIdCliente"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_TipoIdClienteText"])) { oResult.TipoIdClienteText = (String)oReader["DocE_TipoIdClienteText"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_Cliente"])) { oResult.Cliente = (String)oReader["DocE_Cliente"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_IdProveedor"])) { oResult.IdProveedor = (String)oReader["DocE_IdProveedor"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_TipoIdProveedor"])) { oResult.TipoIdProveedor = (String)oReader["DocE_TipoIdProveedor"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_TipoIdProveedorText"])) { oResult.TipoIdProveedorText = (String)oReader["DocE_TipoIdProveedorText"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_Proveedor"])) { oResult.Proveedor = (String)oReader["DocE_Proveedor"]; }
                            // Dates become "dd/MM/yyyy" strings and the time of day is dropped
                            // here. The time is kept separately in HoraEmision.
                            if (!DBNull.Value.Equals(oReader["DocE_FechaEmision"])) { oResult.FechaEmision = ((DateTime)oReader["DocE_FechaEmision"]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            // The "c" TimeSpan format gives hh:mm:ss; for example, 14 h 5 min 9 s
                            // becomes "14:05:09". A seven-digit fraction is appended only when
                            // there are fractional seconds.
                            if (!DBNull.Value.Equals(oReader["DocE_HoraEmision"])) { oResult.HoraEmision = ((TimeSpan)oReader["DocE_HoraEmision"]).ToString("c"); }
                            if (!DBNull.Value.Equals(oReader["DocE_IdCat01"])) { oResult.IdCat01 = (String)oReader["DocE_IdCat01"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_IdCat01Text"])) { oResult.IdCat01Text = (String)oReader["DocE_IdCat01Text"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_Serie"])) { oResult.Serie = (String)oReader["DocE_Serie"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_Numero"])) { oResult.Numero = Convert.ToInt32((String)oReader["DocE_Numero"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Moneda"])) { oResult.Moneda = (String)oReader["DocE_Moneda"]; }
                            // Monetary decimals are converted to double, which keeps only about 15
                            // to 17 significant digits.
                            if (!DBNull.Value.Equals(oReader["DocE_BaseImponible"])) { oResult.BaseImponible = Convert.ToDouble((decimal)oReader["DocE_BaseImponible"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Igv"])) { oResult.Igv = Convert.ToDouble((decimal)oReader["DocE_Igv"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Isc"])) { oResult.Isc = Convert.ToDouble((decimal)oReader["DocE_Isc"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_OtrosCargos"])) { oResult.OtrosCargos = Convert.ToDouble((decimal)oReader["DocE_OtrosCargos"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_OtrosTributos"])) { oResult.OtrosTributos = Convert.ToDouble((decimal)oReader["DocE_OtrosTributos"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Gravada"])) { oResult.Gravada = Convert.ToDouble((decimal)oReader["DocE_Gravada"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Inafecta"])) { oResult.Inafecta = Convert.ToDouble((decimal)oReader["DocE_Inafecta"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Exonerada"])) { oResult.Exonerada = Convert.ToDouble((decimal)oReader["DocE_Exonerada"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Exportacion"])) { oResult.Exportacion = Convert.ToDouble((decimal)oReader["DocE_Exportacion"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Importe"])) { oResult.Importe = Convert.ToDouble((decimal)oReader["DocE_Importe"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_TipoCambio"])) { oResult.TipoCambio = Convert.ToDouble((decimal)oReader["DocE_TipoCambio"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_ImporteTipoCambio"])) { oResult.ImporteTipoCambio = Convert.ToDouble((decimal)oReader["DocE_ImporteTipoCambio"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_Percepcion"])) { oResult.Percepcion = Convert.ToDouble((decimal)oReader["DocE_Percepcion"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_ImporteTotal"])) { oResult.ImporteTotal = Convert.ToDouble((decimal)oReader["DocE_ImporteTotal"]); }
                            if (!DBNull.Value.Equals(oReader["DocE_IdCat01Relacionado"])) { oResult.IdCat01Relacionado = (String)oReader["DocE_IdCat01Relacionado"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_IdCat01RelacionadoText"])) { oResult.IdCat01RelacionadoText = (String)oReader["DocE_IdCat01RelacionadoText"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_SerieRelacionado"])) { oResult.SerieRelacionado = (String)oReader["DocE_SerieRelacionado"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_NumeroRelacionado"])) { oResult.NumeroRelacionado = (String)oReader["DocE_NumeroRelacionado"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_CodEstadoCdr"])) { oResult.CodEstadoCdr = (String)oReader["DocE_CodEstadoCdr"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_EstadoCdr"])) { oResult.EstadoCdr = (String)oReader["DocE_EstadoCdr"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_LastDateCdr"])) { oResult.LastDateCdr = ((DateTime)oReader["DocE_LastDateCdr"]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            // NroEnvios and Estado are unboxed straight to int, so the columns
                            // must be SQL int. A smallint or bigint column would throw
                            // InvalidCastException.
                            if (!DBNull.Value.Equals(oReader["DocE_NroEnvios"])) { oResult.NroEnvios = (int)oReader["DocE_NroEnvios"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_Estado"])) { oResult.Estado = (int)oReader["DocE_Estado"]; }
                            if (!DBNull.Value.Equals(oReader["DocE_FechaCreacion"])) { oResult.FechaCreacion = ((DateTime)oReader["DocE_FechaCreacion"]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            if (!DBNull.Value.Equals(oReader["DocE_FechaActualizacion"])) { oResult.FechaActualizacion = ((DateTime)oReader["DocE_FechaActualizacion"]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            if (!DBNull.Value.Equals(oReader["DocE_FechaCreacion"])) { oResult.HoraCreacion = ((DateTime)oReader["DocE_FechaCreacion"]).ToString("hh:mm:ss tt", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            if (!DBNull.Value.Equals(oReader["DocE_FechaActualizacion"])) { oResult.HoraActualizacion = ((DateTime)oReader["DocE_FechaActualizacion"]).ToString("hh:mm:ss tt", System.Globalization.CultureInfo.GetCultureInfo("es-PE")); }
                            if (!DBNull.Value.Equals(oReader["DocE_CreatedBy"])) { oResult.CreatedBy = (String)oReader["DocE_CreatedBy"]; }

                            result.DocumentoCompradb.Add(oResult);
                        }
                        // Count() over the list equals the number of rows read in the loop.
                        result.CantidadRegistro = result.DocumentoCompradb.Count();
                    }
                }
            }

            return result;
        }

        public beReporteCompra ListarUltimasEmisiones(SqlConnection oConnection, string RucCliente, int Cantidad)
        {
            // The list is non-null, so callers can enumerate it directly. CantidadRegistro is left
            // at its default.
            var result = new beReporteCompra()
            {
                DocumentoCompradb = new List<beDocumentoCompradb>()
            };

            return result;
        }
    }
}
