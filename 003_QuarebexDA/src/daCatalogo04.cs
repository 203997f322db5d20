/*
 * Runs the stored procedure dbo.uspCatalogo_Catalogo04_Listar on the caller's connection and maps
 * each row of its first result set into a beCatalogo with Codigo and Descripcion, returned in
 * reader order.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo04
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogo = new List<beCatalogo>();
            beCatalogo nbeCatalogo;

            // The connection must already be open, since ExecuteReader throws otherwise; this
            // method neither opens nor closes it.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo04_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogo = new beCatalogo();

                            // A NULL Id becomes "", so Codigo is never null; a non-string column
                            // type makes GetString throw.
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
