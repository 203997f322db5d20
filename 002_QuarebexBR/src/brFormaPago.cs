/*
 * Reads the payment terms of one issued document and its list of instalments, each through
 * daFormaPago. Both methods follow the same steps: open a SQL Server connection from the inherited
 * Cadena string, run the query, log any exception to the RutaLog file, and close the connection.
 * Because the exception is caught and not rethrown, a failure reaches the caller as an empty
 * beFormaPago or an empty list, which looks the same as no data.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
    public class brFormaPago : brGenerico
    {
        public beFormaPago Obtener(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            daFormaPago oda = new daFormaPago();
            beFormaPago formaPago = new beFormaPago();
            // conn is an inherited member that is reassigned on every call. The constructor runs
            // outside the try, so an invalid Cadena throws to the caller instead of being logged.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // If the query throws, the empty beFormaPago created above is what gets
                    // returned.
                    formaPago = oda.fObtener(conn, Ruc, TipoDocumento, Serie, Numero);
                }
                catch (Exception ex)
                {
                    // The log is opened in append mode and gets a timestamp, message, stack trace
                    // and separator. If writing the log fails, that exception escapes the catch.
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
                    // The state check skips Close when Open itself failed. The using block
                    // disposes the connection afterwards in either case.
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return formaPago;
        }

        public List<beFormaPagoCuotas> ObtenerCuotas(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            daFormaPago oda = new daFormaPago();
            List<beFormaPagoCuotas> lista = new List<beFormaPagoCuotas>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fObtenerCuotas(conn, Ruc, TipoDocumento, Serie, Numero);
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
            return lista;
        }
    }
}
