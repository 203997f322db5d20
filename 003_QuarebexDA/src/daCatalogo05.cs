/*
 * Calls dbo.uspCatalogo_Catalogo05_Listar and turns every row into a beCatalogo, with Id as Codigo
 * and Descripcion copied across, in the order the reader returns them.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo05
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo05_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // When the procedure yields no rows the loop is skipped, and an empty list,
                    // not null, is returned.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // GetOrdinal throws if the Id column is absent from the result; a NULL
                            // Id maps to "".
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
