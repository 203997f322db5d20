/*
 * Reads issuer records and related data from SQL Server through stored procedures and maps each
 * result row into the BE entity types. Every method takes a connection the caller owns, which must
 * already be open. Each method creates and disposes its own command and reader, so several calls
 * can run one after another on the same connection. Database NULLs become empty strings or zero
 * rather than null, while the single-record lookups return null when the procedure yields no rows.
 * Exceptions from the command or reader pass on to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quarebex.BE;

namespace Quarebex.DA
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; all state lives in the
    /// connection passed in.
    /// </summary>
    public class daEmisor
    {
        /// <summary>
        /// Returns every row of the issuer catalog procedure as a list, in the order the reader
        /// yields them; an empty result gives an empty list, not null.
        /// </summary>
        public List<beEmisor> fListar(SqlConnection oConnection)
        {
            List<beEmisor> Lista = new List<beEmisor>();
            beEmisor i;
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Emisor_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // With no rows the loop is skipped and the empty list created above is
                    // returned.
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            i = new beEmisor();
                            // Each text column follows the same pattern: a NULL becomes an empty
                            // string, otherwise GetString reads it, which throws
                            // InvalidCastException if the column is not a character type.
                            // GetOrdinal looks columns up by name, so column order in the result
                            // set does not matter, but every named column must exist.
                            i.RUC = dr.IsDBNull(dr.GetOrdinal("RUC")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RUC")));
                            i.RazonSocial = dr.IsDBNull(dr.GetOrdinal("RazonSocial")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RazonSocial")));
                            i.Direccion = dr.IsDBNull(dr.GetOrdinal("Direccion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Direccion")));
                            i.Correo = dr.IsDBNull(dr.GetOrdinal("Correo")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Correo")));
                            // The Estado column lands in EstadoProduccion and must be a smallint
                            // for GetInt16; a row with Estado NULL yields EstadoProduccion 0.
                            i.EstadoProduccion = dr.IsDBNull(dr.GetOrdinal("Estado")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("Estado"));
                            i.Telefono = dr.IsDBNull(dr.GetOrdinal("Telefono")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Telefono")));
                            i.Fax = dr.IsDBNull(dr.GetOrdinal("Fax")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Fax")));

                            i.RutaPFX = dr.IsDBNull(dr.GetOrdinal("RutaPFX")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RutaPFX")));
                            i.ClavePFX = dr.IsDBNull(dr.GetOrdinal("ClavePFX")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ClavePFX")));
                            i.UsuarioSunat = dr.IsDBNull(dr.GetOrdinal("UsuarioSunat")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("UsuarioSunat")));
                            i.ClaveSunat = dr.IsDBNull(dr.GetOrdinal("ClaveSunat")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ClaveSunat")));

                            // RubroId is read as a 32-bit int with NULL mapped to 0, so a 0 here
                            // cannot be told apart from a stored 0.
                            i.RubroId = dr.IsDBNull(dr.GetOrdinal("RubroId")) ? 0 : dr.GetInt32(dr.GetOrdinal("RubroId"));
                            i.RubroDescripcion = dr.IsDBNull(dr.GetOrdinal("RubroDescripcion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RubroDescripcion")));

                            Lista.Add(i);
                        }
                    }
                }
            }
            return Lista;
        }

        /// <summary>
        /// Fetches the two images stored for the given RUC and returns them as Base64 text. The
        /// beLogo object is created before the query, so when no row comes back the caller still
        /// gets an object, with its properties left as constructed, not null.
        /// </summary>
        public beLogo fObtenerLogo(SqlConnection oConnection, string Ruc)
        {
            beLogo tLogo = new beLogo();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Emisor_ObtenerLogo", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The RUC is sent as a VarChar parameter with no size set, so the provider infers
                // the length from the value.
                cmd.Parameters.Add("@ruc", SqlDbType.VarChar).Value = Ruc;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        // If several rows come back, each one overwrites both properties, so the
                        // last row wins.
                        while (dr.Read())
                        {
                            // Binary columns are cast to byte[] and encoded; for example the bytes
                            // 0x01 0x02 0x03 encode to "AQID". A NULL image gives an empty string.
                            tLogo.Estandar = dr.IsDBNull(dr.GetOrdinal("Logo")) ? "" : Convert.ToBase64String((byte[])dr["logo"]);
                            tLogo.RepresentacionImpresa = dr.IsDBNull(dr.GetOrdinal("Representacion")) ? "" : Convert.ToBase64String((byte[])dr["Representacion"]);
                        }
                    }
                }
            }
            return tLogo;
        }
        /// <summary>
        /// Looks up one issuer by RUC and fills only the RUC, name, address and production state;
        /// other beEmisor properties are left as constructed.
        /// </summary>
        public beEmisor ObtenerPorRuc(string ruc, SqlConnection cn)
        {
            // Stays null when the procedure returns no rows, which is how a caller can tell the
            // RUC was not found.
            beEmisor be = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Emisor_Obtener_x_ruc", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@ruc", ruc);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            be = new beEmisor();
                            // Only the first row is read; any further rows are discarded when the
                            // reader is disposed.
                            if (dr.Read())
                            {
                                be.RUC = dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_IdEmisor")));
                                be.RazonSocial = dr.IsDBNull(dr.GetOrdinal("Emis_RazonSocial")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_RazonSocial")));
                                be.Direccion = dr.IsDBNull(dr.GetOrdinal("Emis_Direccion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_Direccion")));
                                be.EstadoProduccion = dr.IsDBNull(dr.GetOrdinal("Emis_EnProduccion")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("Emis_EnProduccion"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // By the time this runs, the using blocks have already disposed the reader and
                // command; the same exception object then goes on to the caller.
                throw ex;
            }
            return be;
        }
        public int ObtenerCantidadUsuarios(string ruc, SqlConnection cn)
        {
            // Starts at 0, so no rows and a NULL count both give the same result as a stored count
            // of zero.
            int cantidad = 0;
            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Emisor_CantidadUsuario", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Emis_IdEmisor", ruc);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            if (dr.Read())
                            {
                                // GetInt32 needs an int column; a bigint or decimal count would
                                // throw InvalidCastException.
                                cantidad = dr.IsDBNull(dr.GetOrdinal("CantidadUsuarios")) ? 0 : dr.GetInt32(dr.GetOrdinal("CantidadUsuarios"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cantidad;
        }
        public List<beFormatoSucursalSerie> ListarFormato(string IdEmisor, SqlConnection cn)
        {
            List<beFormatoSucursalSerie> resultado = new List<beFormatoSucursalSerie>();
            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Formato_Emisor_Listar", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@ruc", IdEmisor);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // A new object per row keeps each list entry separate; all nine
                                // fields are read as text, with NULLs becoming empty strings.
                                beFormatoSucursalSerie be = new beFormatoSucursalSerie();
                                be.IdEmisor = dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_IdEmisor")));
                                be.IdFormato = dr.IsDBNull(dr.GetOrdinal("Form_IdFormato")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Form_IdFormato")));
                                be.IdSucursal = dr.IsDBNull(dr.GetOrdinal("Susu_IdSucursal")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Susu_IdSucursal")));
                                be.IdCa01 = dr.IsDBNull(dr.GetOrdinal("Seri_Ca01")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Seri_Ca01")));
                                be.IdSerie = dr.IsDBNull(dr.GetOrdinal("Seri_IdSerie")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Seri_IdSerie")));
                                be.NombreCss = dr.IsDBNull(dr.GetOrdinal("Form_NombreCss")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Form_NombreCss")));
                                be.ClasesEstilo = dr.IsDBNull(dr.GetOrdinal("Form_EstiloClases")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Form_EstiloClases")));
                                be.NombreFuncionDll = dr.IsDBNull(dr.GetOrdinal("Form_NombreFuncionDll")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Form_NombreFuncionDll")));
                                be.IconoPDF = dr.IsDBNull(dr.GetOrdinal("Form_Icono")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Form_Icono")));

                                resultado.Add(be);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Returns the commercial advisor linked to the RUC, or null if the procedure returns no
        /// rows; only the first row is used.
        /// </summary>
        public beAsesorComercial AsesorEmisor_Obtener(string ruc, SqlConnection cn)
        {
            beAsesorComercial be = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_Asesor_Obtener", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@ruc", ruc);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            // Created only after HasRows confirms a row exists, so a non-null
                            // result is filled from that row's five contact columns.
                            be = new beAsesorComercial();
                            if (dr.Read())
                            {
                                be.FirstName = dr.IsDBNull(dr.GetOrdinal("Ases_FirstName")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ases_FirstName")));
                                be.LastName = dr.IsDBNull(dr.GetOrdinal("Ases_LastName")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ases_LastName")));
                                be.Email = dr.IsDBNull(dr.GetOrdinal("Ases_Email")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ases_Email")));
                                be.Telephone = dr.IsDBNull(dr.GetOrdinal("Ases_Telephone")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ases_Telephone")));
                                be.Whatsapp = dr.IsDBNull(dr.GetOrdinal("Ases_Whatsapp")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ases_Whatsapp")));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return be;
        }

        /// <summary>
        /// Reads the SUNAT client credentials for the RUC, returning null when no row exists and
        /// otherwise the first row's four text fields, with NULLs as empty strings.
        /// </summary>
        public beEmisorSunat GetEmisorSunat(string ruc, SqlConnection cn)
        {
            beEmisorSunat bEmisorSunat = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand("uspServicio_EmisorSunat_Obtener", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@ruc", ruc);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            bEmisorSunat = new beEmisorSunat();
                            if (dr.Read())
                            {
                                bEmisorSunat.ClientId = dr.IsDBNull(dr.GetOrdinal("ClientId")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ClientId")));
                                bEmisorSunat.ClientSecret = dr.IsDBNull(dr.GetOrdinal("ClientSecret")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ClientSecret")));
                                bEmisorSunat.Username = dr.IsDBNull(dr.GetOrdinal("Username")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Username")));
                                bEmisorSunat.Password = dr.IsDBNull(dr.GetOrdinal("Password")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Password")));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bEmisorSunat;
        }
    }
}
