/*
 * Reads electronic document data and related facts from SQL Server through daDocumentoElectronico.
 * Each method opens a connection from Cadena into the inherited conn field, runs one query and
 * appends any exception to RutaLog. On failure it returns the default value prepared beforehand,
 * so callers cannot tell a failure from an empty result.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace Quarebex.BR
{
    public class brDocumentoElectronico : brGenerico
    {
        /// <summary>
        /// Document types 09 and 31 are read through GuiaObtener and every other type through
        /// fObtener. On failure, the empty beDocumentoElectronico created below is returned.
        /// </summary>
        public BE.beDocumentoElectronico Obtener(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            DA.daDocumentoElectronico oDaDocumento = new DA.daDocumentoElectronico();
            BE.beDocumentoElectronico oDocumento = new BE.beDocumentoElectronico();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    if (TipoDocumento != "09" && TipoDocumento != "31")
                    {
                        oDocumento = oDaDocumento.fObtener(conn, Ruc, TipoDocumento, Serie, Numero);
                    }
                    else
                    {
                        oDocumento = oDaDocumento.GuiaObtener(conn, Ruc, TipoDocumento, Serie, Numero);
                    }
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoElectronico - Obtener");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return oDocumento;
        }

        public DateTime UltimaFecha(string Ruc, string TipoDocumento, string Serie)
        {
            DA.daDocumentoElectronico oDaDocumento = new DA.daDocumentoElectronico();
            // This fallback is returned unchanged when the connection or the query throws, so it
            // marks "no date obtained" to the caller.
            DateTime Fecha = new DateTime(1900, 1, 1);
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // The data-access result replaces the fallback only if the call completes.
                    Fecha = oDaDocumento.fUltimaFecha(conn, Ruc, TipoDocumento, Serie);
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoElectronico - UltimaFecha");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return Fecha;
        }

        /// <summary>
        /// Returns false both when the data-access call reports no applied perception and when any
        /// error occurs.
        /// </summary>
        public bool PercepcionAplicada(string IdEmisor, string TipoDocumento, string Serie, string Numero)
        {
            bool aplicada = false;
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    int num = 0;
                    // A Numero that is null, empty or not an integer, such as 12A, makes TryParse
                    // leave num at 0. The query then runs for number 0 instead of failing.
                    int.TryParse(Numero, out num);
                    aplicada = new DA.daDocumentoElectronico().PercepcionAplicada(conn, IdEmisor, TipoDocumento, Serie, num);
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoElectronico - PercepcionAplicada");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return aplicada;
        }



    }
}
