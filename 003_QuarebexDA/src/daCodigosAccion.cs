/*
 * Looks up the customer-facing description of an action code by running
 * dbo.uspServicio_CodigosAccion_Obtener on the caller's open connection. Every failure, including
 * a code that is not numeric and any database error, is swallowed inside the method, and the
 * caller just receives an empty string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quarebex.DA
{
    public class daCodigosAccion
    {
        /// <summary>
        /// Returns "" when no row matches or when the description column is NULL.
        /// </summary>
        public async Task<string>  CodigosAccionObtener(string CodigoAccion, System.Data.SqlClient.SqlConnection cn)
        {
            string respuesta = "";
            try
            {
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("dbo.[uspServicio_CodigosAccion_Obtener]", cn))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // The timeout is given in seconds, so this allows the procedure up to ten
                    // minutes.
                    cmd.CommandTimeout = 600;
                    // The code arrives as text but the procedure takes an int. Text such as "12"
                    // becomes 12, while text such as "A1" throws FormatException, which the catch
                    // below turns into "".
                    cmd.Parameters.AddWithValue("@Acc_Id", Convert.ToInt32(CodigoAccion));
                    cmd.ExecuteNonQuery();
                    using (SqlDataReader oReader = await cmd.ExecuteReaderAsync())
                    {
                        if (oReader.HasRows)
                        {
                            // If several rows come back, each non-NULL description overwrites the
                            // one before it, so the value from the last such row is the one
                            // returned.
                            while (oReader.Read())
                            {
                                if (!DBNull.Value.Equals(oReader["Acc_Descr_MostrarCliente"]))
                                {
                                    respuesta = (string)oReader["Acc_Descr_MostrarCliente"];
                                }
                                
                            }
                        }
                    }
                    cmd.Dispose();

                }
            }
            catch
            {
                respuesta = "";
            }
            return respuesta;
        }
    }
}
