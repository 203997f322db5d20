/*
 * Fetches exchange-rate rows for a date and a currency through daTipoCambioSunat, and returns an
 * empty list when anything throws.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Quarebex.BR
{
    public class brTipoCambioSunat: brGenerico
    {
        public List<beTipoCambio> ObtenerSunat(string Fecha, string Moneda)
        {
            daTipoCambioSunat odaTipoCambioSunat = new daTipoCambioSunat();
            List<beTipoCambio> Lst= new List<beTipoCambio>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                   {
                    conn.Open();
                    Lst =odaTipoCambioSunat.fObtenerSunat(conn, Fecha, Moneda);
                }
                catch (Exception ex)
                {
                    // Failures go to the inherited GuardarLog with a label. There is no finally
                    // here, so the using block alone closes and disposes the connection.
                    GuardarLog(ex, "ObtenerTipoCambioSunat");
                }
               
            }
         return Lst;
        }
    }
}
