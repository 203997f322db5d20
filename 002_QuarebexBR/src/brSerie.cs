/*
 * Reads the document series configured for an issuer through daSerie, in three ways. Listar
 * returns the series a given user may use for one document type, ListarTodos returns every series
 * of a type, and ListarDoc returns a per-user result as a Series object. Each method opens its own
 * connection from Cadena into the inherited conn and closes it in finally. Errors are logged to
 * RutaLog and swallowed, so an empty list or empty Series covers both no data and a failed query.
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
    public class brSerie : brGenerico
    {
        public List<beSerie> Listar(string Ruc, string UsuarioId, string TipoDocumento)
        {
            daSerie oda = new daSerie();
            List<beSerie> lista = new List<beSerie>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // UsuarioId narrows the result to that user's series. ListarTodos below makes
                    // the same call without a user.
                    lista = oda.fListar(conn, Ruc, UsuarioId, TipoDocumento);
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

        public List<beSerie> ListarTodos(string Ruc, string TipoDocumento)
        {
            daSerie oda = new daSerie();
            List<beSerie> lista = new List<beSerie>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // No user filter: every series of the issuer for the given document type.
                    lista = oda.fListarTodos(conn, Ruc, TipoDocumento);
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
        /// Takes no document type, unlike the two list methods. The single Series result comes from
        /// daSerie.fListarDoc unchanged.
        /// </summary>
        public Series ListarDoc(string Ruc, string UsuarioId)
        {
            daSerie oda = new daSerie();
            // This default object is returned unchanged if the connection or the query fails.
            Series series = new Series();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    series = oda.fListarDoc(conn, Ruc, UsuarioId);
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
            return series;
        }
    }
}
