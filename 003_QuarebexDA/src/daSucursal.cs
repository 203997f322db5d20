/*
 * Reads branch and address data for an issuer identified by Ruc through four stored procedures,
 * each run on a SqlConnection the caller has already opened. fListar returns the branches linked
 * to one user, and fListarTodas returns every branch with Estado, Categoria and Contacto added.
 * fObtenerlsUbigeos lists ubigeo codes with an address and description, and fObtenerDireccion
 * returns the address parts for one ubigeo. Each method maps rows column by column, replacing NULL
 * with an empty string, 0 or, for Estado, true. Each also disposes its command and reader before
 * returning.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;


using HtmlAgilityPack;

namespace Quarebex.DA
{
    public class daSucursal
    {
        /// <summary>
        /// Filters by both Ruc and UsuarioId, so only the branches the procedure associates with
        /// that user come back; returns an empty list when none match.
        /// </summary>
        public List<beSucursal> fListar(SqlConnection oConnection, string Ruc, string UsuarioId)
        {
            beSucursal oBeSucursal = new beSucursal();
            List<beSucursal> Establecimientos = new List<beSucursal>();
            using (SqlCommand command = new SqlCommand("dbo.uspCatalogo_SucursalUsuario_Listar", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                command.Parameters.Add("@UsuarioId", SqlDbType.VarChar).Value = UsuarioId;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeSucursal = new beSucursal();
                            // Only the branch name is trimmed of trailing whitespace; the other
                            // text columns are returned as read.
                            oBeSucursal.Nombre = (reader.IsDBNull(reader.GetOrdinal("Nombre"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Nombre"))).TrimEnd();
                            oBeSucursal.Codigo = (reader.IsDBNull(reader.GetOrdinal("Codigo"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Codigo")));
                            oBeSucursal.CodigoLocalSunat = (reader.IsDBNull(reader.GetOrdinal("CodigoLocalSunat"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("CodigoLocalSunat")));
                            oBeSucursal.Direccion = (reader.IsDBNull(reader.GetOrdinal("Direccion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Direccion")));
                            oBeSucursal.Ubigeo = (reader.IsDBNull(reader.GetOrdinal("Ubigeo"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Ubigeo")));
                            oBeSucursal.Pais = (reader.IsDBNull(reader.GetOrdinal("Pais"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Pais")));
                            oBeSucursal.Departamento = (reader.IsDBNull(reader.GetOrdinal("Departamento"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Departamento")));
                            oBeSucursal.Provincia = (reader.IsDBNull(reader.GetOrdinal("Provincia"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Provincia")));
                            oBeSucursal.Distrito = (reader.IsDBNull(reader.GetOrdinal("Distrito"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Distrito")));
                            // IdRubro must be an int column when present; NULL maps to 0.
                            oBeSucursal.IdRubro = (reader.IsDBNull(reader.GetOrdinal("IdRubro"))) ? 0 : reader.GetInt32(reader.GetOrdinal("IdRubro"));
                            // Telefono and Correo are read through the indexer and cast. DBNull
                            // gives an empty string, and any non-null value must be a string or
                            // the cast throws.
                            oBeSucursal.Telefono = (DBNull.Value.Equals(reader["Telefono"])) ? "" : (string)reader["Telefono"];
                            oBeSucursal.Correo = (DBNull.Value.Equals(reader["Correo"])) ? "" : (string)reader["Correo"];
                            Establecimientos.Add(oBeSucursal);
                        }
                }
            }
            return Establecimientos;
        }

    /// <summary>
    /// Returns one beSucursalDireccion. With no row, its fields stay as constructed; with several
    /// rows, the last row's values remain.
    /// </summary>
    public beSucursalDireccion fObtenerDireccion(SqlConnection oConnection, string Ruc, string Ubigeo)
        {
            beSucursalDireccion oBeSucursalDireccion = new beSucursalDireccion();
            using (SqlCommand command = new SqlCommand("dbo.uspServicio_ObtenerDireccionUbigeo", oConnection))
            {
                // A timeout of 0 makes the command wait without limit instead of the default 30
                // seconds, so a slow procedure holds the calling thread until it finishes.
                command.CommandTimeout = 0;
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                command.Parameters.Add("@Ubigeo", SqlDbType.VarChar).Value = Ubigeo;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            // Every address column here carries the RSAn_ prefix, unlike the
                            // unprefixed column names read by the branch queries.
                            oBeSucursalDireccion.TipoVia = (reader.IsDBNull(reader.GetOrdinal("RSAn_TipoVia"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_TipoVia")));
                            oBeSucursalDireccion.NombreVia = (reader.IsDBNull(reader.GetOrdinal("RSAn_NombreVia"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_NombreVia")));
                            oBeSucursalDireccion.CodigoZona = (reader.IsDBNull(reader.GetOrdinal("RSAn_CodigoZona"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_CodigoZona")));
                            oBeSucursalDireccion.Tipozona = (reader.IsDBNull(reader.GetOrdinal("RSAn_Tipozona"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Tipozona")));
                            oBeSucursalDireccion.Numero = (reader.IsDBNull(reader.GetOrdinal("RSAn_Numero"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Numero")));
                            oBeSucursalDireccion.Kilometro = (reader.IsDBNull(reader.GetOrdinal("RSAn_Kilometro"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Kilometro")));
                            oBeSucursalDireccion.Interior = (reader.IsDBNull(reader.GetOrdinal("RSAn_Interior"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Interior")));
                            oBeSucursalDireccion.Lote = (reader.IsDBNull(reader.GetOrdinal("RSAn_Lote"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Lote")));
                            oBeSucursalDireccion.Departamento = (reader.IsDBNull(reader.GetOrdinal("RSAn_Departamento"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Departamento")));
                            oBeSucursalDireccion.Manzana = (reader.IsDBNull(reader.GetOrdinal("RSAn_Manzana"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Manzana")));
                        }
                }
            }
            return oBeSucursalDireccion;
        }

        /// <summary>
        /// Uses the same mapping as fListar, but covers every branch of the issuer regardless of
        /// user and also reads Estado, Categoria and Contacto.
        /// </summary>
        public List<beSucursal> fListarTodas(SqlConnection oConnection, string Ruc)
        {
            beSucursal oBeSucursal = new beSucursal();
            List<beSucursal> Establecimientos = new List<beSucursal>();
            using (SqlCommand command = new SqlCommand("dbo.uspCatalogo_Sucursal_Todos_Listar", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeSucursal = new beSucursal();
                            oBeSucursal.Nombre = (reader.IsDBNull(reader.GetOrdinal("Nombre"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Nombre"))).TrimEnd();
                            oBeSucursal.Codigo = (reader.IsDBNull(reader.GetOrdinal("Codigo"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Codigo")));
                            oBeSucursal.CodigoLocalSunat = (reader.IsDBNull(reader.GetOrdinal("CodigoLocalSunat"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("CodigoLocalSunat")));
                            oBeSucursal.Direccion = (reader.IsDBNull(reader.GetOrdinal("Direccion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Direccion")));
                            oBeSucursal.Ubigeo = (reader.IsDBNull(reader.GetOrdinal("Ubigeo"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Ubigeo")));
                            oBeSucursal.Pais = (reader.IsDBNull(reader.GetOrdinal("Pais"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Pais")));
                            oBeSucursal.Departamento = (reader.IsDBNull(reader.GetOrdinal("Departamento"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Departamento")));
                            oBeSucursal.Provincia = (reader.IsDBNull(reader.GetOrdinal("Provincia"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Provincia")));
                            oBeSucursal.Distrito = (reader.IsDBNull(reader.GetOrdinal("Distrito"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Distrito")));
                            oBeSucursal.IdRubro = (reader.IsDBNull(reader.GetOrdinal("IdRubro"))) ? 0 : reader.GetInt32(reader.GetOrdinal("IdRubro"));
                            oBeSucursal.Telefono = (DBNull.Value.Equals(reader["Telefono"])) ? "" : (string)reader["Telefono"];
                            oBeSucursal.Correo = (DBNull.Value.Equals(reader["Correo"])) ? "" : (string)reader["Correo"];
                            // A NULL Estado is mapped to true, not false, so a branch with no
                            // stored state reads as true.
                            oBeSucursal.Estado = (reader.IsDBNull(reader.GetOrdinal("Estado"))) ? true : reader.GetBoolean(reader.GetOrdinal("Estado"));
                            oBeSucursal.Categoria = (DBNull.Value.Equals(reader["Categoria"])) ? "" : (string)reader["Categoria"];
                            oBeSucursal.Contacto = (DBNull.Value.Equals(reader["Contacto"])) ? "" : (string)reader["Contacto"];
                            Establecimientos.Add(oBeSucursal);
                        }
                }
            }
            return Establecimientos;
        }        
        /// <summary>
        /// Returns one beSucursal per ubigeo row with only Ubigeo, Direccion and Correo set; the
        /// other fields keep their constructed values.
        /// </summary>
        public List<beSucursal> fObtenerlsUbigeos(SqlConnection oConnection, string Ruc)
        {
            List<beSucursal> objBeSucursal = new List<beSucursal>();
            using (SqlCommand command = new SqlCommand("dbo.uspServicio_ObtenerUbigeo", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        // Declared inside the HasRows branch and replaced on each pass, so every
                        // list entry is a separate object.
                        beSucursal oBeSucursal = null;
                        while (reader.Read())
                        {
                            oBeSucursal = new beSucursal();
                            // The code comes from the RSAn_Ubigeo column, not the plain Ubigeo
                            // column read by the branch queries.
                            oBeSucursal.Ubigeo = (reader.IsDBNull(reader.GetOrdinal("RSAn_Ubigeo"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("RSAn_Ubigeo")));
                            oBeSucursal.Direccion = (reader.IsDBNull(reader.GetOrdinal("Direccion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Direccion")));
                            // The ubigeo description is stored in the Correo property, so callers
                            // of this method read the description from Correo.
                            oBeSucursal.Correo = (reader.IsDBNull(reader.GetOrdinal("Ubigeo_Descripcion"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Ubigeo_Descripcion")));
                            objBeSucursal.Add(oBeSucursal);
                        }
                    }
                }
            }
            return objBeSucursal;
        }
        

    }
}
