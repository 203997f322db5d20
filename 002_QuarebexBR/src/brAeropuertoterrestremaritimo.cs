/*
 * Returns the bePuerto list read by daAeropuertoMaritimoTerrestre.fListar over a SQL connection
 * opened from the inherited Cadena string and closed in the finally block. A failed read is
 * appended to the inherited RutaLog file instead of being rethrown.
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
    public class brAeropuertoterrestremaritimo: brGenerico
    {
        public List<bePuerto> Listar()
        {
             daAeropuertoMaritimoTerrestre oList= new daAeropuertoMaritimoTerrestre();
            List<bePuerto> list = new List<bePuerto>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn);
                }
                catch (Exception ex)
                {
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
                    // The using block disposes the connection again after this close; conn is an
                    // inherited instance member, so each call replaces it.
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            // When Open or fListar threw, this is still the empty list created above, so a failure
            // reads as no ports.
            return list;
        }
    }
}
