/*
 * Reads dbo.uspCatalogo_Catalogo21_Listar into beCatalogo objects; besides Codigo and Descripcion,
 * each also carries the row's Formato column in the Formato property.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo21
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogoTasa = new List<beCatalogo>();
            beCatalogo nbeCatalogoTasa;

            // Needs an open connection from the caller, which is neither opened nor closed here.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo21_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // An empty result yields an empty list, with NextResult not called.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogoTasa = new beCatalogo();

                            nbeCatalogoTasa.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoTasa.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            // Formato is handled like the other columns: NULL becomes "", and the
                            // column must be string-typed for GetString.
                            nbeCatalogoTasa.Formato = reader.IsDBNull(reader.GetOrdinal("Formato")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Formato")));
                            
                            lbeCatalogoTasa.Add(nbeCatalogoTasa);
                        }

                        // Moves to any next result set, leaving it unread.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoTasa;
        }
    }
}
