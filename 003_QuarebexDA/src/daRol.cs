/*
 * Reads role data for an issuer identified by Ruc through three stored procedures on a
 * SqlConnection the caller has already opened: the full role list, one role by id, and the user
 * names assigned to a role. Each method builds a command, reads all rows and returns plain objects
 * or strings, replacing NULL text with an empty string.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daRol
    {
        /// <summary>
        /// Creates a new beRol for each row so every list entry is a distinct object; returns an
        /// empty list when the issuer has no roles.
        /// </summary>
        public List<beRol> fListarTodas(SqlConnection oConnection, string Ruc)
        {
            beRol oBeRol = new beRol();
            List<beRol> Roles = new List<beRol>();
            using (SqlCommand command = new SqlCommand("dbo.uspCatalogo_Rol_Todos_Listar", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeRol = new beRol(); 
                            // Id is read with GetInt16 and no NULL check, so the column must be a
                            // non-null smallint or the read throws.
                            oBeRol.Id = reader.GetInt16(reader.GetOrdinal("Id"));
                            oBeRol.Nombre = (reader.IsDBNull(reader.GetOrdinal("Nombre"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Nombre")));
                            oBeRol.Descripcion = (reader.IsDBNull(reader.GetOrdinal("Descripcion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            Roles.Add(oBeRol);
                        }
                }
            }
            return Roles;
        }

        /// <summary>
        /// Fills the single beRol created up front. With no matching row it is returned as
        /// constructed; with several rows, the last row's values remain.
        /// </summary>
        public beRol ObtenerRol(SqlConnection oConnection, string Ruc, short RolId)
        {
            beRol oBeRol = new beRol();
            using (SqlCommand command = new SqlCommand("dbo.uspCatalogo_Rol_Obtener", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                // The short RolId is bound to a VarChar parameter, so it travels to the procedure
                // as text; for example, 5 is sent as 5 in string form.
                command.Parameters.Add("@RolId", SqlDbType.VarChar).Value = RolId;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeRol.Id = reader.GetInt16(reader.GetOrdinal("Id"));
                            oBeRol.Nombre = (reader.IsDBNull(reader.GetOrdinal("Nombre"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Nombre")));
                            oBeRol.Descripcion = (reader.IsDBNull(reader.GetOrdinal("Descripcion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                        }
                }
            }
            return oBeRol;
        }
        /// <summary>
        /// Returns one entry per row and keeps duplicates. A NULL user name becomes an empty string
        /// and is still added, not skipped. This procedure takes emisor_id and rol_id rather than
        /// the Ruc and RolId names used by the other two.
        /// </summary>
        public List<string> ListarUsuario_x_RolId(SqlConnection oConnection, string Ruc, short RolId)
        {
            List<string> Usuarios = new List<string>();
            using (SqlCommand command = new SqlCommand("dbo.spAdmin_MenuEmisorRolUsuarios_Lista", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@emisor_id", SqlDbType.VarChar).Value = Ruc;
                command.Parameters.Add("@rol_id", SqlDbType.VarChar).Value = RolId;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                         string  Usuario = (reader.IsDBNull(reader.GetOrdinal("Usuario"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Usuario")));
                          
                            Usuarios.Add(Usuario);
                        }
                }
            }
            return Usuarios;
        }
    }
}
