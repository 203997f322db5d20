/*
 * Executes dbo.uspCatalogo_Catalogo12_Listar and copies each row's Id and Descripcion into a new
 * beCatalogo, keeping the reader's row order.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo12
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo12_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // An empty result skips the loop and NextResult, giving an empty list.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // Id and Descripcion must be string columns present in the result; a
                            // NULL in either becomes "".
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }

                        // Moves past the first result set; no later set is read here.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
