/*
 * Looks up one advance-payment invoice through a stored procedure and copies its columns into a
 * beFactura. Database NULLs become empty strings or zero. The caller supplies the connection,
 * which must already be open.
 */
using Quarebex.BE;
using HtmlAgilityPack;
using System;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daFactura
    {
        /// <summary>
        /// Always returns a new beFactura. If no row matches, its fields keep whatever values
        /// beFactura gives them on construction.
        /// </summary>
        public beFactura fObtenerFacturaAnticipo(SqlConnection oConnection, string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
            beFactura obeFactura = new beFactura();
            using (var oCommand = new SqlCommand("dbo.uspCatalogo_FacturaAnticipo_Listar", oConnection))
            {
                oCommand.CommandType = System.Data.CommandType.StoredProcedure;

                // SqlClient cuts string values down to these declared sizes, so a longer argument
                // is sent shortened rather than rejected.
                oCommand.Parameters.Add("@IdEmisor", System.Data.SqlDbType.VarChar, 11).Value = IdEmisor;
                oCommand.Parameters.Add("@DocCliente", System.Data.SqlDbType.VarChar, 11).Value = DocCliente;
                oCommand.Parameters.Add("@TipoDocCliente", System.Data.SqlDbType.VarChar, 1).Value = TipoDocCliente;
                oCommand.Parameters.Add("@Serie", System.Data.SqlDbType.VarChar, 4).Value = Serie;
                oCommand.Parameters.Add("@Numero", System.Data.SqlDbType.VarChar, 8).Value = Numero;

                using (SqlDataReader Datareader = oCommand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        // Every row overwrites the same object, so if the procedure returns
                        // several rows, only the last one is kept.
                        while (Datareader.Read())
                        {
                            // Each column is checked against DBNull before the cast, because a
                            // direct cast of DBNull throws. A non-null column of a different type
                            // still throws InvalidCastException.
                            obeFactura.IdEmisor = (System.DBNull.Value.Equals(Datareader["IdEmisor"])) ? "" : (string)Datareader["IdEmisor"];
                            obeFactura.DocCliente = (System.DBNull.Value.Equals(Datareader["DocCliente"])) ? "" : (string)Datareader["DocCliente"];
                            obeFactura.TipoDocCliente = (System.DBNull.Value.Equals(Datareader["TipoDocCliente"])) ? "" : (string)Datareader["TipoDocCliente"];
                            // The date becomes text as a four-digit year, two-digit month and
                            // two-digit day joined by hyphens. A NULL date becomes an empty
                            // string.
                            obeFactura.FechaEmision = (System.DBNull.Value.Equals(Datareader["FechaEmision"])) ? "" : ((DateTime)Datareader["FechaEmision"]).ToString("yyyy-MM-dd");
                            // The amount columns must come back as SQL decimal or money, because
                            // unboxing to decimal fails for any other numeric type.
                            obeFactura.BaseImponible = (System.DBNull.Value.Equals(Datareader["BaseImponible"])) ? 0m : (decimal)Datareader["BaseImponible"];
                            obeFactura.Gravado = (System.DBNull.Value.Equals(Datareader["Gravado"])) ? 0m : (decimal)Datareader["Gravado"];
                            obeFactura.Exonerado = (System.DBNull.Value.Equals(Datareader["Exonerado"])) ? 0m : (decimal)Datareader["Exonerado"];
                            obeFactura.Inafecto = (System.DBNull.Value.Equals(Datareader["Inafecto"])) ? 0m : (decimal)Datareader["Inafecto"];
                            obeFactura.Exportacion = (System.DBNull.Value.Equals(Datareader["Exportacion"])) ? 0m : (decimal)Datareader["Exportacion"];
                            obeFactura.IGV = (System.DBNull.Value.Equals(Datareader["IGV"])) ? 0m : (decimal)Datareader["IGV"];
                            obeFactura.ISC = (System.DBNull.Value.Equals(Datareader["ISC"])) ? 0m : (decimal)Datareader["ISC"];
                            obeFactura.OtroTributos = (System.DBNull.Value.Equals(Datareader["OtroTributos"])) ? 0m : (decimal)Datareader["OtroTributos"];
                            obeFactura.ImporteTotal = (System.DBNull.Value.Equals(Datareader["ImporteTotal"])) ? 0m : (decimal)Datareader["ImporteTotal"];
                            obeFactura.Moneda = (System.DBNull.Value.Equals(Datareader["Moneda"])) ? "" : (string)Datareader["Moneda"];
                        }
                    }
                }
            }

            // The reader and the command are disposed by this point, but the connection stays open
            // for the caller.
            return obeFactura;
        }


    }
}
