/*
 * Builds a detailed purchase report for one issuer from the Azure table named "ComprasRP" +
 * IdEmisor + "D". The date range and an optional supplier name become filter conditions. Matching
 * entities are fetched through the inherited ListarTablaComprasAsync and each one is mapped to a
 * beReporteCompras made of display strings. A failure inside the try block is logged through
 * GuardarLog, and the caller gets the list as it stood, which is empty unless the mapping
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BR
{
    public class brCompras : brGenerico
    {
        public async Task<List<beReporteCompras>> ListarComprasDetalladoStorage(string IdEmisor, string FechaInicio, string FechaFin, string NombreProveedor,string TipoFecha)
        {
            List<beFilterConditionTableNoFiscal> ListCondiciones = new List<beFilterConditionTableNoFiscal>();
            List<beReporteCompras> resultados = new List<beReporteCompras>();
            var result = new brDocumentoCompras().Compradb(IdEmisor,FechaInicio,FechaFin, TipoFecha,NombreProveedor);

            try
            {
                // The ge and le conditions make both ends of the range inclusive. They are string
                // comparisons, so they select a date range only when the keys are in a
                // fixed-width, sortable text form.
                ListCondiciones.Add(new beFilterConditionTableNoFiscal
                {
                    Columna = "PartitionKey",
                    Value = FechaInicio,
                    OComparation = "ge",
                    Operator = "and"
                });
                ListCondiciones.Add(new beFilterConditionTableNoFiscal
                {
                    Columna = "PartitionKey",
                    Value = FechaFin,
                    OComparation = "le",
                    Operator = "and"
                });
                if (NombreProveedor != "todos")
                {
                    ListCondiciones.Add(new beFilterConditionTableNoFiscal
                    {
                        Columna = "RazonSocialEmisor",
                        Value = NombreProveedor,
                        OComparation = "eq",
                        Operator = "and"
                    });
                }
                // This changes the culture of the current thread, and the new culture stays in
                // effect for code that later runs on this thread. Number-to-text conversions
                // follow the current culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
                TimeZoneInfo peru_tst = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");

                // The table name is derived from the issuer, so each issuer's purchases live in
                // their own table.
                var lstEntities = await ListarTablaComprasAsync<DynamicTableEntity>("ComprasRP" + IdEmisor + "D", ListCondiciones);

                // Every property is optional: a missing key gives an empty string for text fields
                // and "0" for amounts. Numero is parsed as an int and zero-padded to 8 digits, so
                // Serie "F001" with Numero "123" gives Nro01 "F00100000123". A non-numeric Numero
                // throws, which leaves resultados empty. BaseImponible is ValorUnitario × Cantidad
                // with two decimals (12.5 × 3 gives 37.50) and is "0" unless ValorUnitario,
                // Cantidad and IGV are all present as doubles.
                resultados = lstEntities.Select(entidad => new beReporteCompras
                {
                    FechaRegistro = entidad.PartitionKey,
                    FechaRecepcion = entidad.PartitionKey,
                    NroRuc = entidad.Properties.ContainsKey("NroDocumentoIdentidad") ? entidad.Properties["NroDocumentoIdentidad"]?.StringValue : string.Empty,
                    Emisor = entidad.Properties.ContainsKey("RazonSocialEmisor") ? entidad.Properties["RazonSocialEmisor"]?.StringValue : string.Empty,
                    TipoDoc = entidad.Properties.ContainsKey("TipoDocumentoEmision") ? entidad.Properties["TipoDocumentoEmision"]?.StringValue : string.Empty,
                    Nro01 = (entidad.Properties.ContainsKey("Serie") && entidad.Properties.ContainsKey("Numero")) ? (entidad.Properties["Serie"]?.StringValue + int.Parse(entidad.Properties["Numero"]?.StringValue ?? "0").ToString("D8")) : string.Empty,
                    Serie = entidad.Properties.ContainsKey("Serie") ? entidad.Properties["Serie"]?.StringValue : string.Empty,
                    Factura = entidad.Properties.ContainsKey("Numero") ? int.Parse(entidad.Properties["Numero"]?.StringValue ?? "0").ToString("D8") : string.Empty,
                    FechaEmision = entidad.Properties.ContainsKey("FechaEmision") ? entidad.Properties["FechaEmision"]?.StringValue : string.Empty,
                    FechaVencimiento = entidad.Properties.ContainsKey("FechaVencimiento") ? entidad.Properties["FechaVencimiento"]?.StringValue : string.Empty,
                    Moneda = entidad.Properties.ContainsKey("Moneda") ? entidad.Properties["Moneda"]?.StringValue : string.Empty,

                    BaseImponible = (entidad.Properties.ContainsKey("ValorUnitario") && entidad.Properties["ValorUnitario"]?.DoubleValue != null &&
                                     entidad.Properties.ContainsKey("Cantidad") && entidad.Properties["Cantidad"]?.DoubleValue != null &&
                                     entidad.Properties.ContainsKey("IGV") && entidad.Properties["IGV"]?.DoubleValue != null)
                                    ? (entidad.Properties["ValorUnitario"].DoubleValue.Value * entidad.Properties["Cantidad"].DoubleValue.Value).ToString("F2")
                                    : "0",

                    Igv = entidad.Properties.ContainsKey("IGV") && entidad.Properties["IGV"]?.DoubleValue != null
                           ? entidad.Properties["IGV"]?.DoubleValue.Value.ToString()
                           : "0",

                    Inafecto = entidad.Properties.ContainsKey("Inafecto") && entidad.Properties["Inafecto"]?.DoubleValue != null
                               ? entidad.Properties["Inafecto"]?.DoubleValue.Value.ToString()
                               : "0",

                    OtrosTributos = entidad.Properties.ContainsKey("OtrosTributos") && entidad.Properties["OtrosTributos"]?.DoubleValue != null
                                    ? entidad.Properties["OtrosTributos"]?.DoubleValue.Value.ToString()
                                    : "0",

                    Total = entidad.Properties.ContainsKey("ImporteTotal") && entidad.Properties["ImporteTotal"]?.DoubleValue != null
                            ? entidad.Properties["ImporteTotal"]?.DoubleValue.Value.ToString()
                            : "0",

                    Glosa = entidad.Properties.ContainsKey("Descripcion") ? entidad.Properties["Descripcion"]?.StringValue : string.Empty
                }).ToList();

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell a failure from
                // an empty result.
                GuardarLog(ex, nameof(ListarComprasDetalladoStorage));
            }

            return resultados;
        }


    }
}
