/*
 * Reads user records from SQL Server through stored procedures, on a connection the caller opens
 * and passes in. Listar returns every user for an emisorId. ObtenerPorId and ObtenerPorCorreo each
 * return one beUsuario with its password-restore fields, or null. ListarUsuario_x_SerieId returns
 * only the Usuario column values tied to a document series. Each method maps NULL columns to fixed
 * defaults, rethrows whatever it catches, and keeps no shared state, so the methods can be called
 * in any order.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace Quarebex.DA
{
    public class daUsuario
    {
        /// <summary>
        /// Errors reach the caller, as in the other methods.
        /// </summary>
        public List<beUsuario> Listar(string emisorId, SqlConnection cn)
        {
            // Starts empty and is returned empty, not null, when the procedure yields no rows.
            List<beUsuario> usuarios = new List<beUsuario>();

            beUsuario usuario = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand("dbo.spAdmin_Usuario", cn))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;

                    cmd.Parameters.Add("@IdEmisor", System.Data.SqlDbType.VarChar).Value = emisorId;
                    // @Modo is declared VarChar but given the integer 0, which is sent as the text
                    // "0".
                    cmd.Parameters.Add("@Modo", System.Data.SqlDbType.VarChar).Value = 0;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // A new object per row is needed; reusing one instance would fill
                                // the list with references to the last row read.
                                usuario = new beUsuario();
                                // Listar reads short column names such as IdUsuario, while the
                                // single-user lookups read Usua_-prefixed names. GetOrdinal throws
                                // IndexOutOfRangeException if a name used here is absent from the
                                // result set. NULL text becomes an empty string.
                                usuario.Usua_IdUsuario = dr.IsDBNull(dr.GetOrdinal("IdUsuario")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("IdUsuario")));
                                usuario.Emis_IdEmisor = dr.IsDBNull(dr.GetOrdinal("IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("IdEmisor")));
                                usuario.Usua_Nombres = dr.IsDBNull(dr.GetOrdinal("Nombres")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Nombres")));
                                usuario.Usua_Paterno = dr.IsDBNull(dr.GetOrdinal("Paterno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Paterno")));
                                usuario.Usua_Materno = dr.IsDBNull(dr.GetOrdinal("Materno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Materno")));
                                usuario.Usua_Correo = dr.IsDBNull(dr.GetOrdinal("Correo")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Correo")));
                                // Estado must come back as smallint for GetInt16 to succeed; NULL
                                // maps to 0.
                                usuario.Usua_Estado = dr.IsDBNull(dr.GetOrdinal("Estado")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("Estado"));
                                usuarios.Add(usuario);
                            }   //End While
                        }//End If
                    }//Using
                }//Using -> Espera que termine de realizar todas las operaciones y se cierra a conexion SQL de manera automática.
            }
            catch (Exception ex)
            {
                throw;
            }
            return usuarios;
        }

        public beUsuario ObtenerPorId(string usuarioId, string emisorId, SqlConnection cn)
        {
            // Stays null when no row matches, which lets callers tell a missing user from a found
            // one.
            beUsuario usuario = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Usuario_Obtener_x_Id", cn))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // AddWithValue infers each parameter's SQL type from the .NET string passed
                    // in.
                    cmd.Parameters.AddWithValue("@usuarioId", usuarioId);
                    cmd.Parameters.AddWithValue("@emisorId", emisorId);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            // The object is created only once HasRows is true, and only the first
                            // row is read; any further rows are ignored.
                            usuario = new beUsuario();
                            if (dr.Read())
                            {
                                usuario.Usua_IdUsuario = dr.IsDBNull(dr.GetOrdinal("Usua_IdUsuario")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_IdUsuario")));
                                usuario.Emis_IdEmisor = dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_IdEmisor")));
                                usuario.Usua_Nombres = dr.IsDBNull(dr.GetOrdinal("Usua_Nombres")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Nombres")));
                                usuario.Usua_Paterno = dr.IsDBNull(dr.GetOrdinal("Usua_Paterno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Paterno")));
                                usuario.Usua_Materno = dr.IsDBNull(dr.GetOrdinal("Usua_Materno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Materno")));
                                usuario.Usua_Correo = dr.IsDBNull(dr.GetOrdinal("Usua_Correo")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Correo")));
                                // A NULL Usua_RestauroClave is read as true, and a NULL
                                // Usua_FechaRestauroClave as DateTime.MinValue. The date goes
                                // through the indexer and a cast, so a column that is not a date
                                // throws InvalidCastException.
                                usuario.Usua_RestauroClave = dr.IsDBNull(dr.GetOrdinal("Usua_RestauroClave")) ? true : dr.GetBoolean(dr.GetOrdinal("Usua_RestauroClave"));
                                usuario.Usua_FechaRestauroClave = DBNull.Value.Equals(dr["Usua_FechaRestauroClave"]) ? DateTime.MinValue : (DateTime)dr["Usua_FechaRestauroClave"];
                                usuario.Usua_Estado = dr.IsDBNull(dr.GetOrdinal("Usua_Estado")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("Usua_Estado"));
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return usuario;
        }

        /// <summary>
        /// Performs the same lookup and field mapping as ObtenerPorId, but against the by-email
        /// procedure.
        /// </summary>
        public beUsuario ObtenerPorCorreo(string usuarioId, string emisorId, SqlConnection cn)
        {
            beUsuario usuario = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Usuario_Obtener_x_Correo", cn))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // The first argument, named usuarioId, is sent as @correo.
                    cmd.Parameters.AddWithValue("@correo", usuarioId);
                    cmd.Parameters.AddWithValue("@emisorId", emisorId);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            usuario = new beUsuario();
                            if (dr.Read())
                            {
                                usuario.Usua_IdUsuario = dr.IsDBNull(dr.GetOrdinal("Usua_IdUsuario")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_IdUsuario")));
                                usuario.Emis_IdEmisor = dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_IdEmisor")));
                                usuario.Usua_Nombres = dr.IsDBNull(dr.GetOrdinal("Usua_Nombres")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Nombres")));
                                usuario.Usua_Paterno = dr.IsDBNull(dr.GetOrdinal("Usua_Paterno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Paterno")));
                                usuario.Usua_Materno = dr.IsDBNull(dr.GetOrdinal("Usua_Materno")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Materno")));
                                usuario.Usua_Correo = dr.IsDBNull(dr.GetOrdinal("Usua_Correo")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usua_Correo")));
                                usuario.Usua_RestauroClave = dr.IsDBNull(dr.GetOrdinal("Usua_RestauroClave")) ? true : dr.GetBoolean(dr.GetOrdinal("Usua_RestauroClave"));
                                usuario.Usua_FechaRestauroClave = DBNull.Value.Equals(dr["Usua_FechaRestauroClave"]) ? DateTime.MinValue : (DateTime)dr["Usua_FechaRestauroClave"];
                                usuario.Usua_Estado = dr.IsDBNull(dr.GetOrdinal("Usua_Estado")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("Usua_Estado"));
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return usuario;
        }

        public List<string> ListarUsuario_x_SerieId(SqlConnection cn, string emisorId, string tipoDoc, string tipoDocRef, string serieId)
        {
            // Collects one string per row from the Usuario column. A NULL becomes an empty string
            // and duplicates are kept, so the count always equals the row count.
            List<string> usuarios = new List<string>();

            try
            {
                using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Usuario_x_Serie_Listar", cn))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;

                    // emisorId is sent as @Ruc, and all four values go as VarChar.
                    cmd.Parameters.Add("@Ruc", System.Data.SqlDbType.VarChar).Value = emisorId;
                    cmd.Parameters.Add("@SerieId", System.Data.SqlDbType.VarChar).Value = serieId;
                    cmd.Parameters.Add("@TipoDocumento", System.Data.SqlDbType.VarChar).Value = tipoDoc;
                    cmd.Parameters.Add("@TipoDocumentoRef", System.Data.SqlDbType.VarChar).Value = tipoDocRef;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                string usuario = null;
                                usuario = dr.IsDBNull(dr.GetOrdinal("Usuario")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Usuario")));
                                usuarios.Add(usuario);
                            }   //End While
                        }//End If
                    }//Using
                }//Using -> Espera que termine de realizar todas las operaciones y se cierra a conexion SQL de manera automática.
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return usuarios;
        }


    }
}
