/*
 * Builds a collection document for one RUC, series and number. The header comes from
 * daEmisionFactura_Cobranza, then its detail lines are read over the same open connection and
 * attached before the connection closes.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;

namespace Quarebex.BR
{
    public class brEmisionFactura_Cobranza : brGenerico
    {
        public beEmisionFactura_Cobranza Cobranza_Obtener(string Ruc, string Serie, string Numero)
        {
            beEmisionFactura_Cobranza prReturn = new beEmisionFactura_Cobranza();
            daEmisionFactura_Cobranza objDa = new daEmisionFactura_Cobranza();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    prReturn = objDa.fObtenerDocumentoCobranza(conn, Ruc, Serie, Numero);

                    //Detallocobranza
                    prReturn.lCobranzaDetalle = new List<beEmisionFactura_CobranzaDetalle>();
                    prReturn.lCobranzaDetalle.AddRange(objDa.ListarCobranzaDetalle(conn, Ruc, Serie, Numero));
                }
                catch (Exception ex)
                {
                    // The failure is only logged, so if the header was read before a detail
                    // failure, it is still returned.
                    StreamWriter writer = new StreamWriter(this.RutaLog, true);
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                    writer.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
            }
            return prReturn;
        }

    }
}
