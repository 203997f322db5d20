using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;

namespace Quarebex.DA
{
    /// <summary>
    /// Reads issuer billing plans, history, account data, billed invoices and payment codes. Every
    /// method uses the caller's connection, which must already be open, and never closes it.
    /// </summary>
    public class daFacturacion
    {
        /// <summary>
        /// Lists the billing configuration of every issuer. The list is empty, never null, when the
        /// procedure returns no rows. Text and NULL columns become "", and dates, amounts and flags
        /// become strings.
        /// </summary>
        public async Task<List<beFacturacion>> fListar(SqlConnection oConnection)
        {
            List<beFacturacion> _beFacturacionList = new List<beFacturacion>();
            beFacturacion o;
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_ListarFacturacionConfigEmisor", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // The HasRows check only skips the loop. With no rows the empty list is returned
                // unchanged.
                using (var x = await oCommand.ExecuteReaderAsync())
                {
                    if (x.HasRows)
                    {
                        while (x.Read())
                        {
                            o = new beFacturacion();
                            o.idEmisor = (x.IsDBNull(x.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_IdEmisor"))));
                            o.razonSocial = (x.IsDBNull(x.GetOrdinal("Emis_RazonSocial")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_RazonSocial"))));
                            o.CantidadDocumento = (x.IsDBNull(x.GetOrdinal("Emis_CantidadDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_CantidadDocumento"))));
                            // Trim also runs on the "" fallback, which is harmless. Padding from
                            // the stored value is removed so callers can compare it.
                            o.CuotaDocumento = (x.IsDBNull(x.GetOrdinal("Emis_CuotaDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_CuotaDocumento")))).Trim();
                            o.TipoPlan = (x.IsDBNull(x.GetOrdinal("Emis_TipoPlan")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_TipoPlan"))));
                            o.MonedaDocumento = (x.IsDBNull(x.GetOrdinal("Emis_MonedaDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_MonedaDocumento"))));
                            // Convert.ToString on a DateTime uses the current thread culture. The
                            // text format therefore depends on the server culture, not on a fixed
                            // pattern.
                            o.FechaFacturacion = (x.IsDBNull(x.GetOrdinal("Emis_FechaFacturacion")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Emis_FechaFacturacion"))));
                            // Same culture dependence for the decimal separator. A cost of 10.50
                            // may come out as "10,50".
                            o.CostoPlan = (x.IsDBNull(x.GetOrdinal("Emis_CostoPlan")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("Emis_CostoPlan"))).Trim());
                            // The bit column becomes the text "True" or "False", or "" when it is
                            // NULL.
                            o.FacturacionEspecial = (x.IsDBNull(x.GetOrdinal("Emis_FacturacionEspecial")) ? "" : Convert.ToString(x.GetBoolean(x.GetOrdinal("Emis_FacturacionEspecial"))));
                            _beFacturacionList.Add(o);
                        }
                    }
                }
            }

            return _beFacturacionList;
        }


        /// <summary>
        /// Lists the billing-plan change history of one issuer. The list is empty, never null, when
        /// there are no rows.
        /// </summary>
        public async Task<List<beHistorialFacturacion>> fListarHistorial(SqlConnection oConnection, string idEmisor)
        {
            List<beHistorialFacturacion> _beFacturacionList = new List<beHistorialFacturacion>();
            beHistorialFacturacion o;
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_ListarHistorialFacturacionConfig", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.AddWithValue("@p_idEmisor", idEmisor);
                using (var x = await oCommand.ExecuteReaderAsync())
                {
                    if (x.HasRows)
                    {
                        while (x.Read())
                        {
                            o = new beHistorialFacturacion();
                            o.RUC = (x.IsDBNull(x.GetOrdinal("RUC")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("RUC"))));
                            o.Hist_CantidadDocumento = (x.IsDBNull(x.GetOrdinal("Hist_CantidadDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Hist_CantidadDocumento"))));
                            o.Hist_CuotaDocumento = (x.IsDBNull(x.GetOrdinal("Hist_CuotaDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Hist_CuotaDocumento")))).Trim();
                            o.Hist_TipoPlan = (x.IsDBNull(x.GetOrdinal("Hist_TipoPlan")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Hist_TipoPlan"))));
                            o.Hist_MonedaDocumento = (x.IsDBNull(x.GetOrdinal("Hist_MonedaDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Hist_MonedaDocumento"))));
                            // Unlike fListar, this date is fixed to the yyyy-MM-dd pattern, so it
                            // does not vary with culture.
                            o.Hist_FechaFacturacion = (x.IsDBNull(x.GetOrdinal("Hist_FechaFacturacion")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Hist_FechaFacturacion")).ToString("yyyy-MM-dd")));
                            o.Hist_CostoPlan = (x.IsDBNull(x.GetOrdinal("Hist_CostoPlan")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("Hist_CostoPlan"))).Trim());
                            // A NULL flag counts as false, so the property is always a real bool.
                            o.Hist_FacturacionEspecial = (!x.IsDBNull(x.GetOrdinal("Hist_FacturacionEspecial")) && x.GetBoolean(x.GetOrdinal("Hist_FacturacionEspecial")) == true) ? true : false;
                            // The modification date keeps the culture-dependent default format,
                            // unlike the billing date two lines above.
                            o.Hist_FechaModificacion = (x.IsDBNull(x.GetOrdinal("Hist_FechaModificacion")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Hist_FechaModificacion"))));
                            o.Hist_UsuarioModificacion = (x.IsDBNull(x.GetOrdinal("Hist_UsuarioModificacion")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Hist_UsuarioModificacion"))));

                            _beFacturacionList.Add(o);
                        }
                    }
                }
            }

            return _beFacturacionList;
        }

        /// <summary>
        /// Returns null when the issuer has no row. If several rows come back, each one builds a
        /// new object, so only the last row is returned.
        /// </summary>
        public async Task<beCuentaEmisor> fListarCuentaEmisor(SqlConnection oConnection, string idEmisor)
        {
            beCuentaEmisor _beFacturacion = null;

            using (SqlCommand oCommand = new SqlCommand("dbo.usp_ObtenerCuentaEmisor", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.AddWithValue("@p_idEmisor", idEmisor);
                using (var x = await oCommand.ExecuteReaderAsync())
                {
                    if (x.HasRows)
                    {
                        while (x.Read())
                        {
                            _beFacturacion = new beCuentaEmisor();
                            _beFacturacion.RazonSocial = (x.IsDBNull(x.GetOrdinal("Emis_RazonSocial")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_RazonSocial"))));
                            _beFacturacion.EsEmisionFacil = (!x.IsDBNull(x.GetOrdinal("Emis_ServicioEmisionFacil")) && x.GetBoolean(x.GetOrdinal("Emis_ServicioEmisionFacil")) == true) ? true : false;
                            _beFacturacion.EsMassiveFile = !x.IsDBNull(x.GetOrdinal("Emis_MassiveFiles")) && x.GetBoolean(x.GetOrdinal("Emis_MassiveFiles")) ? true : false;

                            // A NULL user count becomes 0, not "".
                            _beFacturacion.Cant_Usuario = x.IsDBNull(x.GetOrdinal("emis_cantUsuario")) ? 0 : x.GetInt32(x.GetOrdinal("emis_cantUsuario"));

                            _beFacturacion.ServicioInventario = !x.IsDBNull(x.GetOrdinal("Emis_ServicioInventario")) && x.GetBoolean(x.GetOrdinal("Emis_ServicioInventario")) ? true : false;

                            // This column is read as text, but the quota on the next line is read
                            // as a decimal. The two columns must keep those SQL types or the typed
                            // getters throw InvalidCastException.
                            _beFacturacion.CantidadDocumento = x.IsDBNull(x.GetOrdinal("Emis_CantidadDocumento")) ? "" : x.GetString(x.GetOrdinal("Emis_CantidadDocumento"));
                            _beFacturacion.CuotaDocumento = x.IsDBNull(x.GetOrdinal("Emis_CuotaDocumento")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("Emis_CuotaDocumento")));
                            _beFacturacion.CantidadDocumentoEmitido = (x.IsDBNull(x.GetOrdinal("Emis_CantidadDocumentoEmitido")) ? "" : x.GetString(x.GetOrdinal("Emis_CantidadDocumentoEmitido")));
                            _beFacturacion.TipoPlan = x.IsDBNull(x.GetOrdinal("Emis_TipoPlan")) ? "" : x.GetString(x.GetOrdinal("Emis_TipoPlan"));
                            _beFacturacion.MonedaDocumento = x.IsDBNull(x.GetOrdinal("Emis_MonedaDocumento")) ? "" : x.GetString(x.GetOrdinal("Emis_MonedaDocumento"));
                            _beFacturacion.FechaFacturacion = (x.IsDBNull(x.GetOrdinal("Emis_FechaFacturacion")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Emis_FechaFacturacion"))));
                            _beFacturacion.IndicadorGuia = (!x.IsDBNull(x.GetOrdinal("Emis_IndicadorGuia")) && x.GetBoolean(x.GetOrdinal("Emis_IndicadorGuia"))) ? true : false;
                            // NULL guide and collection-document costs become 0, not "".
                            _beFacturacion.CostoGuia = (x.IsDBNull(x.GetOrdinal("Emis_CostoPlanGuia")) ? 0 : x.GetDecimal(x.GetOrdinal("Emis_CostoPlanGuia")));
                            _beFacturacion.FechaFacturacionGuia = (x.IsDBNull(x.GetOrdinal("Emis_FechaFacturacionGuia")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Emis_FechaFacturacionGuia"))));
                            _beFacturacion.MonedaGuia = (x.IsDBNull(x.GetOrdinal("Emis_MonedaGuia")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_MonedaGuia"))));
                            _beFacturacion.IndicadorDocCobranza = (!x.IsDBNull(x.GetOrdinal("Emis_IndicadorDocCobranza")) && x.GetBoolean(x.GetOrdinal("Emis_IndicadorDocCobranza"))) ? true : false;
                            _beFacturacion.CostoPlanDocCobranza = (x.IsDBNull(x.GetOrdinal("Emis_CostoPlanDocCobranza")) ? 0 : x.GetDecimal(x.GetOrdinal("Emis_CostoPlanDocCobranza")));
                            _beFacturacion.FechaFacturacionDocCobranza = (x.IsDBNull(x.GetOrdinal("Emis_FechaFacturacionDocCobranza")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("Emis_FechaFacturacionDocCobranza"))));
                            _beFacturacion.MonedaDocCobranza = (x.IsDBNull(x.GetOrdinal("Emis_MonedaDocCobranza")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_MonedaDocCobranza"))));
                            _beFacturacion.IndicadorPlanOse = (!x.IsDBNull(x.GetOrdinal("Emis_IndicadorPlanOse")) && x.GetBoolean(x.GetOrdinal("Emis_IndicadorPlanOse"))) ? true : false;
                            _beFacturacion.TipoPlanOse = (x.IsDBNull(x.GetOrdinal("Emis_TipoPlanOse")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_TipoPlanOse"))));
                            _beFacturacion.FacturacionEspecial = (!x.IsDBNull(x.GetOrdinal("Emis_FacturacionEspecial")) && x.GetBoolean(x.GetOrdinal("Emis_FacturacionEspecial"))) ? true : false;

                            _beFacturacion.IndicadorEmisionEscala = !x.IsDBNull(x.GetOrdinal("Emis_IndicadorEmisionEscala")) && x.GetBoolean(x.GetOrdinal("Emis_IndicadorEmisionEscala")) ? true : false;
                            _beFacturacion.Emis_LinkAnalitica = !x.IsDBNull(x.GetOrdinal("Emis_LinkAnalitica")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("Emis_LinkAnalitica")));

                            _beFacturacion.EsWeb = !x.IsDBNull(x.GetOrdinal("Emis_EsWeb")) && x.GetBoolean(x.GetOrdinal("Emis_EsWeb")) ? true : false;
                            _beFacturacion.EsApi = !x.IsDBNull(x.GetOrdinal("Emis_EsApi")) && x.GetBoolean(x.GetOrdinal("Emis_EsApi")) ? true : false;
                            // A NULL list of document types becomes the text "[]", an empty JSON
                            // array, so callers can always parse it.
                            _beFacturacion.TipoDocumentoWeb = !x.IsDBNull(x.GetOrdinal("TiposDocumentosWeb")) ? x.GetString(x.GetOrdinal("TiposDocumentosWeb")) : "[]";
                            _beFacturacion.TipoDocumentoApi = !x.IsDBNull(x.GetOrdinal("TiposDocumentosApi")) ? x.GetString(x.GetOrdinal("TiposDocumentosApi")) : "[]";

                            // Each report flag is true only when its column holds non-empty text.
                            // The column's content is not kept.
                            _beFacturacion.ReporteCierreTurno = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteCierreTurno")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteCierreTurno")));
                            _beFacturacion.ReporteVentaBtnVenta = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnVenta")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnVenta")));
                            _beFacturacion.ReporteVentaBtnStarSoft = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoft")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoft")));
                            _beFacturacion.ReporteVentaBtnConcar = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnConcar")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnConcar")));
                            _beFacturacion.ReporteVentaBtnContasis = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnContasis")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnContasis")));
                            _beFacturacion.ReporteVentaBtnContaSisDetallado = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnContaSisDetallado")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnContaSisDetallado")));
                            _beFacturacion.ReporteVentaBtnStarSoftVentas = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoftVentas")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoftVentas")));
                            _beFacturacion.ReporteVentaBtnStarSoftActualizado = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoftActualizado")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnStarSoftActualizado")));
                            _beFacturacion.ReporteVentaBtnDetalladoPlacaFono = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteVentaBtnDetalladoPlacaFono")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteVentaBtnDetalladoPlacaFono")));
                            _beFacturacion.ReporteNofiscal = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteNofiscal")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteNofiscal")));
                            _beFacturacion.ReporteGuias = !x.IsDBNull(x.GetOrdinal("CEmi_ReporteGuias")) && (!x.IsDBNull(x.GetOrdinal("CEmi_ReporteGuias")) && !string.IsNullOrEmpty(x.GetString(x.GetOrdinal("CEmi_ReporteGuias"))));

                            _beFacturacion.Emis_EmisionMasiva = !x.IsDBNull(x.GetOrdinal("Emis_EmisionMasiva")) && x.GetBoolean(x.GetOrdinal("Emis_EmisionMasiva"));
                            // Subscription and payment dates use the fixed yyyy-MM-dd pattern.
                            _beFacturacion.FechaSuscripcion = (x.IsDBNull(x.GetOrdinal("FechaSuscripcion")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("FechaSuscripcion")).ToString("yyyy-MM-dd")));
                            _beFacturacion.FechaPago = (x.IsDBNull(x.GetOrdinal("FechaPago")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("FechaPago")).ToString("yyyy-MM-dd")));
                            // User counts are turned into strings, and a NULL count becomes ""
                            // rather than "0".
                            _beFacturacion.UsuariosActivosWeb = (x.IsDBNull(x.GetOrdinal("UsuariosActivosWeb")) ? "" : Convert.ToString(x.GetInt32(x.GetOrdinal("UsuariosActivosWeb"))));
                            _beFacturacion.UsuariosDisponiblesWeb = (x.IsDBNull(x.GetOrdinal("UsuariosDisponiblesWeb")) ? "" : Convert.ToString(x.GetInt32(x.GetOrdinal("UsuariosDisponiblesWeb"))));
                            _beFacturacion.UsuariosActivosApi = (x.IsDBNull(x.GetOrdinal("UsuariosActivosApi")) ? "" : Convert.ToString(x.GetInt32(x.GetOrdinal("UsuariosActivosApi"))));
                            _beFacturacion.UsuariosDisponiblesApi = (x.IsDBNull(x.GetOrdinal("UsuariosDisponiblesApi")) ? "" : Convert.ToString(x.GetInt32(x.GetOrdinal("UsuariosDisponiblesApi"))));
                            // Plan and extra costs use the culture-dependent decimal format.
                            _beFacturacion.CostoPlan = (x.IsDBNull(x.GetOrdinal("Emis_CostoPlan")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("Emis_CostoPlan"))));
                            _beFacturacion.CostoAdicionales = (x.IsDBNull(x.GetOrdinal("CostoAdicionales")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("CostoAdicionales"))));
                            _beFacturacion.Emis_CuotaxDocumento = (x.IsDBNull(x.GetOrdinal("Emis_CuotaxDocumento")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Emis_CuotaxDocumento"))));
                        }
                    }
                }
            }

            return _beFacturacion;
        }

        /// <summary>
        /// Lists billed invoices filtered by client, date range, issuer type and company name. The
        /// literal text "null" from the caller means that filter is not set.
        /// </summary>
        public async Task<List<beHistorialFacturado>> fListaHistorialFacturado(SqlConnection oConnection, string idEmisorCliente, string FInicio, string FFin, string TipoEmisor, string razonSocialCliente)
        {
            List<beHistorialFacturado> _ListbeFacturacion = new List<beHistorialFacturado>();
            beHistorialFacturado o = null;
            using (SqlCommand oCommand = new SqlCommand("dbo.usp_ObtenerHistorialFacturacion", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // For the client id and company name, a "null" filter is sent as an empty string.
                oCommand.Parameters.AddWithValue("@p_IdEmisorCliente", (idEmisorCliente == "null" ? "" : idEmisorCliente));
                // For the dates, a "null" filter becomes a C# null. A parameter whose Value is
                // null sends no value, so the procedure's default for that parameter applies.
                oCommand.Parameters.AddWithValue("@p_FInicio", (FInicio == "null" ? null : FInicio));
                oCommand.Parameters.AddWithValue("@p_FFin", (FFin == "null" ? null : FFin));
                // The issuer type is passed through unchanged, with no "null" mapping.
                oCommand.Parameters.AddWithValue("@p_TipoEmisor", TipoEmisor);
                oCommand.Parameters.AddWithValue("@p_RazonSocial", (razonSocialCliente == "null" ? "" : razonSocialCliente)); // Parámetro opcional para nombre

                using (var x = await oCommand.ExecuteReaderAsync())
                {
                    if (x.HasRows)
                    {
                        while (x.Read())
                        {
                            o = new beHistorialFacturado();

                            // Asignación de valores desde el DataReader 
                            o.Ruc = (x.IsDBNull(x.GetOrdinal("Ruc")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Ruc"))));
                            o.RazonSocial = (x.IsDBNull(x.GetOrdinal("RazonSocial")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("RazonSocial"))));
                            o.IdFactura = (x.IsDBNull(x.GetOrdinal("IdFactura")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("IdFactura"))));
                            // The invoice date uses yyyy-MM-dd. The payment date below keeps the
                            // culture-dependent default format.
                            o.FechaFacturada = (x.IsDBNull(x.GetOrdinal("FechaFacturada")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("FechaFacturada")).ToString("yyyy-MM-dd")));
                            o.Moneda = (x.IsDBNull(x.GetOrdinal("Moneda")) ? "" : Convert.ToString(x.GetString(x.GetOrdinal("Moneda"))));
                            o.Total = (x.IsDBNull(x.GetOrdinal("Total")) ? "" : Convert.ToString(x.GetDecimal(x.GetOrdinal("Total"))));
                            o.Status = (x.IsDBNull(x.GetOrdinal("Status")) ? "" : x.GetString(x.GetOrdinal("Status")));
                            // The status code arrives as an int and is returned as text, or ""
                            // when it is NULL.
                            o.CodigoEstado = (x.IsDBNull(x.GetOrdinal("CodigoEstado")) ? "" : Convert.ToString(x.GetInt32(x.GetOrdinal("CodigoEstado"))));

                            o.IdBanco = (x.IsDBNull(x.GetOrdinal("Dpag_IDBanco")) ? "" : x.GetString(x.GetOrdinal("Dpag_IDBanco")));
                            o.FechaPago = (x.IsDBNull(x.GetOrdinal("DPag_FechaPago")) ? "" : Convert.ToString(x.GetDateTime(x.GetOrdinal("DPag_FechaPago"))));
                            o.TipoDocCliente = (x.IsDBNull(x.GetOrdinal("TipoDocCliente")) ? "" : x.GetString(x.GetOrdinal("TipoDocCliente")));

                            o.EmisionUsuario = (x.IsDBNull(x.GetOrdinal("EmisionUsuario")) ? "" : x.GetString(x.GetOrdinal("EmisionUsuario")));
                            // Añadir el objeto a la lista
                            _ListbeFacturacion.Add(o);
                        }
                    }
                }
            }

            return _ListbeFacturacion;
        }
        /// <summary>
        /// Stores or obtains a payment code for one document and returns it as text. The result is
        /// "" when the procedure leaves the output NULL.
        /// </summary>
        public async Task<string> fObtenerCodigoPago(SqlConnection oConnection, string accion, string pais, string emisor, string tipoDocumento, string serie, string numero)
        {
            string codigo = string.Empty;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspTransaccion_CodigoPago_Guardar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // Convert.ToInt32 throws FormatException for non-numeric text and turns a null
                // string into 0.
                oCommand.Parameters.AddWithValue("@Accion", Convert.ToInt32(accion));
                oCommand.Parameters.AddWithValue("@PaisId", pais);
                oCommand.Parameters.AddWithValue("@Emis_IdEmisor", emisor);
                oCommand.Parameters.AddWithValue("@TipoDocumento", tipoDocumento);
                oCommand.Parameters.AddWithValue("@Serie", serie);
                oCommand.Parameters.AddWithValue("@Numero", numero);

                SqlParameter outputParam = new SqlParameter("@CodigoPago", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };
                oCommand.Parameters.Add(outputParam);

                await oCommand.ExecuteNonQueryAsync();
                // The output value is only available after the command has finished, so it is read
                // after ExecuteNonQueryAsync returns.
                codigo = outputParam.Value != DBNull.Value ? outputParam.Value.ToString() : string.Empty;
            }

            return codigo;
        }
    }
}
