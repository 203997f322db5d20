/*
 * Turns each row of dbo.uspCatalogo_Catalogo62_Listar into a catalogue item holding a code and a
 * description, and returns them in the order the procedure sends them. The connection comes from
 * the caller and must already be open.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
   public class daCatalogo62
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            // The list starts empty, which is also the result when no rows come back.
            List<beCatalogo> Lista = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo62_Listar", oConnection))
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
                            // "Id" must be a character column, since GetString rejects other
                            // types. NULL maps to an empty string, and the same rule applies to
                            // "Descripcion" on the next line.
                            obCatalogo.Codigo = (oReader.IsDBNull(oReader.GetOrdinal("Id")) ? "" : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Id"))));
                            obCatalogo.Descripcion = (oReader.IsDBNull(oReader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Descripcion"))));
                            Lista.Add(obCatalogo);
                        }
                        oReader.NextResult();
                    }
                }
            }
            return Lista;
        }
    }
}
