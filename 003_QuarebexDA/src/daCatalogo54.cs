/*
 * Loads catalog 54 through its listing stored procedure into beCatalogo items. Besides code and
 * description, each item carries the BienServicio column in Formato and the Tasa column, as text,
 * in Extra.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quarebex.BE;

namespace Quarebex.DA
{
    public class daCatalogo54
    {
        /// <summary>
        /// Builds one beCatalogo for each row and returns an empty list when the procedure yields
        /// no rows. The caller owns the connection, which must already be open.
        /// </summary>
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            List<beCatalogo> oLista = new List<beCatalogo>();
            beCatalogo oEntidad;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspCatalogo_Catalogo54_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            oEntidad = new beCatalogo();
                            oEntidad.Codigo = oReader.IsDBNull(oReader.GetOrdinal("Id")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Id")));
                            oEntidad.Descripcion = oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion")));

                            // Reads by column name through the indexer. A DBNull becomes an empty
                            // string, and a value that is not a string makes the cast throw.
                            oEntidad.Formato = DBNull.Value.Equals(oReader["BienServicio"]) ? "" : (String)oReader["BienServicio"];
                            // Tasa is unboxed as decimal and formatted with the current culture,
                            // so a rate of 10.5 comes out as "10.5" or "10,5" depending on that
                            // culture. A NULL rate gives an empty string.
                            oEntidad.Extra = DBNull.Value.Equals(oReader["Tasa"]) ? "" : ((decimal)oReader["Tasa"]).ToString();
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
