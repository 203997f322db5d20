/*
 * Builds one airline's agencies from two pipe-delimited CSV files in the DataFile folder of the
 * application, without using the database. The airline row in Ti0002.csv supplies the key that
 * selects agency rows in Ti0004-Ti0003.csv. An error is appended to RutaLog and returns whatever
 * was collected before it, possibly nothing.
 */
using Microsoft.Azure.Cosmos.Table;
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;

namespace Quarebex.BR
{
    public class brAgencia : brGenerico
    {
        public List<beAgencia> Listar(string Aerolinea)
        {
            List<beAgencia> lst = new List<beAgencia>();
            try
            {
                string file1 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataFile/Ti0002.csv");
                string file2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataFile/Ti0004-Ti0003.csv");

                // This is a substring test on the whole line, so the code may match in any column,
                // and only the first matching line is used. A null Aerolinea throws here, and the
                // error ends up in the log.
                var oAerolinea = File.ReadAllLines(file1, Encoding.UTF8).Where(x => x.Contains("|" + Aerolinea.Trim() + "|")).FirstOrDefault();
                if (oAerolinea != null && oAerolinea != "")
                {


                    // Column 13 of the airline row is the key, and it too may match anywhere in
                    // each agency line.
                    foreach (string line in File.ReadAllLines(file2, Encoding.UTF8).Where(x => x.Contains("|" + oAerolinea.Split('|')[13] + "|")).ToList())
                    {
                        string[] fila = line.Split('|');

                        if (fila[1].Trim() != "0")
                        {
                            // Rows with "0" in column 1 are skipped. CodigoIATA joins column 7,
                            // column 8 padded to five digits, and (column 7 × 100000 + column 8)
                            // mod 7. For 12 and 345 that gives "12" + "00345" + (1200345 % 7 = 6),
                            // which is "12003456".
                            lst.Add(new beAgencia()
                            {
                                CodigoAerolinea = oAerolinea.Split('|')[1],
                                CodigoIATA = string.Format("{0}{1}{2}", fila[7].Trim(), Convert.ToInt64(fila[8].Trim()).ToString("00000"), (((Convert.ToInt16(fila[7].Trim())) * 100000 + Convert.ToInt64(fila[8].Trim())) % 7)),
                                RazónSocial = fila[12].Trim(),
                                Ruc = fila[38].Trim(),
                                TipoAgencia = ""
                            });
                        }
                    }
                }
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
                if (conn.State == ConnectionState.Open) conn.Close();
            }

            return lst;
        }
    }
}
