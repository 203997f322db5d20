/*
 * Looks up clients through two stored procedures. The first fetches a single client by issuer,
 * document number and type into beCliente. The second lists an issuer's clients, with location,
 * email and a count, into beCliente2. Both run on an open connection passed in by the caller and
 * dispose only their own command and reader. A NULL column becomes an empty string, or 0 for the
 * count.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daCliente
    {
        /// <summary>
        /// When the procedure returns several rows, each row replaces the previous entity, so only
        /// the last row is returned. With no rows the caller gets the empty beCliente built before
        /// the query, never null.
        /// </summary>
        public beCliente fObtener(SqlConnection oConnection, string IdEmisor, string Cliente, string Tipo)
        {
            beCliente oEntidad = new beCliente();
            using (SqlCommand oCommand = new SqlCommand("dbo.uspCatalogo_Cliente_Obtener", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar).Value = IdEmisor;
                oCommand.Parameters.Add("@documento", SqlDbType.VarChar).Value = Cliente;
                oCommand.Parameters.Add("@tipo", SqlDbType.VarChar).Value = Tipo;
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            oEntidad = new beCliente();
                            // GetString requires these columns to be character types. Any other
                            // SQL type throws InvalidCastException rather than being converted.
                            oEntidad.Codigo = oReader.IsDBNull(oReader.GetOrdinal("Clie_IdCliente")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Clie_IdCliente")));
                            oEntidad.Nombre = oReader.IsDBNull(oReader.GetOrdinal("Nombre")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Nombre")));
                            oEntidad.TipoDocumento = oReader.IsDBNull(oReader.GetOrdinal("Tipo")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Tipo")));
                            oEntidad.Direccion = oReader.IsDBNull(oReader.GetOrdinal("Direccion")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Direccion")));
                            oEntidad.Correo = oReader.IsDBNull(oReader.GetOrdinal("Correo")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Correo")));
                        }
                    }
                }
            }
            return oEntidad;
        }

        /// <summary>
        /// Builds a list with one beCliente2 for each row. An empty result gives an empty list. All
        /// three filters are sent as VarChar parameters.
        /// </summary>
        public List<beCliente2> fListar(SqlConnection cn, string DocEmisor, string TipoDocEmisor, string DbName)
        {
            List<beCliente2> _List = new List<beCliente2>();
            using (SqlCommand oCommand = new SqlCommand("dbo.uspCatalogo_Cliente_Listar", cn))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@RucEmisor", SqlDbType.VarChar).Value = DocEmisor;
                oCommand.Parameters.Add("@Tipo", SqlDbType.VarChar).Value = TipoDocEmisor;
                // The comparison is exact and case-sensitive. "API" sends "Api", while "api",
                // "Api" or a null DbName all send an empty string.
                oCommand.Parameters.Add("@DbName", SqlDbType.VarChar).Value = DbName == "API" ? "Api" : "";
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            beCliente2 entity = new beCliente2();
                            // Each value is fetched by name through the indexer and unboxed with a
                            // string cast. DBNull maps to an empty string, and a non-string column
                            // makes the cast throw.
                            entity.RazonSocial = DBNull.Value.Equals(oReader["RazonSocial"]) ? "" : (String)oReader["RazonSocial"];
                            entity.DocIdentidad = DBNull.Value.Equals(oReader["DocIdentidad"]) ? "" : (String)oReader["DocIdentidad"];
                            entity.Direccion = DBNull.Value.Equals(oReader["Direccion"]) ? "" : (String)oReader["Direccion"];

                            entity.Ubigeo = DBNull.Value.Equals(oReader["Ubigeo"]) ? "" : (String)oReader["Ubigeo"];
                            entity.Departamento = DBNull.Value.Equals(oReader["Departamento"]) ? "" : (String)oReader["Departamento"];
                            entity.Provincia = DBNull.Value.Equals(oReader["Provincia"]) ? "" : (String)oReader["Provincia"];
                            entity.Distrito = DBNull.Value.Equals(oReader["Distrito"]) ? "" : (String)oReader["Distrito"];
                            entity.Email = DBNull.Value.Equals(oReader["Email"]) ? "" : (String)oReader["Email"];
                            // The unboxing cast only succeeds if Cantidad comes back as a SQL int;
                            // a bigint or decimal column would throw. A NULL count becomes 0.
                            entity.Cantidad = DBNull.Value.Equals(oReader["Cantidad"]) ? 0 : (int)oReader["Cantidad"];
                            _List.Add(entity);
                        }
                    }
                }
            }

            return _List;
        }
    }
}
