/*
 * Maps the rows of dbo.uspCatalogo_Catalogo17_Listar into beCatalogo objects, taking Id as Codigo
 * and Descripcion as is, in the order they arrive.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo17
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo17_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // When the procedure returns nothing, the result is an empty list, never null.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // Both columns must exist and be string-typed; a NULL in either
                            // becomes "".
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }

                        // Advances past the first result set; any later set is left unread.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
