/*
 * Loads a quotation header and its detail lines by RUC, series and number, using two daCotizacion
 * calls on the same open connection. Errors are logged to RutaLog rather than thrown.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Quarebex.BR
{
    public class brCotizacion : brGenerico
    {
        public beCotizacion CotizacionObtener(string Ruc,string Serie,string Numero)
        {
            beCotizacion oeResult = new beCotizacion();
            daCotizacion oda = new daCotizacion();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oeResult = oda.fObtenerCotizacion(conn,Ruc,Serie,Numero);                    
                    // This overwrites any detail list fObtenerCotizacion may have set, so
                    // lCotizacionDetalle holds only what ListarCotizacionDetalle returns.
                    oeResult.lCotizacionDetalle = new List<beCotizacionDetalle>();
                    oeResult.lCotizacionDetalle.AddRange(oda.ListarCotizacionDetalle(conn, Ruc, Serie, Numero));

                }
                catch (Exception ex)
                {
                    // If only the detail query fails, the header that was already loaded is still
                    // returned with an empty detail list. If the header query fails, the blank
                    // beCotizacion is returned.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                    {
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
    }
}
