/*
 * Fetches one advance-payment receipt through daBoleta over a connection opened just for this
 * call, and logs any failure to the file at RutaLog instead of throwing.
 */
using System;
using System.Data.SqlClient;
using Quarebex.BE;
using Quarebex.DA;
using System.IO;

namespace Quarebex.BR
{
    public class brBoleta : brGenerico
    {
        public beBoleta BoletaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
           
           
            // Starts as an empty beBoleta, so a failed lookup returns an empty object rather than
            // null. If the data call itself returns null, the caller gets null.
            beBoleta Resultado = new beBoleta();
          
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    //invocar el método
                    daBoleta objBoleta = new daBoleta();

                    //ejecutar el método 
                    Resultado = objBoleta.fObtenerBoletaAnticipo(conn, IdEmisor, DocCliente, TipoDocCliente, Serie, Numero);
                   
                }
                catch (Exception ex)
                {
                    // Appends a timestamp, the message, the stack trace and a separator line to
                    // the log file, then swallows the exception.
                    StreamWriter writer = new StreamWriter(this.RutaLog, true);
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                    writer.Close();
                }finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)conn.Close();
                }
            }
            return Resultado;
        }

    }
}
