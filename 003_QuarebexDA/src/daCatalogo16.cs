/*
 * Runs dbo.uspCatalogo_Catalogo16_Listar and returns its first result set as beCatalogo objects
 * with Codigo and Descripcion, in reader order.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo16
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            // The connection must be open beforehand and stays open afterwards; only the command
            // and the reader are disposed here.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo16_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // NULL values become "", so neither property is ever null.
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }
                        // Moves to any following result set without reading its rows.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
