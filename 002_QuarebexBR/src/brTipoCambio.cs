/*
 * Looks up an exchange-rate amount for a date string and a currency through daTipoCambio. Each
 * call uses a fresh SqlConnection held in the inherited conn field.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.IO;

namespace Quarebex.BR
{
    public class brTipoCambio: brGenerico
    {
        public decimal Obtener(string Fecha, string Moneda)
        {
            daTipoCambio odadaTipoCambio = new daTipoCambio();
            // The amount stays 0 if opening the connection or running the query throws. A result
            // of 0 can therefore mean either a logged failure or a zero value from the data layer.
            decimal monto = 0;
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                conn.Open();
                monto = odadaTipoCambio.fObtener(conn,Fecha, Moneda);
                    
                }
                catch (Exception ex)
                {
                    // Unlike the entries from brSucursal, these carry no method label, only the
                    // time, message and stack trace.
                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine(System.DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }

            }
            return monto;
        }
    }
}
