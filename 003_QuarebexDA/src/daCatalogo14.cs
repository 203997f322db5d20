/*
 * Loads dbo.uspCatalogo_Catalogo14_Listar into beCatalogo objects, each carrying the row's Id as
 * Codigo and its Descripcion, on a connection the caller has opened.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo14
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogoTasa = new List<beCatalogo>();
            beCatalogo nbeCatalogoTasa;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo14_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // No rows means an empty list is returned and NextResult is skipped.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogoTasa = new beCatalogo();

                            // A NULL becomes ""; GetOrdinal throws if a column is missing, and
                            // GetString throws if the value is not a string.
                            nbeCatalogoTasa.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoTasa.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogoTasa.Add(nbeCatalogoTasa);
                        }

                        // Advances to the next result set without reading it; the reader is then
                        // disposed.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoTasa;
        }
    }
}
