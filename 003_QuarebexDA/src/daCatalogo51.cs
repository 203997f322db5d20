/*
 * Lists dbo.uspCatalogo_Catalogo51_Listar as beCatalogo objects, placing Id in Codigo, Descripcion
 * in Descripcion, and the TypeAssoc column in Extra.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo51
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            // Uses the caller's open connection without opening or closing it.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo51_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // An empty result returns an empty list.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            // TypeAssoc must be present and string-typed; NULL becomes "", so
                            // Extra is never null.
                            nbeCatalogo.Extra = reader.IsDBNull(reader.GetOrdinal("TypeAssoc")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("TypeAssoc")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }
                        
                        // Steps past the first result set; later sets are not read.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
