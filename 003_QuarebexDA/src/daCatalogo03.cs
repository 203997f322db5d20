/*
 * Reads the rows of stored procedure Catalogo03 into beCatalogo items, one per row, with Codigo
 * taken from Id and Descripcion from Descripcion.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daCatalogo03
    {
        /// <summary>
        /// Needs an open connection. If the procedure returns no rows, the result is an empty list,
        /// not null.
        /// </summary>
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> Lista_Unidad_Medida = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo03_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            beCatalogo beU = new beCatalogo();
                            // A NULL Id or Descripcion becomes an empty string.
                            beU.Codigo = dr.IsDBNull(dr.GetOrdinal("Id")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Id")));
                            beU.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Descripcion")));
                            Lista_Unidad_Medida.Add(beU);
                        }
                    }
                }
            }
            return Lista_Unidad_Medida;
        }
    }
}
