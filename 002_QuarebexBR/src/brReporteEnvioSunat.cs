/*
 * Builds the report of documents sent to SUNAT by passing every filter and the paging values to
 * daEnvioSunat over one connection. The filters are the document, the date range, the status and
 * the CDR status. Errors are logged to RutaLog and swallowed, which leaves an empty
 * beReporteEnvioSunat.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
    public class brReporteEnvioSunat : brGenerico
    {
        public beReporteEnvioSunat Listar(string Ruc, string TipoDocumento, string Serie, string Numero, string FechaInicio, string FechaFin, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro)
        {
            daEnvioSunat oda = new daEnvioSunat();
            beReporteEnvioSunat reporte = new beReporteEnvioSunat();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // Dates, page index and page size stay as strings. Nothing here parses or
                    // range-checks them, so bad values fail inside the call and end up in the log.
                    reporte = oda.fEnvioSunat(conn, Ruc, TipoDocumento, Serie, Numero, FechaInicio, FechaFin, Estado, EstadoCDR, IndicePagina, CantidadRegistro);
                }
                catch (Exception ex)
                {
                    using (StreamWriter sw = new StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                        sw.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return reporte;
        }
    }
}
