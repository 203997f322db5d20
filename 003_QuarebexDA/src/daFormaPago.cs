/*
 * Reads an invoice's payment terms and its list of installments from SQL Server through two stored
 * procedures, each keyed by issuer identifier, series and number. Both methods run on a connection
 * that the caller supplies and keeps ownership of, and it must already be open before either call.
 * Each result row is mapped into an entity, with NULL text becoming an empty string and NULL
 * amounts becoming 0. fObtener yields one record and fObtenerCuotas yields a list.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daFormaPago
    {
        /// <summary>
        /// Returns a single record. Each row read overwrites the previous one, so with several rows
        /// only the last survives. With no rows, the caller gets a fresh beFormaPago with default
        /// values rather than null.
        /// </summary>
        public beFormaPago fObtener(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            beFormaPago oBeFormaPago = new beFormaPago();

            using (SqlCommand command = new SqlCommand("dbo.uspServicio_FacturaFormaPago_Listar", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;

                // Only issuer, series and number are sent, so the procedure receives no document
                // type.
                command.Parameters.Add("@Fact_IdEmisor", SqlDbType.VarChar).Value = Ruc;
                command.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                command.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;

                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeFormaPago = new beFormaPago();
                            // Only the issuer id is trimmed of trailing spaces; series and number
                            // keep their stored text unchanged.
                            oBeFormaPago.IdEmisor = (reader.IsDBNull(reader.GetOrdinal("Fact_IdEmisor"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_IdEmisor"))).TrimEnd();
                            oBeFormaPago.Serie = (reader.IsDBNull(reader.GetOrdinal("Fact_serie"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_serie")));
                            oBeFormaPago.Numero = (reader.IsDBNull(reader.GetOrdinal("Fact_numero"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_numero")));
                            oBeFormaPago.FormaPago = (reader.IsDBNull(reader.GetOrdinal("Fact_FormaPago"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_FormaPago")));
                            // The SQL decimal becomes a double, so 150.50 comes back as 150.5, and
                            // large amounts may not keep exact decimal precision.
                            oBeFormaPago.MontoPendientePago = (reader.IsDBNull(reader.GetOrdinal("Fact_MontoPendientePago"))) ? 0 : Convert.ToDouble(reader.GetDecimal(reader.GetOrdinal("Fact_MontoPendientePago")));
                            // The date is written in "yyyy/M/d HH:mm:ss", with a 24-hour hour.
                            oBeFormaPago.FechaPago = (DBNull.Value.Equals(reader["Fact_FechaPago"])) ? "" : ((DateTime)reader["Fact_FechaPago"]).ToString("yyyy/M/d HH:mm:ss");
                            // This column needs a non-null value from the procedure, because
                            // GetBoolean throws on NULL and it is read without an IsDBNull check.
                            oBeFormaPago.PagoCuotas = reader.GetBoolean(reader.GetOrdinal("Fact_PagoCuotas"));
                        }
                }
            }
            return oBeFormaPago;
        }
        /// <summary>
        /// Returns one entity per row, in the order the procedure returns them. With no rows, the
        /// list is empty, not null.
        /// </summary>
        public List<beFormaPagoCuotas> fObtenerCuotas(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            beFormaPagoCuotas oFormaPagoCuota = new beFormaPagoCuotas();
            List<beFormaPagoCuotas> oListFormaPagoCuota = new List<beFormaPagoCuotas>();

            using (SqlCommand command = new SqlCommand("dbo.uspServicio_FacturaFormaPagoCuotas_Listar", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Fact_IdEmisor", SqlDbType.VarChar).Value = Ruc;
                command.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                command.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            // A new instance per row is needed; reusing one object would leave
                            // every list entry pointing at the last row's values.
                            oFormaPagoCuota = new beFormaPagoCuotas();
                            oFormaPagoCuota.IdEmisor = (reader.IsDBNull(reader.GetOrdinal("Fact_IdEmisor"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_IdEmisor"))).TrimEnd();
                            oFormaPagoCuota.Serie = (reader.IsDBNull(reader.GetOrdinal("Fact_serie"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_serie")));
                            oFormaPagoCuota.Numero = (reader.IsDBNull(reader.GetOrdinal("Fact_numero"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_numero")));
                            oFormaPagoCuota.IdCuota = (reader.IsDBNull(reader.GetOrdinal("Fact_IdCuota"))) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Fact_IdCuota")));
                            // Same NULL-to-0 and decimal-to-double handling as the pending amount
                            // in fObtener.
                            oFormaPagoCuota.MontoPagoCuota = (reader.IsDBNull(reader.GetOrdinal("Fact_MontoPagoCuota"))) ? 0 : Convert.ToDouble(reader.GetDecimal(reader.GetOrdinal("Fact_MontoPagoCuota")));
                            // Uses a dash format, unlike the slash format in fObtener, so consumers
                            // must not assume one date layout across both methods.
                            oFormaPagoCuota.FechaPagoCuota = (DBNull.Value.Equals(reader["Fact_FechaPagoCuota"])) ? "" : ((DateTime)reader["Fact_FechaPagoCuota"]).ToString("yyyy-MM-dd HH:mm:ss");
                            oListFormaPagoCuota.Add(oFormaPagoCuota);
                        }
                }
            }
            return oListFormaPagoCuota;
        }
    }
}
