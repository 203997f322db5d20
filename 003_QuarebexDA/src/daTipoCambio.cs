using System;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    /// <summary>
    /// Reads the stored exchange rate for one date and currency. Uses a connection the caller has
    /// opened and does not close it.
    /// </summary>
    public class daTipoCambio
    {
        /// <summary>
        /// Fecha is passed as text to the procedure; no row or a NULL rate gives 0.
        /// </summary>
        public decimal fObtener(SqlConnection oConnection, string Fecha, string Moneda)
        {
            decimal monto = 0;
            using (SqlCommand command = new SqlCommand("dbo.uspTransaccion_TipoCambio_Obtener", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Fecha", SqlDbType.VarChar).Value = Fecha;
                command.Parameters.Add("@Moneda", SqlDbType.VarChar).Value = Moneda;
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        monto = dr.IsDBNull(dr.GetOrdinal("Venta")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Venta"));
                    }
                }
            }
            return monto;
        }
    }
}
