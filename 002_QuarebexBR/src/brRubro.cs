/*
 * Lists the business-sector catalogue as generic beCatalogo items through daRubro, with no filter.
 * A failed query is appended to the RutaLog file and returns an empty list instead of throwing.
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
    public class brRubro : brGenerico
    {
        public List<beCatalogo> Listar()
        {
            daRubro oda = new daRubro();
            List<beCatalogo> lista = new List<beCatalogo>();
            // A connection-string error is thrown here, outside the try, so it is not logged.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fListar(conn);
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
