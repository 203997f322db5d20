/*
 * Lists the operation types set up for an issuer, filtered by IdEmisor and Ca01Id, through
 * daEmisorTipoOperacion over a connection opened for this call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Data.SqlClient;
using Quarebex.BE;
using Quarebex.DA;

namespace Quarebex.BR
{
    public class brEmisorTipoOperacion : brGenerico
    {
        public List<beEmisorTipoOperacion> ListarEmisorTipoOperacion(string IdEmisor,string Ca01Id)
        {
            daEmisorTipoOperacion objda = new daEmisorTipoOperacion();
            List<beEmisorTipoOperacion> prReturn = new List<beEmisorTipoOperacion>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // The data layer takes the connection first, then the issuer id, then Ca01Id.
                    // Passing them in another order would filter by the wrong values.
                    prReturn = objda.Listar(conn,IdEmisor,Ca01Id);
                }
                catch (Exception ex)
                {
                    // Any failure is logged and swallowed, leaving the empty list created above as
                    // the result.
                    StreamWriter writer = new StreamWriter(this.RutaLog, true);
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                    writer.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
            }
            return prReturn;
        }
    }
}
