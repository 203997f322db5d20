/*
 * Reads an issuer's roles, optionally with the menus of each role, and the users who hold a role,
 * through daRol and daMenu. Every method opens one connection from Cadena into the inherited conn
 * and runs all of its queries on it. This means the menu queries reuse the connection that loaded
 * the roles. Exceptions are appended to RutaLog and swallowed, and the method returns whatever it
 * had built when the failure happened.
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
    public class brRol : brGenerico
    {
        /// <summary>
        /// Returns roles only. Menu is left as daRol set it; use ListarRolMenu when the menus are
        /// needed.
        /// </summary>
        public List<beRol> ListarTodas(string Ruc)
        {
            daRol oda = new daRol();
            List<beRol> lista = new List<beRol>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fListarTodas(conn, Ruc);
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
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return lista;
        }

        /// <summary>
        /// The issuer's roles, each with the menus that role sees.
        /// </summary>
        public List<beRol> ListarRolMenu(string Ruc)
        {
            daRol oda = new daRol();
            daMenu odaMenu = new daMenu();
            List<beRol> lista = new List<beRol>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lista = oda.fListarTodas(conn, Ruc);
                    // Runs one menu query per role, in list order. If one query fails midway, the
                    // roles before it keep their Menu and the rest are returned without one.
                    foreach (beRol rol in lista)
                    {
                        rol.Menu = odaMenu.ListarMenuEmisorRol(conn, Ruc, rol.Id);
                    }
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
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return lista;
        }

        public beRol ObtenerRolMenu(string Ruc, short RolId)
        {
            daRol oda = new daRol();
            daMenu odaMenu = new daMenu();
            beRol rol = new beRol();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // If this call throws, the empty beRol created above is returned without a
                    // menu. If it returns null, assigning Menu on the next line throws; that
                    // exception is logged and null is returned.
                    rol = oda.ObtenerRol(conn, Ruc, RolId);
                    // The menu is looked up with the RolId argument, not with an id read from the
                    // loaded role.
                    rol.Menu = odaMenu.ListarMenuEmisorRol(conn, Ruc, RolId);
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
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return rol;
        }

        public List<string> ListarUsuario_x_RolId(string Ruc, short RolId)
        {
            daRol oda = new daRol();
            List<string> lista = new List<string>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // Returns user identifiers as plain strings. An empty list can also mean the
                    // query failed.
                    lista = oda.ListarUsuario_x_RolId(conn, Ruc, RolId);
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
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return lista;
        }
    }
}
