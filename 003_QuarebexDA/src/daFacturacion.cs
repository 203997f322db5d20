/*
 * Reads issuer billing data from SQL Server through stored procedures and maps each result row
 * onto the entity objects from Quarebex.BE; one method instead runs a non-query procedure and
 * returns its integer output parameter as text. The caller passes in a SqlConnection that is
 * already open. Each method builds its own SqlCommand with CommandType.StoredProcedure and
 * disposes that command, and any reader it opens, before returning, so the connection stays open
 * for the caller to reuse or close. The readers replace NULL columns with fixed defaults (empty
 * string, zero, false or the text []) and turn many numbers and dates into strings. Some of those
 * conversions use the current culture and some use a fixed yyyy-MM-dd pattern. The class has no
 * fields, so calls share only the connection. Because each reader is closed before its method
 * returns, calls on one connection can run one after another, but they cannot overlap unless the
 * connection allows multiple active result sets.
 */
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
    /// Stateless data-access class; every method depends only on its arguments and the result of
    /// its stored procedure.
    /// </summary>
    public class daFacturacion
    {
        /// <summary>
        /// Returns one beFacturacion per row of the issuer billing configuration procedure, or an
        /// empty list when the procedure returns no rows; all fields come back as strings.
        /// </summary>
        public async Task<List<beFacturacion>> fListar(SqlConnection oConnection)
        {
            List<beFacturacion> _beFacturacionList = new List<beFacturacion>();
            beFacturacion oEntidad;
            // The procedure takes no parameters, so the list covers whatever set of issuers the
            // procedure itself selects.
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_ListarFacturacionConfigEmisor", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // ExecuteReaderAsync needs the connection to be open already; this method never
                // opens or closes it.
                using (var dr = await oCommand.ExecuteReaderAsync())
                {
                    // An empty result skips the loop, so the caller gets an empty list, never
                    // null.
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            oEntidad = new beFacturacion();
                            // Each column is found by name through GetOrdinal, which throws if the
                            // result set lacks that column, and the typed getters do not convert,
                            // so each column must arrive in the SQL type its getter expects. A
                            // NULL becomes an empty string.
                            oEntidad.idEmisor = (dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_IdEmisor"))));
                            oEntidad.razonSocial = (dr.IsDBNull(dr.GetOrdinal("Emis_RazonSocial")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_RazonSocial"))));
                            oEntidad.CantidadDocumento = (dr.IsDBNull(dr.GetOrdinal("Emis_CantidadDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_CantidadDocumento"))));
                            // Only this text field and the cost below are trimmed, so padding from
                            // a fixed-width character column is removed before the value reaches
                            // the entity.
                            oEntidad.CuotaDocumento = (dr.IsDBNull(dr.GetOrdinal("Emis_CuotaDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_CuotaDocumento")))).Trim();
                            oEntidad.TipoPlan = (dr.IsDBNull(dr.GetOrdinal("Emis_TipoPlan")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_TipoPlan"))));
                            oEntidad.MonedaDocumento = (dr.IsDBNull(dr.GetOrdinal("Emis_MonedaDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_MonedaDocumento"))));
                            // Convert.ToString on a DateTime uses the current culture's general
                            // format, so this text includes the time of day and its layout depends
                            // on the server's culture settings.
                            oEntidad.FechaFacturacion = (dr.IsDBNull(dr.GetOrdinal("Emis_FechaFacturacion")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Emis_FechaFacturacion"))));
                            // The decimal keeps its stored scale and uses the current culture's
                            // separator: 150.50m becomes "150.50", or "150,50" under a culture
                            // that uses a comma.
                            oEntidad.CostoPlan = (dr.IsDBNull(dr.GetOrdinal("Emis_CostoPlan")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("Emis_CostoPlan"))).Trim());
                            // A bit column becomes the text "True" or "False", and NULL becomes an
                            // empty string, so callers see three possible values here rather than
                            // a boolean.
                            oEntidad.FacturacionEspecial = (dr.IsDBNull(dr.GetOrdinal("Emis_FacturacionEspecial")) ? "" : Convert.ToString(dr.GetBoolean(dr.GetOrdinal("Emis_FacturacionEspecial"))));
                            _beFacturacionList.Add(oEntidad);
                        }
                    }
                }
            }

            return _beFacturacionList;
        }


        /// <summary>
        /// Loads the billing-configuration history for one issuer, one beHistorialFacturacion per
        /// row, and returns an empty list when nothing matches.
        /// </summary>
        public async Task<List<beHistorialFacturacion>> fListarHistorial(SqlConnection oConnection, string idEmisor)
        {
            List<beHistorialFacturacion> _beFacturacionList = new List<beHistorialFacturacion>();
            beHistorialFacturacion oEntidad;
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_ListarHistorialFacturacionConfig", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers the parameter type from the .NET string. If idEmisor is
                // null, ADO.NET treats the parameter as not supplied rather than sending a SQL
                // NULL.
                oCommand.Parameters.AddWithValue("@p_idEmisor", idEmisor);
                using (var dr = await oCommand.ExecuteReaderAsync())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            oEntidad = new beHistorialFacturacion();
                            oEntidad.RUC = (dr.IsDBNull(dr.GetOrdinal("RUC")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RUC"))));
                            oEntidad.Hist_CantidadDocumento = (dr.IsDBNull(dr.GetOrdinal("Hist_CantidadDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Hist_CantidadDocumento"))));
                            oEntidad.Hist_CuotaDocumento = (dr.IsDBNull(dr.GetOrdinal("Hist_CuotaDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Hist_CuotaDocumento")))).Trim();
                            oEntidad.Hist_TipoPlan = (dr.IsDBNull(dr.GetOrdinal("Hist_TipoPlan")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Hist_TipoPlan"))));
                            oEntidad.Hist_MonedaDocumento = (dr.IsDBNull(dr.GetOrdinal("Hist_MonedaDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Hist_MonedaDocumento"))));
                            // This date is formatted as year-month-day with no time part, so it
                            // does not follow the culture, unlike the modification date further
                            // down, which keeps the culture's full date and time text.
                            oEntidad.Hist_FechaFacturacion = (dr.IsDBNull(dr.GetOrdinal("Hist_FechaFacturacion")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Hist_FechaFacturacion")).ToString("yyyy-MM-dd")));
                            oEntidad.Hist_CostoPlan = (dr.IsDBNull(dr.GetOrdinal("Hist_CostoPlan")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("Hist_CostoPlan"))).Trim());
                            // Becomes true only when the column is non-NULL and its bit is set; a
                            // NULL reads as false, so this field cannot tell "unset" from "off".
                            oEntidad.Hist_FacturacionEspecial = (!dr.IsDBNull(dr.GetOrdinal("Hist_FacturacionEspecial")) && dr.GetBoolean(dr.GetOrdinal("Hist_FacturacionEspecial")) == true) ? true : false;
                            oEntidad.Hist_FechaModificacion = (dr.IsDBNull(dr.GetOrdinal("Hist_FechaModificacion")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Hist_FechaModificacion"))));
                            oEntidad.Hist_UsuarioModificacion = (dr.IsDBNull(dr.GetOrdinal("Hist_UsuarioModificacion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Hist_UsuarioModificacion"))));

                            _beFacturacionList.Add(oEntidad);
                        }
                    }
                }
            }

            return _beFacturacionList;
        }

        /// <summary>
        /// Returns the account and service settings of one issuer as a single beCuentaEmisor, or
        /// null when the procedure returns no rows. Callers must check for null before using the
        /// result.
        /// </summary>
        public async Task<beCuentaEmisor> fListarCuentaEmisor(SqlConnection oConnection, string idEmisor)
        {
            // Stays null unless at least one row is read.
            beCuentaEmisor _beFacturacion = null;

            using (SqlCommand oCommand = new SqlCommand("dbo.usp_ObtenerCuentaEmisor", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.AddWithValue("@p_idEmisor", idEmisor);
                using (var dr = await oCommand.ExecuteReaderAsync())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // A fresh object is built for every row, so when the procedure returns
                            // several rows the object from the last row read is the one returned.
                            _beFacturacion = new beCuentaEmisor();
                            _beFacturacion.RazonSocial = (dr.IsDBNull(dr.GetOrdinal("Emis_RazonSocial")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_RazonSocial"))));
                            _beFacturacion.EsEmisionFacil = (!dr.IsDBNull(dr.GetOrdinal("Emis_ServicioEmisionFacil")) && dr.GetBoolean(dr.GetOrdinal("Emis_ServicioEmisionFacil")) == true) ? true : false;
                            _beFacturacion.EsMassiveFile = !dr.IsDBNull(dr.GetOrdinal("Emis_MassiveFiles")) && dr.GetBoolean(dr.GetOrdinal("Emis_MassiveFiles")) ? true : false;

                            // A NULL user count becomes 0, so the caller cannot tell a missing
                            // value from an actual zero.
                            _beFacturacion.Cant_Usuario = dr.IsDBNull(dr.GetOrdinal("emis_cantUsuario")) ? 0 : dr.GetInt32(dr.GetOrdinal("emis_cantUsuario"));

                            _beFacturacion.ServicioInventario = !dr.IsDBNull(dr.GetOrdinal("Emis_ServicioInventario")) && dr.GetBoolean(dr.GetOrdinal("Emis_ServicioInventario")) ? true : false;

                            // Read directly with GetString, so the column must be a character
                            // type. The cuota on the next line is read with GetDecimal and then
                            // turned into culture-formatted text.
                            _beFacturacion.CantidadDocumento = dr.IsDBNull(dr.GetOrdinal("Emis_CantidadDocumento")) ? "" : dr.GetString(dr.GetOrdinal("Emis_CantidadDocumento"));
                            _beFacturacion.CuotaDocumento = dr.IsDBNull(dr.GetOrdinal("Emis_CuotaDocumento")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("Emis_CuotaDocumento")));
                            _beFacturacion.CantidadDocumentoEmitido = (dr.IsDBNull(dr.GetOrdinal("Emis_CantidadDocumentoEmitido")) ? "" : dr.GetString(dr.GetOrdinal("Emis_CantidadDocumentoEmitido")));
                            _beFacturacion.TipoPlan = dr.IsDBNull(dr.GetOrdinal("Emis_TipoPlan")) ? "" : dr.GetString(dr.GetOrdinal("Emis_TipoPlan"));
                            _beFacturacion.MonedaDocumento = dr.IsDBNull(dr.GetOrdinal("Emis_MonedaDocumento")) ? "" : dr.GetString(dr.GetOrdinal("Emis_MonedaDocumento"));
                            _beFacturacion.FechaFacturacion = (dr.IsDBNull(dr.GetOrdinal("Emis_FechaFacturacion")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Emis_FechaFacturacion"))));
                            _beFacturacion.IndicadorGuia = (!dr.IsDBNull(dr.GetOrdinal("Emis_IndicadorGuia")) && dr.GetBoolean(dr.GetOrdinal("Emis_IndicadorGuia"))) ? true : false;
                            // The guide cost stays a decimal, with NULL mapped to 0, unlike the
                            // plan cost further down, which becomes text.
                            _beFacturacion.CostoGuia = (dr.IsDBNull(dr.GetOrdinal("Emis_CostoPlanGuia")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Emis_CostoPlanGuia")));
                            _beFacturacion.FechaFacturacionGuia = (dr.IsDBNull(dr.GetOrdinal("Emis_FechaFacturacionGuia")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Emis_FechaFacturacionGuia"))));
                            _beFacturacion.MonedaGuia = (dr.IsDBNull(dr.GetOrdinal("Emis_MonedaGuia")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_MonedaGuia"))));
                            _beFacturacion.IndicadorDocCobranza = (!dr.IsDBNull(dr.GetOrdinal("Emis_IndicadorDocCobranza")) && dr.GetBoolean(dr.GetOrdinal("Emis_IndicadorDocCobranza"))) ? true : false;
                            _beFacturacion.CostoPlanDocCobranza = (dr.IsDBNull(dr.GetOrdinal("Emis_CostoPlanDocCobranza")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Emis_CostoPlanDocCobranza")));
                            _beFacturacion.FechaFacturacionDocCobranza = (dr.IsDBNull(dr.GetOrdinal("Emis_FechaFacturacionDocCobranza")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("Emis_FechaFacturacionDocCobranza"))));
                            _beFacturacion.MonedaDocCobranza = (dr.IsDBNull(dr.GetOrdinal("Emis_MonedaDocCobranza")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_MonedaDocCobranza"))));
                            _beFacturacion.IndicadorPlanOse = (!dr.IsDBNull(dr.GetOrdinal("Emis_IndicadorPlanOse")) && dr.GetBoolean(dr.GetOrdinal("Emis_IndicadorPlanOse"))) ? true : false;
                            _beFacturacion.TipoPlanOse = (dr.IsDBNull(dr.GetOrdinal("Emis_TipoPlanOse")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_TipoPlanOse"))));
                            _beFacturacion.FacturacionEspecial = (!dr.IsDBNull(dr.GetOrdinal("Emis_FacturacionEspecial")) && dr.GetBoolean(dr.GetOrdinal("Emis_FacturacionEspecial"))) ? true : false;

                            _beFacturacion.IndicadorEmisionEscala = !dr.IsDBNull(dr.GetOrdinal("Emis_IndicadorEmisionEscala")) && dr.GetBoolean(dr.GetOrdinal("Emis_IndicadorEmisionEscala")) ? true : false;
                            // A text column is reduced to a flag: NULL or "" gives false, while
                            // any other value, even a single space, gives true, because
                            // IsNullOrEmpty does not treat whitespace as empty.
                            _beFacturacion.Emis_LinkAnalitica = !dr.IsDBNull(dr.GetOrdinal("Emis_LinkAnalitica")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("Emis_LinkAnalitica")));

                            _beFacturacion.EsWeb = !dr.IsDBNull(dr.GetOrdinal("Emis_EsWeb")) && dr.GetBoolean(dr.GetOrdinal("Emis_EsWeb")) ? true : false;
                            _beFacturacion.EsApi = !dr.IsDBNull(dr.GetOrdinal("Emis_EsApi")) && dr.GetBoolean(dr.GetOrdinal("Emis_EsApi")) ? true : false;
                            // A NULL list of web document types becomes the text [], so the field
                            // is never null and always holds bracketed text for whoever reads it.
                            _beFacturacion.TipoDocumentoWeb = !dr.IsDBNull(dr.GetOrdinal("TiposDocumentosWeb")) ? dr.GetString(dr.GetOrdinal("TiposDocumentosWeb")) : "[]";
                            _beFacturacion.TipoDocumentoApi = !dr.IsDBNull(dr.GetOrdinal("TiposDocumentosApi")) ? dr.GetString(dr.GetOrdinal("TiposDocumentosApi")) : "[]";

                            // Each report flag follows the same rule as the analytics link above:
                            // it is true only when its text column holds a non-empty value.
                            _beFacturacion.ReporteCierreTurno = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteCierreTurno")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteCierreTurno")));
                            _beFacturacion.ReporteVentaBtnVenta = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnVenta")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnVenta")));
                            _beFacturacion.ReporteVentaBtnStarSoft = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoft")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoft")));
                            _beFacturacion.ReporteVentaBtnConcar = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnConcar")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnConcar")));
                            _beFacturacion.ReporteVentaBtnContasis = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnContasis")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnContasis")));
                            _beFacturacion.ReporteVentaBtnContaSisDetallado = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnContaSisDetallado")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnContaSisDetallado")));
                            _beFacturacion.ReporteVentaBtnStarSoftVentas = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoftVentas")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoftVentas")));
                            _beFacturacion.ReporteVentaBtnStarSoftActualizado = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoftActualizado")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnStarSoftActualizado")));
                            _beFacturacion.ReporteVentaBtnDetalladoPlacaFono = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteVentaBtnDetalladoPlacaFono")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteVentaBtnDetalladoPlacaFono")));
                            _beFacturacion.ReporteNofiscal = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteNofiscal")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteNofiscal")));
                            _beFacturacion.ReporteGuias = !dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteGuias")) && (!dr.IsDBNull(dr.GetOrdinal("CEmi_ReporteGuias")) && !string.IsNullOrEmpty(dr.GetString(dr.GetOrdinal("CEmi_ReporteGuias"))));

                            _beFacturacion.Emis_EmisionMasiva = !dr.IsDBNull(dr.GetOrdinal("Emis_EmisionMasiva")) && dr.GetBoolean(dr.GetOrdinal("Emis_EmisionMasiva"));
                            // Subscription and payment dates use the fixed yyyy-MM-dd form and
                            // carry no time part.
                            _beFacturacion.FechaSuscripcion = (dr.IsDBNull(dr.GetOrdinal("FechaSuscripcion")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("FechaSuscripcion")).ToString("yyyy-MM-dd")));
                            _beFacturacion.FechaPago = (dr.IsDBNull(dr.GetOrdinal("FechaPago")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("FechaPago")).ToString("yyyy-MM-dd")));
                            // Integer counts are sent back as text, with NULL mapped to "". For
                            // example, 3 active web users gives "3".
                            _beFacturacion.UsuariosActivosWeb = (dr.IsDBNull(dr.GetOrdinal("UsuariosActivosWeb")) ? "" : Convert.ToString(dr.GetInt32(dr.GetOrdinal("UsuariosActivosWeb"))));
                            _beFacturacion.UsuariosDisponiblesWeb = (dr.IsDBNull(dr.GetOrdinal("UsuariosDisponiblesWeb")) ? "" : Convert.ToString(dr.GetInt32(dr.GetOrdinal("UsuariosDisponiblesWeb"))));
                            _beFacturacion.UsuariosActivosApi = (dr.IsDBNull(dr.GetOrdinal("UsuariosActivosApi")) ? "" : Convert.ToString(dr.GetInt32(dr.GetOrdinal("UsuariosActivosApi"))));
                            _beFacturacion.UsuariosDisponiblesApi = (dr.IsDBNull(dr.GetOrdinal("UsuariosDisponiblesApi")) ? "" : Convert.ToString(dr.GetInt32(dr.GetOrdinal("UsuariosDisponiblesApi"))));
                            // Unlike fListar, the plan cost here is not trimmed; the decimal text
                            // uses the current culture's separator.
                            _beFacturacion.CostoPlan = (dr.IsDBNull(dr.GetOrdinal("Emis_CostoPlan")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("Emis_CostoPlan"))));
                            _beFacturacion.CostoAdicionales = (dr.IsDBNull(dr.GetOrdinal("CostoAdicionales")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("CostoAdicionales"))));
                            _beFacturacion.Emis_CuotaxDocumento = (dr.IsDBNull(dr.GetOrdinal("Emis_CuotaxDocumento")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Emis_CuotaxDocumento"))));
                        }
                    }
                }
            }

            return _beFacturacion;
        }

        /// <summary>
        /// Lists the billed invoices matching the given filters. Each filter except TipoEmisor
        /// accepts the literal text "null" to mean "no filter", and the method returns an empty
        /// list when nothing matches.
        /// </summary>
        public async Task<List<beHistorialFacturado>> fListaHistorialFacturado(SqlConnection oConnection, string idEmisorCliente, string FInicio, string FFin, string TipoEmisor, string razonSocialCliente)
        {
            List<beHistorialFacturado> _ListbeFacturacion = new List<beHistorialFacturado>();
            beHistorialFacturado oEntidad = null;
            using (SqlCommand oCommand = new SqlCommand("dbo.usp_ObtenerHistorialFacturacion", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // The literal text "null" for the client id or name is replaced by an empty
                // string, so the procedure receives an empty value rather than the word itself.
                oCommand.Parameters.AddWithValue("@p_IdEmisorCliente", (idEmisorCliente == "null" ? "" : idEmisorCliente));
                // For the dates, the literal text "null" becomes a C# null. Unlike DBNull.Value, a
                // null value makes ADO.NET treat the parameter as not supplied, so the procedure
                // must be able to run without it.
                oCommand.Parameters.AddWithValue("@p_FInicio", (FInicio == "null" ? null : FInicio));
                oCommand.Parameters.AddWithValue("@p_FFin", (FFin == "null" ? null : FFin));
                // TipoEmisor is passed through unchanged, so the text "null" reaches the procedure
                // as that word.
                oCommand.Parameters.AddWithValue("@p_TipoEmisor", TipoEmisor);
                oCommand.Parameters.AddWithValue("@p_RazonSocial", (razonSocialCliente == "null" ? "" : razonSocialCliente)); // Parámetro opcional para nombre

                using (var dr = await oCommand.ExecuteReaderAsync())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            oEntidad = new beHistorialFacturado();

                            // Asignación de valores desde el DataReader 
                            oEntidad.Ruc = (dr.IsDBNull(dr.GetOrdinal("Ruc")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Ruc"))));
                            oEntidad.RazonSocial = (dr.IsDBNull(dr.GetOrdinal("RazonSocial")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RazonSocial"))));
                            oEntidad.IdFactura = (dr.IsDBNull(dr.GetOrdinal("IdFactura")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("IdFactura"))));
                            // The invoice date is reduced to year-month-day, while the payment
                            // date below keeps the culture's full date and time text.
                            oEntidad.FechaFacturada = (dr.IsDBNull(dr.GetOrdinal("FechaFacturada")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("FechaFacturada")).ToString("yyyy-MM-dd")));
                            oEntidad.Moneda = (dr.IsDBNull(dr.GetOrdinal("Moneda")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Moneda"))));
                            oEntidad.Total = (dr.IsDBNull(dr.GetOrdinal("Total")) ? "" : Convert.ToString(dr.GetDecimal(dr.GetOrdinal("Total"))));
                            oEntidad.Status = (dr.IsDBNull(dr.GetOrdinal("Status")) ? "" : dr.GetString(dr.GetOrdinal("Status")));
                            // The status code comes back as an integer column and is stored as
                            // text, with NULL mapped to "".
                            oEntidad.CodigoEstado = (dr.IsDBNull(dr.GetOrdinal("CodigoEstado")) ? "" : Convert.ToString(dr.GetInt32(dr.GetOrdinal("CodigoEstado"))));

                            // The bank id and payment date columns can be NULL, presumably for
                            // invoices with no recorded payment; each NULL becomes "".
                            oEntidad.IdBanco = (dr.IsDBNull(dr.GetOrdinal("Dpag_IDBanco")) ? "" : dr.GetString(dr.GetOrdinal("Dpag_IDBanco")));
                            oEntidad.FechaPago = (dr.IsDBNull(dr.GetOrdinal("DPag_FechaPago")) ? "" : Convert.ToString(dr.GetDateTime(dr.GetOrdinal("DPag_FechaPago"))));
                            oEntidad.TipoDocCliente = (dr.IsDBNull(dr.GetOrdinal("TipoDocCliente")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocCliente")));

                            oEntidad.EmisionUsuario = (dr.IsDBNull(dr.GetOrdinal("EmisionUsuario")) ? "" : dr.GetString(dr.GetOrdinal("EmisionUsuario")));
                            // Añadir el objeto a la lista
                            _ListbeFacturacion.Add(oEntidad);
                        }
                    }
                }
            }

            return _ListbeFacturacion;
        }
        /// <summary>
        /// Runs the payment-code procedure for one document, identified by country, issuer,
        /// document type, series and number, and returns the integer it writes to its output
        /// parameter as text, or an empty string when that output is NULL.
        /// </summary>
        public async Task<string> fObtenerCodigoPago(SqlConnection oConnection, string accion, string pais, string emisor, string tipoDocumento, string serie, string numero)
        {
            string codigo = string.Empty;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspTransaccion_CodigoPago_Guardar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // The action arrives as text and is parsed here. Non-numeric text throws
                // FormatException before the command runs, and a null string parses as 0.
                oCommand.Parameters.AddWithValue("@Accion", Convert.ToInt32(accion));
                oCommand.Parameters.AddWithValue("@PaisId", pais);
                oCommand.Parameters.AddWithValue("@Emis_IdEmisor", emisor);
                oCommand.Parameters.AddWithValue("@TipoDocumento", tipoDocumento);
                oCommand.Parameters.AddWithValue("@Serie", serie);
                oCommand.Parameters.AddWithValue("@Numero", numero);

                // An Int output parameter receives the code. Its value can be read only after the
                // command has finished executing.
                SqlParameter outputParam = new SqlParameter("@CodigoPago", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };
                oCommand.Parameters.Add(outputParam);

                // No result set is read; the only value this method uses is the output parameter.
                await oCommand.ExecuteNonQueryAsync();
                // A NULL output gives an empty string, and any integer gives its decimal text; for
                // example, 42 gives "42".
                codigo = outputParam.Value != DBNull.Value ? outputParam.Value.ToString() : string.Empty;
            }

            return codigo;
        }
    }
}
