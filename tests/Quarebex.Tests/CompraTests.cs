/*
 * Exercises the purchase-side methods of ServicioCore against seeded storage: summary CSV files
 * under the RutaCompras folder, Azure table rows and blobs in the compras container. Each test
 * takes a ruc from Ruc() and writes its rows or blobs under names built from it. CompraDatos
 * builds the DynamicTableEntity rows that are passed to Datos.Fila. Each test then calls one
 * service method and asserts on the returned list, count, formatted text or Base64 content.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Table rows as the purchase and report code reads them: name/value pairs typed by their .NET value.
    /// </summary>
    internal static class CompraDatos
    {
        /// <summary>
        /// Builds an entity with the given partition and row keys from alternating name/value
        /// arguments. For example ("Serie", "F001", "Numero", 15) gives a string property Serie and
        /// an Int32 property Numero. An odd count makes propiedades[i + 1] throw
        /// IndexOutOfRangeException, and a name that is not a string fails the cast.
        /// </summary>
        public static DynamicTableEntity Entidad(string pk, string rk, params object[] propiedades)
        {
            var e = new DynamicTableEntity(pk, rk);
            for (int i = 0; i < propiedades.Length; i += 2)
            {
                // CreateEntityPropertyFromObject picks the storage type from the runtime type, so
                // 15 and "15" become different property types. A repeated name overwrites the
                // earlier value.
                e.Properties[(string)propiedades[i]] = EntityProperty.CreateEntityPropertyFromObject(propiedades[i + 1]);
            }
            return e;
        }

        /// <summary>
        /// Midnight of the given day with Kind set to Utc, the form in which the rows are written
        /// and the assertions compare.
        /// </summary>
        public static DateTime Utc(int y, int m, int d) => new DateTime(y, m, d, 0, 0, 0, DateTimeKind.Utc);
    }

    public class CompraTests
    {
        /// <summary>
        /// Short local names for the CompraDatos helpers so the seeding lines stay readable.
        /// </summary>
        private static DynamicTableEntity E(string pk, string rk, params object[] p) => CompraDatos.Entidad(pk, rk, p);
        private static DateTime Utc(int y, int m, int d) => CompraDatos.Utc(y, m, d);
        /// <summary>
        /// The ruc each test keys its folders, tables and blobs by, taken from Datos.Nuevo with
        /// arguments "20" and 11.
        /// </summary>
        private static string Ruc() => Datos.Nuevo("20", 11);

        [Fact]
        public void Documento_Compra_ListsEachSummaryLineOnce()
        {
            string ruc = Ruc();
            // Folder of summary files for one ruc and month, with the month written without a
            // leading zero ("3"). A subfolder b is created under it for a second file.
            string carpeta = Path.Combine(ConfigurationManager.AppSettings["RutaCompras"], "PE", "RESUMEN", ruc, "2024", "3");
            Directory.CreateDirectory(Path.Combine(carpeta, "b"));
            string l1 = "RUC|20600000001|ACME SAC|05/03/2024|10:00:00|01|FACTURA|F001|15|PEN|1000|180|0|0|0|1000|0|0|0|1180|1|1180|0|1234.5|||| ";
            string l2 = "RUC|20600000002|BETA SRL|06/03/2024|11:00:00|07|NOTA DE CREDITO|FC01|3|PEN|-50|-9|0|0|0|-50|0|0|0|-59|1|-59|0|-59|01|FACTURA|F001|15";
            File.WriteAllLines(Path.Combine(carpeta, "r1.csv"), new[] { l1, l2 });
            // l1 is written both to r1.csv and into the b subfolder, so three lines are on disk
            // while the expected count is 2.
            File.WriteAllLines(Path.Combine(carpeta, "b", "r2.csv"), new[] { l1 });

            // Both dates are ddMMyyyy strings spanning the month of the folder.
            var r = new ServicioCore().Documento_Compra(ruc, "01032024", "31032024");

            Assert.Equal(2, r.CantidadRegistro);
            var f = r.DocumentoCompra.Single(d => d.Serie == "F001");
            // The expected total is the 1234.5 field of l1, shown with a thousands separator and
            // two decimals, not the 1180 fields.
            Assert.Equal("1,234.50", f.ImporteTotal);
            Assert.Equal("ACME SAC", f.RazonSocial);
            // The credit note l2 ends with the referenced type, series and number, and the
            // expected SerieRelacionado is that referenced series.
            Assert.Equal("F001", r.DocumentoCompra.Single(d => d.Serie == "FC01").SerieRelacionado);
        }

        /// <summary>
        /// Three rows: F001 issued early March and created early April, F002 issued and created on
        /// the last day of March, and F003 issued and created on the first of April. FE filters by
        /// issue date and FR by creation date. The March FE range keeps F001 and F002, so the last
        /// day is inclusive, and the April FR range keeps F001 and F003. A lowercase type and
        /// supplier still match, and an unknown type with empty dates returns all three.
        /// </summary>
        [Theory]
        [InlineData("FE", "2024-03-01", "2024-03-31", "todos", "F001-15 F002-16")]
        [InlineData("FR", "2024-04-01", "2024-04-30", "todos", "F001-15 F003-17")]
        [InlineData("fe", "2024-03-01", "2024-04-30", "acme sac", "F001-15 F003-17")]
        [InlineData("XX", "", "", "todos", "F001-15 F002-16 F003-17")]
        public void Documento_Compradb_FiltersByDateTypeAndSupplier(string tipoFecha, string desde, string hasta, string proveedor, string esperado)
        {
            // Header rows live in the table ComprasRP + ruc + "T", partitioned by the issue day as
            // yyyy-MM-dd.
            string ruc = Ruc(), tabla = "ComprasRP" + ruc + "T";
            Datos.Fila(tabla, E("2024-03-05", "1", "Proveedor", "ACME SAC", "IdCat01", "01", "Serie", "F001", "Numero", 15, "FechaEmision", Utc(2024, 3, 5), "FechaCreacion", Utc(2024, 4, 2)));
            // Numero is a string here but an Int32 in the other two rows, and the expected text
            // F002-16 requires both forms to be read.
            Datos.Fila(tabla, E("2024-03-31", "2", "Proveedor", "BETA SRL", "IdCat01", "07", "Serie", "F002", "Numero", "16", "FechaEmision", Utc(2024, 3, 31), "FechaCreacion", new DateTime(2024, 3, 31, 10, 0, 0, DateTimeKind.Utc)));
            Datos.Fila(tabla, E("2024-04-01", "3", "Proveedor", "ACME SAC", "IdCat01", "01", "Serie", "F003", "Numero", 17, "FechaEmision", Utc(2024, 4, 1), "FechaCreacion", Utc(2024, 4, 1)));

            var r = new ServicioCore().Documento_Compradb(ruc, desde, hasta, tipoFecha, proveedor);

            Assert.Equal(esperado, string.Join(" ", r.DocumentoCompradb.Select(d => d.Serie + "-" + d.Numero).OrderBy(x => x)));
            // CantidadRegistro must equal the size of the returned list.
            Assert.Equal(r.DocumentoCompradb.Count, r.CantidadRegistro);
            // IdCat01 07 is expected back as the text NC.
            Assert.All(r.DocumentoCompradb.Where(d => d.Serie == "F002"), d => Assert.Equal("NC", d.IdCat01Text));
        }

        [Fact]
        public void Documento_CompraUltimasEmisionesdb_GivesTheLatestOfTheLastMonth()
        {
            string ruc = Ruc(), tabla = "ComprasRP" + ruc + "T";
            // Rows issued 3, 0, 10 and 40 days before today, each with the day as partition key
            // and F plus the day count as series.
            foreach (int dias in new[] { 3, 0, 10, 40 })
            {
                // DateTime.Today is local, and SpecifyKind only relabels it as UTC without
                // shifting the clock value, so the key string and FechaEmision name the same day.
                DateTime f = DateTime.SpecifyKind(DateTime.Today.AddDays(-dias), DateTimeKind.Utc);
                Datos.Fila(tabla, E(f.ToString("yyyy-MM-dd"), "d" + dias, "Serie", "F" + dias, "Numero", dias + 1, "FechaEmision", f));
            }

            // With "2" only two rows are expected, newest first: F0 (today), then F3. F10 and F40
            // are left out.
            var r = new ServicioCore().Documento_CompraUltimasEmisionesdb(ruc, "2");

            Assert.Equal(new[] { "F0", "F3" }, r.DocumentoCompradb.Select(d => d.Serie));
            Assert.Equal(2, r.CantidadRegistro);
        }

        [Fact]
        public void Documento_CompraPreView_ListsTheValidatedFilesOfTheClient()
        {
            string ruc = Ruc();
            // ValidadosCompras is partitioned by client ruc with the file name as row key. The
            // second row sits under another ruc from Ruc(), so only the first may be returned.
            Datos.Fila("ValidadosCompras", E(ruc, "20600000001-07-FC01-3.xml", "IdEmisor", "20600000001", "IdEmail", "m1", "Cliente", "ACME SAC", "CodComprobante", "07", "Serie", "FC01", "Numero", "3", "Archivo", "20600000001-07-FC01-3", "Correo", "a@b.pe"));
            Datos.Fila("ValidadosCompras", E(Ruc(), "otro.pdf", "IdEmisor", "1", "IdEmail", "m", "Cliente", "X", "CodComprobante", "01", "Serie", "F1", "Numero", "1", "Archivo", "otro", "Correo", "c"));

            var r = new ServicioCore().Documento_CompraPreView(ruc);

            // FileName is expected to be the row key with its extension, and CodComprobante 07 is
            // expected as the text Nota de Crédito.
            var d = Assert.Single(r.DocumentoCompra);
            Assert.Equal("Nota de Crédito", d.TipoDocEmision);
            Assert.Equal("20600000001-07-FC01-3.xml", d.FileName);
            Assert.Equal("m1", d.IdEmail);
        }

        [Fact]
        public void Documento_CompraTrash_GroupsTheRejectedFilesByMail()
        {
            string ruc = Ruc();
            // Three rejected files: two from mail m2, of which only the first carries
            // InternalDateMessage, and one from m1, written after the m2 rows.
            Datos.Fila("TrashCompras", E(ruc, "1", "Archivo", "a.pdf", "Mensaje", "sin XML", "Correo", "x@y.pe", "IdMensaje", "m2", "Asunto", "Factura", "InternalDateMessage", Utc(2024, 3, 5)));
            Datos.Fila("TrashCompras", E(ruc, "2", "Archivo", "b.txt", "Mensaje", "tipo no válido", "Correo", "x@y.pe", "IdMensaje", "m2", "Asunto", "Factura"));
            Datos.Fila("TrashCompras", E(ruc, "3", "Archivo", "c.zip", "Mensaje", "vacío", "Correo", "z@y.pe", "IdMensaje", "m1", "Asunto", "Otro"));

            // Documento_CompraTrash returns a Task, and .Result blocks until it completes.
            var r = new ServicioCore().Documento_CompraTrash(ruc).Result;

            // Groups are expected in mail-id order, m1 before m2, although the m2 rows were
            // written first. The count is of mails, not of files.
            Assert.Equal(new[] { "m1", "m2" }, r.DocumentoCompraTrash.Select(t => t.IdEmail));
            Assert.Equal(2, r.CantidadRegistro);
            var m2 = r.DocumentoCompraTrash[1];
            // Within a group the files keep row-key order, each name paired with its Mensaje.
            Assert.Equal("a.pdf:sin XML b.txt:tipo no válido", string.Join(" ", m2.ArchivosTrash.Select(a => a.nombre + ":" + a.error)));
            // The group date must equal the InternalDateMessage of the first m2 row when compared
            // in UTC, although the second row has none.
            Assert.Equal(Utc(2024, 3, 5), m2.FechaRecepcion.Value.ToUniversalTime());
        }

        /// <summary>
        /// Decodes a Base64 result as UTF-8 so that blob contents compare as text.
        /// </summary>
        private static string Texto(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        [Fact]
        public void CompraDescarga_ReadsTheFileOrItsCdrFromTheIssueMonth()
        {
            // Blobs of one month sit under COMPRAS/PE/DATA/ruc/yyyy/M/ (month without a leading
            // zero) and are named emisor-type-series-number.ext. The CDR has an R- prefix and the
            // .xml extension.
            string ruc = Ruc(), carpeta = "COMPRAS/PE/DATA/" + ruc + "/2024/3/";
            Datos.Blob("compras", carpeta + "20600000001-01-F001-15.pdf", "pdf-15");
            Datos.Blob("compras", carpeta + "R-20600000001-01-F001-15.xml", "cdr-15");
            var s = new ServicioCore();

            // Issue date 05032024 selects the March folder, and the last argument, pdf or cdr,
            // selects which of the two blobs is read.
            var pdf = s.CompraDescarga(ruc, "20600000001", "05032024", "01", "F001", "15", "pdf");
            var cdr = s.CompraDescarga(ruc, "20600000001", "05032024", "01", "F001", "15", "cdr");
            // An April issue date points at an empty folder and is expected to give an empty
            // Base64 string rather than null.
            var falta = s.CompraDescarga(ruc, "20600000001", "05042024", "01", "F001", "15", "pdf");

            Assert.Equal("pdf-15", Texto(pdf.Base64));
            Assert.Equal("20600000001-01-F001-15.pdf", pdf.Name);
            Assert.Equal("cdr-15", Texto(cdr.Base64));
            Assert.Equal("R-20600000001-01-F001-15.xml", cdr.Name);
            Assert.Equal("", falta.Base64);
        }

        [Fact]
        public void CompraPreViewDescarga_ReadsTheFileOfTheMail()
        {
            string ruc = Ruc();
            // Preview files sit under COMPRAS/PE/PROCESO/ruc/mail id/, and the name and extension
            // arguments join to doc-1.xml.
            Datos.Blob("compras", "COMPRAS/PE/PROCESO/" + ruc + "/m1/doc-1.xml", "<x/>");

            var a = new ServicioCore().CompraPreViewDescarga(ruc, "m1", "doc-1", "xml");

            Assert.Equal("<x/>", Texto(a.Base64));
            Assert.Equal("doc-1.xml", a.Name);
        }

        [Fact]
        public void CompraTrashDescarga_ReadsTheRejectedFile()
        {
            string ruc = Ruc();
            // Rejected files sit under COMPRAS/PE/TRASH/ruc/mail id/. Here the expected Name is
            // the bare name a, without its extension.
            Datos.Blob("compras", "COMPRAS/PE/TRASH/" + ruc + "/m2/a.pdf", "rechazado");

            var a = new ServicioCore().CompraTrashDescarga(ruc, "m2", "a", "pdf");

            Assert.Equal("rechazado", Texto(a.Base64));
            Assert.Equal("a", a.Name);
        }

        /// <summary>
        /// Each case puts a parent-folder segment (.., with slash or backslash) in an argument that
        /// becomes part of the blob path: the emisor for CompraDescarga and the mail id for the
        /// other two. Every case expects null instead of a file, while a blob exists in the trash
        /// folder of the same ruc.
        /// </summary>
        [Theory]
        [InlineData("descarga", "..")]
        [InlineData("preview", "m1/../m2")]
        [InlineData("trash", "..\\m2")]
        public void Descargas_RefuseANameThatLeavesTheFolder(string operacion, string nombre)
        {
            string ruc = Ruc();
            Datos.Blob("compras", "COMPRAS/PE/TRASH/" + ruc + "/m2/a.pdf", "rechazado");
            var s = new ServicioCore();

            var a = operacion == "descarga" ? s.CompraDescarga(ruc, nombre, "05032024", "01", "F001", "15", "pdf")
                : operacion == "preview" ? s.CompraPreViewDescarga(ruc, nombre, "a", "pdf")
                : s.CompraTrashDescarga(ruc, nombre, "a", "pdf");

            Assert.Null(a);
        }

        /// <summary>
        /// Pending rows are issued early March (F001-15), on the last day of March (F002-7) and on
        /// the first of April (F002-8). The March FE range keeps the first two, and the lowercase
        /// supplier name keeps only F002-7.
        /// </summary>
        [Theory]
        [InlineData("todos", "F001-15 F002-7")]
        [InlineData("beta srl", "F002-7")]
        public void SunatComprobantesPendientes_Listar_JoinsTheSunatReplyOfTheIssueDay(string proveedor, string esperado)
        {
            string ruc = Ruc();
            // Cuotas "1" pairs with the C_1_FVenc and C_1_Monto columns, giving one instalment of
            // 118.5.
            Datos.Fila("SunatPendientes", E(ruc, "p1", "IdEmisor", "20600000001", "RazonSocial", "ACME SAC", "CodComprobante", "01", "Serie", "F001", "Numero", 15,
                "FechaEmision", Utc(2024, 3, 5), "EstadoGARTEVO", 1, "MtoImporteTotalFactura", 118.5, "Cuotas", "1", "C_1_FVenc", Utc(2024, 4, 5), "C_1_Monto", 118.5));
            Datos.Fila("SunatPendientes", E(ruc, "p2", "IdEmisor", "20600000002", "RazonSocial", "BETA SRL", "CodComprobante", "01", "Serie", "F002", "Numero", 7, "FechaEmision", Utc(2024, 3, 31)));
            Datos.Fila("SunatPendientes", E(ruc, "p3", "IdEmisor", "20600000002", "RazonSocial", "BETA SRL", "CodComprobante", "01", "Serie", "F002", "Numero", 8, "FechaEmision", Utc(2024, 4, 1)));
            // The reply table is named per ruc, partitioned by issue day and keyed
            // emisor|type|series|number, so only F001-15 has a reply.
            Datos.Fila("RespuestaEnvioConfirmacionSunat" + ruc, E("2024-03-05", "20600000001|01|F001|15", "Tiket", "T-1", "EstadoProcesoSunat", "04"));

            var r = new ServicioCore().SunatComprobantesPendientes_Listar(ruc, "2024-03-01", "2024-03-31", "FE", proveedor);

            Assert.Equal(esperado, string.Join(" ", r.Select(d => d.Serie + "-" + d.Numero).OrderBy(x => x)));
            foreach (var d in r.Where(d => d.Serie == "F001"))
            {
                Assert.Equal("T-1", d.Tiket);
                // EstadoProcesoSunat "04" is expected as the number 4 together with the status
                // text shown.
                Assert.Equal(4, d.IdEstadoConformidadSunat);
                Assert.Equal("Sunat: PROCESADO", d.EstadoConformidadSunat);
                Assert.Equal(118.5, d.Cuotas.Single().MtoCuota);
            }
            // A pending document without a reply row is expected to carry -1.
            Assert.All(r.Where(d => d.Serie == "F002"), d => Assert.Equal(-1, d.IdEstadoConformidadSunat));
        }

        /// <summary>
        /// F001 is issued early March and first sent in April, while F002 is issued and first sent
        /// in March. FE picks by issue day, so both fall in March, and FR picks by
        /// FechaPrimerEnvio, so only F001 falls in April.
        /// </summary>
        [Theory]
        [InlineData("FE", "2024-03-01", "2024-03-31", "todos", "F001-15 F002-7")]
        [InlineData("FR", "2024-04-01", "2024-04-30", "todos", "F001-15")]
        [InlineData("FE", "2024-03-01", "2024-03-31", "beta srl", "F002-7")]
        public void SunatComprobantesEstado_Listar_FiltersAndTellsWhetherTheSendWasAccepted(string tipoFecha, string desde, string hasta, string proveedor, string esperado)
        {
            string ruc = Ruc(), tabla = "RespuestaEnvioConfirmacionSunat" + ruc;
            // 1 correct of 1 sent is expected as code "1". F002, with 0 correct, is expected as
            // "0" with ErroresEnvioConformidadSunat as its status text.
            Datos.Fila(tabla, E("2024-03-05", "a|01|F001|15", "IdEmisor", "a", "RSEmisor", "ACME SAC", "IdTipoDocumento", "01", "Serie", "F001", "Numero", 15,
                "FechaPrimerEnvio", Utc(2024, 4, 2), "CRegEnviados", 1, "CRegCorrectos", 1));
            Datos.Fila(tabla, E("2024-03-20", "b|01|F002|7", "IdEmisor", "b", "RSEmisor", "BETA SRL", "IdTipoDocumento", "01", "Serie", "F002", "Numero", 7,
                "FechaPrimerEnvio", Utc(2024, 3, 21), "CRegEnviados", 1, "CRegCorrectos", 0, "ErroresEnvioConformidadSunat", "fila 1: cuota"));

            var r = new ServicioCore().SunatComprobantesEstado_Listar(ruc, desde, hasta, tipoFecha, proveedor);

            Assert.Equal(esperado, string.Join(" ", r.Select(d => d.Serie + "-" + d.Numero).OrderBy(x => x)));
            Assert.All(r.Where(d => d.Serie == "F001"), d => Assert.Equal("1", d.CodEstadoConfirmacion));
            Assert.All(r.Where(d => d.Serie == "F002"), d => Assert.Equal("0|fila 1: cuota", d.CodEstadoConfirmacion + "|" + d.EstadoConfirmacion));
        }

        [Theory]
        [InlineData("todos", 2)]
        [InlineData("ACME SAC", 1)]
        public void ListarReporteCompras_ComputesTheBasePerLine(string proveedor, int cantidad)
        {
            // Detail rows use the table ending in D. Only the first row has amounts; the others
            // carry just what the filters read.
            string ruc = Ruc(), tabla = "ComprasRP" + ruc + "D";
            Datos.Fila(tabla, E("2024-03-05", "1", "NroDocumentoIdentidad", "20600000001", "RazonSocialEmisor", "ACME SAC", "TipoDocumentoEmision", "01", "Serie", "F001", "Numero", "15",
                "FechaEmision", "05/03/2024", "Moneda", "PEN", "ValorUnitario", 12.5, "Cantidad", 2.5, "IGV", 5.5, "ImporteTotal", 36.75, "Descripcion", "Papel"));
            Datos.Fila(tabla, E("2024-03-31", "2", "RazonSocialEmisor", "BETA SRL", "Serie", "F002", "Numero", "7"));
            Datos.Fila(tabla, E("2024-04-01", "3", "RazonSocialEmisor", "ACME SAC", "Serie", "F003", "Numero", "8"));

            var r = new ServicioCore().ListarReporteCompras(ruc, "2024-03-01", "2024-03-31", proveedor, "FE").Result;

            Assert.Equal(cantidad, r.Count);
            var f = r.Single(x => x.Serie == "F001");
            // Nro01 is the series followed by the number padded to eight digits: F001 + 00000015.
            Assert.Equal("F00100000015", f.Nro01);
            // BaseImponible is ValorUnitario × Cantidad: 12.5 × 2.5 = 31.25, which with IGV 5.5
            // gives the stored ImporteTotal of 36.75.
            Assert.Equal("31.25", f.BaseImponible);
            Assert.Equal("Papel", f.Glosa);
        }

        [Fact]
        public void DescargarMasivo_ZipsTheBytesOfTheFilesOfTheType()
        {
            // The range is today's UTC date in ddMMyyyy, and the blobs go into the current UTC
            // month folder.
            string ruc = Ruc(), hoy = DateTime.UtcNow.ToString("ddMMyyyy");
            string carpeta = "COMPRAS/PE/DATA/" + ruc + "/" + DateTime.UtcNow.Year + "/" + DateTime.UtcNow.Month + "/";
            Datos.Blob("compras", carpeta + "20600000001-01-F001-15.xml", "<Invoice>15</Invoice>");
            Datos.Blob("compras", carpeta + "20600000001-01-F001-15.pdf", "pdf");

            // Only the xml blob matches type xml; the pdf in the same folder is left out.
            var r = new ServicioCore().DescargarMasivo(ruc, "xml", hoy, hoy);

            Assert.Equal("Compras_" + ruc + "_" + hoy + "_" + hoy + ".zip", r.NombreArchivo);
            using (var zip = new ZipArchive(new MemoryStream(r.ArchivoZip)))
            {
                var entrada = Assert.Single(zip.Entries);
                // Each entry keeps the full blob path as its name and the blob bytes as its
                // content.
                Assert.Equal(carpeta + "20600000001-01-F001-15.xml", entrada.FullName);
                Assert.Equal("<Invoice>15</Invoice>", new StreamReader(entrada.Open()).ReadToEnd());
            }
            // In a custom DateTime format the digits 0 and 1 are copied literally, so this gives
            // the first day of the previous month. The wider range still yields one entry.
            string mesAnterior = DateTime.UtcNow.AddMonths(-1).ToString("01MMyyyy");
            using (var zip = new ZipArchive(new MemoryStream(new ServicioCore().DescargarMasivo(ruc, "xml", mesAnterior, hoy).ArchivoZip)))
            {
                Assert.Equal(carpeta + "20600000001-01-F001-15.xml", Assert.Single(zip.Entries).FullName);
            }
        }
    }
}
