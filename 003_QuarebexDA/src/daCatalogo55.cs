/*
 * Reads the rows of catalog 55 from its stored procedure into a list of beCatalogo code and
 * description pairs, using an open connection owned by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quarebex.BE;

namespace Quarebex.DA
{
    public class daCatalogo55
    {
        /// <summary>
        /// Returns one item for each row, or an empty list when there are no rows. A NULL Id or
        /// Descripcion becomes an empty string.
        /// </summary>
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> oLista = new List<beCatalogo>();
            beCatalogo oEntidad;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspCatalogo_Catalogo55_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            oEntidad = new beCatalogo();
                            // GetString requires both columns to be character types. Any other SQL
                            // type throws InvalidCastException.
                            oEntidad.Codigo = oReader.IsDBNull(oReader.GetOrdinal("Id")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Id")));
                            oEntidad.Descripcion = oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion")));
                            oLista.Add(oEntidad);
                        }
                        oReader.NextResult();
                    }
                }
            }

            return oLista;
        }

    }
}
