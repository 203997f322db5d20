/*
 * Loads an issuer's payment conditions, optionally narrowed by a description, by opening a fresh
 * SQL connection and passing it to daCondicionPago.fListar. If an error occurs, it is appended to
 * the log file at RutaLog and the empty list created at the start is returned.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Quarebex.BR
{
    public class brCondicionPago : brGenerico
    {
        /// <summary>
        /// Descripcion defaults to an empty string and is passed to fListar unchanged.
        /// </summary>
        public List<beCondicionPago> Listar(string IdEmisor, string Descripcion = "")
        {
            daCondicionPago oda = new daCondicionPago();
            List<beCondicionPago> lResult = new List<beCondicionPago>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lResult = oda.fListar(conn, IdEmisor, Descripcion);
                }
                catch (Exception ex)
                {
                    // Each log entry holds a timestamp, the message, the stack trace and a dashed
                    // separator line. The exception is not rethrown.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                        sw.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return lResult;
        }
    }
}
