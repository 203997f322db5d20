/*
 * Loads dbo.uspCatalogo_Catalogo22_Listar into beCatalogoTasa objects holding Codigo, Descripcion,
 * a decimal Tasa and an Extra string taken from the Codigo column.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo22
    {
        public List<beCatalogoTasa> fListar(SqlConnection oConnection)
        {
            List<beCatalogoTasa> lbeCatalogoTasa = new List<beCatalogoTasa>();
			beCatalogoTasa nbeCatalogoTasa;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo22_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // No rows means an empty list is returned.
                    if (reader.HasRows) {

                        while (reader.Read()) {
							nbeCatalogoTasa = new beCatalogoTasa();

                            // Codigo comes from the Id column, not from the Codigo column, which
                            // goes into Extra below.
                            nbeCatalogoTasa.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoTasa.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            // A NULL Tasa becomes 0; a non-NULL value must be a SQL decimal or
                            // numeric, or GetDecimal throws.
                            nbeCatalogoTasa.Tasa = reader.IsDBNull(reader.GetOrdinal("Tasa")) ? 0 : reader.GetDecimal(reader.GetOrdinal("Tasa"));
                            // Reads by name through the indexer instead of GetOrdinal; DBNull
                            // gives "", and the cast throws InvalidCastException for a non-string
                            // value.
                            nbeCatalogoTasa.Extra = DBNull.Value.Equals(reader["Codigo"]) ? "" : (string)reader["Codigo"];

                            lbeCatalogoTasa.Add(nbeCatalogoTasa);
                        }

                        // Advances past the first result set without reading the next.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoTasa;
        }
    }
}
