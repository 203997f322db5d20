/*
 * Returns the beCatalogoAdd list read by daCatalogo06.fListar over a SQL connection opened from
 * the inherited Cadena string, which the finally block closes whether or not the read succeeds.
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
    public class brCatalogo06: brGenerico
    {
        public List<beCatalogoAdd> Listar()
        {
            daCatalogo06 oList= new daCatalogo06();
            List<beCatalogoAdd> list = new List<beCatalogoAdd>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn);
                }
                catch (Exception ex)
                {
                    // Read errors are not rethrown: the time, message and stack trace are appended
                    // to RutaLog and the empty list created before the try is returned, so a
                    // failure reads as no rows.
                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine(DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return list;
        }
    }
}
