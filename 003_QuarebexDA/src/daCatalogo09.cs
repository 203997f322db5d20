/*
 * Reads dbo.uspCatalogo_Catalogo09_Listar into a list of beCatalogo, one per row of the first
 * result set, with Id as Codigo and Descripcion copied across.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo09
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogoSucursal = new List<beCatalogo>();
            beCatalogo nbeCatalogoSucursal;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo09_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // With no rows the list comes back empty rather than null, and NextResult is
                    // not called.
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogoSucursal = new beCatalogo();

                            // Needs the Id and Descripcion columns to exist, or GetOrdinal throws;
                            // NULLs map to "".
                            nbeCatalogoSucursal.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoSucursal.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogoSucursal.Add(nbeCatalogoSucursal);
                        }

                        // Advances to the next result set, if any; its rows are not read, and the
                        // reader is disposed right after.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoSucursal;
        }
    }
}
