/*
 * Lists beMenu entries for an issuer, either all of them or only those for one role. Each call
 * opens a SQL connection from Cadena into the inherited conn field, hands it to a daMenu query and
 * closes it afterwards. Both methods handle failure the same way: the exception is appended to the
 * RutaLog file under a header naming the method, and the empty list created at the start is
 * returned. A failure therefore looks the same to the caller as an issuer with no entries.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using Quarebex.DA;
using System.IO;
using System.Data.SqlClient;

namespace Quarebex.BR
{
    public class brMenu:brGenerico
    {
        /// <summary>
        /// Emis_IdEmisor is passed unchanged to daMenu.fListar; the result replaces the initial
        /// empty list only when the query returns normally.
        /// </summary>
        public List<beMenu> Listar(string Emis_IdEmisor)
        {
            daMenu cntClase = new daMenu();
            List<beMenu> entLista = new List<beMenu>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    entLista = cntClase.fListar(conn, Emis_IdEmisor);
                }
                catch (Exception ex)
                {
                    using (StreamWriter sw = new StreamWriter(RutaLog, true))
                    {
                        // This header line tells this method's entries apart from the role
                        // variant's in the shared log file.
                        sw.WriteLine("brMenu - Listar");
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                        sw.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }

        /// <summary>
        /// Same flow as Listar, but daMenu.ListarMenuEmisorRol also receives RolId.
        /// </summary>
        public List<beMenu> ListarMenuEmisorRol(string Emis_IdEmisor, short RolId)
        {
            daMenu cntClase = new daMenu();
            List<beMenu> entLista = new List<beMenu>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    entLista = cntClase.ListarMenuEmisorRol(conn, Emis_IdEmisor, RolId);
                }
                catch (Exception ex)
                {
                    using (StreamWriter sw = new StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine("brMenu Rol - Listar");
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                        sw.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }
    }
}
