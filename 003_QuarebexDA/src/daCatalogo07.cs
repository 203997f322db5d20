/*
 * Builds a two-level list from dbo.uspCatalogo_Catalogo07_Listar. The first result set gives
 * beCatalogoDetalle headers and the second gives a flat list of beCatalogo items. Each of the
 * first five headers then gets, in Lista, the items whose Descripcion starts with its own,
 * compared after ToUpper.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quarebex.DA
{    
	public class daCatalogo07
    {
        public List<beCatalogoDetalle> fListar(SqlConnection oConnection)
        {
			// Holds the second result set's rows only until they are shared out into the headers'
			// Lista.
			List<beCatalogo> lbeCatalogoTemporal = new List<beCatalogo>();
			List<beCatalogoDetalle> lbeCatalogoDetalle = new List<beCatalogoDetalle>();
			beCatalogo nbeCatalogoTemporal;
            beCatalogoDetalle nbeCatalogoDetalle;

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo07_Listar", oConnection)) {

                cmd.CommandType = CommandType.StoredProcedure;

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {

                        while (reader.Read()) {
							nbeCatalogoDetalle = new beCatalogoDetalle();
							nbeCatalogoDetalle.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
							nbeCatalogoDetalle.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
							lbeCatalogoDetalle.Add(nbeCatalogoDetalle);
                        }
                        
						// Moves from header rows to item rows; because this call sits inside the
						// HasRows check, items are never read when there are no headers.
						reader.NextResult();

						while (reader.Read()) {
							nbeCatalogoTemporal = new beCatalogo();
							nbeCatalogoTemporal.Codigo = reader.IsDBNull(reader.GetOrdinal("Id")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Id")));
							nbeCatalogoTemporal.Descripcion = reader.IsDBNull(reader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Descripcion")));
                            lbeCatalogoTemporal.Add(nbeCatalogoTemporal);
						}


						// Indexes headers 0 to 4, so the first result set needs at least five rows
						// or ArgumentOutOfRangeException is thrown; later headers get no Lista
						// here.
						for (int i = 0; i < 5; i++) {
                            // ToList runs the filter at once, while i still has this iteration's
                            // value. Example: header "ABC" matches "abcd" but not "xabc"; an empty
                            // header Descripcion matches every item.
                            lbeCatalogoDetalle[i].Lista = lbeCatalogoTemporal.Where(it=> it.Descripcion.ToUpper().StartsWith(lbeCatalogoDetalle[i].Descripcion.ToUpper())).ToList();
						}
                    }
                }
			}

            return lbeCatalogoDetalle;
        }
    }
}
