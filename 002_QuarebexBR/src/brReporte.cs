/*
 * Builds report rows for one issuer by reading its report tables, named "RP" + IdEmisor + a
 * suffix, or by reading SQL through daReporte. Each table-based method first builds a list of
 * filter conditions (a date range, plus document types in one case). It passes them to
 * ListarTablaReporte or ListarTablaReportePorOperador, then maps every returned DataRow field by
 * field into a report entity, turning a missing column or null cell into an empty string, zero or
 * null. The connection string, the conn field, RutaLog and GuardarLog are inherited rather than
 * declared here. Every public method catches any exception, logs it and returns an empty list, so
 * to a caller a failure looks the same as a range with no data.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using Microsoft.Azure;
using Microsoft.Azure.Cosmos.Table;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Microsoft.WindowsAzure.Storage;
using System.Data.SqlClient;
using Microsoft.ServiceBus;
using Newtonsoft.Json;
using System.Net.Mail;
using static Quarebex.BR.brReporte;

namespace Quarebex.BR
{
    /// <summary>
    /// Inherits brStorage, which supplies the table-reading helpers, the shared conn field, the
    /// connection string Cadena and the log path used by every method below.
    /// </summary>
    public class brReporte: brStorage
    {
        /// <summary>
        /// Builds journal-export rows from the issuer's "C" table for issue dates from Desde to
        /// Hasta. Only invoice, receipt, credit-note and debit-note codes are kept, and each row
        /// gets the receivable and income accounts configured for the issuer. Desde and Hasta must
        /// parse with DateTime.Parse; a value that does not parse throws inside the try block and
        /// yields an empty list.
        /// </summary>
        public List<beReporteDocumentoElectronicoConcar> ListarReporteConcarv2(string IdEmisor, string Desde, string Hasta)
        {
            List<beReporteDocumentoElectronicoConcar> lstBE = new List<beReporteDocumentoElectronicoConcar>();
            DataTable dtGeneral = new DataTable();

            try
            {
                // The two conditions filter on PartitionKey as yyyy-MM-dd day strings. The second
                // one carries "and", so together they form an inclusive range from Desde to Hasta.
                var lstValores = new List<beFilterConditionTableNoFiscal>();
                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "PartitionKey",
                    OComparation = "ge",
                    Value = DateTime.Parse(Desde).ToString("yyyy-MM-dd"),
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "PartitionKey",
                    OComparation = "le",
                    Operator = "and",
                    Value = DateTime.Parse(Hasta).ToString("yyyy-MM-dd")
                });

                // For example, IdEmisor "20123456789" reads the table "RP20123456789C".
                dtGeneral = brStorage.ListarTablaReporte("RP" + IdEmisor + "C", lstValores);

                // The type filter is applied in memory, after the range read. If the table has no
                // CodigoTipoDocumentoEmision column, DataTable.Select throws, and the method
                // returns an empty list.
                var array = dtGeneral.Select("CodigoTipoDocumentoEmision = '01' OR CodigoTipoDocumentoEmision = '03' OR CodigoTipoDocumentoEmision = '07' OR CodigoTipoDocumentoEmision = '08'");
                // Clone copies only the schema. ImportRow then copies the selected rows into it,
                // so the Columns.Contains checks below test the same columns the storage read
                // produced.
                DataTable dataTable = dtGeneral.Clone();

                foreach (DataRow dr in array)
                {
                    dataTable.ImportRow(dr);
                }

                // The issuer's account list is fetched once per call and then searched in memory
                // for each row, rather than being queried per document.
                var lstCuentaContableEmisor = new brEmisorCuentaContable().ListarCuentaContableEmisor(IdEmisor);


                if (dataTable.Rows.Count > 0)
                {
                    // claseInc counts exported rows across the whole range and is never reset per
                    // month. The third row, if issued in March, gets Comprobante "03" + "0003" =
                    // "030003"; a tenth row issued in April would get "040010".
                    int claseInc = 1;
                    foreach (DataRow item in dataTable.Rows)
                    {
                        var Entidad = new beReporteDocumentoElectronicoConcar();

                        // The voucher number is the two-digit issue month followed by the
                        // four-digit running counter. Past 9999 the counter simply grows to five
                        // digits.
                        Entidad.Comprobante = !dataTable.Columns.Contains("FechaEmision") ? "" : item.Field<string>("FechaEmision") == null
                            ? "" : Convert.ToDateTime(item.Field<string>("FechaEmision")).ToString("MM") + claseInc.ToString("0000");

                        Entidad.Moneda = !dataTable.Columns.Contains("Moneda") ? "" : item.Field<string>("Moneda") == null
                            ? "" : item.Field<string>("Moneda");

                        Entidad.FechaEmision = !dataTable.Columns.Contains("FechaEmision") ? "" : item.Field<string>("FechaEmision") == null
                            ? "" : Convert.ToDateTime(item.Field<string>("FechaEmision")).ToString("dd/MM/yyyy");

                        // If the due date is before the issue date, the issue date is used as the
                        // due date. For example, issued 15/03 and due 10/03 gives FechaVencimiento
                        // 15/03. This comparison runs before any column check: a null due date
                        // converts to DateTime.MinValue and so takes this branch, while a missing
                        // column throws and empties the whole report.
                        if (Convert.ToDateTime(item.Field<string>("FechaVencimiento")).Date < Convert.ToDateTime(item.Field<string>("FechaEmision")).Date)
                        {
                            Entidad.FechaVencimiento = !dataTable.Columns.Contains("FechaEmision") ? "" : item.Field<string>("FechaEmision") == null
                            ? "" : Convert.ToDateTime(item.Field<string>("FechaEmision")).ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            Entidad.FechaVencimiento = !dataTable.Columns.Contains("FechaVencimiento") ? "" : item.Field<string>("FechaVencimiento") == null
                            ? "" : Convert.ToDateTime(item.Field<string>("FechaVencimiento")).ToString("dd/MM/yyyy");
                        }



                        // The presence and null test looks at TipoDocumentoEmision, while the
                        // abbreviation is computed from CodigoTipoDocumentoEmision, so both
                        // columns affect the result.
                        Entidad.TipoDocumento = !dataTable.Columns.Contains("TipoDocumentoEmision") ? "" : item.Field<string>("TipoDocumentoEmision") == null
                            ? "" : brHelper.AbrevTipoDocEmision(item.Field<string>("CodigoTipoDocumentoEmision"));

                        Entidad.Serie = !dataTable.Columns.Contains("Serie") ? "" : item.Field<string>("Serie") == null
                            ? "" : item.Field<string>("Serie");

                        // Numero is parsed as an int, so leading zeros are dropped ("00000045"
                        // becomes 45). Non-numeric text throws and ends the whole report in an
                        // empty list.
                        Entidad.Numero = !dataTable.Columns.Contains("Numero") ? 0 : item.Field<string>("Numero") == null
                            ? 0 : int.Parse(item.Field<string>("Numero"));

                        Entidad.TipoDocumentoIdentidad = !dataTable.Columns.Contains("TipoDocumentoIdentidad") ? "" : item.Field<string>("TipoDocumentoIdentidad") == null
                            ? "" : brHelper.AbrevTipoDocIdentidad(item.Field<string>("TipoDocumentoIdentidad"));

                        Entidad.NroDocumentoIdentidad = !dataTable.Columns.Contains("NroDocumentoIdentidad") ? "" : item.Field<string>("NroDocumentoIdentidad") == null
                            ? "" : item.Field<string>("NroDocumentoIdentidad");

                        Entidad.RazonSocial = !dataTable.Columns.Contains("RazonSocial") ? "" : item.Field<string>("RazonSocial") == null
                            ? "" : item.Field<string>("RazonSocial");

                        // ValorFacturado is not read from storage; it is always zero in this
                        // export.
                        Entidad.ValorFacturado = decimal.Zero;

                        // For credit notes (code "07") the taxable base is made positive with
                        // Math.Abs, so a stored "-100.00" exports as 100.00. Other types keep
                        // their stored sign. decimal.Parse uses the current culture, so the stored
                        // text must use that culture's decimal separator.
                        Entidad.BaseImponible = !dataTable.Columns.Contains("BaseGravado") ? decimal.Zero : item.Field<string>("BaseGravado") == null
                            ? decimal.Zero : item.Field<string>("CodigoTipoDocumentoEmision") == "07"
                            ? Math.Abs(decimal.Parse(item.Field<string>("BaseGravado"))) : decimal.Parse(item.Field<string>("BaseGravado"));

                        // Exonerated, unaffected, ISC, ICBPER and other-tax amounts are parsed as
                        // stored, with no Math.Abs even for credit notes. Only the taxable base,
                        // IGV and total are made positive.
                        Entidad.ImporteTotalExonerada = !dataTable.Columns.Contains("BaseExonerado") ? decimal.Zero : item.Field<string>("BaseExonerado") == null
                            ? decimal.Zero : decimal.Parse(item.Field<string>("BaseExonerado"));

                        Entidad.ImporteTotalInafecta = !dataTable.Columns.Contains("BaseInafecto") ? decimal.Zero : item.Field<string>("BaseInafecto") == null
                            ? decimal.Zero : decimal.Parse(item.Field<string>("BaseInafecto"));

                        Entidad.ISC = !dataTable.Columns.Contains("ISC") ? decimal.Zero : item.Field<string>("ISC") == null
                            ? decimal.Zero : decimal.Parse(item.Field<string>("ISC"));

                        // IGV follows the same rule as the base: absolute value for code "07",
                        // stored value otherwise.
                        Entidad.IGV = !dataTable.Columns.Contains("IGV") ? decimal.Zero : item.Field<string>("IGV") == null
                            ? decimal.Zero : item.Field<string>("CodigoTipoDocumentoEmision") == "07"
                            ? Math.Abs(decimal.Parse(item.Field<string>("IGV"))) : decimal.Parse(item.Field<string>("IGV"));

                        Entidad.ICBPER = !dataTable.Columns.Contains("ICBPER") ? decimal.Zero : item.Field<string>("ICBPER") == null
                            ? decimal.Zero : decimal.Parse(item.Field<string>("ICBPER"));

                        Entidad.OtrosTributos = !dataTable.Columns.Contains("OtrosTributos") ? decimal.Zero : item.Field<string>("OtrosTributos") == null
                           ? decimal.Zero : decimal.Parse(item.Field<string>("OtrosTributos"));

                        // The total comes from ImporteTotalCobrar and is made positive for credit
                        // notes, like the base and IGV.
                        Entidad.ImporteTotal = !dataTable.Columns.Contains("ImporteTotalCobrar") ? decimal.Zero : item.Field<string>("ImporteTotalCobrar") == null
                            ? decimal.Zero : item.Field<string>("CodigoTipoDocumentoEmision") == "07"
                            ? Math.Abs(decimal.Parse(item.Field<string>("ImporteTotalCobrar"))) : decimal.Parse(item.Field<string>("ImporteTotalCobrar"));

                        // The conversion type is fixed at "V" for every row.
                        Entidad.TipoConversion = "V";

                        // When the column is missing or null, the exchange rate becomes zero
                        // rather than being left out.
                        Entidad.TipoCambio = !dataTable.Columns.Contains("TipoCambio") || item.Field<string>("TipoCambio") == null ? decimal.Zero : decimal.Parse(item.Field<string>("TipoCambio"));

                        // The related-document fields are filled only when the row carries them,
                        // typically for notes. Otherwise each field stays an empty string.
                        Entidad.ReferenciaModificaFecha = !dataTable.Columns.Contains("FechaDocumentoRelacionado") ? "" : item.Field<string>("FechaDocumentoRelacionado") == null
                            ? "" : Convert.ToDateTime(item.Field<string>("FechaDocumentoRelacionado")).ToString("dd/MM/yyyy");

                        // The related document's type code goes through the same abbreviation
                        // helper as the main document type.
                        Entidad.ReferenciaModificaTipo = !dataTable.Columns.Contains("TipoDocumentoRelacionado") ? "" : item.Field<string>("TipoDocumentoRelacionado") == null
                           ? "" : brHelper.AbrevTipoDocEmision(item.Field<string>("TipoDocumentoRelacionado"));

                        Entidad.ReferenciaModificaSerie = !dataTable.Columns.Contains("SerieDocumentoRelacionado") ? "" : item.Field<string>("SerieDocumentoRelacionado") == null
                           ? "" : item.Field<string>("SerieDocumentoRelacionado");

                        Entidad.ReferenciaModificaNumero = !dataTable.Columns.Contains("NumeroDocumentoRelacionado") ? "" : item.Field<string>("NumeroDocumentoRelacionado") == null
                           ? "" : item.Field<string>("NumeroDocumentoRelacionado");

                        // Finds the receivable account whose TipoAnexo is "V" and whose Ca01_Id
                        // equals this row's document-type code. FirstOrDefault returns null when
                        // no account matches, and the first match when several do.
                        Entidad.CuentaContableCobrar = lstCuentaContableEmisor.Where(y => y.TipoAnexo == "V" && y.Ca01_Id == item.Field<string>("CodigoTipoDocumentoEmision")).Select(x => x.CuentaContable).FirstOrDefault();

                        // Same lookup for the income account, using TipoAnexo "I".
                        Entidad.CuentaContableIngresos = lstCuentaContableEmisor.Where(y => y.TipoAnexo == "I" && y.Ca01_Id == item.Field<string>("CodigoTipoDocumentoEmision")).Select(x => x.CuentaContable).FirstOrDefault();

                        // Area, cost centre and annex reference are always blank, and the
                        // sub-journal is always "05".
                        Entidad.Area = "";
                        Entidad.SubDiario = "05";
                        Entidad.CentroCosto = "";
                        Entidad.AnexoReferencia = "";

                        lstBE.Add(Entidad);
                        // The counter grows only after a row has been added, so Comprobante
                        // numbers stay consecutive over the exported rows.
                        claseInc += 1;
                    }

                }


            }
            catch (Exception ex)
            {
                // The list is replaced, not cleared, so rows mapped before the failure are
                // discarded and the caller receives an empty list.
                lstBE = new List<beReporteDocumentoElectronicoConcar>();

                // The log file at RutaLog is opened in append mode. If writing to it throws, that
                // exception leaves this method.
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(DateTime.Now.ToString());
                    // The log line joins the runtime type name and the name of the method that
                    // threw, separated by "-".
                    writer.WriteLine(this.GetType().ToString() + "-" + ex.TargetSite.Name);
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally
            {
                // This method never opens conn itself; the check only closes the inherited
                // connection if it is open.
                if (conn.State == ConnectionState.Open) conn.Close();
            }

            return lstBE;
        }

        /// <summary>
        /// Reads the issuer's "P" table for records whose storage Timestamp falls in the requested
        /// days. It copies ten text fields per row into beReporteConcarV2, leaving null where a
        /// column is missing or empty.
        /// </summary>
        public List<beReporteConcarV2> ListarReporteUsuariosConcar(string IdEmisor ,string Desde , string Hasta)  
        {
            var lstrsconcar = new List<beReporteConcarV2>();
            
           
            var dtGeneral = new DataTable();

            try
            {
                var lstValores = new List<beFilterConditionTableNoFiscal>();
                // Unlike the journal export, this one filters on the storage Timestamp. Each bound
                // is widened to the whole day, from 00:00 of Desde to 23:59:59 of Hasta.
                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "Timestamp",
                    OComparation = "ge",
                    Value = Convert.ToDateTime(Convert.ToDateTime(Desde).ToString("yyyy-MM-dd 00:00")),
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "Timestamp",
                    OComparation = "le",
                    Operator = "and",
                    Value = Convert.ToDateTime(Convert.ToDateTime(Hasta).ToString("yyyy-MM-dd 23:59:59"))
                });

                // Same naming rule as the journal export, but with suffix "P" instead of "C".
                dtGeneral = brStorage.ListarTablaReporte("RP" + IdEmisor + "P", lstValores);
                // A null table skips the loop, so the result is an empty list, just as for a range
                // with no rows.
                if (dtGeneral != null)
                {
                    // One extractor is shared by every row, because all rows of a DataTable have
                    // the same columns.
                    var extractor = new ColumnValueExtractor(dtGeneral);

                    foreach (DataRow row in dtGeneral.Rows)
                    {
                        // Every field is a string, and the extractor returns null rather than ""
                        // for absent data, unlike the other reports in this class.
                        lstrsconcar.Add(new beReporteConcarV2
                        {
                            Documento = extractor.GetColumnValue(row, "Documento"),
                            Email=extractor.GetColumnValue(row, "Email"),
                            Materno= extractor.GetColumnValue(row, "Materno"),
                            Nombre= extractor.GetColumnValue(row, "Nombre"),
                            Paterno= extractor.GetColumnValue(row, "Paterno"),
                            RazonSocial= extractor.GetColumnValue(row, "RazonSocial"),
                            RazonSocialr= extractor.GetColumnValue(row, "RazonSocialr"),
                            Tipo= extractor.GetColumnValue(row, "Tipo"),
                            TipoDocumento= extractor.GetColumnValue(row, "TipoDocumento"),
                            Direccion= extractor.GetColumnValue(row, "Direccion"),
                        });
                    }


                }
            }
            catch (Exception ex)
            {
                // On any failure, rows already added are dropped and the error is appended to
                // RutaLog.
                lstrsconcar = new List<beReporteConcarV2>();

                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(this.GetType().ToString() + "-" + ex.TargetSite.Name);
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
          





            return lstrsconcar;
        }

        /// <summary>
        /// Wraps one DataTable so that each field read first checks the table's schema. A missing
        /// column and an empty or null value all become null.
        /// </summary>
        private class ColumnValueExtractor
        {
            private readonly DataTable _table;

            public ColumnValueExtractor(DataTable table)
            {
                _table = table;
            }

            /// <summary>
            /// For example, an Email cell holding "" returns null, as does a column the table
            /// lacks. If a column exists but is not string-typed, Field&lt;string&gt; throws, and
            /// the calling method's catch empties its result.
            /// </summary>
            public string GetColumnValue(DataRow row, string columnName)
            {
                if (_table.Columns.Contains(columnName))
                {
                    var value = row.Field<string>(columnName);
                    return !string.IsNullOrEmpty(value) ? value : null;
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Reads the ContaSis export from SQL rather than table storage. It opens a connection on
        /// Cadena, stores it in the inherited conn field, and passes every filter through unchanged
        /// to daReporte.ListarReporteContaSis. The string defaults ("0", "-1", "false", empty) are
        /// forwarded as they are; what they mean is decided by daReporte.
        /// </summary>
        public List<beReporteDocumentoElectronicoContaSis> ListarReporteContaSis(string IdEmisor, string Desde, string Hasta,
            string TipoDocumentoEmision = "", string Serie = "", string Numero = "0", string RazonSocial = "", string EstadoCDR = "-1", string EsBaja = "false")
        {
            List<beReporteDocumentoElectronicoContaSis> Items = new List<beReporteDocumentoElectronicoContaSis>();
            var CuentasContables = new List<beEmisorCuentaContable>();
            daReporte daReporte = new daReporte();
            try
            {
                // The using block disposes the connection when it ends, even when the data call
                // throws, so the catch never sees an open connection from this block.
                using (conn = new SqlConnection(Cadena))
                {
                    conn.Open();
                    // The open connection is passed into the data layer, so daReporte runs its
                    // query on this connection.
                    Items = daReporte.ListarReporteContaSis(conn, IdEmisor, Desde, Hasta, TipoDocumentoEmision, Serie, Numero, RazonSocial, EstadoCDR, EsBaja);

                    conn.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // A failed query or a failed connection both end here, and the caller receives an
                // empty list.
                Items = new List<beReporteDocumentoElectronicoContaSis>();
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(this.GetType().ToString() + "-" + ex.TargetSite.Name);
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally
            {
                if (conn.State == ConnectionState.Open) conn.Close();
            }
            return Items;
        }

        /// <summary>
        /// Builds CIRE rows from the issuer's "C" table for records whose Timestamp falls between
        /// FInicio and FFin. The rows are restricted to document types 01, 03, 07 and 08 by the
        /// storage query itself rather than in memory. Every field is a string, and amounts are
        /// copied as stored text, with no sign change for credit notes.
        /// </summary>
        public List<beReporteCire> ListarReporteCIRE(string IdEmisor, string FInicio, string FFin)
        {
            List<beReporteCire> Items = new List<beReporteCire>();
            DataTable dataTable = new DataTable();
            try
            {
                var lstValores = new List<beFilterConditionTableNoFiscal>();

                // Here the first condition also carries "and". Whether a leading operator is
                // applied is up to ListarTablaReportePorOperador.
                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "Timestamp",
                    OComparation = "ge",
                    Operator = "and",
                    Value = Convert.ToDateTime(Convert.ToDateTime(FInicio).ToString("yyyy-MM-dd 00:00")),
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "Timestamp",
                    OComparation = "le",
                    Operator = "and",
                    Value = Convert.ToDateTime(Convert.ToDateTime(FFin).ToString("yyyy-MM-dd 23:59:59"))
                });

                // These four document-type conditions carry the "or" operator. How they combine
                // with the two "and" date conditions is decided by ListarTablaReportePorOperador.
                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "CodigoTipoDocumentoEmision",
                    OComparation = "eq",
                    Operator = "or",
                    Value = ("01")
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "CodigoTipoDocumentoEmision",
                    OComparation = "eq",
                    Operator = "or",
                    Value = ("03")
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "CodigoTipoDocumentoEmision",
                    OComparation = "eq",
                    Operator = "or",
                    Value = ("07")
                });

                lstValores.Add(new beFilterConditionTableNoFiscal()
                {
                    Columna = "CodigoTipoDocumentoEmision",
                    OComparation = "eq",
                    Operator = "or",
                    Value = ("08")
                });

                // The operator-aware reader is used because this list mixes "and" and "or"
                // conditions. The journal export uses the plain reader.
                dataTable = brStorage.ListarTablaReportePorOperador("RP" + IdEmisor + "C", lstValores);
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        var lstBE = new beReporteCire();

                        lstBE.Ruc = !dataTable.Columns.Contains("IdEmisor") ? "" : row.Field<string>("IdEmisor") == null
                            ? "" : row.Field<string>("IdEmisor");

                        // The issuer's own company name is always left blank in this report.
                        lstBE.RazonSocial = "";

                        // Periodo is the issue date as a four-digit year followed by a two-digit
                        // month, with no separator.
                        lstBE.Periodo = !dataTable.Columns.Contains("FechaEmision") ? "" : row.Field<string>("FechaEmision") == null
                           ? "" : Convert.ToDateTime(row.Field<string>("FechaEmision")).ToString("yyyyMM");

                        // The key joins issuer id, type code, series and an eight-digit
                        // zero-padded number. For example, type "01", series "F001" and number
                        // "45" give IdEmisor + "01F001" + "00000045". This line does no column or
                        // null check, so a row without Numero throws and empties the whole report.
                        lstBE.CarSunat = row.Field<string>("IdEmisor") + row.Field<string>("CodigoTipoDocumentoEmision") + row.Field<string>("Serie") + row.Field<string>("Numero").PadLeft(8, '0');

                        lstBE.FechaEmision = !dataTable.Columns.Contains("FechaEmision") ? "" : row.Field<string>("FechaEmision") == null
                            ? "" : Convert.ToDateTime(row.Field<string>("FechaEmision")).ToString("dd/MM/yyyy");

                        lstBE.FechaVcto = !dataTable.Columns.Contains("FechaVencimiento") ? "" : row.Field<string>("FechaVencimiento") == null
                            ? "" : Convert.ToDateTime(row.Field<string>("FechaVencimiento")).ToString("dd/MM/yyyy");

                        lstBE.TipoDoc = !dataTable.Columns.Contains("CodigoTipoDocumentoEmision") ? "" : row.Field<string>("CodigoTipoDocumentoEmision") == null
                            ? "" : row.Field<string>("CodigoTipoDocumentoEmision");

                        lstBE.Serie = !dataTable.Columns.Contains("Serie") ? "" : row.Field<string>("Serie") == null
                            ? "" : row.Field<string>("Serie");

                        lstBE.Numero = !dataTable.Columns.Contains("Numero") ? "" : row.Field<string>("Numero") == null
                          ? "" : row.Field<string>("Numero");

                        lstBE.NroFinal = "";

                        lstBE.TipoDocIdentidad = !dataTable.Columns.Contains("TipoDocumentoIdentidad") ? "" : row.Field<string>("TipoDocumentoIdentidad") == null
                         ? "" : brHelper.AbrevTipoDocIdentidad(row.Field<string>("TipoDocumentoIdentidad"));

                        lstBE.NumeroDocIdentidad = !dataTable.Columns.Contains("NroDocumentoIdentidad") ? "" : row.Field<string>("NroDocumentoIdentidad") == null
                         ? "" : row.Field<string>("NroDocumentoIdentidad");

                        lstBE.RazonSocialCliente = !dataTable.Columns.Contains("RazonSocial") ? "" : row.Field<string>("RazonSocial") == null
                           ? "" : row.Field<string>("RazonSocial");

                        // Amounts are kept as text exactly as stored, and the later ToString calls
                        // return the same text, so the stored sign and decimal format pass through
                        // unchanged.
                        lstBE.ValorFacturadoExportacion = !dataTable.Columns.Contains("BaseExportacion") ? "" : row.Field<string>("BaseExportacion") == null
                           ? "" : row.Field<string>("BaseExportacion").ToString();

                        lstBE.BIGravada = !dataTable.Columns.Contains("BaseGravado") ? "" : row.Field<string>("BaseGravado") == null
                           ? "" : row.Field<string>("BaseGravado").ToString();

                        // Discount, IVAP and FOB fields are fixed at "0" for every row.
                        lstBE.DstoBI = "0";

                        lstBE.IGV = !dataTable.Columns.Contains("IGV") ? "" : row.Field<string>("IGV") == null
                           ? "" : row.Field<string>("IGV").ToString();

                        lstBE.DsctoIGV = "0";

                        lstBE.MtoExonerado = !dataTable.Columns.Contains("BaseExonerado") ? "" : row.Field<string>("BaseExonerado") == null
                          ? "" : row.Field<string>("BaseExonerado").ToString();

                        lstBE.MtoInafecto = !dataTable.Columns.Contains("BaseInafecto") ? "" : row.Field<string>("BaseInafecto") == null
                          ? "" : row.Field<string>("BaseInafecto").ToString();

                        lstBE.ISC = !dataTable.Columns.Contains("ISC") ? "" : row.Field<string>("ISC") == null
                          ? "" : row.Field<string>("ISC").ToString();

                        lstBE.BIGravIVAP = "0";

                        lstBE.IVAP = "0";

                        lstBE.ICBPER = !dataTable.Columns.Contains("ICBPER") ? "" : row.Field<string>("ICBPER") == null
                          ? "" : row.Field<string>("ICBPER").ToString();

                        lstBE.OtrosTributos =!dataTable.Columns.Contains("OtrosTributos") ? "" : row.Field<string>("OtrosTributos") == null
                          ? "" : row.Field<string>("OtrosTributos").ToString();

                        lstBE.TotalCP = !dataTable.Columns.Contains("ImporteTotalCobrar") ? "" : row.Field<string>("ImporteTotalCobrar") == null
                          ? "" : row.Field<string>("ImporteTotalCobrar").ToString();

                        // Any currency text containing "SOLES" (case-sensitive) maps to "PEN", and
                        // any other non-null value maps to "USD". Missing or null currency gives
                        // "".
                        lstBE.Moneda = !dataTable.Columns.Contains("Moneda") ? "" : row.Field<string>("Moneda")==null? "" : row.Field<string>("Moneda").Contains("SOLES") ? "PEN" : "USD";

                        lstBE.TipoCambio = !dataTable.Columns.Contains("TipoCambio") ? "" : row.Field<string>("TipoCambio") == null
                          ? "" : row.Field<string>("TipoCambio").ToString();

                        lstBE.FechaEmisionDocModifica = !dataTable.Columns.Contains("FechaDocumentoRelacionado") ? "" : row.Field<string>("FechaDocumentoRelacionado") == null
                          ? "" : Convert.ToDateTime(row.Field<string>("FechaDocumentoRelacionado")).ToString("dd/MM/yyyy");

                        lstBE.TipoCPModificado = !dataTable.Columns.Contains("TipoDocumentoRelacionado") ? "" : row.Field<string>("TipoDocumentoRelacionado") == null
                          ? "" : row.Field<string>("TipoDocumentoRelacionado");

                        lstBE.SerieCPModificado = !dataTable.Columns.Contains("SerieDocumentoRelacionado") ? "" : row.Field<string>("SerieDocumentoRelacionado") == null
                        ? "" : row.Field<string>("SerieDocumentoRelacionado");

                        lstBE.NroCPModificado = !dataTable.Columns.Contains("NumeroDocumentoRelacionado") ? "" : row.Field<string>("NumeroDocumentoRelacionado") == null
                          ? "" : row.Field<string>("NumeroDocumentoRelacionado");

                        lstBE.IDProyectosOperadores = "";

                        lstBE.TipoNota = "";

                        // The receipt status is derived from the CDR message text by
                        // brHelper.EstadoComprobante. Rows without a message get "".
                        lstBE.EstComprobante = !dataTable.Columns.Contains("CdrMessage") ? "" : row.Field<string>("CdrMessage") == null
                            ? "" : brHelper.EstadoComprobante(row.Field<string>("CdrMessage"));

                        lstBE.ValorFOBEmbarcado = "0";

                        lstBE.ValorOPGratuitas = !dataTable.Columns.Contains("BaseGratuito") ? "" : row.Field<string>("BaseGratuito") == null
                            ? "" : row.Field<string>("BaseGratuito").ToString();

                        lstBE.TipoOperacion = !dataTable.Columns.Contains("IdTipo") ? "" : row.Field<string>("IdTipo") == null
                            ? "" : row.Field<string>("IdTipo");

                        lstBE.DAM = "";

                        lstBE.CLU = "";


                        Items.Add(lstBE);
                    }
                }
            }
            catch (Exception ex)
            {
                Items = new List<beReporteCire>();
                // Unlike the earlier methods, this one logs through GuardarLog and passes its own
                // name as a fixed string.
                GuardarLog(ex, "ListarReporteCIRE");
            }

            return Items;
        }

        /// <summary>
        /// Builds carrier-guide report rows (type code "31") from the issuer's "C" table for
        /// PartitionKey days from Desde to Hasta. Each guide is also linked to the invoices that
        /// reference it. Invoices are scanned first to build a map from their guide text to their
        /// invoice numbers, and each guide row then looks itself up in that map.
        /// </summary>
        public List<beReporteGuiaTransportista> ListarReporteGuiaTransportistaV1(string IdEmisor, string Desde, string Hasta)
        {
            List<beReporteGuiaTransportista> items = new();
            DataTable dataTable = new();

            try
            {
                var filters = new List<beFilterConditionTableNoFiscal>
            {
                new beFilterConditionTableNoFiscal
                {
                    Columna = "PartitionKey",
                    OComparation = "ge",
                    Value = DateTime.Parse(Desde).ToString("yyyy-MM-dd")
                },
                new beFilterConditionTableNoFiscal
                {
                    Columna = "PartitionKey",
                    OComparation = "le",
                    Operator = "and",
                    Value = DateTime.Parse(Hasta).ToString("yyyy-MM-dd")
                }
            };

                // This calls the same inherited reader as the journal export, without the class
                // prefix.
                dataTable = ListarTablaReporte("RP" + IdEmisor + "C", filters);

                // Paso previo: mapear las guías agrupadas desde facturas
                var mapaGuiaFactura = new Dictionary<string, string>();
                // Only invoices (code "01") contribute to the map. If the table lacks NroGuiaRT,
                // indexing the row throws and the method returns an empty list.
                foreach (DataRow facturaRow in dataTable.Select("CodigoTipoDocumentoEmision = '01'"))
                {
                    // A DBNull cell converts to "", so invoices with no guide are skipped. The key
                    // is the whole trimmed text, which may list several guides separated by
                    // commas.
                    string nroGuiaRaw = facturaRow["NroGuiaRT"]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(nroGuiaRaw))
                    {
                        string serieFactura = facturaRow["Serie"]?.ToString()?.Trim() ?? "";
                        string numeroFactura = facturaRow["Numero"]?.ToString()?.Trim() ?? "";
                        string formattedNumeroFactura = $"{serieFactura}-{numeroFactura}";

                        // Invoices that carry identical guide text share one key, and their
                        // numbers are joined. For example, F001-10 and F001-11 both holding
                        // "T001-5" produce "F001-10 | F001-11".
                        if (!mapaGuiaFactura.ContainsKey(nroGuiaRaw))
                        {
                            mapaGuiaFactura[nroGuiaRaw] = formattedNumeroFactura;
                        }
                        else
                        {
                            mapaGuiaFactura[nroGuiaRaw] += " | " + formattedNumeroFactura;
                        }
                    }
                }

                // Filtrar por tipo de documento '31' (Guía Transportista)
                var filteredRows = dataTable.Select("CodigoTipoDocumentoEmision = '31'");
                // The guide rows are copied into a clone of the schema, just as the journal export
                // does for its types.
                var dt = dataTable.Clone();
                foreach (var row in filteredRows)
                {
                    dt.ImportRow(row);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // Each field checks that its column exists, and a DBNull cell turns into
                        // "" through ToString. The sender's document type reads the same
                        // TipoDocumentoIdentidad column as the main document type.
                        var reporte = new beReporteGuiaTransportista
                        {
                            TipoDocIdentidad = item.Table.Columns.Contains("TipoDocumentoIdentidad") ? item["TipoDocumentoIdentidad"]?.ToString() ?? "" : "",
                            NroDocIdentidad = item.Table.Columns.Contains("NroDocumentoIdentidad") ? item["NroDocumentoIdentidad"]?.ToString() ?? "" : "",
                            FEmision = item.Table.Columns.Contains("FechaEmision") && !Convert.IsDBNull(item["FechaEmision"]) ? Convert.ToDateTime(item["FechaEmision"]).ToString("dd/MM/yyyy") : "",
                            TipoDocIdentidadRemitente = item.Table.Columns.Contains("TipoDocumentoIdentidad") ? item["TipoDocumentoIdentidad"]?.ToString() ?? "" : "",
                            NroDocIdentidadRemitente = item.Table.Columns.Contains("RemitenteNumero") ? item["RemitenteNumero"]?.ToString() ?? "" : "",
                            RazonSocialRemitente = item.Table.Columns.Contains("RemitenteRazon") ? item["RemitenteRazon"]?.ToString() ?? "" : "",
                            Serie = item.Table.Columns.Contains("Serie") ? item["Serie"]?.ToString() ?? "" : "",
                            Numero = item.Table.Columns.Contains("Numero") ? int.Parse(Convert.IsDBNull(item["Numero"]) ? "0" : item["Numero"].ToString()).ToString() : "",
                            FechaInicioTraslado = item.Table.Columns.Contains("fechaTraslado") ? item["fechaTraslado"]?.ToString() ?? "" : "",
                            DocumentoRelacionado = item.Table.Columns.Contains("OtroDocumentoRelacionado") ? item["OtroDocumentoRelacionado"]?.ToString() ?? "" : "",
                            PuntoPartida = item.Table.Columns.Contains("Partida") ? item["Partida"]?.ToString() ?? "" : "",
                            PuntoLlegada = item.Table.Columns.Contains("Llegada") ? item["Llegada"]?.ToString() ?? "" : "",
                            VehiculoPrincipal = item.Table.Columns.Contains("Vehiculo") ? item["Vehiculo"]?.ToString() ?? "" : "",
                            VehiculoSecundario = item.Table.Columns.Contains("VehiculoSecundario") ? item["VehiculoSecundario"]?.ToString() ?? "" : "",
                            TipoDocIdentidadConductorPrincipal = item.Table.Columns.Contains("ConductorTipo") ? item["ConductorTipo"]?.ToString() ?? "" : "",
                            TipoDocIdentidadConductorSecundario = item.Table.Columns.Contains("ConductorTipoSecundario") ? item["ConductorTipoSecundario"]?.ToString() ?? "" : "",
                            NroDocIdentidadConductorPrincipal = item.Table.Columns.Contains("ConductorNumero") ? item["ConductorNumero"]?.ToString() ?? "" : "",
                            NroDocIdentidadConductorSecundario = item.Table.Columns.Contains("ConductorNumeroSecundario") ? item["ConductorNumeroSecundario"]?.ToString() ?? "" : "",
                            RazonSocial = item.Table.Columns.Contains("RazonSocial") ? item["RazonSocial"]?.ToString() ?? "" : "",
                            RazonSocialConductorPrincipal = item.Table.Columns.Contains("ConductorRazon") ? item["ConductorRazon"]?.ToString() ?? "" : "",
                            RazonSocialConductorSecundario = item.Table.Columns.Contains("ConductorRazonSecundario") ? item["ConductorRazonSecundario"]?.ToString() ?? "" : ""
                        };

                        // Asignar campo "Factura" buscando la guía entre las guías separadas por coma de cada factura
                        string claveGuia = $"{reporte.Serie}-{reporte.Numero}";

                        // Every map key is split on commas, each part is trimmed and compared
                        // exactly with Serie-Numero, such as "T001-123". So "T001-00000123"
                        // written on an invoice would not match. When no key matches, the default
                        // pair's null Value becomes "". When several keys match, the first in
                        // dictionary enumeration order wins.
                        string facturaRelacionada = mapaGuiaFactura
                            .FirstOrDefault(kvp => kvp.Key.Split(',').Select(x => x.Trim()).Contains(claveGuia))
                            .Value ?? "";

                        // Factura holds one invoice number, or several joined with " | " when more
                        // than one invoice carries the same guide text.
                        reporte.Factura = facturaRelacionada;

                        items.Add(reporte);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the partial list is replaced by an empty one and the exception is
                // logged under this method's name.
                items = new List<beReporteGuiaTransportista>();
                GuardarLog(ex, "ListarReporteGuiaTransportistaV1");
            }
            finally
            {
                // Nothing here opens conn; the check only closes the inherited connection if it is
                // open.
                if (conn.State == ConnectionState.Open) conn.Close();
            }

            return items;
        }



    }
}
