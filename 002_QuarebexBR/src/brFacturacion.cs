/*
 * Business-layer billing queries for the Quarebex BR layer. The SQL methods follow one pattern:
 * open a SqlConnection from the inherited connection string, pass it to a daFacturacion or
 * daReporte call, log any exception, and return what was filled, or the empty starting value on
 * failure. Each SQL method reassigns the conn field inherited from brGenerico and closes it before
 * returning. The storage methods build lists of filter conditions and query one fixed table
 * through inherited helpers, then map each DynamicTableEntity to a result object.
 * ObtenerCodigoPago reads the document's status from that table through ListarEstadoComprobante
 * before it queries SQL for a payment code.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.UI.WebControls;

namespace Quarebex.BR
{
    public class brFacturacion : brGenerico
    {
        /// <summary>
        /// If opening the connection or the query throws, the exception is logged and the empty
        /// list created below is returned, so callers never get null.
        /// </summary>
        public async Task<List<beFacturacion>> ListarConfigFacturacion() {
            daFacturacion objSr = new daFacturacion();
            List<beFacturacion> lst = new List<beFacturacion>();
            using (conn = new SqlConnection(Cadena)) {
                try {
                    conn.Open();
                    lst = await objSr.fListar(conn);
                } catch (Exception ex) {
                    GuardarLog(ex, "ListarConfigFacturacion");
                } finally {
                    // The finally closes the connection before the using block disposes it, and
                    // the return below runs after the finally, whether the query succeeded or
                    // failed.
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
                return lst;
            }
        }

        /// <summary>
        /// Same pattern as ListarConfigFacturacion, restricted to one emisor. A failure yields an
        /// empty history list.
        /// </summary>
        public async Task<List<beHistorialFacturacion>> ListarHistorialConfigFacturacion(string idEmisor)
        {
            daFacturacion objSr = new daFacturacion();
            List<beHistorialFacturacion> lst = new List<beHistorialFacturacion>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lst = await objSr.fListarHistorial(conn, idEmisor);
                }
                catch (Exception ex)
                {
                    GuardarLog(ex, "ListarHistorialConfigFacturacion");
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
                return lst;
            }
        }

        public async Task<beCuentaEmisor> ListarCuentaEmisor(string idEmisor)
        {
            daFacturacion objSr = new daFacturacion();
            // Starts as a new object, so if fListarCuentaEmisor throws, the caller gets a blank
            // account instead of an exception.
            beCuentaEmisor lst = new beCuentaEmisor();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lst = await objSr.fListarCuentaEmisor(conn, idEmisor);
                    // Blocks on Result inside the async method. Item1 of the returned tuple fills
                    // the web count and Item2 fills the API count. If this call throws, the catch
                    // logs it and the account keeps the fields already loaded from SQL.
                    lst.EmisionesWeb = new brStockDocumentosEmitidos().ListarDocumentosStockEmitidosWebApi(idEmisor).Result.Item1;
                    lst.EmisionesApi = new brStockDocumentosEmitidos().ListarDocumentosStockEmitidosWebApi(idEmisor).Result.Item2;
                }
                catch (Exception ex)
                {
                    GuardarLog(ex, "ListarCuentaEmisor");
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
                return lst;
            }
        }

        /// <summary>
        /// The four filter strings go to the data layer unchanged, so their format rules come from
        /// fListaHistorialFacturado.
        /// </summary>
        public async Task<List<beHistorialFacturado>> ListarHistorialFacturado(string idEmisorCliente, string FInicio, string FFin,string TipoEmisor,string razonSocialCliente) {
            daFacturacion objSr = new daFacturacion();
            List<beHistorialFacturado> lst = new List<beHistorialFacturado>();
            using (conn = new SqlConnection(Cadena)) {
                try {
                    conn.Open();
                    lst = await objSr.fListaHistorialFacturado(conn, idEmisorCliente, FInicio, FFin, TipoEmisor, razonSocialCliente);
                } catch (Exception ex) {
                    GuardarLog(ex, "ListarHistorialFacturado");
                } finally {
                    if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
                }
                return lst;
            }
        }



        /// <summary>
        /// Builds condition objects (column, value, comparison, joining operator) for a
        /// table-storage query. An absent parameter is the literal string "null", not a null
        /// reference. Every query is also limited to the fixed IdEmisor value and document type
        /// code "01".
        /// </summary>
        public async Task<List<beHistorialFacturado>> ListarHistorialFacturadoStorage(string idEmisorCliente, string FInicio, string FFin, string TipoEmisor, string razonSocialCliente)
        {

            List<beFilterConditionTableNoFiscal> lstFiltroTable = new List<beFilterConditionTableNoFiscal>();
            List<beHistorialFacturado> resultados = new List<beHistorialFacturado>();

            try
            {
                lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "IdEmisor", Value = "20600705785", OComparation = "eq", Operator = "and" });
                lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "CodigoTipoDocumentoEmision", Value = "01", OComparation = "eq", Operator = "and" });
                // With no dates, the window runs from the first day of the previous month to
                // today. For example, a call made on the 15th of a month covers from the 1st of
                // the month before. Both ends are converted to UTC before formatting, so near
                // midnight the string can differ from the local date. The PartitionKey values are
                // yyyy-MM-dd strings, so string order matches date order.
                if (FInicio == "null" && FFin=="null") { // POR MES
                    DateTime primerDiaMesAnterior = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
                    DateTime peruCurrentDateTime = DateTime.Now;

                    string fechaDesde = primerDiaMesAnterior.ToUniversalTime().ToString("yyyy-MM-dd");
                    string fechaHasta = peruCurrentDateTime.ToUniversalTime().ToString("yyyy-MM-dd");
                    lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = fechaDesde, OComparation = "ge", Operator = "and" });
                    lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = fechaHasta, OComparation = "le", Operator = "and" });
                }
                // Client type "R" with an id uses an exact match on the identity number. Dates are
                // added only when both are given, and the no-date monthly window above still
                // applies otherwise.
                if (TipoEmisor=="R" && idEmisorCliente!="null") { // POR RUC
                    lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "NroDocumentoIdentidad", Value = idEmisorCliente, OComparation = "eq", Operator = "and" });
                    if (FInicio != "null" && FFin != "null") { // caso 2 : ruc + busqueda por fecha
                        lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = FInicio, OComparation = "ge", Operator = "and" });
                        lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = FFin, OComparation = "le", Operator = "and" });
                    }
                }
                else
                {
                    if(idEmisorCliente != "null") { lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "NroDocumentoIdentidad", Value = idEmisorCliente, OComparation = "ge", Operator = "and" }); lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "NroDocumentoIdentidad", Value = idEmisorCliente + '\uFFFF', OComparation = "lt", Operator = "and" }); }
                    // The name is uppercased before the prefix range is built, so only stored
                    // names whose leading text matches the uppercase input are found.
                    if (razonSocialCliente != "null") { lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "RazonSocial", Value = razonSocialCliente.ToUpper(), OComparation = "ge", Operator = "and" }); lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "RazonSocial", Value = razonSocialCliente.ToUpper()+'\uFFFF', OComparation = "lt", Operator = "and" }); }
                    if (FInicio != "null" && FFin != "null") {
                        lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = FInicio, OComparation = "ge", Operator = "and" });
                        lstFiltroTable.Add(new beFilterConditionTableNoFiscal() { Columna = "PartitionKey", Value = FFin, OComparation = "le", Operator = "and" });
                    }
                }

                // Sets the thread's culture to es-PE. Culture-sensitive formatting on this thread,
                // such as the Total string below, then follows es-PE rules.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
                // A Windows time zone id for UTC-5 with no daylight saving. It turns the UTC dates
                // on entities into local calendar dates: an emission stored at 03:00 UTC shows as
                // the previous day.
                TimeZoneInfo zonaHorariaPeru = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");

                // An explicit date range goes to ListarTablaAsync. Any other combination of
                // filters goes to ListarUltimosRegistrosAsync.
                List<DynamicTableEntity> e = await (FInicio!="null" && FFin != "null" ? ListarTablaAsync<DynamicTableEntity>("RP20600705785C", lstFiltroTable) : ListarUltimosRegistrosAsync<DynamicTableEntity>("RP20600705785C", lstFiltroTable));
                // Serie and Numero are read without ContainsKey, and CodigoEstadoPago goes through
                // Convert.ToInt32. A missing key or a non-numeric code therefore throws. Since
                // resultados is assigned only after ToList finishes, any such throw returns the
                // empty list. A currency value containing "SOLES" maps to PEN, any other non-empty
                // value maps to USD, and a missing payment code reads as PENDIENTE. An attachment
                // becomes a SAS link to a blob under the payer's PAGOS folder.
                resultados = e.Select(entidad => new beHistorialFacturado
                {
                    Ruc = entidad.Properties.ContainsKey("NroDocumentoIdentidad") ? entidad.Properties["NroDocumentoIdentidad"]?.StringValue : string.Empty,
                    RazonSocial = entidad.Properties.ContainsKey("RazonSocial") ? entidad.Properties["RazonSocial"]?.StringValue : string.Empty,
                    IdFactura = (entidad.Properties["Serie"]?.StringValue ?? string.Empty) + "-" + (entidad.Properties["Numero"]?.Int32Value.ToString() ?? string.Empty),
                    FechaFacturada = entidad.Properties.ContainsKey("FechaEmision") && entidad.Properties["FechaEmision"]?.DateTime != null
    ? TimeZoneInfo.ConvertTimeFromUtc(entidad.Properties["FechaEmision"].DateTime.Value, zonaHorariaPeru).ToString("yyyy-MM-dd")
    : string.Empty,
                    FechaVencimiento = entidad.Properties.ContainsKey("FechaVencimiento") && entidad.Properties["FechaVencimiento"]?.DateTime != null
    ? TimeZoneInfo.ConvertTimeFromUtc(entidad.Properties["FechaVencimiento"].DateTime.Value, zonaHorariaPeru).ToString("yyyy-MM-dd")
    : string.Empty,
                    Moneda= entidad.Properties.ContainsKey("Moneda") && !string.IsNullOrEmpty(entidad.Properties["Moneda"]?.StringValue)
    ? entidad.Properties["Moneda"].StringValue.Contains("SOLES")
        ? "PEN"
        : "USD"
    : string.Empty,
                    Total= entidad.Properties.ContainsKey("ImporteTotalCobrar") && entidad.Properties["ImporteTotalCobrar"]?.DoubleValue!=null ? entidad.Properties["ImporteTotalCobrar"]?.DoubleValue.Value.ToString() : "0",
                    Status= entidad.Properties.ContainsKey("CodigoEstadoPago") && !string.IsNullOrEmpty(entidad.Properties["CodigoEstadoPago"]?.StringValue) ? Codigo_Estado( Convert.ToInt32(entidad.Properties["CodigoEstadoPago"]?.StringValue)) : "PENDIENTE",
                    CodigoEstado = entidad.Properties.ContainsKey("CodigoEstadoPago") ? entidad.Properties["CodigoEstadoPago"]?.StringValue : "1",
                    IdBanco= entidad.Properties.ContainsKey("IdBanco") ? entidad.Properties["IdBanco"]?.StringValue : string.Empty,
                    FechaPago = entidad.Properties.ContainsKey("FechaPago") ? entidad.Properties["FechaPago"]?.StringValue: string.Empty,
                    TipoDocCliente="06",
                    EmisionUsuario= entidad.Properties.ContainsKey("Usuario") ? entidad.Properties["Usuario"]?.StringValue : string.Empty,
                    NroOperacion = entidad.Properties.ContainsKey("NroOperacion") ? entidad.Properties["NroOperacion"]?.StringValue : string.Empty,
                    MonedaPago = entidad.Properties.ContainsKey("MonedaPago") ? entidad.Properties["MonedaPago"]?.StringValue : string.Empty,
                    ArchivoAdjunto = entidad.Properties.ContainsKey("ArchivoAdjunto") ? GetServiceSasUriForBlob(GetBlob("fe/PE/20600705785/PAGOS/" + entidad.Properties["NroDocumentoIdentidad"]?.StringValue + "/" + entidad.Properties["ArchivoAdjunto"]?.StringValue), null).AbsoluteUri : string.Empty,
                }).ToList();

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarHistorialFacturadoStorage");
            }
            return resultados;


        }

        /// <summary>
        /// Maps payment codes 0 to 3 to state names. Any other value, including negatives, falls
        /// back to PENDIENTE, the same as 1.
        /// </summary>
        private string Codigo_Estado(int codigo){
            string t = "";
            switch (codigo)
            {
                case 0:
                    t="RECHAZADO";
                    break;
                case 1:
                    t="PENDIENTE";
                    break;
                case 2:
                    t="PAGADO";
                    break;
                case 3:
                    t="ABONADO";
                    break;
                default:
                    t="PENDIENTE";
                    break;
            }

            return t;
        }

        /// <summary>
        /// The returned status always comes from ListarEstadoComprobante, or is empty when no row
        /// matches. CodigoPago is filled only by the SQL lookup below.
        /// </summary>
        public async Task<EstadoComprobante> ObtenerCodigoPago(string accion, string pais, string emisor, string tipoDocumento, string serie, string numero)
        {
            EstadoComprobante objItem = new EstadoComprobante();
            daFacturacion objSr = new daFacturacion();
            try
            {
                // No matching row leaves the empty status made above.
                objItem = await ListarEstadoComprobante(emisor, serie, numero) ?? objItem;
                // A payment code is fetched only for a document that is not cancelled, not yet
                // paid and accepted. Otherwise CodigoPago keeps its default.
                if (!objItem.Baja && !objItem.EstadoPago && objItem.EstadoSunat )
                {
                    using (conn = new SqlConnection(Cadena))
                    {
                        await conn.OpenAsync();
                        objItem.CodigoPago = await objSr.fObtenerCodigoPago(conn, accion, pais, emisor, tipoDocumento, serie, numero);
                    }
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ObtenerCodigoPago");
            }
            finally
            {
                // conn is the shared field and may not have been assigned during this call when
                // the SQL branch was skipped, hence the null check.
                if (conn != null && conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return objItem;
        }


        /// <summary>
        /// Looks up one document by client identity number, series and number. Returns null when
        /// nothing matches. On any exception it returns a status marked cancelled and paid, so
        /// ObtenerCodigoPago skips its SQL lookup.
        /// </summary>
        private async Task<EstadoComprobante> ListarEstadoComprobante(string emisorCliente,string serie, string numero)
        {
            try
            {
                List<beFilterConditionTableNoFiscal> lstFiltroTable = new List<beFilterConditionTableNoFiscal>()
                {
                    new beFilterConditionTableNoFiscal() { Columna = "NroDocumentoIdentidad", Value = emisorCliente, OComparation = "eq", Operator = "and" },
                    new beFilterConditionTableNoFiscal() { Columna = "Serie", Value = serie, OComparation = "eq", Operator = "and" },
                    new beFilterConditionTableNoFiscal() { Columna = "Numero", Value = Convert.ToInt32(numero), OComparation = "eq", Operator = "and" },
                };



                List<DynamicTableEntity> response = await ListarTablaAsync_2<DynamicTableEntity>("RP20600705785C", lstFiltroTable);

                if (response.Count > 0)
                {
                    // Only the first matching entity is used. Any further matches are ignored.
                    DynamicTableEntity item = response.First();

                    // Because && binds tighter than ||, EstadoSunat is true when CdrMessage
                    // contains "aceptada" or "aceptado", or on its own when IdCdr equals 0.
                    // EstadoPago is true for any non-empty payment code other than "0" or "1",
                    // such as "2" or "3".
                    EstadoComprobante estadoComprobante = new EstadoComprobante
                    {
                        Baja = item.Properties.ContainsKey("Baja") && item.Properties["Baja"]?.BooleanValue == true ? true : false,
                        EstadoSunat = item.Properties.ContainsKey("CdrMessage") && (item.Properties["CdrMessage"]?.StringValue?.Contains("aceptada") == true || item.Properties["CdrMessage"]?.StringValue?.Contains("aceptado") == true )|| (item.Properties.ContainsKey("IdCdr") && item.Properties["IdCdr"]?.Int32Value == 0) ? true : false,
                        EstadoPago = item.Properties.ContainsKey("CodigoEstadoPago") && !string.IsNullOrEmpty(item.Properties["CodigoEstadoPago"]?.StringValue) && (item.Properties["CodigoEstadoPago"].StringValue != "0" && item.Properties["CodigoEstadoPago"].StringValue != "1") ? true : false,
                        FechaPago= !item.Properties.ContainsKey("FechaPago") || item.Properties["FechaPago"]?.StringValue == null ? "" : item.Properties["FechaPago"].StringValue
                    };
                    return estadoComprobante;

                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex) {
                GuardarLog(ex, "ListarEstadoComprobante");
                // Convert.ToInt32 on a non-numeric numero lands here. The result sets Baja and
                // EstadoPago to true and EstadoSunat to false.
                EstadoComprobante estadoComprobante = new EstadoComprobante
                {
                    Baja = true,
                    EstadoSunat = false,
                    EstadoPago = true
                };
                return estadoComprobante; 
            }

        }

        #region Reporte
        /// <summary>
        /// Runs the billing report for a date range through daReporte. Unlike the other methods, it
        /// appends errors straight to the RutaLog file instead of calling GuardarLog.
        /// </summary>
        public async Task<List<beReporteFacturacion>> ListarReporteFacturacion(string FechaInicio, string FechaFin)
        {
            List<beReporteFacturacion> objLista = new List<beReporteFacturacion>();
            daReporte objSr = new daReporte();
            try
            {
                using (conn = new SqlConnection(Cadena)) {
                    conn.Open();
                    objLista = await objSr.ListarReporteFacturacion(conn, FechaInicio, FechaFin);
                    conn.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Resets to an empty list so a failed run returns no partial data.
                objLista = new List<beReporteFacturacion>();
                using (StreamWriter vWriter = new StreamWriter(RutaLog, true))
                {
                    vWriter.WriteLine(DateTime.Now.ToString());
                    // Writes the class name and the name of the method that threw, followed by the
                    // message and stack trace.
                    vWriter.WriteLine(GetType().ToString() + "-" + ex.TargetSite.Name);
                    vWriter.WriteLine(ex.Message);
                    vWriter.WriteLine(ex.StackTrace);
                    vWriter.WriteLine("-----------------------------------");
                }
            }
            finally
            {
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return objLista;
        }
        #endregion
    }
}
