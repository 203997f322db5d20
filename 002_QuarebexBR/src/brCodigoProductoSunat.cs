/*
 * Returns at most 20 catalog entries whose code starts with the given text. Every call rereads the
 * semicolon-separated CSV under DataFile in the application folder, taking column 0 as Codigo and
 * column 1 as Descripcion.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quarebex.BR
{
    public class brCodigoProductoSunat : brGenerico
    {
        public List<beCatalogo> ListarCodigoProductoSunat(string codigo)
        {
            List<beCatalogo> catalogo = null;
            try
            {
                // An empty codigo matches every line, so the first 20 rows come back. On any error
                // the result stays null and the error is logged.
                catalogo = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataFile/UNSPSC_Spanish_v14.csv")).Select(x => x.Split(';')).Where(x=>x[0].StartsWith(codigo)).Select(x => new beCatalogo { Codigo = x[0],Descripcion = x[1]}).Take(20).ToList();
            }
            catch (Exception ex) {
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(System.DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
            }
            return catalogo;
        }
    }
}
