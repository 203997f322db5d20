/*
 * Lists menu entries for an emitter through stored procedures: one filtered by emitter alone, the
 * other also by role id. Both build a fresh list, map every row into its own new beMenu, and
 * return an empty list when nothing matches. Each command runs on the caller's open connection.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daMenu
    {
        public List<beMenu> fListar(SqlConnection oConnection, string Emis_IdEmisor)
        {
            // This first instance is never added to the list. Each row gets its own new beMenu, so
            // the list entries are distinct objects rather than repeats of one reference.
            beMenu item = new beMenu();
            List<beMenu> lista = new List<beMenu>();

            using (SqlCommand oComand = new SqlCommand("dbo.uspCatalogo_Menu_Emisor_Listar", oConnection))
            {
                oComand.CommandType = System.Data.CommandType.StoredProcedure;
                // No size is given, so SqlClient infers the parameter size from the string value
                // passed.
                oComand.Parameters.Add("@Emis_IdEmisor", System.Data.SqlDbType.VarChar)
                    .Value = Emis_IdEmisor;

                using (SqlDataReader Datareader = oComand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            item = new beMenu();
                            // GetInt16 requires the Id and Menu_Id columns to be smallint and
                            // throws InvalidCastException for any other type. A NULL yields 0.
                            item.Id = Datareader.IsDBNull(Datareader.GetOrdinal("Id")) ? 0 : Datareader.GetInt16(Datareader.GetOrdinal("Id"));
                            item.IdMenu = Datareader.IsDBNull(Datareader.GetOrdinal("Menu_Id")) ? 0 : Datareader.GetInt16(Datareader.GetOrdinal("Menu_Id"));
                            item.Nombre = Datareader.IsDBNull(Datareader.GetOrdinal("Nombre")) ? "" : Convert.ToString(Datareader.GetString(Datareader.GetOrdinal("Nombre")));

                            lista.Add(item);
                        }

                    }

                }

            }

            return lista;
        }

        /// <summary>
        /// Maps rows exactly as fListar does, but calls a different procedure that also filters by
        /// role. The role id is sent as smallint to match its short type.
        /// </summary>
        public List<beMenu> ListarMenuEmisorRol(SqlConnection oConnection, string Emis_IdEmisor, short RolId)
        {
            beMenu item = new beMenu();
            List<beMenu> lista = new List<beMenu>();

            using (SqlCommand oComand = new SqlCommand("dbo.uspServicio_MenuEmisorRol_Listar", oConnection))
            {
                oComand.CommandType = System.Data.CommandType.StoredProcedure;
                oComand.Parameters.Add("@Emis_IdEmisor", System.Data.SqlDbType.VarChar).Value = Emis_IdEmisor;
                oComand.Parameters.Add("@Rol_Id", System.Data.SqlDbType.SmallInt).Value = RolId;

                using (SqlDataReader Datareader = oComand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            item = new beMenu();
                            item.Id = Datareader.IsDBNull(Datareader.GetOrdinal("Id")) ? 0 : Datareader.GetInt16(Datareader.GetOrdinal("Id"));
                            item.IdMenu = Datareader.IsDBNull(Datareader.GetOrdinal("Menu_Id")) ? 0 : Datareader.GetInt16(Datareader.GetOrdinal("Menu_Id"));
                            item.Nombre = Datareader.IsDBNull(Datareader.GetOrdinal("Nombre")) ? "" : Convert.ToString(Datareader.GetString(Datareader.GetOrdinal("Nombre")));

                            lista.Add(item);
                        }

                    }

                }

            }

            return lista;
        }
    }
}
