/*
 * Reads the rows of catalog 53 from a stored procedure into a list of code and description pairs,
 * on a connection that the caller opens, passes in and keeps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quarebex.BE;

namespace Quarebex.DA
{
    public class daCatalogo53
    {
        #region TIPOS DE CARGOS  / DESCUENTOS

        /// <summary>
        /// Returns one beCatalogo for each row, with a NULL Id or Descripcion turned into an empty
        /// string. A result with no rows gives an empty list, not null. The connection must already
        /// be open, or ExecuteReader throws.
        /// </summary>
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> oLista = new List<beCatalogo>();
            beCatalogo oEntidad;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspCatalogo_Catalogo53_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            oEntidad = new beCatalogo();
                            // GetString only accepts character columns, so an Id of any other SQL
                            // type throws InvalidCastException instead of being converted.
                            oEntidad.Codigo = oReader.IsDBNull(oReader.GetOrdinal("Id")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Id")));
                            oEntidad.Descripcion = oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion")));
                            oLista.Add(oEntidad);
                        }
                        // Moves the reader on to any next result set, but nothing more is read
                        // before the reader is disposed.
                        oReader.NextResult();
                    }
                }
            }

            return oLista;
        }

        #endregion

    }
}
