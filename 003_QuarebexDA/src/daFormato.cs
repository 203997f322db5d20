using Quarebex.BE;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daFormato
    {
        /// <summary>
        /// Returns one beFormato per row from uspCatalogo_Formatos_Listar on the caller's open
        /// connection, or an empty list when there are no rows. Null columns become "".
        /// </summary>
        public List<beFormato> fListar(SqlConnection oConnection, string Ruc)
        {
            List<beFormato> listabeFormato = new List<beFormato>();

            using (SqlCommand objComando = new SqlCommand("uspCatalogo_Formatos_Listar", oConnection))
            {
                objComando.CommandType = System.Data.CommandType.StoredProcedure;
                // A Ruc of "0" sets the value to C# null rather than DBNull.Value. SqlClient then
                // sends @Emis_IdEmisor with no value, so the result depends on how the procedure
                // treats an unsupplied parameter. Any other Ruc is sent as VarChar(11).
                objComando.Parameters.Add("@Emis_IdEmisor", System.Data.SqlDbType.VarChar, 11).Value = Ruc == "0" ? null : Ruc;
                using (SqlDataReader objLector = objComando.ExecuteReader())
                {
                    if (objLector.HasRows)
                    {
                        beFormato oEntidad = null;
                        while (objLector.Read())
                        {
                            // A fresh object per row keeps the list entries independent.
                            oEntidad = new beFormato();
                            oEntidad.Estilo = System.DBNull.Value.Equals(objLector["Estilo"]) ? "" : (string)objLector["Estilo"];
                            oEntidad.Color = System.DBNull.Value.Equals(objLector["Color"]) ? "" : (string)objLector["Color"];
                            oEntidad.Vista = System.DBNull.Value.Equals(objLector["Vista"]) ? "" : (string)objLector["Vista"];
                            oEntidad.VistaName = System.DBNull.Value.Equals(objLector["VistaName"]) ? "" : (string)objLector["VistaName"];
                            oEntidad.NombreDll = System.DBNull.Value.Equals(objLector["NombreDll"]) ? "" : (string)objLector["NombreDll"];
                            listabeFormato.Add(oEntidad);
                        }
                    }

                }
            }

            return listabeFormato;

        }

    }
}
