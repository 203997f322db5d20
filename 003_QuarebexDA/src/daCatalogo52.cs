/*
 * Executes dbo.uspCatalogo_Catalogo52_Listar and returns one beCatalogo per row of its first
 * result set, holding Id as Codigo and Descripcion, in reader order.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo52
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            // The connection must be open before the call and is left open afterwards.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo52_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // A NULL becomes ""; a missing column makes GetOrdinal throw, and a
                            // non-string value makes GetString throw.
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }

                        // Advances to any following result set without reading it.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
