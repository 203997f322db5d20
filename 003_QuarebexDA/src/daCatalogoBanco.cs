/*
 * Provides two catalogue lookups, for banks and for states, each running its own stored procedure
 * on a connection the caller has opened. Both methods fill the same item type with a code and a
 * description, so callers can treat the two lists alike. They differ only in how the code column
 * is typed in each procedure's output.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
  public class daCatalogoBanco
    {

        /// <summary>
        /// Requires "Id" and "Descripcion" to be text columns, because both are read with
        /// GetString. NULLs become "", and an empty result set gives an empty list.
        /// </summary>
        public List<beCatalogo> fListarBanco(SqlConnection oConnection)
        {
            List<beCatalogo> Lista = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_CatalogoBanco_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader oReader = cmd.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        beCatalogo obCatalogo;
                        while (oReader.Read())
                        {
                            obCatalogo = new beCatalogo();
                            obCatalogo.Codigo = (oReader.IsDBNull(oReader.GetOrdinal("Id")) ? "" : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Id"))));
                            obCatalogo.Descripcion = (oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion"))));
                            Lista.Add(obCatalogo);
                        }
                    }
                }
            }
            return Lista;
        }

        /// <summary>
        /// Same shape as fListarBanco, except that this procedure returns "Id" as an integer.
        /// </summary>
        public List<beCatalogo> fListarEstado(SqlConnection oConnection)
        {
            List<beCatalogo> Lista = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_CatalogoEstado_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader oReader = cmd.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        beCatalogo obCatalogo;
                        while (oReader.Read())
                        {
                            obCatalogo = new beCatalogo();
                            // GetInt32 requires "Id" to be an int column here, and the number is
                            // turned into text for the string Codigo. For example, an Id of 7 is
                            // stored as "7", and a NULL Id is stored as "".
                            obCatalogo.Codigo = (oReader.IsDBNull(oReader.GetOrdinal("Id")) ? "" : Convert.ToString(oReader.GetInt32(oReader.GetOrdinal("Id"))));
                            obCatalogo.Descripcion = (oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion"))));
                            Lista.Add(obCatalogo);
                        }
                    }
                }
            }
            return Lista;
        }

    }
}
