/*
 * Returns the first result set of dbo.uspCatalogo_Catalogo20_Listar as beCatalogo objects, each
 * filled with Codigo from Id and with Descripcion.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo20
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            // The caller's connection must be open; this method leaves it open and disposes only
            // the command and the reader.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo20_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // NULL maps to "", so both properties always hold a string.
                            nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogo.Add(nbeCatalogo);
                        }

                        // Steps past the first result set without reading the next one.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogo;
        }
    }
}
