/*
 * Queries the taxpayer registry through daRUC in three ways: one taxpayer by RUC, taxpayers
 * matching a business name, and a list keyed by RUC. Each method opens its own connection from
 * Cadena into the inherited conn, passes it to one data-access call, and closes it in finally.
 * Exceptions are appended to the RutaLog file and swallowed. The caller therefore gets an empty
 * beRUC or an empty list both when nothing matches and when the query failed.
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
    /// <summary>
    /// Taxpayer look-ups in the SUNAT registry, which is shared by all issuers.
    /// </summary>
    public class brRUC : brGenerico
    {
        /// <summary>
        /// IdEmisor is not used: the registry is the same for every issuer, as with the DNI look-up
        /// in brCliente.Obtener.
        /// </summary>
        public beRUC Obtener(string Ruc, string IdEmisor)
        {
            daRUC oda = new daRUC();
            beRUC ruc = new beRUC();
            // The connection is created outside the try, so a bad connection string is thrown to
            // the caller rather than written to the log.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // Only Ruc reaches the query. If the query throws, the new beRUC created above
                    // is returned with its default values.
                    ruc = oda.fObtener(conn, Ruc);
                }
                catch (Exception ex)
                {
                    // Appends to the shared log file. An error while writing the log is not caught
                    // here.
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
            return ruc;
        }

        /// <summary>
        /// This method does no trimming or matching of its own; RazonSocial goes to
        /// daRUC.fListarRazonSocial exactly as given.
        /// </summary>
        public List<beRUC> ListarRazonsocial(string RazonSocial)
        {
            daRUC oda = new daRUC();
            List<beRUC> lista = new List<beRUC>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fListarRazonSocial(conn, RazonSocial);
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

        /// <summary>
        /// Uses the same Ruc key as Obtener but returns a list instead of one beRUC. On failure the
        /// list is empty.
        /// </summary>
        public List<beRUC> Listar(string Ruc)
        {
            daRUC oda = new daRUC();
            List<beRUC> lista = new List<beRUC>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fListar(conn, Ruc);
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
