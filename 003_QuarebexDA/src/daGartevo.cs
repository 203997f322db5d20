/*
 * Runs two reporting stored procedures and maps their rows to entities through two Listar
 * overloads that differ in arguments and return type. Both use a 60-second command timeout. Both
 * open the reader with CommandBehavior.CloseConnection, so the connection passed in is closed once
 * the reader closes. A caller reusing one connection must reopen it before the next call. Database
 * nulls become "", 0, DateTime.MinValue or, for Estado, 1.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daGartevo
    {
        /// <summary>
        /// Returns the rows of dbo.spGARTEVO_Reporte_Cobranzas for a company, optionally limited to
        /// one client. The connection must be open on entry and is closed on return.
        /// </summary>
        public List<beReporteCobranza> Listar(SqlConnection cnn, string RucEmpresa, string RucCliente)
        {
            var lista = new List<beReporteCobranza>();
            try
            {
                using (var objComando = new SqlCommand("dbo.spGARTEVO_Reporte_Cobranzas", cnn))
                {
                    objComando.CommandType = System.Data.CommandType.StoredProcedure;
                    // Sixty seconds, in place of the SqlCommand default of 30, before the call
                    // throws a timeout SqlException.
                    objComando.CommandTimeout = 60;
                    objComando.Parameters.AddWithValue("@RucEmpresa", RucEmpresa);
                    // When RucCliente is null or empty, @RucCliente is not added at all, so the
                    // procedure runs with its own default for that parameter.
                    if (!string.IsNullOrEmpty(RucCliente))
                    {
                        objComando.Parameters.AddWithValue("@RucCliente", RucCliente);
                    }
                    // With CloseConnection, closing the reader also closes cnn. After this method
                    // returns, cnn is closed even though the caller owns it.
                    using (var objLector = objComando.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
                    {

                        if (objLector.HasRows)
                        {
                            beReporteCobranza oEntidad = null;
                            while (objLector.Read())
                            {
                                oEntidad = new beReporteCobranza();
                                oEntidad.Ruc = System.DBNull.Value.Equals(objLector["Ruc"]) ? "" : (String)objLector["Ruc"];
                                oEntidad.RazonSocial = System.DBNull.Value.Equals(objLector["RazonSocial"]) ? "" : (String)objLector["RazonSocial"];
                                oEntidad.Serie = System.DBNull.Value.Equals(objLector["Serie"]) ? "" : (String)objLector["Serie"];
                                oEntidad.Numero = System.DBNull.Value.Equals(objLector["Numero"]) ? "" : (String)objLector["Numero"];
                                // DateTime.MinValue marks a missing date in all four date fields.
                                // Code that reads these dates must check for it instead of
                                // treating it as a real date.
                                oEntidad.FechaEmision = System.DBNull.Value.Equals(objLector["FechaEmision"]) ? DateTime.MinValue : (DateTime)objLector["FechaEmision"];
                                oEntidad.FechaVencimiento = System.DBNull.Value.Equals(objLector["FechaVencimiento"]) ? DateTime.MinValue : (DateTime)objLector["FechaVencimiento"];
                                oEntidad.Moneda = System.DBNull.Value.Equals(objLector["Moneda"]) ? "" : (String)objLector["Moneda"];
                                oEntidad.Importe = System.DBNull.Value.Equals(objLector["Importe"]) ? 0 : (Decimal)objLector["Importe"];
                                oEntidad.DateLastEmision = System.DBNull.Value.Equals(objLector["DateLastEmision"]) ? DateTime.MinValue : (DateTime)objLector["DateLastEmision"];
                                oEntidad.TipoOperacion = System.DBNull.Value.Equals(objLector["TipoOperacion"]) ? "" : (String)objLector["TipoOperacion"];
                                oEntidad.Plataforma = System.DBNull.Value.Equals(objLector["Plataforma"]) ? "" : (String)objLector["Plataforma"];
                                oEntidad.SerieNC = System.DBNull.Value.Equals(objLector["SerieNC"]) ? "" : (String)objLector["SerieNC"];
                                oEntidad.NumeroNC = System.DBNull.Value.Equals(objLector["NumeroNC"]) ? "" : (String)objLector["NumeroNC"];
                                oEntidad.FechaEmisionNC = System.DBNull.Value.Equals(objLector["FechaEmisionNC"]) ? DateTime.MinValue : (DateTime)objLector["FechaEmisionNC"];
                                // A null Estado becomes 1, not 0. Convert.ToInt16 accepts any
                                // numeric column type but throws OverflowException outside -32768
                                // to 32767.
                                oEntidad.Estado = System.DBNull.Value.Equals(objLector["Estado"]) ? (short)1 : Convert.ToInt16(objLector["Estado"]);
                                oEntidad.Observaciones = System.DBNull.Value.Equals(objLector["Observaciones"]) ? "" : (String)objLector["Observaciones"];
                                lista.Add(oEntidad);
                            }
                        }
                        // This explicit Close is what closes cnn, through CloseConnection. The
                        // using block would do the same on dispose.
                        objLector.Close();
                    }
                    objComando.Dispose();
                }

            }
            catch (Exception)
            {
                // The bare throw rethrows the same exception with its stack trace intact. The
                // catch adds no handling of its own.
                throw;
            }
            return lista;
        }

        /// <summary>
        /// Returns the rows of dbo.spGARTEVO_Reporte_Aerolineas for a company. It follows the same
        /// open-connection rule and closes the connection on return in the same way.
        /// </summary>
        public List<beAerolineas> Listar(SqlConnection cnn, string RucEmpresa)
        {
            var lista = new List<beAerolineas>();
            try
            {
                using (var objComando = new SqlCommand("dbo.spGARTEVO_Reporte_Aerolineas", cnn))
                {
                    objComando.CommandType = System.Data.CommandType.StoredProcedure;
                    objComando.CommandTimeout = 60;
                    objComando.Parameters.AddWithValue("@RucEmpresa", RucEmpresa);
                    
                    using (var objLector = objComando.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
                    {

                        if (objLector.HasRows)
                        {
                            beAerolineas oEntidad = null;
                            while (objLector.Read())
                            {
                                oEntidad = new beAerolineas();
                                // The columns codigo and nombre feed Codigo and RazónSocial.
                                // Estado is read as a string here, unlike the Int16 Estado in the
                                // other overload.
                                oEntidad.Codigo = System.DBNull.Value.Equals(objLector["codigo"]) ? "" : (String)objLector["codigo"];
                                oEntidad.RazónSocial = System.DBNull.Value.Equals(objLector["nombre"]) ? "" : (String)objLector["nombre"];
                                oEntidad.Estado = System.DBNull.Value.Equals(objLector["estado"]) ? "" : (String)objLector["estado"];
                                lista.Add(oEntidad);
                            }
                        }
                        objLector.Close();
                    }
                    objComando.Dispose();
                }

            }
            catch (Exception)
            {
                throw;
            }
            // The list is empty, never null, when the procedure returns no rows.
            return lista;
        }

    }
}
