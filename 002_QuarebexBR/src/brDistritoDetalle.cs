/*
 * Returns the beDepartamento list that daDistritoDetalle.fListar reads, with no parameters, over a
 * fresh SQL connection. If an error occurs, it logs to RutaLog and returns an empty list.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Quarebex.BR
{
    public class brDistritoDetalle : brGenerico
    {
        public List<beDepartamento> Listar()
        {
            daDistritoDetalle oda = new daDistritoDetalle();
            List<beDepartamento> lWeb = new List<beDepartamento>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lWeb = oda.fListar(conn);
                }
                catch (Exception ex)
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
                        // This log header is identical to the one written by brDocumento.Listar,
                        // so only the stack trace below tells the two apart.
                        sw.WriteLine("brDocumento - Listar");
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
            return lWeb;

        }
    }
}
