/*
 * Business-layer entry points for issuer data: each method opens the inherited conn, calls a
 * daEmisor query, closes the connection in finally and returns the result. Listar and ObtenerLogo
 * create a new SqlConnection from Cadena on each call, while the other query methods reuse
 * whatever connection conn already holds. Every failure is appended to the RutaLog file and
 * swallowed, so callers get a default value (an empty object or list, null, or 0) instead of an
 * exception.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Quarebex.BR
{
    public class brEmisor : brGenerico
    {
        /// <summary>
        /// Shared data-access object used by ObtenerEmpresaPorRuc, ObtenerCantidadUsuarios and
        /// AsesorEmisor_Obtener.
        /// </summary>
        daEmisor odaEmisor = new daEmisor();
        public List<beEmisor> Listar()
        {
            daEmisor objda = new daEmisor();
            // On failure this empty list is returned, so an error looks the same as an issuer
            // table with no rows.
            List<beEmisor> prReturn = new List<beEmisor>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    prReturn = objda.fListar(conn);
                }
                catch (Exception ex)
                {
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

        public beLogo ObtenerLogo(string Ruc)
        {
            daEmisor objda = new daEmisor();
            // An empty beLogo is the fallback when the query fails.
            beLogo prReturn = new beLogo();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    prReturn = objda.fObtenerLogo(conn,Ruc);
                }
                catch (Exception ex)
                {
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

        public DateTime ServerDate()
        {
            // Sets es-PE as the culture of the calling thread. This side effect stays on that
            // thread and changes how later date and number formatting behaves there. The returned
            // value is the local clock of the machine running this code.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("es-PE");
            return DateTime.Now;

        }

        public beEmisor ObtenerEmpresaPorRuc(string ruc)
        {
            beEmisor prReturn = null;
            try
            {
                // No connection is created here, so conn must already reference a closed
                // SqlConnection whose connection string is set. This method opens it but never
                // builds it.
                conn.Open();
                prReturn = odaEmisor.ObtenerPorRuc(ruc, conn);
            }
            catch (Exception ex)
            {
                StreamWriter writer = new StreamWriter(this.RutaLog, true);
                writer.WriteLine(DateTime.Now.ToString());
                writer.WriteLine(ex.Message);
                writer.WriteLine(ex.StackTrace);
                writer.WriteLine("-----------------------------------");
                writer.Close();
            }
            finally
            {
                // Closing in finally puts conn back in the closed state, which the next method
                // that reuses conn needs before it can call Open again.
                if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
            }
            return prReturn;
        }
        public int ObtenerCantidadUsuarios(string Emis_IdEmisor)
        {
            // 0 is both the fallback on failure and a possible real count, so callers cannot tell
            // the two apart.
            int prReturn = 0;
            try
            {
                // Needs the same prepared conn as ObtenerEmpresaPorRuc.
                conn.Open();
                prReturn = odaEmisor.ObtenerCantidadUsuarios(Emis_IdEmisor, conn);
            }
            catch (Exception ex)
            {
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
            return prReturn;
        }

        public List<beFormatoSucursalSerie> FormatosEmisor_Obtener(string Emis_IdEmisor)
        {
            List<beFormatoSucursalSerie> prReturn = new List<beFormatoSucursalSerie>();
            try
            {
                conn.Open();
                // A fresh daEmisor is built here instead of reusing odaEmisor. The query runs over
                // the shared conn, which must already be set up as in ObtenerEmpresaPorRuc.
                prReturn = new daEmisor().ListarFormato(Emis_IdEmisor, conn);
            }
            catch (Exception ex)
            {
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
            return prReturn;
        }

        public beAsesorComercial AsesorEmisor_Obtener(string ruc)
        {
            // Stays null if opening conn or the query fails.
            beAsesorComercial prReturn = null;
            try
            {
                conn.Open();
                prReturn = odaEmisor.AsesorEmisor_Obtener(ruc, conn);
            }
            catch (Exception ex)
            {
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
            return prReturn;
        }
    }
}
