/*
 * Builds the airline tax list from the pipe-separated file DataFile/Ti0052.csv under the
 * application base directory. The header line is skipped and rows whose first field is "0" are
 * dropped. Each kept row supplies its code from field 0 and its description from field 6.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace Quarebex.BR
{
    public class brImpuestoAerolinea : brGenerico
    {
        public List<beImpuestoAerolinea> Listar()
        {
            List<beImpuestoAerolinea> lst = new List<beImpuestoAerolinea>();
            try
            {
                var txt = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataFile/Ti0052.csv"), System.Text.Encoding.UTF8).Skip(1).ToList();
                foreach (var item in txt)
                {
                    var fila = item.Split('|');
                    // fila[6] needs at least seven fields. A shorter row throws, which ends the
                    // loop, and the rows added before it are still returned after the error is
                    // logged.
                    if (fila[0].Trim() != "0")
                    {
                        lst.Add(new beImpuestoAerolinea
                        {
                            Codigo = fila[0].Trim(),
                            Descripcion = fila[6].Trim()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
               
            }
            finally
            {
                // conn is inherited, and this step closes it only if it is open.
                if (conn.State == ConnectionState.Open) { conn.Close(); };
            }
            return lst;
        }
    }
}
