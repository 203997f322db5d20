/*
 * Lists dbo.uspCatalogo_Catalogo06_Listar, filling one beCatalogoAdd per row with Codigo,
 * Descripcion and Abreviatura taken from the Id, Descripcion and Abreviatura columns.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo06
    {
        public List<beCatalogoAdd> fListar(SqlConnection oConnection)
        {
            List<beCatalogoAdd> lbeCatalogoAdd = new List<beCatalogoAdd>();
            beCatalogoAdd nbeCatalogo;

            // Runs on the caller's open connection; leaving the using blocks disposes the command
            // and the reader, but not the connection.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo06_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
							nbeCatalogo = new beCatalogoAdd();

							nbeCatalogo.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
							nbeCatalogo.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
							// Abreviatura follows the same rule as the other columns: NULL becomes
							// "", and GetString needs a string-typed column.
							nbeCatalogo.Abreviatura = reader.IsDBNull(reader.GetOrdinal("Abreviatura")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Abreviatura")));
      
                            lbeCatalogoAdd.Add(nbeCatalogo);
                        }
                    }
                }
            }

            return lbeCatalogoAdd;
        }
    }
}
