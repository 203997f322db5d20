/*
 * Reports how many documents an issuer has emitted against its contracted plan.
 * ListarDocumentosEmitidos reads the plan data from SQL through daStockDocumentoEmitido. Both
 * async methods take the contract date from that data, build RowKey filters from it and read
 * per-type counters from the tables STOCKPLAN{idEmisor} and STOCKPLAN{idEmisor}API.
 * ListarDocumentosStockEmitidosAsync merges both tables into one beStockDocumentos with overall
 * totals and overage. ListarDocumentosStockEmitidosWebApi keeps the two tables apart:
 * TransformarAStockDocumentos maps each table's rows, and CombinarArrayDeEmisionesWeb sums them.
 * The three reading methods log exceptions through GuardarLog and return default objects instead
 * of throwing.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BR
{
    /// <summary>
    /// Business-rule class built on brGenerico, which supplies the connection string Cadena, the
    /// conn member, GuardarLog and ListarTablaAsync used below.
    /// </summary>
    public class brStockDocumentosEmitidos : brGenerico
    {
        /// <summary>
        /// Opens a SQL connection on Cadena, passes it to daStockDocumentoEmitido.fListar with the
        /// issuer id, and returns the plan data that both async methods depend on.
        /// </summary>
        public beRespuestaStockDocumentos ListarDocumentosEmitidos(string idEmisor)
        {
            daStockDocumentoEmitido objda = new daStockDocumentoEmitido();
            // Pre-created so that a failure in Open or fListar still returns a non-null object,
            // although its fields hold only their defaults.
            beRespuestaStockDocumentos documentos = new beRespuestaStockDocumentos();
            // Assigns the inherited conn member rather than a local variable, so the connection
            // lives on the instance while this block runs.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // fListar receives an already opened connection, so Open must come first.
                    documentos = objda.fListar(conn, idEmisor);
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, and the caller receives the empty
                    // documentos object created above.
                    GuardarLog(ex, "ListarDocumentosEmitidos");
                }
                finally
                {
                    // Closes only a connection that actually opened; the using block then disposes
                    // it either way.
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return documentos;
        }

        /// <summary>
        /// Builds one combined summary for the issuer: SQL plan data, plus counts per document type
        /// summed over the web table and the API table, plus the total emitted and the count beyond
        /// the purchased quantity.
        /// </summary>
        public async Task<beStockDocumentos> ListarDocumentosStockEmitidosAsync(string idEmisor)
        {
            // Returned even on failure, so callers get zeros and nulls instead of an exception.
            beStockDocumentos lista = new beStockDocumentos();
            try
            {
                // Runs synchronously inside the async method; the contract date it returns keys
                // every table lookup below.
                beRespuestaStockDocumentos response = ListarDocumentosEmitidos(idEmisor);
                // Dashes are removed so the date can be appended to each type code, as in "01-"
                // plus the dash-free date. If FechaContratacion is null this throws and execution
                // goes straight to the catch.
                string fechaContratacion = response.FechaContratacion.Replace("-", string.Empty);
                // One equality condition on RowKey per document type, each built as code, dash,
                // contract date and flagged with Operator "or". The codes match the switch cases
                // below one to one.
                List<beFilterConditionTableNoFiscal> conditions = new List<beFilterConditionTableNoFiscal>
                {
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="01-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="03-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="07-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="08-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="09-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="100-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="101-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="102-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="103-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="104-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="105-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="20-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="31-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="40-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="99-"+fechaContratacion,OComparation="eq",Operator="or"},
                };
                // Reads the web table named after the issuer with the same conditions used for the
                // API table next.
                List<DynamicTableEntity> result = await ListarTablaAsync<DynamicTableEntity>($"STOCKPLAN{idEmisor}", conditions);
                // Same filters against the API table, the table name suffixed with "API".
                List<DynamicTableEntity> api = await ListarTablaAsync<DynamicTableEntity>($"STOCKPLAN{idEmisor}API", conditions);
                // A null or empty API result becomes an empty list, so the Concat below still
                // works when only the web table has rows.
                if(api == null || !api.Any())
                {
                    api = new List<DynamicTableEntity>();
                }
                // Web and API rows are summed together, so a type present in both tables
                // contributes both counts to one field.
                foreach (var entity in result.Concat(api).ToList())
                {
                    // Rows without TipoDocumento are skipped.
                    if (entity.Properties.TryGetValue("TipoDocumento", out EntityProperty tipoDocProperty))
                    {
                        string TipoDoc = tipoDocProperty.StringValue;
                        // Cantidad is read through the indexer, so a row that has TipoDocumento
                        // but no Cantidad throws here and ends the loop in the catch. A null
                        // Int32Value, for example a property stored with another type, is skipped.
                        if (entity.Properties["Cantidad"].Int32Value != null)
                        {
                            int Total = (int)entity.Properties["Cantidad"].Int32Value;
                            // Codes outside these fifteen cases match no branch and are not
                            // counted in any field or in the total.
                            switch (TipoDoc)
                            {
                                case "01":
                                    lista.Factura += Total;
                                    break;
                                case "03":
                                    lista.Boleta += Total;
                                    break;
                                case "07":
                                    lista.NotaCredito += Total;
                                    break;
                                case "08":
                                    lista.NotaDebito += Total;
                                    break;
                                case "09":
                                    lista.GuiaRemision += Total;
                                    break;
                                case "100":
                                    lista.Cotizacion += Total;
                                    break;
                                case "101":
                                    lista.NotaPedido += Total;
                                    break;
                                case "102":
                                    lista.Comanda += Total;
                                    break;
                                case "103":
                                    lista.OrdenCompra += Total;
                                    break;
                                case "104":
                                    lista.OrdenTrabajo += Total;
                                    break;
                                case "105":
                                    lista.ValeCredito += Total;
                                    break;
                                case "20":
                                    lista.Retencion += Total;
                                    break;
                                case "31":
                                    lista.GuiaRemisionTransportista += Total;
                                    break;
                                case "40":
                                    lista.Percepcion += Total;
                                    break;
                                case "99":
                                    lista.DocumentoCobranza += Total;
                                    break;
                            }
                        }
                    }
                }
                // Sum of all fifteen per-type fields, covering web and API rows together. For
                // example, 40 facturas, 10 boletas and 2 notas de crédito give 52.
                lista.TotalDocumentoEmitidos = lista.Factura + lista.Boleta + lista.NotaCredito + lista.NotaDebito + lista.DocumentoCobranza + lista.Comanda + lista.Cotizacion + lista.ValeCredito + lista.NotaPedido + lista.OrdenCompra + lista.OrdenTrabajo + lista.GuiaRemision + lista.GuiaRemisionTransportista + lista.Retencion + lista.Percepcion;
                // Copied as the string from SQL; the next line parses it.
                lista.DocumentosAdquiridos = response.CantidadDocumentos;
                // Overage is emitted count minus purchased count when positive, else zero. With
                // CantidadDocumentos "500" and CantidadDocumentEmitido 620 it is 120; with 480 it
                // is 0. It uses the SQL emitted count, not TotalDocumentoEmitidos. A non-numeric
                // CantidadDocumentos throws in int.Parse, and the fields assigned after this line
                // keep their defaults.
                lista.EmitidosAdicionales = int.Parse(response.CantidadDocumentos) < response.CantidadDocumentEmitido ? (response.CantidadDocumentEmitido - int.Parse(response.CantidadDocumentos)) : 0;
                lista.CostoXDocumentoAdicional = response.CuotaDocumento;
                lista.FechaVencimientoContrato = response.FechaFinplan;
                lista.FechaFacturacion = response.FechaContratacion;
                lista.TipoMoneda = response.TipoMoneda;
            }
            catch (Exception ex)
            {
                // Logs and falls through to return whatever lista holds when the exception
                // occurred.
                await GuardarLog(ex, "ListarDocumentosStockEmitidosAsync");
            }
            return lista;
        }

        /// <summary>
        /// Same plan lookup and filters as the method above, but returns the web table and the API
        /// table as two separate summaries. The first summary fills TotalWeb and the second
        /// TotalApi. TotalDocumentoEmitidos and the plan fields stay unset in both.
        /// </summary>
        public async Task<(beStockDocumentos, beStockDocumentos)> ListarDocumentosStockEmitidosWebApi(string idEmisor)
        {
            try
            {                
                beRespuestaStockDocumentos response = ListarDocumentosEmitidos(idEmisor);
                // Same dash removal as in the combined method; a null contract date throws and
                // leads to the catch.
                string fechaContratacion = response.FechaContratacion.Replace("-", string.Empty);
                // Identical list to the one in ListarDocumentosStockEmitidosAsync; both must
                // change together to keep the two views in sync.
                List<beFilterConditionTableNoFiscal> conditions = new List<beFilterConditionTableNoFiscal>
                {
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="01-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="03-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="07-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="08-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="09-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="100-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="101-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="102-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="103-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="104-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="105-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="20-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="31-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="40-"+fechaContratacion,OComparation="eq",Operator="or"},
                    new beFilterConditionTableNoFiscal{Columna="RowKey",Value="99-"+fechaContratacion,OComparation="eq",Operator="or"},
                };
                List<DynamicTableEntity> dynamicResult = await ListarTablaAsync<DynamicTableEntity>($"STOCKPLAN{idEmisor}", conditions);
                // Unlike the combined method, this result is not replaced when null. A null list
                // throws inside TransformarAStockDocumentos, and the catch returns two empty
                // summaries.
                List<DynamicTableEntity> dynamicApiResult = await ListarTablaAsync<DynamicTableEntity>($"STOCKPLAN{idEmisor}API", conditions);
                // The "WEB" tag makes each row's count land in TotalWeb as well as in its type
                // field.
                List<beStockDocumentos> emisionesWeb = TransformarAStockDocumentos(dynamicResult, "WEB");
                var totalEmisionesweb = CombinarArrayDeEmisionesWeb(emisionesWeb);
                List<beStockDocumentos> emisionesApi = TransformarAStockDocumentos(dynamicApiResult, "API");
                // The same combining method is reused for API rows; it only sums fields, so the
                // tag chosen above decides which total is filled.
                var totalEmisionesApi= CombinarArrayDeEmisionesWeb(emisionesApi);
                return (totalEmisionesweb, totalEmisionesApi);
            }
            catch (Exception ex)
            {
                // Logged under the combined method's label, so log entries from both methods share
                // one name.
                await GuardarLog(ex, "ListarDocumentosStockEmitidosAsync");
                // Both summaries are fresh and all-zero, so callers cannot tell a failure from an
                // issuer with no emissions.
                return (new beStockDocumentos(), new beStockDocumentos());
            }
        }

        /// <summary>
        /// Adds the fifteen per-type counts and both TotalWeb and TotalApi of every item into one
        /// new object. An empty list returns all zeros, and a null list throws. For example, items
        /// with Factura 3 and 5 give Factura 8.
        /// </summary>
        public beStockDocumentos CombinarArrayDeEmisionesWeb(List<beStockDocumentos> emisionesWeb)
        {
            beStockDocumentos totalEmisionesWeb = new beStockDocumentos();
            foreach (var emision in emisionesWeb)
            {
                totalEmisionesWeb.Factura += emision.Factura;
                totalEmisionesWeb.Boleta += emision.Boleta;
                totalEmisionesWeb.NotaCredito += emision.NotaCredito;
                totalEmisionesWeb.NotaDebito += emision.NotaDebito;
                totalEmisionesWeb.GuiaRemision += emision.GuiaRemision;
                totalEmisionesWeb.Cotizacion += emision.Cotizacion;
                totalEmisionesWeb.NotaPedido += emision.NotaPedido;
                totalEmisionesWeb.Comanda += emision.Comanda;
                totalEmisionesWeb.OrdenCompra += emision.OrdenCompra;
                totalEmisionesWeb.OrdenTrabajo += emision.OrdenTrabajo;
                totalEmisionesWeb.ValeCredito += emision.ValeCredito;
                totalEmisionesWeb.Retencion += emision.Retencion;
                totalEmisionesWeb.GuiaRemisionTransportista += emision.GuiaRemisionTransportista;
                totalEmisionesWeb.Percepcion += emision.Percepcion;
                totalEmisionesWeb.DocumentoCobranza += emision.DocumentoCobranza;
                // Both totals are summed regardless of source, so a list mixing web and API items
                // would keep each total separate.
                totalEmisionesWeb.TotalWeb += emision.TotalWeb;
                totalEmisionesWeb.TotalApi += emision.TotalApi;
            }
            // Fields not summed here, such as TotalDocumentoEmitidos and the plan fields, remain
            // at their defaults.
            return totalEmisionesWeb;
        }

        /// <summary>
        /// Turns each table row into its own beStockDocumentos with at most one type field set.
        /// Emis decides whether the count also goes to TotalWeb ("WEB") or TotalApi ("API"); any
        /// other value fills neither total.
        /// </summary>
        private List<beStockDocumentos> TransformarAStockDocumentos(List<DynamicTableEntity> entities,string Emis)
        {
            var result = new List<beStockDocumentos>();
            // A null entities list throws here; callers rely on the surrounding catch.
            foreach (var entity in entities)
            {
                // A new object per row, later summed by CombinarArrayDeEmisionesWeb.
                var stock = new beStockDocumentos();
                // Both properties are looked up with TryGetValue, so rows missing either one give
                // an all-zero object instead of throwing.
                if (entity.Properties.TryGetValue("TipoDocumento", out var tipoDocProperty) &&
                    entity.Properties.TryGetValue("Cantidad", out var cantidadProperty))
                {
                    // Y verifica que el valor dentro de la propiedad no sea nulo
                    if (cantidadProperty.Int32Value != null)
                    {
                        string tipoDoc = tipoDocProperty.StringValue;
                        // Value is safe to read because the null check above guards it.
                        int cantidad = cantidadProperty.Int32Value.Value;

                        // Each case adds the count to its type field and to the total for the
                        // source named by Emis. A row with TipoDocumento "03" and Cantidad 7 under
                        // "API" yields Boleta 7 and TotalApi 7.
                        switch (tipoDoc)
                        {
                            case "01":
                                stock.Factura += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "03":
                                stock.Boleta += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "07":
                                stock.NotaCredito += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "08":
                                stock.NotaDebito += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "09":
                                stock.GuiaRemision += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "100":
                                stock.Cotizacion += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "101":
                                stock.NotaPedido += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "102":
                                stock.Comanda += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "103":
                                stock.OrdenCompra += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "104":
                                stock.OrdenTrabajo += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "105":
                                stock.ValeCredito += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "20":
                                stock.Retencion += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "31":
                                stock.GuiaRemisionTransportista += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "40":
                                stock.Percepcion += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            case "99":
                                stock.DocumentoCobranza += cantidad;
                                if (Emis == "WEB") stock.TotalWeb += cantidad;
                                if (Emis == "API") stock.TotalApi += cantidad;
                                break;
                            // Unknown codes leave the object at all zeros.
                            default:
                                break;
                        }
                    }
                }
                // Added even when skipped or unmatched, so the list has exactly one item per input
                // row; zero items add nothing to the combined totals.
                result.Add(stock);
            }
            return result;
        }
    }
}
