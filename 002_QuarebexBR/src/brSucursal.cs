/*
 * Reads branch data for an issuer through daSucursal: a user's branches, one branch address by
 * ubigeo, all branches, and the branch ubigeo list. Each method stores a new SqlConnection built
 * from Cadena in the inherited conn field and opens it. It then passes the connection to the
 * matching daSucursal call and closes it in finally. Errors are appended to the RutaLog file
 * rather than thrown, so callers get an empty result instead of an exception.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
    public class brSucursal : brGenerico
    {
        /// <summary>
        /// Returns the list from daSucursal.fListar for the RUC and user id. If anything throws, it
        /// returns the empty list created below instead.
        /// </summary>
        public List<beSucursal> Listar(string Ruc,string UsuarioId)
        {
            daSucursal odaSucursal = new daSucursal();
            List<beSucursal> lstSucursal = new List<beSucursal>(); 
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
            try
            {
                conn.Open();
                lstSucursal= odaSucursal.fListar(conn, Ruc, UsuarioId);   
            }
            catch (Exception ex)
            {
                // Each entry holds a label, the local time, the message, the stack trace and a
                // dashed separator. The label is "brSucursal - Listar" in all four methods, so
                // only the stack trace shows which method failed.
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine("brSucursal - Listar");
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally
            {
                // State is checked before closing; if Open threw, the connection is not open and
                // Close is skipped. The using block then disposes the connection.
                if (conn.State == ConnectionState.Open) conn.Close();
            }
        
            }
            return lstSucursal;

        }
        /// <summary>
        /// On failure this returns a default-constructed beSucursalDireccion rather than null. A
        /// caller therefore cannot tell a failure apart from an object whose fields are unset.
        /// </summary>
        public beSucursalDireccion ObtenerSucursalDir(string Ruc, string Ubigeo)
        {
            daSucursal odaSucursal = new daSucursal();
            beSucursalDireccion obeSucursal = new beSucursalDireccion();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    obeSucursal = odaSucursal.fObtenerDireccion(conn, Ruc,Ubigeo);
                }
                catch (Exception ex)
                {
                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine("brSucursal - Listar");
                        writer.WriteLine(System.DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }

            }
            return obeSucursal;

        }
        /// <summary>
        /// Takes only the RUC; unlike Listar, no user id is passed to the data layer. If anything
        /// throws, it returns an empty list.
        /// </summary>
        public List<beSucursal> ListarTodas(string Ruc)
        {
            daSucursal odaSucursal = new daSucursal();
            List<beSucursal> lstSucursal = new List<beSucursal>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lstSucursal = odaSucursal.fListarTodas(conn, Ruc);
                }
                catch (Exception ex)
                {
                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine("brSucursal - Listar");
                        writer.WriteLine(System.DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }

            }
            return lstSucursal;

        }
        /// <summary>
        /// Follows the same open, call, log and close pattern. Returns whatever
        /// daSucursal.fObtenerlsUbigeos builds, or an empty list if anything throws.
        /// </summary>
        public List<beSucursal> ObtenerlsUbigeos(string Ruc)
        {
            daSucursal odaSucursal = new daSucursal();
            List<beSucursal> lst = new List<beSucursal>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                     lst = odaSucursal.fObtenerlsUbigeos(conn, Ruc); 
                }
                catch (Exception ex)
                {


                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine("brSucursal - Listar");
                        writer.WriteLine(System.DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }

            }
            return lst;
        }
    }
}
