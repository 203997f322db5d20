/*
 * Runs a paged stored-procedure query over sales documents and their submission status, turning
 * the caller's text filters into typed SQL parameters. fEnvioSunat builds the command, reads each
 * result row into a beReporteEnvioSunat with database nulls mapped to empty strings or zero, and
 * returns a single object. The SqlConnection comes from the caller, and this code neither opens
 * nor closes it.
 */
using Quarebex.BE;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daEnvioSunat
    {
        /// <summary>
        /// Reads the documents of the sales-report filters with their submission status. Each row
        /// replaces the previous object, so only the last row of the page is returned; with no rows
        /// the result is a blank instance.
        /// </summary>
        public beReporteEnvioSunat fEnvioSunat(SqlConnection oConnection, string Ruc, String TipoDocumento, String Serie, String Numero,String FechaInicio, String FechaFin,
                                                String Estado,String EstadoCDR,String IndicePagina,String CantidadRegistro
            )
        {
            beReporteEnvioSunat oReporteEnvioSunat = new beReporteEnvioSunat();
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_EnvioSunat_Listar", oConnection))
            {
                // The timeout is in seconds, so a slow report may run for up to ten minutes before
                // the command is abandoned.
                oSqlCommand.CommandTimeout = 600;
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc.Trim();
                oSqlCommand.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento.Trim();
                // Serie and Numero must not be null because Trim is called on them first. Empty or
                // whitespace-only values are sent as DBNull rather than as an empty string.
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(Serie.Trim()) ? (object)Serie.Trim() : DBNull.Value;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(Numero.Trim()) ? (object)Numero.Trim() : DBNull.Value;
                // Same ddMMyyyy dates as daDocumentoAdicional.fVentas.
                oSqlCommand.Parameters.Add("@FInicio", SqlDbType.DateTime).Value = string.IsNullOrEmpty(FechaInicio) ? DBNull.Value : (object)new DateTime(Convert.ToInt16(FechaInicio.Remove(0, 4)), Convert.ToInt16(FechaInicio.Substring(2, 2)), Convert.ToInt16(FechaInicio.Remove(2)));
                // Characters from index 4 onward become the year, index 2 and 3 the month, and the
                // first two the day. A non-digit fails in Convert.ToInt16, and an impossible day
                // or month fails in the DateTime constructor. Unlike the other filters, these
                // strings are not trimmed, so a whitespace-only value is parsed rather than
                // treated as empty.
                oSqlCommand.Parameters.Add("@FFin", SqlDbType.DateTime).Value = string.IsNullOrEmpty(FechaFin) ? DBNull.Value : (object)new DateTime(Convert.ToInt16(FechaFin.Remove(0, 4)), Convert.ToInt16(FechaFin.Substring(2, 2)), Convert.ToInt16(FechaFin.Remove(2)));
                oSqlCommand.Parameters.Add("@Estado", SqlDbType.VarChar).Value = Estado.Trim();
                // The string is sent to an Int parameter, so a non-numeric value fails only when
                // the command executes, not here.
                oSqlCommand.Parameters.Add("@EstadoCDR", SqlDbType.Int).Value = EstadoCDR;
                // When the paging values are empty, these parameters are left out entirely instead
                // of being sent as DBNull, unlike Serie and Numero.
                if (!string.IsNullOrEmpty(IndicePagina)) oSqlCommand.Parameters.Add("@IndicePagina", SqlDbType.Int).Value = IndicePagina;
                if (!string.IsNullOrEmpty(CantidadRegistro)) oSqlCommand.Parameters.Add("@CantidadRegistro", SqlDbType.Int).Value = CantidadRegistro;
                // The connection must already be open when this runs. The reader and the command
                // are disposed when the using blocks end.
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    while (oSqlDataReader.Read())
                    {
                        oReporteEnvioSunat = new beReporteEnvioSunat();
                        // GetOrdinal throws if a column is missing from the result set. Codigo
                        // must be an integer column because it is read with GetInt32 before being
                        // converted to text.
                        oReporteEnvioSunat.Codigo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : Convert.ToString(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Codigo")));
                        oReporteEnvioSunat.TipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Tipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Tipo"));
                        // TrimEnd with an empty array removes trailing white space, so a value
                        // such as "01  " becomes "01".
                        oReporteEnvioSunat.CodigoTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipo")).TrimEnd(new char[0]);
                        oReporteEnvioSunat.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie")).TrimEnd(new char[0]);
                        oReporteEnvioSunat.Numero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Numero")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Numero"));
                        // In a custom format, the "/" and ":" characters take the current
                        // culture's date and time separators, so the text can differ between
                        // machines.
                        oReporteEnvioSunat.FechaEnvioSunat = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FechaEnvioSunat")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("FechaEnvioSunat")).ToString("dd/MM/yyyy HH:mm");
                        oReporteEnvioSunat.CodigoTipoDocumentoReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipoReferencia")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipoReferencia"));
                        oReporteEnvioSunat.SerieReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("SerieReferencia")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("SerieReferencia"));
                        oReporteEnvioSunat.NumeroReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NumeroReferencia")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("NumeroReferencia"));
                        oReporteEnvioSunat.TipoDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("TipoDocumentoIdentidadCliente"));
                        oReporteEnvioSunat.NroDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NroDocumentoIdentidadCliente"));
                        oReporteEnvioSunat.CodigoCDR = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoCDR")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoCDR"));
                        oReporteEnvioSunat.DescripcionCDR = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("DescripcionCDR")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("DescripcionCDR"));
                    }
                }
            }
            return oReporteEnvioSunat;
        }
    }
}
