/*
 * Serves dashboard data for an issuer: a summary for one document type, a client list and a list
 * of beEstadoCdr rows, each read through daDashboard. All three methods follow the same pattern.
 * Each assigns a new SqlConnection to the inherited conn field, opens it and calls one data-access
 * method. If that call fails, the method appends a labelled entry to RutaLog and returns the empty
 * object or list it created at the start.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Quarebex.BR
{
    public class brDashboard : brGenerico
    {
        /// <summary>
        /// TipoDocumento is passed to fListar unchanged. The result is whatever fListar builds, or
        /// the blank beDashboard if the query fails.
        /// </summary>
        public beDashboard Listar(string Ruc, string TipoDocumento)
        {
            daDashboard oda = new daDashboard();
            beDashboard oeResult = new beDashboard();
            // conn is a field, so calls on the same instance share it and must not overlap.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oeResult = oda.fListar(conn, Ruc, TipoDocumento);
                }
                catch (Exception ex)
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
                        // The first log line names the class and method, so entries from the three
                        // methods can be told apart.
                        sw.WriteLine("brDashboard - Listar");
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
            return oeResult;
        }
        /// <summary>
        /// This returns fListarCliente's rows for the RUC, or an empty list if the call throws.
        /// </summary>
        public List<beClienteDashboard> ListarCliente(string Ruc)
        {
            daDashboard oda = new daDashboard();
            List<beClienteDashboard> oeResult = new List<beClienteDashboard>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oeResult = oda.fListarCliente(conn, Ruc);
                }
                catch (Exception ex)
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine("brDashboard - ListarCliente");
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
            return oeResult;

        }
        /// <summary>
        /// This returns the beEstadoCdr rows that daDashboard.Lista_EstadoCdr gives for the RUC, or
        /// an empty list on error.
        /// </summary>
        public List<beEstadoCdr> Lista_EstadoCdr(string Ruc)
        {
            daDashboard oda = new daDashboard();
            List<beEstadoCdr> lEEstadoCdr = new List<beEstadoCdr>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lEEstadoCdr = oda.Lista_EstadoCdr(conn, Ruc);
                }
                catch (Exception ex)
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine("brDashboard - EstadoCdr");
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
            return lEEstadoCdr;

        }

    }
}
