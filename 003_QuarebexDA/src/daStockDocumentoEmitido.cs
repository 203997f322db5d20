/*
 * Fetches an issuer's document quota and plan summary through one stored procedure and folds the
 * result into a single beRespuestaStockDocumentos. NULL columns become empty strings, zero or
 * false depending on the field's type, and date columns become date-only text.
 */
using Quarebex.BE;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daStockDocumentoEmitido
    {
        /// <summary>
        /// Returns an object even when no row comes back, with its fields as constructed. If
        /// several rows arrive, each one overwrites the same fields, so the last row wins.
        /// </summary>
        public beRespuestaStockDocumentos fListar(SqlConnection oConnection, string idEmisor)
        {
            beRespuestaStockDocumentos StockResultado = new beRespuestaStockDocumentos();
            using (SqlCommand command = new SqlCommand("dbo.uspServicio_ObtenerStockDocumentos", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers the SQL type from the .NET string, so the id is sent as
                // nvarchar, unlike the explicit VarChar parameters used in the other data classes.
                command.Parameters.AddWithValue("@p_IdEmisor", idEmisor);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            StockResultado.Message = (reader.IsDBNull(reader.GetOrdinal("Message"))) ? string.Empty : reader.GetString(reader.GetOrdinal("Message"));
                            // CantidadDocumentos is read with GetString while the emitted count
                            // below uses GetInt32, so the procedure must return the first as a
                            // text column and the second as an int column.
                            StockResultado.CantidadDocumentos = (reader.IsDBNull(reader.GetOrdinal("CantidadDocumentos"))) ? "" : reader.GetString(reader.GetOrdinal("CantidadDocumentos"));
                            StockResultado.CantidadDocumentEmitido = (reader.IsDBNull(reader.GetOrdinal("CantidadDocumentoEmitido"))) ? 0 : reader.GetInt32(reader.GetOrdinal("CantidadDocumentoEmitido"));
                            StockResultado.CuotaDocumento = (reader.IsDBNull(reader.GetOrdinal("CuotaDocumento"))) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("CuotaDocumento"));
                            StockResultado.AceptoCuotaDocumento = (reader.IsDBNull(reader.GetOrdinal("AceptoCuotaDocumento"))) ? false : reader.GetBoolean(reader.GetOrdinal("AceptoCuotaDocumento"));                                                        
                            StockResultado.TipoPlan = (reader.IsDBNull(reader.GetOrdinal("TipoPlan"))) ? "" : reader.GetString(reader.GetOrdinal("TipoPlan"));
                            // Plan dates keep only the date part, in yyyy-MM-dd form; the time of
                            // day is dropped.
                            StockResultado.FechaContratacion = (reader.IsDBNull(reader.GetOrdinal("FechaContratacion"))) ? "" : reader.GetDateTime(reader.GetOrdinal("FechaContratacion")).ToString("yyyy-MM-dd");
                            StockResultado.FechaFinplan = (reader.IsDBNull(reader.GetOrdinal("FechaFinPlan"))) ? "" : reader.GetDateTime(reader.GetOrdinal("FechaFinPlan")).ToString("yyyy-MM-dd");
                            StockResultado.CostoPlan = (reader.IsDBNull(reader.GetOrdinal("CostoPlan"))) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("CostoPlan"));
                            StockResultado.TipoMoneda = (reader.IsDBNull(reader.GetOrdinal("TipoMoneda"))) ? "" : reader.GetString(reader.GetOrdinal("TipoMoneda"));                            
                        }
                }
            }
            return StockResultado;
        }
    }
}
