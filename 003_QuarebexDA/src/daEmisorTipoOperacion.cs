/*
 * Lists the rows that dbo.uspCatalogo_CuentaContable_Listar returns for an emitter and a Ca01 id,
 * building one beEmisorTipoOperacion per row. The caller supplies the open connection. Nulls
 * become "" or 0.
 */
using Quarebex.BE;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daEmisorTipoOperacion
    {


        /// <summary>
        /// Returns an empty list, never null, when the procedure finds no rows.
        /// </summary>
        public List<beEmisorTipoOperacion> Listar(SqlConnection oConnection, string IdEmisor, string Ca01Id)
        {
            List<beEmisorTipoOperacion> olista = new List<beEmisorTipoOperacion>();
            beEmisorTipoOperacion oEntidad = null;
            using (SqlCommand objComando = new SqlCommand("dbo.uspCatalogo_CuentaContable_Listar", oConnection))
            {
                // AddWithValue infers the SQL type from each string, so no length is declared
                // here, unlike the fixed-size parameters used elsewhere.
                objComando.Parameters.AddWithValue("@IdEmisor", IdEmisor);
                objComando.Parameters.AddWithValue("@Ca01_Id", Ca01Id);
                objComando.CommandType = System.Data.CommandType.StoredProcedure;
                using (SqlDataReader objLector = objComando.ExecuteReader())
                {
                    if (objLector.HasRows)
                    {
                        while (objLector.Read())
                        {
                            // A new instance is made for every row, so each list entry is a
                            // separate object.
                            oEntidad = new beEmisorTipoOperacion();
                            oEntidad.IdEmisor = objLector.IsDBNull(objLector.GetOrdinal("Emis_IdEmisor")) ? "" : objLector.GetString(objLector.GetOrdinal("Emis_IdEmisor"));
                            oEntidad.Ca01_Id = objLector.IsDBNull(objLector.GetOrdinal("Ca01_Id")) ? "" : objLector.GetString(objLector.GetOrdinal("Ca01_Id"));
                            // IdTipoOperacion is filled from the ECCo_IdCuentaContable column.
                            // GetInt32 requires that column to be a SQL int.
                            oEntidad.IdTipoOperacion = objLector.IsDBNull(objLector.GetOrdinal("ECCo_IdCuentaContable")) ? 0 : objLector.GetInt32(objLector.GetOrdinal("ECCo_IdCuentaContable"));
                            oEntidad.Descripcion = objLector.IsDBNull(objLector.GetOrdinal("ECCo_Descripcion")) ? "" : objLector.GetString(objLector.GetOrdinal("ECCo_Descripcion"));
                            oEntidad.Estado = objLector.IsDBNull(objLector.GetOrdinal("ECCo_Estado")) ? "" : objLector.GetString(objLector.GetOrdinal("ECCo_Estado"));
                            olista.Add(oEntidad);
                        }
                    }

                }

            }

            return olista;
        }
    }
}
