/*
 * Runs the rubro catalogue stored procedure and returns one beCatalogo per row. The integer Id
 * becomes text in Codigo, and a NULL Id or Descripcion becomes an empty string. The caller
 * supplies an open connection and keeps ownership of it.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daRubro
    {
        public List<beCatalogo> fListar(SqlConnection oConnection)
        {
            var lista = new List<beCatalogo>();
            beCatalogo objRubro;
            using (SqlCommand dbComando = new SqlCommand("dbo.uspCatalogo_Rubro_Listar", oConnection))
            {
                dbComando.CommandType = CommandType.StoredProcedure;
                using (var dbLector = dbComando.ExecuteReader())
                {
                    if (dbLector.HasRows)
                    {
                        while (dbLector.Read())
                        {
                            objRubro = new beCatalogo();
                            // GetInt32 requires an int column. For example, Id 7 becomes "7".
                            objRubro.Codigo = dbLector.IsDBNull(dbLector.GetOrdinal("Id")) == true ? "" : Convert.ToString(dbLector.GetInt32(dbLector.GetOrdinal("Id")));
                            // GetString already returns a string, so Convert.ToString changes
                            // nothing here.
                            objRubro.Descripcion = dbLector.IsDBNull(dbLector.GetOrdinal("Descripcion")) == true ? "" : Convert.ToString(dbLector.GetString(dbLector.GetOrdinal("Descripcion")));
                            lista.Add(objRubro);
                        }
                    }
                }
            }
            return lista;
        }
    }
}
