/*
 * Fetches dbo.uspCatalogo_Catalogo10_Listar on the supplied connection and returns one beCatalogo
 * per row of the first result set, holding Id and Descripcion.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo10
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogoTasa = new List<beCatalogo>();
            beCatalogo nbeCatalogoTasa;

            // The caller owns the connection and must open it before the call; ExecuteReader
            // throws on a closed one.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo10_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogoTasa = new beCatalogo();

                            // NULL becomes ""; a column type other than string makes GetString
                            // throw.
                            nbeCatalogoTasa.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoTasa.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogoTasa.Add(nbeCatalogoTasa);
                        }

                        // Steps to any further result set without reading it before the reader is
                        // disposed.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoTasa;
        }
    }
}
