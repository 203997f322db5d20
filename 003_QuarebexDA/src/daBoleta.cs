/*
 * Looks up one advance-payment receipt through a stored procedure, using the issuer, client
 * document, document type, series and number, and copies the resulting row into a beBoleta. It
 * runs on a connection the caller supplies, which must already be open because ExecuteReader is
 * called on it directly. The method neither opens nor closes that connection.
 */
using System;
using System.Data.SqlClient;
using Quarebex.BE;

namespace Quarebex.DA
{
    public class daBoleta
    {
        public beBoleta fObtenerBoletaAnticipo(SqlConnection oConnection, string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
            // Created before the query runs, so a fresh, unfilled beBoleta is returned when no row
            // matches.
            var oEntidad = new beBoleta();

            using (SqlCommand objComando = new SqlCommand("dbo.uspCatalogo_BoletaAnticipo_Listar", oConnection))
            {
                objComando.CommandType = System.Data.CommandType.StoredProcedure;
                // Every key is sent as varchar with a fixed size: 11 for issuer and client
                // document, 1 for document type, 4 for series and 8 for number.
                objComando.Parameters.Add("@IdEmisor", System.Data.SqlDbType.VarChar,11).Value = IdEmisor;
                objComando.Parameters.Add("@DocCliente", System.Data.SqlDbType.VarChar, 11).Value = DocCliente;
                objComando.Parameters.Add("@TipoDocCliente", System.Data.SqlDbType.VarChar, 1).Value = TipoDocCliente;
                objComando.Parameters.Add("@Serie", System.Data.SqlDbType.VarChar, 4).Value = Serie;
                objComando.Parameters.Add("@Numero", System.Data.SqlDbType.VarChar, 8).Value = Numero;
                using (SqlDataReader objLector = objComando.ExecuteReader())
                {
                    if (objLector.HasRows)
                    {
                        // Each row writes into the same object, so if the procedure returns
                        // several rows only the last row's values survive.
                        while (objLector.Read())
                        {
                            // Database nulls become "" for text columns and 0 for amounts, so
                            // callers never see DBNull. A non-null column of another type makes
                            // the cast throw InvalidCastException.
                            oEntidad.IdEmisor = System.DBNull.Value.Equals(objLector["IdEmisor"]) ? "" : (String)objLector["IdEmisor"];
                            oEntidad.DocCliente = System.DBNull.Value.Equals(objLector["DocCliente"]) ? "" : (String)objLector["DocCliente"];
                            oEntidad.TipoDocCliente = System.DBNull.Value.Equals(objLector["TipoDocCliente"]) ? "" : (String)objLector["TipoDocCliente"];
                            // The date reaches the entity as text, formatted as year, month and
                            // day joined by hyphens.
                            oEntidad.FechaEmision = System.DBNull.Value.Equals(objLector["FechaEmision"]) ? "" : ((DateTime)objLector["FechaEmision"]).ToString("yyyy-MM-dd");
                            oEntidad.BaseImponible = System.DBNull.Value.Equals(objLector["BaseImponible"]) ? 0 : (Decimal)objLector["BaseImponible"];
                            oEntidad.Gravado = System.DBNull.Value.Equals(objLector["Gravado"]) ? 0 : (Decimal)objLector["Gravado"];
                            oEntidad.Exonerado = System.DBNull.Value.Equals(objLector["Exonerado"]) ? 0 : (Decimal)objLector["Exonerado"];
                            oEntidad.Inafecto = System.DBNull.Value.Equals(objLector["Inafecto"]) ? 0 : (Decimal)objLector["Inafecto"];
                            oEntidad.Exportacion = System.DBNull.Value.Equals(objLector["Exportacion"]) ? 0 : (Decimal)objLector["Exportacion"];
                            oEntidad.IGV = System.DBNull.Value.Equals(objLector["IGV"]) ? 0 : (Decimal)objLector["IGV"];
                            oEntidad.ISC = System.DBNull.Value.Equals(objLector["ISC"]) ? 0 : (Decimal)objLector["ISC"];
                            oEntidad.OtroTributos = System.DBNull.Value.Equals(objLector["OtroTributos"]) ? 0 : (Decimal)objLector["OtroTributos"];
                            oEntidad.ImporteTotal = System.DBNull.Value.Equals(objLector["ImporteTotal"]) ? 0 : (Decimal)objLector["ImporteTotal"];
                            oEntidad.Moneda = System.DBNull.Value.Equals(objLector["Moneda"]) ? "" : (String)objLector["Moneda"];
                        }
                    }
                }
            }
            // This is returned even when the reader had no rows.
            return oEntidad;
        }
    }
}
