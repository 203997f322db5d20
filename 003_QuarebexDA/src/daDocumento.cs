/*
 * Lists documents for the given Ruc by calling a stored procedure with it as the only parameter.
 * Each returned row is mapped into a new beDocumento, with NULL text columns read as empty
 * strings, a NULL number read as zero and the date turned into text.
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
        public List<beDocumento> fListar(SqlConnection oConnection, string Ruc)
        {
            beDocumento objDocumento = new beDocumento();
            List<beDocumento> lstDocumento = new List<beDocumento>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspReporte_Documento_Listar", oConnection))
            {

                cmd.CommandType = CommandType.StoredProcedure;
                // The parameter is typed VarChar without a length, so its size comes from the
                // value passed.
                cmd.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (SqlDataReader reader = cmd.ExecuteReader())

                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objDocumento = new beDocumento();
                            objDocumento.Sede = reader.IsDBNull(reader.GetOrdinal("Sede")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Sede"))).TrimEnd();
                            objDocumento.Serie = reader.IsDBNull(reader.GetOrdinal("Serie")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Serie"))).TrimEnd();
                            // A NULL Numero becomes 0, which callers cannot tell apart from a
                            // stored zero.
                            objDocumento.Numero = reader.IsDBNull(reader.GetOrdinal("Numero")) ? 0 : reader.GetInt32(reader.GetOrdinal("Numero"));
                            // In this custom format, '/' and ':' stand for the current culture's
                            // date and time separators, so the text can differ between cultures.
                            objDocumento.Fecha = reader.IsDBNull(reader.GetOrdinal("Fecha")) ? "" : reader.GetDateTime(reader.GetOrdinal("Fecha")).ToString("dd/MM/yyyy HH:mm");
                            // TipoDocumento is not trimmed, unlike Sede and Serie.
                            objDocumento.TipoDocumento = reader.IsDBNull(reader.GetOrdinal("TipoDocumento")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("TipoDocumento")));

                            lstDocumento.Add(objDocumento);
                        }
                    }
                }
            }
            return lstDocumento;
        }
    }
}
