/*
 * Builds an Excel accounting report of related non-fiscal documents for one issuer and date range,
 * uploads it to blob storage and returns a link to it. ReporteNoFiscal parses the dd-MM-yyyy
 * dates, deserializes a fixed column matrix and passes everything to GetReport. GetReport queries
 * the issuer's table through brStorage with a date filter and an optional document-type filter,
 * then loads the rows under a styled header. It formats each column by its matrix entry and adds
 * SUM totals under the amount columns. The workbook is saved to a GUID-named blob path and the
 * storage link is returned, or null if any step inside GetReport fails.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.Storage.Table;
using OfficeOpenXml;
using System.IO;
using System.Drawing.Printing;
using OfficeOpenXml.Style;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Security.Policy;
using System.Drawing.Text;

namespace Quarebex.BR
{
    public class brReporteRelacionadoNoFiscal : brGenerico
    {
        /// <summary>
        /// fechaInicio and fechaFin must be in dd-MM-yyyy form. Any other form throws
        /// FormatException here, outside GetReport's try/catch, so the exception reaches the caller
        /// instead of becoming null.
        /// </summary>
        public string ReporteNoFiscal(string IdEmisor, string fechaInicio, string fechaFin, string tipoDoc, string razonSocial)
        {
            DateTime inicio = DateTime.ParseExact(fechaInicio, "dd-MM-yyyy", null);
            DateTime fin = DateTime.ParseExact(fechaFin, "dd-MM-yyyy", null);
            var cuenta = "CONTABLE";
            string extension = "XLSX";

            // Each row is [data column, format key, column width, header text], and row order sets
            // sheet column order starting at column B. Format keys drive the switch in GetReport:
            // FechaConHoraC and FechaC get date formats, and MontoTC gets four decimals and a
            // total. MontoC and PredeterminadoC fall to the default case and get no number format.
            string MatrizReporteContable = "[[\"TipoDocumentoIdentidad\",\"PredeterminadoC\",18,\"Tipo Doc Identidad\"],[\"NroDocumentoIdentidad\",\"PredeterminadoC\",15,\"Nro Doc Identidad\"],[\"RazonSocial\",\"PredeterminadoC\",60,\"Razón Social\"],[\"FechaEmision\",\"FechaConHoraC\",15,\"F. Emisión\"],[\"FechaVencimiento\",\"FechaC\",12,\"F. Vencimiento\"],[\"CodigoTipoDocumentoEmision\",\"PredeterminadoC\",8,\"Id Tipo Doc.\"],[\"TipoDocumentoEmision\",\"PredeterminadoC\",12,\"Tipo Documento\"],[\"Serie\",\"PredeterminadoC\",6,\"Serie\"],[\"Numero\",\"PredeterminadoC\",10,\"Número\"],[\"NroGuiaRT\",\"PredeterminadoC\",15,\"Guía R. T.\"],[\"NroGuiaRR\",\"PredeterminadoC\",15,\"Guía R. R.\"],[\"Sucursal\",\"PredeterminadoC\",15,\"Sucursal\"],[\"Moneda\",\"PredeterminadoC\",20,\"Moneda\"],[\"BaseImponible\",\"MontoTC\",13,\"Base Imponible\"],[\"IGV\",\"MontoTC\",13,\"IGV\"],[\"ISC\",\"MontoTC\",13,\"ISC\"],[\"OtrosCargos\",\"MontoTC\",13,\"Otros Cargos\"],[\"OtrosTributos\",\"MontoTC\",13,\"Otros Tributos\"],[\"ICBPER\",\"MontoTC\",13,\"ICBPER\"],[\"BaseGravado\",\"MontoTC\",13,\"Gravado\"],[\"BaseInafecto\",\"MontoTC\",13,\"Inafecto\"],[\"BaseExonerado\",\"MontoTC\",13,\"Exonerado\"],[\"BaseExportacion\",\"MontoTC\",13,\"Exportación\"],[\"TipoCambio\",\"MontoC\",13,\"T. Cambio\"],[\"ImporteTotal\",\"MontoTC\",13,\"Importe Total\"],[\"ImporteTotalCambio\",\"MontoTC\",13,\"Importe Total al T. C.\"],[\"BasePercepcion\",\"MontoTC\",13,\"Percepción\"],[\"ImporteTotalCobrar\",\"MontoTC\",13,\"Importe Cobrar\"],[\"FechaDocumentoRelacionado\",\"FechaConHoraC\",15,\"F. Doc. Relacionado\"],[\"TipoDocumentoRelacionado\",\"PredeterminadoC\",8,\"Tipo Doc. Rel.\"],[\"SerieDocumentoRelacionado\",\"PredeterminadoC\",8,\"Serie Doc. Rel.\"],[\"NumeroDocumentoRelacionado\",\"PredeterminadoC\",8,\"Número Doc. Rel.\"],[\"Observacion\",\"PredeterminadoC\",30,\"Observación\"],[\"Usuario\",\"PredeterminadoC\",8,\"Usuario\"],[\"OrdenCompra\",\"PredeterminadoC\",20,\"Orden Compra\"],[\"FormaPago\",\"PredeterminadoC\",8,\"Forma Pago\"],[\"Cuotas\",\"PredeterminadoC\",8,\"Cuotas\"],[\"IdCdr\",\"PredeterminadoC\",8,\"Código CDR\"],[\"CdrMessage\",\"PredeterminadoC\",8,\"Mensaje CDR\"]]";

            int reportTypeDetail = 0;
            // Numeric widths such as 18 come back as the string "18", which is what the (string)
            // cast and the width regex in GetReport expect.
            string[,] columnsReporteContable = JsonConvert.DeserializeObject<string[,]>(MatrizReporteContable);

            // A null IdEmisor becomes an empty string, so the table name and blob path are still
            // built, as "RPC" and "REPORTES//CONTABLE/...".
            return GetReport(IdEmisor ?? "", inicio, fin, tipoDoc, extension, columnsReporteContable, cuenta, razonSocial, reportTypeDetail);
        }

        /// <summary>
        /// aColumnas needs four entries per row (indexes 0 to 3), with index 2 holding a string.
        /// reportTypeDetail is passed through unchanged to brStorage.ListarTablaReporteColumnas
        /// together with the matrix. Returns the string from brStorage.GetServiceSasUriForBlob for
        /// the uploaded file, or null on any exception.
        /// </summary>
        public string GetReport(string IdEmisor, DateTime Desde, DateTime Hasta, string tipoDoc, string tipoArchivo, Object[,] aColumnas, string prefijoNombre, string razonSocial, int reportTypeDetail)
        {
            string retorna = string.Empty;
            try
            {
                using (ExcelPackage excelPackage = new ExcelPackage())
                {
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("ReporteContableRelacionadoNoFiscal");
                    int rwIni, rwFin, colIni, colFin, colData, rowEncabezado = 4;
                    // Layout: title in row 1, period in row 2, headers in row 4 and data from row
                    // 5 (rwIni), all starting at column B. colFin is the last used column; with
                    // the 39-row matrix it is 2 + 39 - 1 = 40. rwFin is reset once the query
                    // returns.
                    colIni = 2; colFin = aColumnas.GetLength(0) + colIni - 1; colData = colIni; rwIni = rowEncabezado + 1; rwFin = rwIni;

                    #region FILTER
                    // PartitionKey holds dates as yyyy-MM-dd text, and zero-padded year-month-day
                    // strings sort in date order, so ge/le string comparison gives an inclusive
                    // date range. The first condition has no Operator because nothing precedes it;
                    // every later condition joins with "and".
                    List<beFilterConditionTableNoFiscal> filterConditions =
                        // ---Fechas---
                        new List<beFilterConditionTableNoFiscal> {
                            new beFilterConditionTableNoFiscal {
                                Columna = "PartitionKey",
                                OComparation = "ge",
                                Value = Desde.ToString("yyyy-MM-dd"),
                            },
                            new beFilterConditionTableNoFiscal {
                                Columna = "PartitionKey",
                                OComparation = "le",
                                Value = Hasta.ToString("yyyy-MM-dd"),
                                Operator = "and"
                            }
                        };
                    // TIPO DOCUMENTO
                    if (tipoDoc != "00")
                    {
                        // A tipoDoc of "00" means all document types. Any other value adds an
                        // exact match on CodigoTipoDocumentoEmision.
                        filterConditions.Add(new beFilterConditionTableNoFiscal { Columna = "CodigoTipoDocumentoEmision", OComparation = "eq", Value = tipoDoc, Operator = "and" });
                    } 
                    #endregion

                    // The table name is "RP" + IdEmisor + "C"; for example, issuer 123 reads table
                    // RP123C.
                    using (DataTable dataTable = brStorage.ListarTablaReporteColumnas("RP" + IdEmisor + "C", filterConditions, aColumnas, reportTypeDetail)) // CUENTA CONTABLE
                    {
                        // Passing false leaves out the DataTable's column names, because row 4
                        // gets the matrix headers instead. Data starts at row 5, column B.
                        worksheet.Cells[rowEncabezado + 1, colData].LoadFromDataTable(dataTable, false);
                        // With 10 rows, rwFin is 14 and the data spans rows 5 to 14. With no rows,
                        // rwFin is 4, which is below rwIni, so number formats and totals are
                        // skipped later.
                        rwFin = rowEncabezado + dataTable.Rows.Count;
                    }

                    //*** CABECERA ***//
                    //RUC y RAZÓN SOCIAL();
                    worksheet.Cells[1, colData].Value = IdEmisor + "-" + razonSocial;
                    worksheet.Cells[1, colData].Style.Font.Bold = true;
                    // The title row and the period row are merged from B to colFin so they span
                    // the whole table.
                    worksheet.Cells[1, colData, 1, colFin].Merge = true;

                    // For "CONTABLE" the period line reads "Reporte contable del dd/MM/yyyy al
                    // dd/MM/yyyy". Any other prefijoNombre is printed as given.
                    worksheet.Cells[2, colData].Value = String.Format("{0} del {1:dd/MM/yyyy} al {2:dd/MM/yyyy}", prefijoNombre == "CONTABLE" ? "Reporte contable" : prefijoNombre, Desde, Hasta);
                    worksheet.Cells[2, colData].Style.Font.Bold = true;
                    worksheet.Cells[2, colData, 2, colFin].Merge = true;
                    worksheet.Cells[2, colData].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    //---Cabecera---
                    worksheet.Cells[rowEncabezado, colData, rowEncabezado, colFin].Style.Font.Bold = true;
                    worksheet.Cells[rowEncabezado, colData, rowEncabezado, colFin].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    // Header row 4, from B to colFin, gets bold centered text on a solid light
                    // gray fill.
                    Color colFromHex = System.Drawing.ColorTranslator.FromHtml("#D1D1D1");
                    worksheet.Cells[rowEncabezado, colData, rowEncabezado, colFin].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    worksheet.Cells[rowEncabezado, colData, rowEncabezado, colFin].Style.Fill.BackgroundColor.SetColor(colFromHex);
                    worksheet.Cells[rowEncabezado, colData, rowEncabezado, colFin].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    worksheet.Row(rowEncabezado).Height = 30;
                    // blnIniT ensures that only the first MontoTC column writes the TOTALES label.
                    bool blnIniT = true;

                    //---Asigno la cabecera y formato y ancho de columnas---
                    for (int i = 0; i < aColumnas.GetLength(0); i++)
                    {
                        // Matrix row i maps to sheet column i + 2, so matrix row 0 is column B.
                        worksheet.Cells[rowEncabezado, i + colIni].Value = aColumnas[i, 3];

                        worksheet.Cells[rowEncabezado, i + colIni].Style.WrapText = true;

                        // ---Formato Columnas---
                        if (Regex.IsMatch((string)aColumnas[i, 2], @"^\d+(\.\d+)?$"))
                        {
                            // Only a whole or decimal number in index 2 sets the width; any other
                            // value leaves the column at its default width.
                            worksheet.Column(i + colIni).Width = Convert.ToDouble(Convert.ToString(aColumnas[i, 2]));
                        }
                        // Formats and totals are applied only when at least one data row was
                        // loaded.
                        if (rwFin >= rwIni)
                        {
                            switch (aColumnas[i, 1])
                            {
                                case "FechaConHoraC":
                                    worksheet.Cells[rwIni, i + colIni, rwFin, i + colIni].Style.Numberformat.Format = "DD/MM/yyyy HH:mm"; break;
                                case "FechaC":
                                    worksheet.Cells[rwIni, i + colIni, rwFin, i + colIni].Style.Numberformat.Format = "DD/MM/yyyy"; break;
                                case "NumWith0":
                                    worksheet.Cells[rwIni, i + colIni, rwFin, i + colIni].Style.Numberformat.Format = "00000000"; break;
                                // Amount columns get a four-decimal format on their data rows and
                                // a SUM in the row just below them.
                                case "MontoTC":
                                    worksheet.Cells[rwIni, i + colIni, rwFin, i + colIni].Style.Numberformat.Format = "0.0000";
                                    if (blnIniT)
                                    {
                                        // The label goes one column left of the first amount
                                        // column. With this matrix that column is BaseImponible in
                                        // column O, so TOTALES lands in column N, under Moneda.
                                        worksheet.Cells[rwFin + 1, i + colIni - 1].Value = "TOTALES";//;titulo de footer
                                        worksheet.Cells[rwFin + 1, i + colIni - 1].Style.Font.Bold = true;
                                        blnIniT = false;
                                    }
                                    // Example: 10 data rows in column O give O15 = SUM(O5:O14).
                                    // Only the formula text is stored here; no value is computed
                                    // in this code.
                                    worksheet.Cells[rwFin + 1, i + colIni].Formula = "=SUM(" + worksheet.Cells[rwIni, i + colIni, rwFin, i + colIni].Address + ")";
                                    worksheet.Cells[rwFin + 1, i + colIni].Style.Numberformat.Format = "0.0000";
                                    worksheet.Cells[rwFin + 1, i + colIni].Style.Font.Bold = true;
                                    break;
                                default:
                                    break;
                            }
                        }

                    }
                    // ---GUARDO REPORTE---
                    byte[] bytes = excelPackage.GetAsByteArray();

                    // Generar un GUID para el nombre del archivo
                    string guid = Guid.NewGuid().ToString();

                    // Convertir el arreglo de bytes a un stream de memoria
                    using (MemoryStream stream = new MemoryStream(bytes))
                        {
                            brStorage obrStorage = new brStorage();

                            // The GUID folder gives each request its own blob path, so two reports
                            // for the same issuer and dates do not overwrite each other. For
                            // CONTABLE the file name uses "Reporte contable Personalizado", unlike
                            // the sheet title.
                            brStorage.SubirBlob(obrStorage.GetBlob($"REPORTES/{IdEmisor}/CONTABLE/{guid}/{(prefijoNombre == "CONTABLE" ? "Reporte contable Personalizado" : prefijoNombre)} del {Desde:yyyy-MM-dd} al {Hasta:yyyy-MM-dd}.xlsx"), stream);
                            // The same path is built again to get the link. Both expressions must
                            // stay identical, or the link points at a different blob than the one
                            // uploaded.
                            retorna = $"{brStorage.GetServiceSasUriForBlob(obrStorage.GetBlob($"REPORTES/{IdEmisor}/CONTABLE/{guid}/{(prefijoNombre == "CONTABLE" ? "Reporte contable Personalizado" : prefijoNombre)} del {Desde:yyyy-MM-dd} al {Hasta:yyyy-MM-dd}.xlsx"))}"; // Ruta del archivo en el almacenamiento
                        }
                }
            }
            catch (Exception ex)
            {
                // Any failure in querying, building or uploading ends here. The exception is not
                // logged, and the caller only sees null.
                retorna = null;
            }
            return retorna;
        }
    }
}
