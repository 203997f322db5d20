/*
 * Reads the rows of stored procedure Catalogo01 into beCatalogo items, one per row, with Codigo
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
    public class daCatalogo01
    {
        /// <summary>
        /// Needs an open connection. If the procedure returns no rows, the result is an empty list,
        /// not null.
        /// </summary>
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> Lista_Tipo_Documento = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo01_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            beCatalogo beN = new beCatalogo();
                            // A NULL Id or Descripcion becomes an empty string.
                            beN.Codigo = dr.IsDBNull(dr.GetOrdinal("Id")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Id")));
                            beN.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Descripcion")));
                            Lista_Tipo_Documento.Add(beN);
                        }
                    }
                }
            }
            return Lista_Tipo_Documento;
        }
       
    }
}
