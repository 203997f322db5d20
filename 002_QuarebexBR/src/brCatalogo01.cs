/*
 * Reads the beCatalogo list from daCatalogo01.fListar over a SQL connection opened from the
 * inherited Cadena string. It returns either the whole list or one of two subsets filtered in
 * memory by Codigo. All three methods open, read, log any error to RutaLog and close in the same
 * order, and return an empty list when the read fails.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Quarebex.BR
{
    public class brCatalogo01: brGenerico
    {
        public List<beCatalogo> Listar()
        {
            daCatalogo01 oList= new daCatalogo01();
            List<beCatalogo> list = new List<beCatalogo>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn);
                }
                catch (Exception ex)
                {
                    // Failures are appended to RutaLog and not rethrown, leaving the empty list
                    // from above as the result.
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
        /// <summary>
        /// Loads the whole list and keeps Codigo 01, 03, 12 or 05; Where keeps fListar's order, so
        /// 01, 02, 03, 05 comes back as 01, 03, 05.
        /// </summary>
        public List<beCatalogo> Catalogo01_ListarReferenciaNota()
        {
             daCatalogo01 oList= new daCatalogo01();
            List<beCatalogo> list = new List<beCatalogo>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn);
                    list = list.Where(x => x.Codigo == "01" || x.Codigo == "03" || x.Codigo == "12" || x.Codigo == "05").ToList();

                }
                catch (Exception ex)
                {
                    // If fListar throws, the filter never runs and the empty list is returned.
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
        /// <summary>
        /// Same load as Catalogo01_ListarReferenciaNota but keeps Codigo 01, 03, 07, 08 or 12;
        /// codes must match these strings exactly.
        /// </summary>
        public List<beCatalogo> Catalogo01_ListarReferenciaRetencion()
        {
             daCatalogo01 oList= new daCatalogo01();
            List<beCatalogo> list = new List<beCatalogo>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn);
                    list = list.Where(x => x.Codigo == "01" || x.Codigo == "03" || x.Codigo == "07" || x.Codigo == "08" || x.Codigo == "12").ToList();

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
            }
            return list;
        }
    }
}
