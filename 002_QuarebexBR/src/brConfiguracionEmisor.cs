/*
 * Fetches the configuration of one branch of an issuer, identified by RUC and branch, through
 * daConfiguracionEmisor over a fresh SQL connection. If an error occurs, it logs the details and
 * returns a new, empty beConfiguracionEmisor, so the failure path never yields null.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Data;

namespace Quarebex.BR
{
    public class brConfiguracionEmisor : brGenerico
    {
        public beConfiguracionEmisor ObtenerConfiguracionSucursal(string Ruc,string Sucursal)
        {
            beConfiguracionEmisor result = new beConfiguracionEmisor();
            try
            {
                using (conn = new SqlConnection(Cadena))
                {
                    conn.Open();
                    daConfiguracionEmisor objDatos = new daConfiguracionEmisor();
                    result = objDatos.ObtenerConfiguracionSucursal(conn, Ruc,Sucursal);
                    conn.Dispose();
                    conn.Close();
                }        
               
            }
            catch (Exception ex)
            {
                // This discards any result that was already assigned before the exception was
                // thrown.
                result = new beConfiguracionEmisor();
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                {
                    sw.WriteLine(DateTime.Now.ToString());
                    // Along with the message, the log records the class name and the name of the
                    // method that threw, taken from TargetSite.
                    sw.WriteLine(GetType() + "-" + ex.TargetSite.Name);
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
            return result;

        }
    }
}
