/*
 * Runs dbo.uspCatalogo_Catalogo23_Listar and maps each row into a beCatalogoTasa with Codigo from
 * Id, Descripcion, and a decimal Tasa.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{    
	public class daCatalogo23
    {
        public List<beCatalogoTasa> fListar(SqlConnection oConnection)
        {
            List<beCatalogoTasa> lbeCatalogoTasa = new List<beCatalogoTasa>();
			beCatalogoTasa nbeCatalogoTasa;

            // The caller supplies and owns the open connection; ExecuteReader throws if it is
            // closed.
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo23_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
							nbeCatalogoTasa = new beCatalogoTasa();

                            // NULL text values become "".
                            nbeCatalogoTasa.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
							nbeCatalogoTasa.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
							// A NULL Tasa becomes 0, so a missing rate and a zero rate look the
							// same to callers; GetDecimal needs a decimal-typed column.
							nbeCatalogoTasa.Tasa = reader.IsDBNull(reader.GetOrdinal("Tasa")) ? 0 : reader.GetDecimal(reader.GetOrdinal("Tasa"));

							lbeCatalogoTasa.Add(nbeCatalogoTasa);
                        }

                        // Moves on to any further result set, which is left unread.
                        reader.NextResult();
                    }
                }
            }

            return lbeCatalogoTasa;
        }
    }
}
