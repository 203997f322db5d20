/*
 * Reads a guía de remisión by emitter RUC, series and number through stored procedures,
 * synchronously, on a connection the caller opens and owns. GuiaRemision_Obtener loads the header
 * and then calls GuiaRemisionDetalle_Obtener on the same connection to read the lines. Two further
 * methods only check whether a guide exists, in the plain or the Transportista procedure, and
 * return its issue date. Most columns are read with direct casts, so a null or differently typed
 * column makes the read throw InvalidCastException.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daGuiaRemision
    {
        /// <summary>
        /// Builds one beGuiaRemision from the header procedure. With several rows the header fields
        /// are overwritten, so the last row wins. With no rows the method returns an object with
        /// default fields whose Detalle is never assigned.
        /// </summary>
        public beGuiaRemision GuiaRemision_Obtener(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            beGuiaRemision _beGuiaRemision = new beGuiaRemision();
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_GuiaRemision_Obtener", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar, 11).Value = Ruc;
                oCommand.Parameters.Add("@Serie", SqlDbType.VarChar, 4).Value = Serie;
                oCommand.Parameters.Add("@Numero", SqlDbType.VarChar, 8).Value = Numero;
                using (var reader = oCommand.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            _beGuiaRemision.IdSucursal = (string)reader["IdSucursal"];
                            _beGuiaRemision.FechaEmision = (DateTime)reader["FechaEmision"];
                            _beGuiaRemision.Observacion = (string)reader["Observacion"];
                            // The currency is set to an empty string rather than read from the
                            // result.
                            _beGuiaRemision.TipoMoneda = "";
                        }
                        // The header reader is closed first: the lines are read on the same
                        // connection, which allows one active result set.
                        reader.Close();
                        // Detalle can be null, because the detail method returns null when the
                        // guide has no lines.
                        _beGuiaRemision.Detalle = GuiaRemisionDetalle_Obtener(oConnection, Ruc, Serie, Numero);
                    }
                }
            }
            return _beGuiaRemision;
        }

        /// <summary>
        /// Returns the lines of one guide, or null rather than an empty list when the procedure
        /// returns no rows, so callers must check for null.
        /// </summary>
        public List<beGuiaRemisionDetalle> GuiaRemisionDetalle_Obtener(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            List<beGuiaRemisionDetalle> oList = null;
            using (SqlCommand oCommand = new SqlCommand("dbo.[uspServicio_GuiaRemisionDetalle_Listar]", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar, 11).Value = Ruc;
                oCommand.Parameters.Add("@Serie", SqlDbType.VarChar, 4).Value = Serie;
                oCommand.Parameters.Add("@Numero", SqlDbType.Int).Value = Numero;
                using (var reader = oCommand.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        oList = new List<beGuiaRemisionDetalle>();
                        while (reader.Read())
                        {
                            beGuiaRemisionDetalle item = new beGuiaRemisionDetalle();

                            item.UnidadMedida = (string)reader["UnidadMedida"];
                            item.UnidadMedidaText = (string)reader["UnidadMedidaText"];
                            item.Cantidad = (decimal)reader["CantidadBien"];
                            item.PrecioUnitario = (decimal)reader["PrecioUnitario"];
                            item.Codigo = (string)reader["CodigoBien"];
                            // The description is read with as string, so a null column gives null.
                            // The other columns are cast directly and must not be null.
                            item.Descripcion = reader["DescripcionBien"] as string;
                            item.NroItem = (int)reader["ItemBien"];
                            item.ValorVenta = (decimal)reader["ValorVenta"];
                            // Every line is marked as a good, with code "1" and text "Bien", and
                            // gets an empty CodigoGravExoIna, whatever the result contains.
                            item.BienServicio = "1";
                            item.BienServicioText = "Bien";
                            item.CodigoGravExoIna = "";
                            oList.Add(item);
                        }
                    }
                }
            }
            return oList;
        }

        /// <summary>
        /// Reports whether a guide exists and gives its issue date. When rows come back, Existe is
        /// true and FechaEmision holds the last row's date; otherwise Existe is false and the date
        /// is null.
        /// </summary>
        public beGuiaRemisionFecha GuiaRemision_ObtenerFecha(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            beGuiaRemisionFecha _beGuiaRemision = new beGuiaRemisionFecha();
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_GuiaRemision_ObtenerFecha", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar, 11).Value = Ruc;
                oCommand.Parameters.Add("@Serie", SqlDbType.VarChar, 4).Value = Serie;
                oCommand.Parameters.Add("@Numero", SqlDbType.VarChar, 8).Value = Numero;
                using (var reader = oCommand.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            _beGuiaRemision.Existe = true;
                            _beGuiaRemision.FechaEmision = (DateTime)reader["FechaEmision"];
                        }
                    }
                    else
                    {
                        _beGuiaRemision.Existe = false;
                        _beGuiaRemision.FechaEmision = null;
                    }
                }
            }
            return _beGuiaRemision;
        }

        /// <summary>
        /// Works like GuiaRemision_ObtenerFecha but runs the Transportista procedure, so the lookup
        /// and the returned date come from that procedure's result.
        /// </summary>
        public beGuiaRemisionFecha GuiaRemisionTransportista_ObtenerFecha(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            beGuiaRemisionFecha _beGuiaRemision = new beGuiaRemisionFecha();
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_GuiaRemisionTransportista_ObtenerFecha", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar, 11).Value = Ruc;
                oCommand.Parameters.Add("@Serie", SqlDbType.VarChar, 4).Value = Serie;
                oCommand.Parameters.Add("@Numero", SqlDbType.VarChar, 8).Value = Numero;
                using (var reader = oCommand.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            _beGuiaRemision.Existe = true;
                            _beGuiaRemision.FechaEmision = (DateTime)reader["FechaEmision"];
                        }
                    }
                    else
                    {
                        _beGuiaRemision.Existe = false;
                        _beGuiaRemision.FechaEmision = null;
                    }
                }
            }
            return _beGuiaRemision;
        }
    }
}
