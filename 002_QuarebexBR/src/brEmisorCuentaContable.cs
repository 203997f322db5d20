/*
 * Reads an issuer's accounting-account settings straight from SQL Server, with no data-access
 * class in between. It runs the stored procedure dbo.uspServicio_ObtenerCuentaContableIV and maps
 * each returned row to a beCuentaContableEmisor.
 */
using System;
using System.Collections.Generic;
using Quarebex.BE;
using Quarebex.DA;
using System.Data;
using System.Data.SqlClient;


namespace Quarebex.BR
{
    public class brEmisorCuentaContable : brGenerico
    {
        public List<beCuentaContableEmisor> ListarCuentaContableEmisor(string idEmisor)
        {
            List<beCuentaContableEmisor> prReturn = new List<beCuentaContableEmisor>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();

                    using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_ObtenerCuentaContableIV", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Allows up to 600 seconds (ten minutes) before the command times out,
                        // well above the 30-second SqlCommand default.
                        cmd.CommandTimeout = 600;

                        // AddWithValue infers the SQL type from the .NET string, so the id is sent
                        // as nvarchar.
                        cmd.Parameters.AddWithValue("@IDEMISOR", idEmisor);

                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            // With no rows the loop is skipped and an empty list is returned.
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    beCuentaContableEmisor objCuentaContable= new beCuentaContableEmisor();

                                    // Each column is assigned only when it is not DBNull, so null
                                    // columns leave the property at its default. The casts expect
                                    // string or int columns, and a type mismatch throws
                                    // InvalidCastException.
                                    if (!DBNull.Value.Equals(dr["Emis_idemisor"])) objCuentaContable.idEmisor = (string)dr["Emis_idemisor"];
                                    if (!DBNull.Value.Equals(dr["Ca01_id"])) objCuentaContable.Ca01_Id = (string)dr["Ca01_id"];
                                    if (!DBNull.Value.Equals(dr["ECCo_IdCuentaContable"])) objCuentaContable.idCuentaContable = (int)dr["ECCo_IdCuentaContable"];
                                    if (!DBNull.Value.Equals(dr["ECCD_IdDetalle"])) objCuentaContable.idDetalle = (int)dr["ECCD_IdDetalle"];
                                    if (!DBNull.Value.Equals(dr["ECCD_Tipo"])) objCuentaContable.Tipo = (string)dr["ECCD_Tipo"];
                                    if (!DBNull.Value.Equals(dr["ECCD_CodigoCuentaContable"])) objCuentaContable.CuentaContable = (string)dr["ECCD_CodigoCuentaContable"];
                                    if (!DBNull.Value.Equals(dr["ECCD_DebeHaber"])) objCuentaContable.DebeHaber = (string)dr["ECCD_DebeHaber"];
                                    if (!DBNull.Value.Equals(dr["ECCD_SubDiario"])) objCuentaContable.SubDiario = (string)dr["ECCD_SubDiario"];
                                    if (!DBNull.Value.Equals(dr["ECCD_TipoAnexo"])) objCuentaContable.TipoAnexo = (string)dr["ECCD_TipoAnexo"];
                                    // The description column fills GlosaDetalle.
                                    if (!DBNull.Value.Equals(dr["ECCo_Descripcion"])) objCuentaContable.GlosaDetalle = (string)dr["ECCo_Descripcion"];

                                    // Rows are added as they are read, so if a later row throws,
                                    // the rows already added are still returned after the error is
                                    // logged.
                                    prReturn.Add(objCuentaContable);
                                }
                            }
                        }
                    }

                    // These lines run only on success; on an exception they are skipped and the
                    // using block still disposes the connection.
                    conn.Dispose();
                    conn.Close();

                }
                catch (Exception ex)
                {
                    GuardarLog(ex, "ListarCuentaContableEmisor");
                }
            }
            return prReturn;
        }
    }
}
