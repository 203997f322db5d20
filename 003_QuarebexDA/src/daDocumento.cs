/*
 * Lists the documents recorded for one RUC through a stored procedure run on the caller's already
 * open connection. Each row is mapped to a beDocumento with its text fields trimmed and its date
 * preformatted as text.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daDocumento
    {
        /// <summary>
        /// Returns an empty list, not null, when there are no rows, and keeps the procedure's row
        /// order.
        /// </summary>
        public List<beDocumento> fListar(SqlConnection oConnection, string Ruc)
        {
            beDocumento objSite = new beDocumento();
            List<beDocumento> lstUnidad = new List<beDocumento>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspReporte_Documento_Listar", oConnection))
            {

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (SqlDataReader reader = cmd.ExecuteReader())

                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objSite = new beDocumento();
                            objSite.Sede = reader.IsDBNull(reader.GetOrdinal("Sede")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Sede"))).TrimEnd();
                            objSite.Serie = reader.IsDBNull(reader.GetOrdinal("Serie")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Serie"))).TrimEnd();
                            // A NULL number becomes 0, which cannot be told apart from a real
                            // zero.
                            objSite.Numero = reader.IsDBNull(reader.GetOrdinal("Numero")) ? 0 : reader.GetInt32(reader.GetOrdinal("Numero"));
                            // In this custom format the "/" is replaced by the current culture's
                            // date separator. Because day comes first, sorting these strings does
                            // not give chronological order.
                            objSite.Fecha = reader.IsDBNull(reader.GetOrdinal("Fecha")) ? "" : reader.GetDateTime(reader.GetOrdinal("Fecha")).ToString("dd/MM/yyyy HH:mm");
                            objSite.TipoDocumento = reader.IsDBNull(reader.GetOrdinal("TipoDocumento")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("TipoDocumento")));

                            lstUnidad.Add(objSite);
                        }
                    }
                }
            }
            return lstUnidad;
        }
    }
}
