/*
 * Builds purchase-document reports for one client Ruc from several stores. The stores are XML and
 * pipe-delimited CSV files under local folders, a SQL database, and Table Storage rows; stored
 * files come from a blob container as Base64. Each report method starts from an empty
 * beReporteCompra or list and fills it row by row. On an exception it writes the message and stack
 * trace to the inherited log, then returns whatever it built so far instead of throwing. Date
 * ranges become per-month or per-day folders, string ranges on yyyy-MM-dd partition keys, or
 * DateTime filters whose end is one day after FechaFin and exclusive. The SUNAT methods join
 * pending-document rows with a per-client send-response table to derive a numeric status and a
 * label.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace Quarebex.BR
{
    /// <summary>
    /// All storage access goes through members inherited from brGenerico: RutaLog, GuardarLog,
    /// conn2, Cadena2, ListarTabla, TablaCompras, DescargaBlob, ObtenerContenedorCompras and the
    /// GetRuta* folder builders. Apart from conn2, which a SQL method holds only while it runs, the
    /// public methods share no state, so they can be called in any order and each builds its result
    /// from scratch.
    /// </summary>
    public class brDocumentoCompras : brGenerico
    {
        #region "XML"
        /// <summary>
        /// Maps a document-type code to the short text that Compradb stores in IdCat01Text and
        /// IdCat01RelacionadoText. TryGetValue is used, so a code missing from this table, such as
        /// any value other than the five keys, yields null instead of throwing.
        /// </summary>
        private static readonly Dictionary<string, string> IdCat01Text = new Dictionary<string, string>
        {
            { "01", "FA" },
            { "03", "BO" },
            { "07", "NC" },
            { "08", "ND" },
            { "09", "GRR" }
        };


        /// <summary>
        /// Walks every calendar day from FechaInicio to FechaFin (both ddMMyyyy, inclusive). For
        /// each day it loads each XML file under that day's purchase folder and keeps only
        /// documents whose root element is Invoice. Only Ruc, TipoDocumento and the two dates take
        /// part in the search. A parse error anywhere stops the walk, and the documents read up to
        /// that point are still returned.
        /// </summary>
        public beReporteCompra CompraXML(string Ruc, string TipoDocumento, string Serie, string Numero, string FechaInicio, string FechaFin, string RazonSocial, string EstadoCDR)
        {
            beReporteCompra RE = new beReporteCompra();
            RE.DocumentoCompra = new List<beDocumentoCompra>();
            try
            {
                brCatalogo06 brpro = new brCatalogo06();
                List<beCatalogoAdd> lstpro = brpro.Listar();
                List<string> lstCodTipDoc = new List<string>();
                // Both bounds must be exactly eight digits in day-month-year order. Any other text
                // throws FormatException, which goes straight to the catch and returns an empty
                // list.
                DateTime FechaInicioDT = DateTime.ParseExact(FechaInicio, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                DateTime FechaFinDT = DateTime.ParseExact(FechaFin, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                // The three nested loops visit each day once. For example, a start of the 15th of
                // November and an end of the 10th of February of the next year visit November
                // 15–30, all of December, all of January and February 1–10. If the start is after
                // the end, no loop runs and the result is empty.
                for (int Anio = FechaInicioDT.Year; Anio <= FechaFinDT.Year; Anio++)
                {
                    // Only the first year starts at the start month; every later year starts in
                    // January.
                    int MesInicioX = Anio == FechaInicioDT.Year ? FechaInicioDT.Month : 1;
                    // Years before the end year run to December, and the end year stops at the end
                    // month.
                    int MesFinX = FechaFinDT.Year > Anio ? 12 : FechaFinDT.Month;
                    for (int Mes = MesInicioX; Mes <= MesFinX; Mes++)
                    {
                        // The start day applies only to the very first month visited; every other
                        // month starts on day 1.
                        int DiaInicioX = Anio == FechaInicioDT.Year && Mes == FechaInicioDT.Month ? FechaInicioDT.Day : 1;
                        // For a month before the end month, this yields the month's last day. For
                        // example, March 2024 gives 01/03/2024 + 1 month − 1 day = 31/03/2024, so
                        // the loop ends at day 31. The end month instead uses the end date's own
                        // day.
                        int DiaFinX = Anio == FechaFinDT.Year && FechaFinDT.Month <= Mes ? FechaFinDT.Day : (DateTime.ParseExact(Mes.ToString().PadLeft(2, '0') + Anio.ToString(), "MMyyyy", CultureInfo.GetCultureInfo("es-PE")).AddMonths(1).AddDays(-1)).Day;
                        for (int Dia = DiaInicioX; Dia <= DiaFinX; Dia++)
                        {
                            // The code "00" means no type filter. It is turned into an empty
                            // string so the route carries no document-type part.
                            TipoDocumento = TipoDocumento == "00" ? "" : TipoDocumento;
                            // Month and day are passed unpadded (for example "3", not "03"), so
                            // the folder names produced by GetRutaCompras must follow the same
                            // form to be found.
                            string ruta = GetRutaCompras("PE", Ruc, Anio.ToString(), Mes.ToString(), Dia.ToString(), TipoDocumento, "");
                            if (System.IO.Directory.Exists(ruta))
                            {
                                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(ruta);
                                // The search is recursive, so XML files in any subfolder of the
                                // day folder are included.
                                FileInfo[] info = di.GetFiles("*.xml", SearchOption.AllDirectories);
                                foreach (FileInfo s in info)
                                {
                                    if (System.IO.File.Exists(s.FullName))
                                    {
                                        beDocumentoCompra doc_C = new beDocumentoCompra();
                                        XmlDocument doc = new XmlDocument();
                                        // The whole file is read into memory and loaded from a
                                        // MemoryStream, so the file itself is not held open while
                                        // the document is parsed.
                                        doc.Load(new MemoryStream(System.IO.File.ReadAllBytes(s.FullName)) { Position = 0 });
                                        XmlNode root = doc.DocumentElement;
                                        // Roots with any other local name, whatever their
                                        // namespace prefix, are skipped and add nothing to the
                                        // report.
                                        if (root.LocalName == "Invoice")
                                        {
                                            // The child elements are visited in document order,
                                            // and each if block fills the fields for one UBL
                                            // element name. The names are compared with their cbc:
                                            // or cac: prefix, so the same element under another
                                            // prefix is not recognised.
                                            foreach (XmlNode s2 in root.ChildNodes)
                                            {
                                                if (s2.Name == "cbc:ID")
                                                {
                                                    // The ID is split at '-'. "F001-15" gives Serie
                                                    // "F001" and Numero "15". An ID with no dash fills
                                                    // both Serie and Numero with the whole ID.
                                                    doc_C.Serie = s2.InnerText.Split('-')[0];
                                                    doc_C.Numero = s2.InnerText.Split('-').Length > 1 ? s2.InnerText.Split('-')[1] : s2.InnerText.Split('-')[0];
                                                }
                                                if (s2.Name == "cbc:IssueDate")
                                                {
                                                    // The ISO date text yyyy-MM-dd is stored again in
                                                    // dd/MM/yyyy form. That form is also what
                                                    // brTipoCambio receives further down.
                                                    DateTime FechaEmisionDT = DateTime.ParseExact(s2.InnerText, "yyyy-MM-dd", CultureInfo.GetCultureInfo("es-PE"));
                                                    doc_C.FechaEmision = FechaEmisionDT.ToString("dd/MM/yyyy");
                                                }
                                                if (s2.Name == "cbc:IssueTime")
                                                {
                                                    // The time text has to match this exact pattern,
                                                    // including six fractional digits. Any other shape
                                                    // throws FormatException, which ends the whole scan
                                                    // through the catch.
                                                    DateTime HoraEmisionDT = DateTime.ParseExact(s2.InnerText, "HH:mm:ss.ffffff-zzz", CultureInfo.GetCultureInfo("es-PE"));
                                                    doc_C.HoraEmision = HoraEmisionDT.ToString("HH:mm:ss");
                                                }
                                                if (s2.Name == "cbc:InvoiceTypeCode")
                                                {
                                                    doc_C.CodTipoDocEmision = s2.InnerText;
                                                    // Only code "01" is labelled Factura. Every other
                                                    // code, including credit or debit notes, is labelled
                                                    // Boleta here.
                                                    doc_C.TipoDocEmision = s2.InnerText == "01" ? "Factura" : "Boleta";
                                                }
                                                if (s2.Name == "cbc:DocumentCurrencyCode")
                                                {
                                                    doc_C.Moneda = s2.InnerText;
                                                }
                                                if (s2.Name == "cac:AccountingSupplierParty")
                                                {
                                                    // Takes the innermost first-child element under the
                                                    // supplier party. From its outer markup it keeps the
                                                    // second space-separated token and, from that token,
                                                    // the single character at index 10. A token shorter
                                                    // than eleven characters throws
                                                    // ArgumentOutOfRangeException, which ends the scan.
                                                    doc_C.TipoDocIdentidad = s2.FirstChild.FirstChild.FirstChild.OuterXml.Split(' ')[1].Substring(10, 1);
                                                    // Looks up the extracted character in the catalog
                                                    // list loaded at the start by Codigo and keeps the
                                                    // first matching Abreviatura. If nothing matches,
                                                    // the text stays null.
                                                    doc_C.TipoDocIdentidadText = lstpro.Where(x => x.Codigo == doc_C.TipoDocIdentidad.ToString()).Select(x => x.Abreviatura).FirstOrDefault();
                                                    doc_C.DocIdentidad = s2.FirstChild.FirstChild.FirstChild.InnerText;
                                                    // The supplier name is read from the first child of
                                                    // the second child of the supplier's first child.
                                                    // This is a positional path, so a different element
                                                    // order reads some other text.
                                                    doc_C.RazonSocial = s2.FirstChild.ChildNodes[1].FirstChild.InnerText;
                                                }
                                                if (s2.Name == "cac:LegalMonetaryTotal")
                                                {
                                                    // Converts the first child of LegalMonetaryTotal
                                                    // with the current culture's number rules and stores
                                                    // it back as text without formatting.
                                                    doc_C.BaseImponible = Convert.ToDecimal(s2.FirstChild.InnerText).ToString();
                                                    // The exchange rate is looked up with FechaEmision
                                                    // and Moneda. Both are set only if IssueDate and
                                                    // DocumentCurrencyCode come before
                                                    // LegalMonetaryTotal among the root's children;
                                                    // otherwise the lookup receives null values.
                                                    doc_C.TipoCambio = new brTipoCambio().Obtener(doc_C.FechaEmision, doc_C.Moneda).ToString();
                                                }
                                            }
                                            // The document is added even when some elements were
                                            // missing, so any of its fields can be null.
                                            RE.DocumentoCompra.Add(doc_C);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log file is opened in append mode and closed by the using block. If writing
                // the log throws, that exception escapes this method.
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("brDocumentoCompras");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return RE;
        }
        #endregion

        /// <summary>
        /// Reads the monthly CSV summary files for a client over the month range covered by the two
        /// ddMMyyyy dates. Lines repeated across files are counted once. Each line becomes one
        /// document, with its amounts rounded and formatted as text. The day parts of the dates
        /// have no effect here, because only whole months are visited.
        /// </summary>
        public beReporteCompra Compra(string RucCliente, string FechaInicio, string FechaFin)
        {
            beReporteCompra R = new beReporteCompra();
            R.DocumentoCompra = new List<beDocumentoCompra>();
            List<beDocumentoCompra> Lista = new List<beDocumentoCompra>();
            List<string> Registros = new List<string>();
            try
            {
                brCatalogo06 brpro = new brCatalogo06();
                List<beCatalogoAdd> lstpro = brpro.Listar();
                List<string> lstCodTipDoc = new List<string>();
                DateTime FechaInicioDT = DateTime.ParseExact(FechaInicio, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                DateTime FechaFinDT = DateTime.ParseExact(FechaFin, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                // The pattern shows two decimals and digit grouping. With a culture that uses
                // comma grouping and a dot decimal, 1234.5 prints as "1,234.50" and 0 prints as
                // "0.00".
                string formatNumber = "#,###,###,###,##0.00";
                List<string> ListaProcesados = new List<string>() { };
                for (int Anio = FechaInicioDT.Year; Anio <= FechaFinDT.Year; Anio++)
                {
                    int MesInicioX = Anio == FechaInicioDT.Year ? FechaInicioDT.Month : 1;
                    int MesFinX = FechaFinDT.Year > Anio ? 12 : FechaFinDT.Month;
                    for (int Mes = MesInicioX; Mes <= MesFinX; Mes++)
                    {
                        // Unlike CompraXML, the folder is per month, so one pass of the month loop
                        // collects every file for that month.
                        string ruta = GetRutaResumenCompras("PE", RucCliente, Anio.ToString(), Mes.ToString());
                        if (System.IO.Directory.Exists(ruta))
                        {
                            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(ruta);
                            // All .csv files in the month folder and its subfolders are gathered,
                            // and every line of each file goes into Registros before any parsing
                            // starts.
                            FileInfo[] info = di.GetFiles("*.csv", SearchOption.AllDirectories);
                            foreach (FileInfo s in info)
                            {
                                if (System.IO.File.Exists(s.FullName))
                                {
                                    // The line count decides how many lines are copied; an empty
                                    // file adds nothing.
                                    int NroRegistros = System.IO.File.ReadAllLines(s.FullName).Count();

                                    for (int y = 0; y < NroRegistros; y++)
                                    {
                                        Registros.Add(System.IO.File.ReadAllLines(s.FullName)[y]);
                                    }
                                }
                            }
                        }
                    }
                }

                // ListaProcesados holds every line already used. A line identical to an earlier
                // one, from the same file or another, is skipped, so duplicates are removed by
                // exact text only.
                foreach (var linea in Registros)
                {
                    if (!ListaProcesados.Any(x => x == linea))
                    {
                        ListaProcesados.Add(linea);
                        // Each line must have at least 28 '|'-separated fields, indexes 0 to 27. A
                        // shorter line throws IndexOutOfRangeException, and the documents parsed
                        // so far are returned.
                        string[] lineaSp = linea.Split('|');
                        beDocumentoCompra doc_C = new beDocumentoCompra();
                        // The identity type is fixed at "6" for every CSV row, while its display
                        // text comes from field 0.
                        doc_C.TipoDocIdentidad = "6";
                        doc_C.TipoDocIdentidadText = lineaSp[0];
                        doc_C.DocIdentidad = lineaSp[1];
                        doc_C.RazonSocial = lineaSp[2];
                        doc_C.FechaEmision = lineaSp[3];
                        doc_C.HoraEmision = lineaSp[4];
                        doc_C.CodTipoDocEmision = lineaSp[5];
                        doc_C.TipoDocEmision = lineaSp[6];
                        doc_C.Serie = lineaSp[7];
                        doc_C.Numero = lineaSp[8];
                        doc_C.Moneda = lineaSp[9];
                        // Fields 10 to 23 are parsed as decimals with the current culture, rounded
                        // to two places with halves going away from zero (2.345 becomes 2.35 and
                        // -2.345 becomes -2.35), and formatted with formatNumber. A non-numeric
                        // field throws FormatException and ends the parsing.
                        doc_C.BaseImponible = Math.Round(Convert.ToDecimal(lineaSp[10]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.Igv = Math.Round(Convert.ToDecimal(lineaSp[11]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.Isc = Math.Round(Convert.ToDecimal(lineaSp[12]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OtrosCargos = Math.Round(Convert.ToDecimal(lineaSp[13]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OtrosTributos = Math.Round(Convert.ToDecimal(lineaSp[14]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OperacionGravada = Math.Round(Convert.ToDecimal(lineaSp[15]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OperacionInafecta = Math.Round(Convert.ToDecimal(lineaSp[16]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OperacionExonerada = Math.Round(Convert.ToDecimal(lineaSp[17]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.OperacionExportacion = Math.Round(Convert.ToDecimal(lineaSp[18]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.Importe = Math.Round(Convert.ToDecimal(lineaSp[19]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.TipoCambio = Math.Round(Convert.ToDecimal(lineaSp[20]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.ImporteTipoCambio = Math.Round(Convert.ToDecimal(lineaSp[21]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.Percepcion = Math.Round(Convert.ToDecimal(lineaSp[22]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.ImporteTotal = Math.Round(Convert.ToDecimal(lineaSp[23]), 2, MidpointRounding.AwayFromZero).ToString(formatNumber);
                        doc_C.CodTipoDocEmisionRelacionado = lineaSp[24];
                        doc_C.TipoDocEmisionRelacionado = lineaSp[25];
                        doc_C.SerieRelacionado = lineaSp[26];
                        doc_C.NumeroRelacionado = lineaSp[27];
                        // Every CSV row gets this same fixed EstadoCDR text, whatever the source
                        // line says.
                        doc_C.EstadoCDR = ":)";
                        R.DocumentoCompra.Add(doc_C);
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("brDocumentoCompras");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            // The count is set after the catch, so it matches the documents actually returned,
            // even after an early failure.
            R.CantidadRegistro = R.DocumentoCompra.Count();
            return R;
        }

        #region "TABLE STORAGE"
        /// <summary>
        /// Reads the same report from SQL through daDocumentoCompras.Listar on the inherited conn2
        /// connection, which is built from Cadena2. If opening or the query fails, the error is
        /// logged and the empty beReporteCompra created first is returned.
        /// </summary>
        public beReporteCompra CompraAntiguo(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            beReporteCompra R = new beReporteCompra();
            // conn2 is an inherited field assigned here, so the connection belongs to this
            // instance until the using block disposes it.
            using (conn2 = new SqlConnection(Cadena2))
            {
                try
                {
                    conn2.Open();
                    R = new daDocumentoCompras().Listar(conn2, RucCliente, FechaInicio, FechaFin, tipoFecha, nombreProveedor);

                }
                catch (Exception ex)
                {
                    GuardarLog(ex, "Compradb");
                }
                finally
                {
                    // Closing in finally, on top of the using disposal, makes sure the connection
                    // is closed after both success and failure.
                    if (conn2.State == System.Data.ConnectionState.Open)
                    {
                        conn2.Close();
                    }
                }
            }
            return R;
        }

        /// <summary>
        /// Lists the client's purchases from the per-client Table Storage table over a date range,
        /// optionally for one provider, and copies each row's properties into a
        /// beDocumentoCompradb. Dates use yyyy-MM-dd. tipoFecha "FE" filters on the issue-date
        /// partition key and "FR" on the creation date. Any other value adds no date filter.
        /// </summary>
        public beReporteCompra Compradb(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            beReporteCompra R = new beReporteCompra();
            R.DocumentoCompradb = new List<beDocumentoCompradb>();
            try
            {
                // A FechaFin that does not parse falls back to today instead of failing.
                DateTime fechaFinT = DateTime.TryParseExact(FechaFin, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedFechaFinT) ? parsedFechaFinT : DateTime.Today;
                // The end bound is exclusive and one day later, so the whole final day is
                // included. An end on the 31st of March gives "lt" the 1st of April.
                var fechaConsultaFin = fechaFinT.AddDays(1);
                List<beFilterConditionTable> filters = new List<beFilterConditionTable>();

                // tipoFecha is compared without regard to case. A null tipoFecha or
                // nombreProveedor throws NullReferenceException, which the catch logs before
                // returning the empty report.
                if (tipoFecha.ToUpper() == "FE")
                {
                    // PartitionKey is a yyyy-MM-dd string, so a plain string comparison orders it
                    // by date. FechaInicio is used as given and must already be in that form; null
                    // becomes "", which every key passes.
                    filters.Add(new beFilterConditionTable("PartitionKey", "ge", FechaInicio ?? "", null));
                    filters.Add(new beFilterConditionTable("PartitionKey", "lt", $"{fechaConsultaFin:yyyy-MM-dd}", "and"));
                }
                else if (tipoFecha.ToUpper() == "FR")
                {
                    // For the creation-date filter, FechaInicio is parsed to a DateTime and falls
                    // back to today when it is not valid yyyy-MM-dd.
                    DateTime fechaInicio = DateTime.TryParseExact(FechaInicio, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedFechaInicio) ? parsedFechaInicio : DateTime.Today;

                    // These filters compare the DateTime property FechaCreacion, not the partition
                    // key, so rows from any issue-date partition can match.
                    filters.Add(new beFilterConditionTable("FechaCreacion", "ge", fechaInicio, null));
                    filters.Add(new beFilterConditionTable("FechaCreacion", "lt", fechaConsultaFin, "and"));
                }
                if (nombreProveedor.ToLower() != "todos")
                {
                    filters.Add(new beFilterConditionTable("Proveedor", "eq", nombreProveedor.ToUpper() ?? "", "and"));
                }

                // The table name embeds the client Ruc between a fixed prefix and suffix, so each
                // client has its own table.
                List<DynamicTableEntity> ListaTE = ListarTabla(TablaCompras("ComprasRP" + RucCliente + "T"), filters);
                foreach (var fila in ListaTE)
                {
                    beDocumentoCompradb d = new beDocumentoCompradb();
                    // Every property is optional. A property missing from the row leaves the
                    // matching field at its default, so rows written with different property sets
                    // can be read together.
                    if (fila.Properties.Keys.Contains("IdCliente")) { d.IdCliente = fila.Properties["IdCliente"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdCliente")) { d.TipoIdCliente = fila.Properties["TipoIdCliente"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdClienteText")) { d.TipoIdClienteText = fila.Properties["TipoIdClienteText"].StringValue; }
                    if (fila.Properties.Keys.Contains("Cliente")) { d.Cliente = fila.Properties["Cliente"].StringValue; }

                    if (fila.Properties.Keys.Contains("IdProveedor")) { d.IdProveedor = fila.Properties["IdProveedor"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdProveedor")) { d.TipoIdProveedor = fila.Properties["TipoIdProveedor"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdProveedorText")) { d.TipoIdProveedorText = fila.Properties["TipoIdProveedorText"].StringValue; }
                    if (fila.Properties.Keys.Contains("Proveedor")) { d.Proveedor = fila.Properties["Proveedor"].StringValue; }

                    // A FechaEmision property with a null DateTime throws
                    // InvalidOperationException at Value. That stops the listing, and the rows
                    // copied so far are returned.
                    if (fila.Properties.Keys.Contains("FechaEmision")) { d.FechaEmision = fila.Properties["FechaEmision"].DateTime.Value.ToString("dd/MM/yyyy"); }
                    if (fila.Properties.Keys.Contains("FechaVencimiento")) { d.FechaVencimiento = fila.Properties["FechaVencimiento"].DateTime.Value.ToString("dd/MM/yyyy"); }
                    if (fila.Properties.Keys.Contains("HoraEmision")) { d.HoraEmision = fila.Properties["HoraEmision"].StringValue; }
                    if (fila.Properties.Keys.Contains("IdCat01"))
                    {
                        d.IdCat01 = fila.Properties["IdCat01"].StringValue;
                        // Fills the display text from the static code table; an unknown code
                        // leaves it null.
                        d.IdCat01Text = IdCat01Text.TryGetValue(d.IdCat01, out var textoAbreviado) ? textoAbreviado : null;
                    }
                    if (fila.Properties.Keys.Contains("Serie")) { d.Serie = fila.Properties["Serie"].StringValue; }
                    // Numero may be stored as Int32 or as text. An Int32 is copied as is, and text
                    // such as "15" is parsed. Any other type, or an empty string, leaves Numero
                    // unset.
                    if (fila.Properties.Keys.Contains("Numero"))
                    {
                        var propiedadNumero = fila.Properties["Numero"];
                        if (propiedadNumero.PropertyType == EdmType.Int32 && propiedadNumero.Int32Value.HasValue)
                        {
                            d.Numero = propiedadNumero.Int32Value.Value;
                        }
                        else if (propiedadNumero.PropertyType == EdmType.String && !string.IsNullOrEmpty(propiedadNumero.StringValue))
                        {
                            // Text that is not a valid integer throws FormatException, which ends
                            // the listing with the rows gathered so far.
                            d.Numero = Convert.ToInt32(propiedadNumero.StringValue);
                        }
                    }
                    if (fila.Properties.Keys.Contains("Moneda")) { d.Moneda = fila.Properties["Moneda"].StringValue; }

                    // Amounts are copied as the stored doubles, without the rounding or formatting
                    // that Compra applies.
                    if (fila.Properties.Keys.Contains("BaseImponible")) { d.BaseImponible = fila.Properties["BaseImponible"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Igv")) { d.Igv = fila.Properties["Igv"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Isc")) { d.Isc = fila.Properties["Isc"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("OtrosCargos")) { d.OtrosCargos = fila.Properties["OtrosCargos"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("OtrosTributos")) { d.OtrosTributos = fila.Properties["OtrosTributos"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Gravada")) { d.Gravada = fila.Properties["Gravada"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Inafecta")) { d.Inafecta = fila.Properties["Inafecta"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Exonerada")) { d.Exonerada = fila.Properties["Exonerada"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Exportacion")) { d.Exportacion = fila.Properties["Exportacion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Importe")) { d.Importe = fila.Properties["Importe"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("TipoCambio")) { d.TipoCambio = fila.Properties["TipoCambio"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("ImporteTipoCambio")) { d.ImporteTipoCambio = fila.Properties["ImporteTipoCambio"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Percepcion")) { d.Percepcion = fila.Properties["Percepcion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("ImporteTotal")) { d.ImporteTotal = fila.Properties["ImporteTotal"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Retencion")) { d.Retencion = fila.Properties["Retencion"].DoubleValue; }

                    if (fila.Properties.Keys.Contains("IdCat01Relacionado"))
                    {
                        d.IdCat01Relacionado = fila.Properties["IdCat01Relacionado"].StringValue;
                        d.IdCat01RelacionadoText = IdCat01Text.TryGetValue(d.IdCat01Relacionado, out var textoAbreviado) ? textoAbreviado : null;
                    }
                    if (fila.Properties.Keys.Contains("SerieRelacionado")) { d.SerieRelacionado = fila.Properties["SerieRelacionado"].StringValue; }
                    if (fila.Properties.Keys.Contains("NumeroRelacionado")) { d.NumeroRelacionado = fila.Properties["NumeroRelacionado"].StringValue; }

                    if (fila.Properties.Keys.Contains("CodEstadoCdr")) { d.CodEstadoCdr = fila.Properties["CodEstadoCdr"].StringValue; }
                    if (fila.Properties.Keys.Contains("EstadoCdr")) { d.EstadoCdr = fila.Properties["EstadoCdr"].StringValue; }
                    // A present but null LastDateCdr gives null; otherwise it is formatted as
                    // dd/MM/yyyy with es-PE.
                    if (fila.Properties.Keys.Contains("LastDateCdr")) { d.LastDateCdr = fila.Properties["LastDateCdr"].DateTime.HasValue ? fila.Properties["LastDateCdr"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null; }
                    if (fila.Properties.Keys.Contains("NroEnvios")) { d.NroEnvios = fila.Properties["NroEnvios"].Int32Value; }
                    if (fila.Properties.Keys.Contains("Estado")) { d.Estado = fila.Properties["Estado"].Int32Value; }


                    if (fila.Properties.Keys.Contains("FechaCreacion"))
                    {
                        d.FechaCreacion = fila.Properties["FechaCreacion"].DateTime.HasValue ? fila.Properties["FechaCreacion"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null;
                    }

                    if (fila.Properties.Keys.Contains("FechaActualizacion"))
                    {
                        d.FechaActualizacion = fila.Properties["FechaActualizacion"].DateTime.HasValue ? fila.Properties["FechaActualizacion"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null;
                    }

                    if (fila.Properties.Keys.Contains("FechaCreacion"))
                    {
                        // The creation time is shown in 12-hour form with the es-PE AM/PM
                        // designator, so 14:05:09 becomes 02:05:09 plus the afternoon marker.
                        d.HoraCreacion = fila.Properties["FechaCreacion"].DateTime.HasValue ? fila.Properties["FechaCreacion"].DateTime.GetValueOrDefault().ToString("hh:mm:ss tt", CultureInfo.GetCultureInfo("es-PE")) : null;
                    }

                    if (fila.Properties.Keys.Contains("FechaActualizacion"))
                    {
                        d.HoraActualizacion = fila.Properties["FechaActualizacion"].DateTime.HasValue ? fila.Properties["FechaActualizacion"].DateTime.GetValueOrDefault().ToString("hh:mm:ss tt", CultureInfo.GetCultureInfo("es-PE")) : null;
                    }

                    if (fila.Properties.Keys.Contains("MontoDetraccion")) { d.MontoDetraccion = fila.Properties["MontoDetraccion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("CodigoDetraccion")) { d.CodigoDetraccion = fila.Properties["CodigoDetraccion"].StringValue; }
                    if (fila.Properties.Keys.Contains("PorcentajeDetraccion")) { d.PorcentajeDetraccion = fila.Properties["PorcentajeDetraccion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("CuentaDetraccion")) { d.CuentaDetraccion = fila.Properties["CuentaDetraccion"].StringValue; }

                    if (fila.Properties.Keys.Contains("OrdenCompra")) { d.OrdenCompra = fila.Properties["OrdenCompra"].StringValue; }

                    if (fila.Properties.Keys.Contains("DocsRelacionados"))
                    {
                        // The property is a comma list of "type-number" pairs. "A-1,B-2" gives two
                        // entries, (A,1) and (B,2). Only the first two dash-separated parts are
                        // used, and an entry without a dash throws IndexOutOfRangeException.
                        d.DocsRelacionados = fila.Properties["DocsRelacionados"].StringValue.Split(',').Select(x => new BeDocRelacionado() { Tipo = x.Split('-')[0], Numero = x.Split('-')[1] }).ToArray();
                    }

                    if (fila.Properties.Keys.Contains("EmailFrom")) { d.EmailFrom = fila.Properties["EmailFrom"].StringValue; }

                    R.DocumentoCompradb.Add(d);
                    // The count is kept in step with the list, one increment for each row added.
                    R.CantidadRegistro++;
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Compradb");
            }
            return R;
        }

        /// <summary>
        /// Reads the latest Cantidad purchases from SQL through
        /// daDocumentoCompras.ListarUltimasEmisiones. Errors go to the RutaLog file, and the empty
        /// report is then returned.
        /// </summary>
        public beReporteCompra CompraUltimasEmisionesdbAntiguo(string RucCliente, string Cantidad)
        {
            beReporteCompra R = new beReporteCompra();
            using (conn2 = new SqlConnection(Cadena2))
            {
                try
                {
                    conn2.Open();
                    // Cantidad arrives as text. Anything that is not an integer throws
                    // FormatException inside the try, so it is logged and not rethrown.
                    R = new daDocumentoCompras().ListarUltimasEmisiones(conn2, RucCliente, Int32.Parse(Cantidad));

                }
                catch (Exception ex)
                {
                    using (StreamWriter sw = new StreamWriter(RutaLog, true))
                    {
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                        sw.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn2.State == System.Data.ConnectionState.Open)
                    {
                        conn2.Close();
                    }
                }
            }
            return R;
        }

        /// <summary>
        /// Returns up to Cantidad rows from the client's table, newest issue date first. The search
        /// covers partition keys from one month before today up to tomorrow, which is exclusive, so
        /// only about the last month can appear. A Cantidad of zero or less yields an empty list.
        /// </summary>
        public beReporteCompra CompraUltimasEmisionesdb(string RucCliente, int Cantidad)
        {
            beReporteCompra d = new beReporteCompra();
            try
            {
                d.DocumentoCompradb = new List<beDocumentoCompradb>();
                // AddMonths(-1) keeps the day where possible and clamps it to the end of the
                // shorter month, so the 31st of March reaches back only to the last day of
                // February.
                var fechaConsultaInicio = $"{DateTime.Today.AddMonths(-1):yyyy-MM-dd}";
                var fechaConsultaFin = $"{DateTime.Today.AddDays(1):yyyy-MM-dd}";
                List<beFilterConditionTable> filters = new List<beFilterConditionTable>();
                filters.Add(new beFilterConditionTable("PartitionKey", "ge", fechaConsultaInicio, null));
                filters.Add(new beFilterConditionTable("PartitionKey", "lt", fechaConsultaFin, "and"));

                List<DynamicTableEntity> ListaTE = ListarTabla(TablaCompras("ComprasRP" + RucCliente + "T"), filters);
                // Every row in the range is loaded before sorting. A row without a FechaEmision
                // property throws KeyNotFoundException in the sort, which makes the whole result
                // empty.
                foreach (var fila in ListaTE.OrderByDescending(x => x.Properties["FechaEmision"].DateTime.Value).Take(Cantidad).ToList())
                {
                    beDocumentoCompradb o = new beDocumentoCompradb();
                    if (fila.Properties.Keys.Contains("IdCliente")) { o.IdCliente = fila.Properties["IdCliente"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdCliente")) { o.TipoIdCliente = fila.Properties["TipoIdCliente"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdClienteText")) { o.TipoIdClienteText = fila.Properties["TipoIdClienteText"].StringValue; }
                    if (fila.Properties.Keys.Contains("Cliente")) { o.Cliente = fila.Properties["Cliente"].StringValue; }

                    if (fila.Properties.Keys.Contains("IdProveedor")) { o.IdProveedor = fila.Properties["IdProveedor"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdProveedor")) { o.TipoIdProveedor = fila.Properties["TipoIdProveedor"].StringValue; }
                    if (fila.Properties.Keys.Contains("TipoIdProveedorText")) { o.TipoIdProveedorText = fila.Properties["TipoIdProveedorText"].StringValue; }
                    if (fila.Properties.Keys.Contains("Proveedor")) { o.Proveedor = fila.Properties["Proveedor"].StringValue; }

                    if (fila.Properties.Keys.Contains("FechaEmision")) { o.FechaEmision = fila.Properties["FechaEmision"].DateTime.Value.ToString("dd/MM/yyyy"); }
                    if (fila.Properties.Keys.Contains("HoraEmision")) { o.HoraEmision = fila.Properties["HoraEmision"].StringValue; }
                    if (fila.Properties.Keys.Contains("IdCat01")) { o.IdCat01 = fila.Properties["IdCat01"].StringValue; }
                    // Here the type text is read from the stored IdCat01Text property and not from
                    // the static code table, so it is null when the row does not store it.
                    if (fila.Properties.Keys.Contains("IdCat01Text")) { o.IdCat01Text = fila.Properties["IdCat01Text"].StringValue; }
                    if (fila.Properties.Keys.Contains("Serie")) { o.Serie = fila.Properties["Serie"].StringValue; }
                    // Numero is read only as Int32Value, unlike Compradb, which also accepts a
                    // text number.
                    if (fila.Properties.Keys.Contains("Numero")) { o.Numero = fila.Properties["Numero"].Int32Value; }
                    if (fila.Properties.Keys.Contains("Moneda")) { o.Moneda = fila.Properties["Moneda"].StringValue; }

                    if (fila.Properties.Keys.Contains("BaseImponible")) { o.BaseImponible = fila.Properties["BaseImponible"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Igv")) { o.Igv = fila.Properties["Igv"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Isc")) { o.Isc = fila.Properties["Isc"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("OtrosCargos")) { o.OtrosCargos = fila.Properties["OtrosCargos"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("OtrosTributos")) { o.OtrosTributos = fila.Properties["OtrosTributos"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Gravada")) { o.Gravada = fila.Properties["Gravada"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Inafecta")) { o.Inafecta = fila.Properties["Inafecta"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Exonerada")) { o.Exonerada = fila.Properties["Exonerada"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Exportacion")) { o.Exportacion = fila.Properties["Exportacion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Importe")) { o.Importe = fila.Properties["Importe"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("TipoCambio")) { o.TipoCambio = fila.Properties["TipoCambio"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("ImporteTipoCambio")) { o.ImporteTipoCambio = fila.Properties["ImporteTipoCambio"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("Percepcion")) { o.Percepcion = fila.Properties["Percepcion"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("ImporteTotal")) { o.ImporteTotal = fila.Properties["ImporteTotal"].DoubleValue; }

                    if (fila.Properties.Keys.Contains("IdCat01Relacionado")) { o.IdCat01Relacionado = fila.Properties["IdCat01Relacionado"].StringValue; }
                    if (fila.Properties.Keys.Contains("IdCat01RelacionadoText")) { o.IdCat01RelacionadoText = fila.Properties["IdCat01RelacionadoText"].StringValue; }
                    if (fila.Properties.Keys.Contains("SerieRelacionado")) { o.SerieRelacionado = fila.Properties["SerieRelacionado"].StringValue; }
                    if (fila.Properties.Keys.Contains("NumeroRelacionado")) { o.NumeroRelacionado = fila.Properties["NumeroRelacionado"].StringValue; }

                    if (fila.Properties.Keys.Contains("CodEstadoCdr")) { o.CodEstadoCdr = fila.Properties["CodEstadoCdr"].StringValue; }
                    if (fila.Properties.Keys.Contains("EstadoCdr")) { o.EstadoCdr = fila.Properties["EstadoCdr"].StringValue; }
                    if (fila.Properties.Keys.Contains("LastDateCdr")) { o.LastDateCdr = fila.Properties["LastDateCdr"].DateTime.HasValue ? fila.Properties["LastDateCdr"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null; }
                    if (fila.Properties.Keys.Contains("NroEnvios")) { o.NroEnvios = fila.Properties["NroEnvios"].Int32Value; }
                    if (fila.Properties.Keys.Contains("Estado")) { o.Estado = fila.Properties["Estado"].Int32Value; }

                    if (fila.Properties.Keys.Contains("FechaCreacion")) { o.FechaCreacion = fila.Properties["FechaCreacion"].DateTime.HasValue ? fila.Properties["FechaCreacion"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null; }
                    if (fila.Properties.Keys.Contains("FechaActualizacion")) { o.FechaActualizacion = fila.Properties["FechaActualizacion"].DateTime.HasValue ? fila.Properties["FechaActualizacion"].DateTime.GetValueOrDefault().ToString("dd/MM/yyyy", CultureInfo.GetCultureInfo("es-PE")) : null; }

                    if (fila.Properties.Keys.Contains("FechaCreacion")) { o.HoraCreacion = fila.Properties["FechaCreacion"].DateTime.HasValue ? fila.Properties["FechaCreacion"].DateTime.GetValueOrDefault().ToString("hh:mm:ss tt", CultureInfo.GetCultureInfo("es-PE")) : null; }
                    if (fila.Properties.Keys.Contains("FechaActualizacion")) { o.HoraActualizacion = fila.Properties["FechaActualizacion"].DateTime.HasValue ? fila.Properties["FechaActualizacion"].DateTime.GetValueOrDefault().ToString("hh:mm:ss tt", CultureInfo.GetCultureInfo("es-PE")) : null; }
                    if (fila.Properties.Keys.Contains("CreatedBy")) { o.CreatedBy = fila.Properties["CreatedBy"].StringValue; }

                    d.DocumentoCompradb.Add(o);
                    d.CantidadRegistro++;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return d;
        }

        /// <summary>
        /// Lists the validated purchase files recorded for a client in the ValidadosCompras table,
        /// one entry per row in the client's partition. Each row must have every property read
        /// here, since a missing one throws KeyNotFoundException and the rows gathered so far are
        /// returned.
        /// </summary>
        public beReporteCompra CompraPreView(string RucCliente)
        {
            beReporteCompra R = new beReporteCompra();
            R.DocumentoCompra = new List<beDocumentoCompra>();
            try
            {


                // The filter passes the client Ruc as the PartitionKey value, so rows of other
                // clients are never read.
                List<DynamicTableEntity> ListaTE = ListarTabla(TablaCompras("ValidadosCompras"), "PartitionKey", RucCliente, null, null);
                foreach (var fila in ListaTE)
                {
                    beDocumentoCompra d = new beDocumentoCompra();
                    d.DocIdentidad = fila.Properties["IdEmisor"].StringValue;
                    d.IdEmail = fila.Properties["IdEmail"].StringValue;
                    d.RazonSocial = fila.Properties["Cliente"].StringValue;
                    d.CodTipoDocEmision = fila.Properties["CodComprobante"].StringValue;
                    // Codes 01, 03, 07 and 08 get a descriptive label; any other code leaves
                    // TipoDocEmision null.
                    switch (d.CodTipoDocEmision)
                    {
                        case "01":
                            d.TipoDocEmision = "Factura";
                            break;
                        case "03":
                            d.TipoDocEmision = "Boleta";
                            break;
                        case "07":
                            d.TipoDocEmision = "Nota de Crédito";
                            break;
                        case "08":
                            d.TipoDocEmision = "Nota de Dédito";
                            break;
                        default:
                            break;
                    }
                    d.Serie = fila.Properties["Serie"].StringValue;
                    d.Numero = fila.Properties["Numero"].StringValue;
                    // The extension comes from the RowKey's second dot-separated part, so
                    // "abc.pdf" gives "pdf". A RowKey without a dot throws
                    // IndexOutOfRangeException.
                    string[] archivoExtencion = fila.RowKey.Split('.');
                    d.FileName = fila.Properties["Archivo"].StringValue + "." + archivoExtencion[1];
                    d.Email = fila.Properties["Correo"].StringValue;
                    R.DocumentoCompra.Add(d);
                    R.CantidadRegistro++;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("brDocumentoComprasPrevView");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return R;
        }

        /// <summary>
        /// Lists the files rejected for a client in the TrashCompras table, grouped by the message
        /// they arrived in. The result holds one entry per distinct IdEmail, ordered by IdEmail,
        /// and each entry collects the file names and error texts of all its rows. Nothing in the
        /// body is awaited, so all of it runs before the task is returned.
        /// </summary>
        public async Task<beReporteCompra> CompraTrash(string RucCliente)
        {
            beReporteCompra R = new beReporteCompra();
            R.DocumentoCompraTrash = new List<beDocumentoCompraTrash>();
            List<string> Registros = new List<string>();
            try
            {
                // Each row stands for one rejected file from the client's partition and carries
                // its own copy of the message data.
                List<DynamicTableEntity> ListaPadres = ListarTabla(TablaCompras("TrashCompras"), "PartitionKey", RucCliente, null, null);
                string Fecha = string.Empty;
                List<beDocumentoCompraTrash> lstTrash = new List<beDocumentoCompraTrash>();

                foreach (var item in ListaPadres)
                {
                    List<beArchivosTrash> lstArchivos = new List<beArchivosTrash>();

                    lstArchivos.Add(new beArchivosTrash
                    {
                        nombre = item.Properties["Archivo"].StringValue,
                        error = item.Properties["Mensaje"].StringValue
                    });


                    // A null Correo, IdMensaje or Asunto becomes "", so every row has a non-null
                    // grouping key. A missing property still throws KeyNotFoundException.
                    beDocumentoCompraTrash Trash = new beDocumentoCompraTrash()
                    {
                        Correo = item.Properties["Correo"].StringValue ?? "",
                        IdEmail = item.Properties["IdMensaje"].StringValue ?? "",
                        Asunto = item.Properties["Asunto"].StringValue ?? ""
                    };
                    // Only rows that store InternalDateMessage get a reception date; the rest keep
                    // the default DateTime.
                    if (item.Properties.ContainsKey("InternalDateMessage"))
                    {
                        Trash.FechaRecepcion = item.Properties["InternalDateMessage"].DateTime.Value;
                    }
                    Trash.ArchivosTrash = lstArchivos;
                    lstTrash.Add(Trash);
                }

                // Rows are grouped by message id. Three rows with ids B, A, A become two entries:
                // A with two files first, then B with one file.
                var result1 = lstTrash.GroupBy(trash => trash.IdEmail).OrderBy(newGroup => newGroup.Key);
                int total = result1.Count();
                foreach (var itemGrupo in result1)
                {
                    // The header fields are taken from the first row of each group, on the
                    // assumption that all rows of one message store the same values.
                    beDocumentoCompraTrash NuevoTrash = new beDocumentoCompraTrash()
                    {
                        Correo = itemGrupo.First().Correo,
                        IdEmail = itemGrupo.First().IdEmail,
                        Asunto = itemGrupo.First().Asunto,
                        FechaRecepcion = itemGrupo.First().FechaRecepcion
                    };
                    List<beArchivosTrash> Nuevoarchivos = new List<beArchivosTrash>();
                    foreach (var item in itemGrupo)
                    {
                        foreach (beArchivosTrash Narchivos in item.ArchivosTrash)
                        {
                            Nuevoarchivos.Add(Narchivos);
                        }
                    }
                    NuevoTrash.ArchivosTrash = Nuevoarchivos;
                    R.DocumentoCompraTrash.Add(NuevoTrash);
                }


                R.CantidadRegistro = R.DocumentoCompraTrash.Count();
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("brDocumentoComprasTrash");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return R;
        }
        #endregion

        #region "DESCARGA"
        /// <summary>
        /// Downloads one stored purchase file for a client and returns its bytes as Base64, or null
        /// if anything fails. The blob name is built from the provider, document type, series and
        /// number, and the folder from the year and month of FechaEmision (ddMMyyyy).
        /// </summary>
        public beArchivoDescarga CompraDescarga(string RucCliente, string RucProvedor, string FechaEmision, string TipoDocEmision, string Serie, string Numero, string Extension)
        {
            beArchivoDescarga archivo = null;
            try
            {
                // Every path part is checked first, so a value with a slash, a backslash, or the
                // names "." or ".." is rejected before any blob name is built.
                ComprobarSegmentoRuta(RucCliente, RucProvedor, TipoDocEmision, Serie, Numero, Extension);
                DateTime FechaEmisionDT = DateTime.ParseExact(FechaEmision, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                // Extension "cdr" in any letter case selects the response file. For provider P,
                // type 01, series F001 and number 15 this gives "R-P-01-F001-15.xml"; any other
                // extension, such as pdf, gives "P-01-F001-15.pdf".
                string ArchivoNombre = Extension.ToLower() == "cdr" ? "R-" + RucProvedor + "-" + TipoDocEmision + "-" + Serie + "-" + Numero + ".xml" : RucProvedor + "-" + TipoDocEmision + "-" + Serie + "-" + Numero + "." + Extension;
                // Year and month are passed unpadded, matching the form that GetRutaDataCompras
                // expects for the folder.
                string RutaFIleArchivo = GetRutaDataCompras("PE", RucCliente, FechaEmisionDT.Year.ToString(), FechaEmisionDT.Month.ToString());
                MemoryStream blobstream = new MemoryStream();
                blobstream.Position = 0;

                // The blob is written into blobstream under the month folder, with the file name
                // as the last part.
                DescargaBlob(ObtenerContenedorCompras(), blobstream, "", RutaFIleArchivo ?? "", ArchivoNombre ?? "");

                byte[] bodyarchivo = blobstream.ToArray();
                // ToArray never returns null, so once DescargaBlob returns without throwing, a
                // result is built even if nothing was written (empty Base64). Any exception leaves
                // archivo null.
                if (bodyarchivo != null)
                {
                    archivo = new beArchivoDescarga();
                    archivo.Base64 = Convert.ToBase64String(bodyarchivo);
                    archivo.Name = ArchivoNombre;
                    // The requested extension is returned as given, for example "cdr", and not as
                    // a media type.
                    archivo.MineType = Extension;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("Descargar Archivo Compra");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return archivo;
        }

        /// <summary>
        /// Downloads a file of the client's processing area by message id and file name. The blob
        /// sits in a folder made from the processing route plus IdEmail, and its bytes are returned
        /// as Base64. The return value is null on any failure.
        /// </summary>
        public beArchivoDescarga CompraPreViewDescarga(string RucCliente, string IdEmail, string NombreArchivo, string Extension)
        {
            beArchivoDescarga archivo = null;
            try
            {
                // The same path-part check as in the other downloads; here it also covers IdEmail,
                // because that value becomes a folder name.
                ComprobarSegmentoRuta(RucCliente, IdEmail, NombreArchivo, Extension);
                string ArchivoNombre = NombreArchivo + "." + Extension;
                // Unlike CompraDescarga, the folder does not depend on any date; it is fixed per
                // client.
                string RutaFIleArchivo = GetRutaProcesoCompras("PE", RucCliente);
                MemoryStream blobstream = new MemoryStream();
                blobstream.Position = 0;

                DescargaBlob(ObtenerContenedorCompras(), blobstream, RutaFIleArchivo + "/" + IdEmail, "", ArchivoNombre ?? "");

                byte[] bodyarchivo = blobstream.ToArray();
                if (bodyarchivo != null)
                {
                    archivo = new beArchivoDescarga();
                    archivo.Base64 = Convert.ToBase64String(bodyarchivo);
                    archivo.Name = ArchivoNombre;
                    archivo.MineType = Extension;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("Descargar Archivo Compra");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return archivo;
        }

        /// <summary>
        /// Downloads a rejected file from the client's trash folder for one message id and returns
        /// it as Base64, or null on failure.
        /// </summary>
        public beArchivoDescarga CompraTrashDescarga(string RucCliente, string IdEmail, string Nombre, string Extension)
        {
            beArchivoDescarga archivo = null;
            try
            {
                ComprobarSegmentoRuta(RucCliente, IdEmail, Nombre, Extension);
                string RutaFIleArchivo = GetRutaTrashCompras("PE", RucCliente);

                MemoryStream blobstream = new MemoryStream();
                blobstream.Position = 0;

                DescargaBlob(ObtenerContenedorCompras(), blobstream, RutaFIleArchivo + "/" + IdEmail, "", Nombre + "." + Extension);

                byte[] bodyarchivo = blobstream.ToArray();
                if (bodyarchivo != null)
                {
                    archivo = new beArchivoDescarga();
                    archivo.Base64 = Convert.ToBase64String(bodyarchivo);
                    // Name is the bare Nombre without the extension, unlike the other downloads,
                    // which return the full file name.
                    archivo.Name = Nombre;
                    archivo.MineType = Extension;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("Descargar Archivo Compra TRASH");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return archivo;
        }

        /// <summary>
        /// Guards every value that is joined into a blob path. Null values pass through unchanged,
        /// while a value containing '/' or '\' or equal to "." or ".." throws ArgumentException.
        /// For example "F001" and "a.b" pass, but "a/b" and ".." fail.
        /// </summary>
        private static void ComprobarSegmentoRuta(params string[] valores)
        {
            foreach (string valor in valores)
            {
                // Only exact "." and ".." are refused, so names like "..x" or "a..b" are allowed
                // because they hold no separator.
                if (valor != null && (valor.IndexOfAny(new[] { '/', '\\' }) >= 0 || valor == "." || valor == ".."))
                {
                    throw new ArgumentException("Nombre de archivo o carpeta no válido: " + valor);
                }
            }
        }
        #endregion

        #region "SUNAT"
        /// <summary>
        /// Lists the client's pending SUNAT documents issued in a date range, optionally for one
        /// provider. For each document it looks up the matching row in the send-response table to
        /// work out IdEstadoConformidadSunat and a label. Dates use yyyy-MM-dd; any parse error or
        /// missing property ends the listing with the rows gathered so far.
        /// </summary>
        public List<beDocumentoCompradb> SunatComprobantesPendientes_Listar(string Ruc, string FechaInicio, string FechaFin, string tipoFecha, string Proveedor)
        {
            List<beDocumentoCompradb> R = new List<beDocumentoCompradb>();
            brConfirmacionSunat brCS = new brConfirmacionSunat();
            try
            {
                // The partition is the client Ruc. The issue-date bounds are marked UTC, so they
                // match the stored DateTime values as UTC. The end bound is FechaFin plus one day
                // and exclusive. ParseExact with a null provider uses the current culture.
                List<beFilterConditionTable> filters = new List<beFilterConditionTable>
                {
                new beFilterConditionTable("PartitionKey", "eq", Ruc ?? "", null),
                new beFilterConditionTable("FechaEmision", "ge", DateTime.SpecifyKind(DateTime.ParseExact(FechaInicio, "yyyy-MM-dd", null), DateTimeKind.Utc), "and"),
                new beFilterConditionTable("FechaEmision", "lt", DateTime.SpecifyKind(DateTime.ParseExact(FechaFin, "yyyy-MM-dd", null).AddDays(1), DateTimeKind.Utc), "and")
                };
                if (Proveedor.ToLower() != "todos")
                {
                    filters.Add(new beFilterConditionTable("RazonSocial", "eq", Proveedor.ToUpper() ?? "", "and"));
                }
                List<DynamicTableEntity> ListaTE = ListarTabla(TablaCompras("SunatPendientes"), filters);
                foreach (var fila in ListaTE)
                {
                    beDocumentoCompradb o = new beDocumentoCompradb();
                    // -1 marks a row without EstadoGARTEVO. Such rows skip the send-response
                    // lookup below and keep a null label.
                    o.IdEstadoConformidadSunat = -1;
                    if (fila.Properties.Keys.Contains("IdEmisor")) { o.IdProveedor = fila.Properties["IdEmisor"].StringValue; }
                    if (fila.Properties.Keys.Contains("RazonSocial")) { o.Proveedor = fila.Properties["RazonSocial"].StringValue; }
                    if (fila.Properties.Keys.Contains("CodComprobante")) { o.IdCat01 = fila.Properties["CodComprobante"].StringValue; }
                    if (fila.Properties.Keys.Contains("Serie")) { o.Serie = fila.Properties["Serie"].StringValue; }
                    if (fila.Properties.Keys.Contains("Numero")) { o.Numero = fila.Properties["Numero"].Int32Value; }
                    if (fila.Properties.Keys.Contains("CodMoneda")) { o.Moneda = fila.Properties["CodMoneda"].StringValue; }
                    if (fila.Properties.Keys.Contains("MtoImporteTotalFactura"))
                    {
                        o.ImporteTotal = fila.Properties["MtoImporteTotalFactura"].DoubleValue;
                        o.Importe = o.ImporteTotal;
                    }
                    if (fila.Properties.Keys.Contains("FechaEmision"))
                    {
                        // The stored UTC date is converted to server local time and formatted as
                        // "dd/MM/yyyy HH:mm:ss". Characters 0 to 9 are the date, 10 is the space
                        // and 11 to 18 are the time, so Substring(11, 8) keeps exactly HH:mm:ss.
                        o.FechaEmision = fila.Properties["FechaEmision"].DateTime.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss");
                        o.HoraEmision = o.FechaEmision.Substring(11, 8);
                    }
                    if (fila.Properties.Keys.Contains("FechaPlazoPago")) { o.FechaPlazoPago = fila.Properties["FechaPlazoPago"].DateTime.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss"); }
                    if (fila.Properties.Keys.Contains("MontoPagoPendiente")) { o.MontoPagoPendiente = fila.Properties["MontoPagoPendiente"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("IndicadorConformidad")) { o.IdConformidad = fila.Properties["IndicadorConformidad"].StringValue; }
                    // A present EstadoGARTEVO with a null value becomes 0 through
                    // GetValueOrDefault, which also moves the row past the -1 check below.
                    if (fila.Properties.Keys.Contains("EstadoGARTEVO"))
                    {
                        o.IdEstadoConformidadSunat = fila.Properties["EstadoGARTEVO"].Int32Value.GetValueOrDefault();
                        // An EstadoGARTEVO of 0, or a null that reads as 0, is shown as in process.
                        // Any other value starts with no label until the send-response row sets
                        // one.
                        o.EstadoConformidadSunat = (o.IdEstadoConformidadSunat.GetValueOrDefault() == 0) ? "GARTEVO: En Proceso" : null;
                    }

                    //Obtenemos el estado CdrSunat
                    if (o.IdEstadoConformidadSunat != -1)
                    {
                        // Starts as an empty entity, so a document with no response row still has
                        // an empty Properties collection for the lookups below.
                        DynamicTableEntity EstadoCdrSunat_Envios = new DynamicTableEntity();
                        List<beFilterConditionTable> EstadoCdrSunat_Envios_filters = new List<beFilterConditionTable>();
                        // Build the lookup key for the send-response row of this document. The
                        // PartitionKey is the issue day "yyyy-MM-dd" of the stored FechaEmision
                        // (UTC, as the range filter above reads it). The RowKey below joins
                        // provider, type, series and number with '|', for example
                        // "{IdProveedor}|01|F001|15".
                        EstadoCdrSunat_Envios_filters.Add(new beFilterConditionTable("PartitionKey", "eq", string.Format("{0:yyyy-MM-dd}", fila.Properties["FechaEmision"].DateTime) ?? "", null));
                        EstadoCdrSunat_Envios_filters.Add(new beFilterConditionTable("RowKey", "eq", string.Format("{0}|{1}|{2}|{3}", o.IdProveedor, o.IdCat01, o.Serie, o.Numero) ?? "", "and"));
                        foreach (var fila_EstadoCdrSunat_Envios in ListarTabla(TablaCompras("RespuestaEnvioConfirmacionSunat" + Ruc), EstadoCdrSunat_Envios_filters))
                        {
                            // If several rows match, the last one wins. If none match, the empty
                            // entity stays, so Tiket and EstadoProcesoSunat read as null and the
                            // status set from EstadoGARTEVO is kept.
                            EstadoCdrSunat_Envios = fila_EstadoCdrSunat_Envios;
                        }

                        // A ticket found in the response row replaces the EstadoGARTEVO label with
                        // the ticket-obtained label.
                        o.Tiket = EstadoCdrSunat_Envios.Properties.Keys.Contains("Tiket") ? EstadoCdrSunat_Envios.Properties["Tiket"].StringValue : null;
                        o.EstadoConformidadSunat = o.Tiket != null ? "GARTEVO: Ticket de Sunat Obtenido" : o.EstadoConformidadSunat;

                        //Obtenemos el estado ConformidadSunat
                        var EstadoProcesoSunat = EstadoCdrSunat_Envios.Properties.Keys.Contains("EstadoProcesoSunat") ? EstadoCdrSunat_Envios.Properties["EstadoProcesoSunat"].StringValue : null;
                        var CRegCorrectos = EstadoCdrSunat_Envios.Properties.Keys.Contains("CRegCorrectos") ? EstadoCdrSunat_Envios.Properties["CRegCorrectos"].Int32Value : 0;
                        var ErroresEnvioConformidadSunat = EstadoCdrSunat_Envios.Properties.Keys.Contains("ErroresEnvioConformidadSunat") ? EstadoCdrSunat_Envios.Properties["ErroresEnvioConformidadSunat"].StringValue : null;
                        // Map the tax authority's process code to the numeric state and label.
                        // Code "04" with an error text is reported as state 3, the same as "03",
                        // so state 4 always means processed with no error text. Any other code
                        // keeps the state taken from EstadoGARTEVO.
                        switch (EstadoProcesoSunat)
                        {
                            case "01":
                                o.IdEstadoConformidadSunat = 1;
                                o.EstadoConformidadSunat = "Sunat: CARGADO";
                                break;
                            case "02":
                                o.IdEstadoConformidadSunat = 2;
                                o.EstadoConformidadSunat = "Sunat: VALIDANDO ARCHIVO";
                                break;
                            case "03":
                                o.IdEstadoConformidadSunat = 3;
                                o.EstadoConformidadSunat = "Sunat: PROCESADO CON ERRORES -> " + ErroresEnvioConformidadSunat;
                                break;
                            case "04":
                                if (ErroresEnvioConformidadSunat != null)
                                {
                                    o.IdEstadoConformidadSunat = 3;
                                    o.EstadoConformidadSunat = "Sunat: PROCESADO -> " + ErroresEnvioConformidadSunat;
                                }
                                else
                                {
                                    o.IdEstadoConformidadSunat = 4;
                                    o.EstadoConformidadSunat = "Sunat: PROCESADO";
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Every pending document is marked as coming from SUNAT.
                    o.CreatedBy = "SUNAT";
                    // Only type "01" gets the RUC identity type. Other types leave TipoIdProveedor
                    // and its text null.
                    if (o.IdCat01 == "01")
                    {
                        o.TipoIdProveedorText = "RUC";
                        o.TipoIdProveedor = "6";
                    }

                    // Cuotas lists instalment ids separated by commas. "1,2" reads C_1_FVenc,
                    // C_1_Monto, C_2_FVenc and C_2_Monto. A missing date gives default(DateTime),
                    // and a missing amount gives null.
                    if (fila.Properties.Keys.Contains("Cuotas"))
                    {
                        o.Cuotas = fila.Properties["Cuotas"].StringValue.Split(',').Select(cuota => new BeCuotasCompra()
                        {
                            NumCuota = cuota,
                            FecVencimientoCuota = fila.Properties.Keys.Contains($"C_{cuota}_FVenc") ? fila.Properties[$"C_{cuota}_FVenc"].DateTime.Value : default(DateTime),
                            MtoCuota = fila.Properties.Keys.Contains($"C_{cuota}_Monto") ? fila.Properties[$"C_{cuota}_Monto"].DoubleValue : default(double?)
                        }).ToList();
                    }

                    R.Add(o);
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return R;
        }

        /// <summary>
        /// Lists the client's send-response rows, each a document sent to SUNAT, over a date range,
        /// optionally for one provider. It sets CodEstadoConfirmacion to "1" when every record sent
        /// was accepted, and to "0" with an error text otherwise. Date and provider filters follow
        /// the same rules as Compradb.
        /// </summary>
        public List<beDocumentoCompradb> SunatEstadoEnvioComprobantes(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            //obtener estado de envios de compras
            List<beDocumentoCompradb> R = new List<beDocumentoCompradb>();
            try
            {
                DateTime fechaFinT = DateTime.TryParseExact(FechaFin, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedFechaFinT) ? parsedFechaFinT : DateTime.Today;
                var fechaConsultaFin = fechaFinT.AddDays(1);
                List<beFilterConditionTable> filters = new List<beFilterConditionTable>();

                // "FE" filters on the yyyy-MM-dd partition key by string comparison. "FR" filters
                // on the DateTime FechaPrimerEnvio. Any other tipoFecha adds no date filter.
                if (tipoFecha.ToUpper() == "FE")
                {
                    filters.Add(new beFilterConditionTable("PartitionKey", "ge", FechaInicio ?? "", null));
                    filters.Add(new beFilterConditionTable("PartitionKey", "lt", $"{fechaConsultaFin:yyyy-MM-dd}", "and"));
                }
                else if (tipoFecha.ToUpper() == "FR")
                {
                    DateTime fechaInicio = DateTime.TryParseExact(FechaInicio, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedFechaInicio) ? parsedFechaInicio : DateTime.Today;

                    // FechaInicio falls back to today when it is not valid yyyy-MM-dd, and the end
                    // is FechaFin plus one day, exclusive.
                    filters.Add(new beFilterConditionTable("FechaPrimerEnvio", "ge", fechaInicio, null));
                    filters.Add(new beFilterConditionTable("FechaPrimerEnvio", "lt", fechaConsultaFin, "and"));
                }
                if (nombreProveedor.ToLower() != "todos")
                {
                    filters.Add(new beFilterConditionTable("RSEmisor", "eq", nombreProveedor.ToUpper() ?? "", "and"));
                }

                List<DynamicTableEntity> ListaTE = ListarTabla(TablaCompras("RespuestaEnvioConfirmacionSunat" + RucCliente), filters);
                foreach (var fila in ListaTE)
                {
                    beDocumentoCompradb d = new beDocumentoCompradb();
                    if (fila.Properties.Keys.Contains("Tiket")) { d.Tiket = fila.Properties["Tiket"].StringValue; }

                    // A row with an issuer id is always reported as identity type "6", with the
                    // text RUC.
                    if (fila.Properties.Keys.Contains("IdEmisor")) { d.IdProveedor = fila.Properties["IdEmisor"].StringValue; d.TipoIdProveedor = "6"; d.TipoIdProveedorText = "RUC"; }
                    if (fila.Properties.Keys.Contains("RSEmisor")) { d.Proveedor = fila.Properties["RSEmisor"].StringValue; }
                    if (fila.Properties.Keys.Contains("Usuario")) { d.CreatedBy = fila.Properties["Usuario"].StringValue; }

                    // Only type "01" gets a short text; every other type leaves IdCat01Text null.
                    if (fila.Properties.Keys.Contains("IdTipoDocumento")) { d.IdCat01 = fila.Properties["IdTipoDocumento"].StringValue; if (d.IdCat01 == "01") { d.IdCat01Text = "FA"; } }
                    if (fila.Properties.Keys.Contains("Serie")) { d.Serie = fila.Properties["Serie"].StringValue; }
                    if (fila.Properties.Keys.Contains("Numero")) { d.Numero = fila.Properties["Numero"].Int32Value; }

                    if (fila.Properties.Keys.Contains("ImporteTotal")) { d.ImporteTotal = fila.Properties["ImporteTotal"].DoubleValue; }
                    // Importe and ImporteTotal both take the same stored total.
                    if (fila.Properties.Keys.Contains("ImporteTotal")) { d.Importe = fila.Properties["ImporteTotal"].DoubleValue; }
                    if (fila.Properties.Keys.Contains("CodMoneda")) { d.Moneda = fila.Properties["CodMoneda"].StringValue; }
                    if (fila.Properties.Keys.Contains("IndicadorConformidad")) { d.IdConformidad = fila.Properties["IndicadorConformidad"].StringValue; }
                    if (fila.Properties.Keys.Contains("Cuotas"))
                    {
                        d.Cuotas = fila.Properties["Cuotas"].StringValue.Split(',').Select(cuota => new BeCuotasCompra()
                        {
                            NumCuota = cuota,
                            FecVencimientoCuota = fila.Properties.Keys.Contains($"C_{cuota}_FVenc") ? fila.Properties[$"C_{cuota}_FVenc"].DateTime.Value : default(DateTime),
                            MtoCuota = fila.Properties.Keys.Contains($"C_{cuota}_Monto") ? fila.Properties[$"C_{cuota}_Monto"].DoubleValue : default(double?)

                        }).ToList();
                    }

                    if (fila.Properties.Keys.Contains("FechaEmision"))
                    {
                        d.FechaEmision = fila.Properties["FechaEmision"].DateTime.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss");
                        // Substring(10) keeps the separating space, so the time is held as "
                        // HH:mm:ss" with a leading blank.
                        d.HoraEmision = d.FechaEmision.Substring(10);
                    }
                    if (fila.Properties.Keys.Contains("FechaPrimerEnvio"))
                    {
                        d.FechaCreacion = fila.Properties["FechaPrimerEnvio"].DateTime.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss");
                        // When FechaPrimerEnvio exists, HoraEmision is replaced by the time of the
                        // first send, so the issue time set just above is lost for that row.
                        d.HoraEmision = d.FechaCreacion.Substring(10);
                    }
                    // Envio a sunat correcto
                    if (fila.Properties.Keys.Contains("CRegEnviados"))
                    {
                        // Both counts are nullable ints. Two nulls compare equal, which gives code
                        // "1". A row with CRegEnviados but no CRegCorrectos property throws
                        // KeyNotFoundException, and the rows gathered so far are returned.
                        int? CRegEnviados = fila.Properties["CRegEnviados"].Int32Value;
                        int? CRegCorrectos = fila.Properties["CRegCorrectos"].Int32Value;
                        if (CRegEnviados == CRegCorrectos)
                            d.CodEstadoConfirmacion = "1";
                        else
                            // Envio a sunat con problemas, el ZIP.dat es el que ocaciono el error
                            d.CodEstadoConfirmacion = "0";
                    }
                    else
                        // Envio a sunat con problemas, el archivo no llego al destino (SUNAT), probablemente no se creo el ZIP.dat
                        d.CodEstadoConfirmacion = "0";

                    // Mostramos mensajer de la respuesta de envio a sunat
                    if (d.CodEstadoConfirmacion == "0")
                        d.EstadoConfirmacion =
                            (fila.Properties.Keys.Contains("ErroresEnvioConformidadSunat") ? fila.Properties["ErroresEnvioConformidadSunat"].StringValue :
                            (fila.Properties.Keys.Contains("ResponseErrorConsulta") ? fila.Properties["ResponseErrorConsulta"].StringValue : null));

                    // Each row is added once, in the order ListarTabla returned it.
                    R.Add(d);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Compradb");
            }
            return R;
        }
        #endregion
    }
}
