/*
 * Runs dbo.uspCatalogo_Catalogo08_Listar and maps its rows into beCatalogo objects, with Codigo
 * from Id and Descripcion copied over, in reader order.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo08
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> lbeCatalogoDetalle = new List<beCatalogo>();
            beCatalogo nbeCatalogoDetalle;

            // The command is bound to the caller's connection, which must be open; nothing here
            // opens or closes it.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo08_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
                            nbeCatalogoDetalle = new beCatalogo();

                            // A NULL Id or Descripcion becomes ""; any other value must be a
                            // string, or GetString throws InvalidCastException.
                            nbeCatalogoDetalle.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
                            nbeCatalogoDetalle.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            
                            lbeCatalogoDetalle.Add(nbeCatalogoDetalle);
                        }
                    }
                }
            }

            return lbeCatalogoDetalle;
        }
    }
}
