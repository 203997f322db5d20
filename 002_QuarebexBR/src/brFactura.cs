/*
 * Fetches one beFactura through daFactura.fObtenerFacturaAnticipo, keyed by issuer, customer
 * document and document type, series and number, over a SQL connection opened from Cadena. An
 * exception from opening or querying is caught and appended to the RutaLog file with time, message
 * and stack trace. The caller then gets the empty beFactura created up front.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.IO;

namespace Quarebex.BR
{
    public class brFactura : brGenerico
    {
        public beFactura FacturaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
            beFactura entLista = new beFactura();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    daFactura cntClase = new daFactura();
                    entLista = cntClase.fObtenerFacturaAnticipo(conn, IdEmisor, DocCliente, TipoDocCliente, Serie, Numero);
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
                    // The connection is closed here only if Open succeeded; the using block
                    // disposes it either way.
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }
    }
}
