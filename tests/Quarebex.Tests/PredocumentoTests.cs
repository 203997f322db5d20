/*
 * Tests how ServicioCore reads pre-documents, dispatch guides, generated files, tickets and logos.
 * Each test takes its own RUC from Datos.Nuevo. It then seeds rows through Datos.Sql, blobs
 * through Datos.Blob and table rows through Datos.Fila, and calls one ServicioCore method against
 * that seed. Pre-document and guide tests share the seeding helpers Predocumento and Guia. The
 * file tests build paths on disk and in storage by hand, so those layouts must match what the
 * service reads. A lookup that finds nothing returns an empty object, null or an empty string
 * depending on the method, and each case is asserted.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Quarebex.Tests
{
    public class PredocumentoTests
    {
        /// <summary>
        /// Passed as the first argument to every Datos.Blob call in this class, so all blobs seeded
        /// here share it.
        /// </summary>
        private const string C = "quarebexdoc";

        /// <summary>
        /// An issuer and one pre-document of the given type (number 7, series S001) with two lines; returns the RUC.
        /// </summary>
        private static string Predocumento(string tipo)
        {
            string ruc = Datos.Nuevo("20", 11);
            // The RUC inserted here as the issuer is what the tests expect back as
            // NroDocumentoIdentidadEmisor, with 'EMISOR SAC' as its name.
            Datos.Sql("insert into dbo.emisor (emis_idemisor, emis_razonsocial, emis_correo, rubr_idrubro) values (@p0, 'EMISOR SAC', 'e@x.pe', 3)", ruc);
            // Branch '001' with local code '0000' is the row the type 99 test reads back as
            // CodigoLocalSunat.
            Datos.Sql("insert into dbo.sucursal (emis_idemisor, sucu_idsucursal, sucu_codigolocalsunat) values (@p0, '001', '0000')", ruc);
            // Totals are fixed at gravado 100, IGV 18, base 100 and total 118, and the type is the
            // only varying column, so one seed serves every pre-document reader.
            Datos.Sql("insert into dbo.predocumento (emis_idemisor, prdo_tipodocumento, sucu_idsucursal, prdo_serie, prdo_numero, prdo_fechaemision, prdo_tipomoneda,"
                + " prdo_nrodocumentoidentidadcliente, prdo_razonsocialcliente, prdo_gravado, prdo_igv, prdo_baseimponible, prdo_importetotal, prdo_observacion)"
                + " values (@p0, @p1, '001', 'S001', 7, '2024-03-05', 'PEN', '20100066603', 'ACME SAC', 100, 18, 100, 118, 'urgente')", ruc, tipo);
            // generate_series(2, 1, -1) yields n = 2 and then n = 1, so item 2 is inserted first.
            // The ascending order the tests assert must therefore come from the reader. Quantities
            // are n * 1.5, giving 3 and 1.5, and codes are P2 and P1. The join takes every
            // predocumento of this issuer, which is the single one inserted above.
            Datos.Sql("insert into dbo.predocumento_detalle (prdo_id, prde_nroitem, prde_cantidad, prde_unidadmedida, prde_bienservicio, prde_descripcion, prde_codigo, prde_preciounitario, prde_valorventa)"
                + " select prdo_id, n, n * 1.5, 'NIU', '1', 'ITEM ' || n, 'P' || n, 59, 50 from dbo.predocumento, generate_series(2, 1, -1) n where emis_idemisor = @p0", ruc);
            return ruc;
        }

        [Fact]
        public void CotizacionObtener_ReturnsTheHeaderWithItsLines()
        {
            string ruc = Predocumento("100");

            // The number is passed zero-padded as "00000007" yet matches the row stored as 7.
            var d = new ServicioCore().CotizacionObtener(ruc, "S001", "00000007");

            // The date comes back as "05/03/2024" text, and ImporteTotal is compared as a double
            // while Gravado and IGV are decimals. GravadoCodigo and IdIgv are not seeded, so their
            // values come from the service itself.
            Assert.Equal(("S001", 7, "05/03/2024", "100", "PEN", ruc, "EMISOR SAC", "ACME SAC", "1001", 100m, "1000", 18m, 118.0, "urgente"),
                (d.Serie, d.Numero, d.FechaEmision, d.TipoDocumentoEmision, d.TipoMoneda, d.NroDocumentoIdentidadEmisor, d.RazonSocialEmisor, d.RazonSocialCliente, d.GravadoCodigo, d.Gravado, d.IdIgv, d.IGV, d.ImporteTotal, d.Observacion));
            // Stored bienservicio '1' is read back as the text "Bien".
            Assert.Equal(new[] { (1, 1.5m, "ITEM 1", "Bien"), (2, 3m, "ITEM 2", "Bien") }, d.lCotizacionDetalle.Select(l => (l.NroItem, l.Cantidad, l.Descripcion, l.BienServicioText)));
        }

        [Fact]
        public void NotaPedidoObtener_ReturnsTheHeaderWithItsLines()
        {
            string ruc = Predocumento("101");

            // Here the number is passed unpadded, the other form accepted besides the padded one
            // above.
            var d = new ServicioCore().NotaPedidoObtener(ruc, "S001", "7");

            Assert.Equal(("101", 7, "ACME SAC"), (d.TipoDocumentoEmision, d.Numero, d.RazonSocialCliente));
            Assert.Equal(new[] { "P1", "P2" }, d.lNotaPedidoDetalle.Select(l => l.Codigo));
        }

        [Fact]
        public void OrdenTrabajoObtener_ReturnsTheHeaderWithItsLines()
        {
            string ruc = Predocumento("104");

            var d = new ServicioCore().OrdenTrabajoObtener(ruc, "S001", "7");

            Assert.Equal(("104", 7, 118.0), (d.TipoDocumentoEmision, d.Numero, d.ImporteTotal));
            Assert.Equal(new[] { 59m, 59m }, d.lOrdenTrabajoDetalle.Select(l => l.PrecioUnitario));
        }

        [Fact]
        public void Cobranza_Obtener_ReadsType99WithItsLines()
        {
            string ruc = Predocumento("99");

            var d = new ServicioCore().Cobranza_Obtener(ruc, "S001", "7");

            // CodigoLocalSunat can only come from the sucursal row, so the reader joins the branch
            // by issuer and branch id.
            Assert.Equal(("99", 7, "0000", 100m, "urgente"), (d.TipoDocumentoEmision, d.Numero, d.CodigoLocalSunat, d.BaseImponible, d.Observacion));
            Assert.Equal(new[] { 50.0, 50.0 }, d.lCobranzaDetalle.Select(l => l.ValorVenta));
        }

        [Fact]
        public void ComandaObtener_ReturnsTheHeaderAndNoLines()
        {
            string ruc = Predocumento("102");

            var d = new ServicioCore().ComandaObtener(ruc, "S001", "7");

            Assert.Equal(("102", 7, "001", "ACME SAC"), (d.TipoDocumentoEmision, d.Numero, d.IdSucursal, d.RazonSocialCliente));
            // Two detail rows exist for this pre-document, yet the ticket reader returns an empty
            // list, not null.
            Assert.Empty(d.lComandaDetalle);
        }

        [Fact]
        public void UnknownPreDocuments_ComeBackEmpty()
        {
            string ruc = Predocumento("100");
            var s = new ServicioCore();

            // The stored pre-document is type 100, so asking for an order note (101) finds
            // nothing. The result is still an object, with null Serie and zero Numero.
            Assert.Equal((null, 0), (s.NotaPedidoObtener(ruc, "S001", "7").Serie, s.NotaPedidoObtener(ruc, "S001", "7").Numero));
            // Number 8 was never inserted, and the quote reader also answers with an empty object
            // and an empty line list.
            var c = s.CotizacionObtener(ruc, "S001", "8");
            Assert.Equal((null, 0), (c.Serie, c.Numero));
            Assert.Empty(c.lCotizacionDetalle);
        }

        /// <summary>
        /// A guide of type 09/31 numbered 5 in series T001, issued 2024-03-05, with one line.
        /// </summary>
        private static string Guia(string tipo)
        {
            string ruc = Datos.Nuevo("20", 11);
            // Only the header columns the guide readers use are filled. The issue date and
            // 'fragil' are what the database-path test reads back.
            Datos.Sql("insert into dbo.documento_electronico (emis_idemisor, doce_tipodocumento, sucu_idsucursal, doce_serie, doce_numero, doce_fechaemision, doce_observacion)"
                + " values (@p0, @p1, '001', 'T001', 5, '2024-03-05', 'fragil')", ruc, tipo);
            // Cantidad 4 with valor unitario 5 gives the expected ValorVenta 20, which shows the
            // value is not built from the 5.9 unit price.
            Datos.Sql("insert into dbo.documento_electronico_detalle (doce_id, dede_item, dede_cantidad, dede_unidad, dede_descripcion, dede_codigoproducto, dede_preciounitario, dede_valorunitario)"
                + " select doce_id, 1, 4, 'KGM', 'ARROZ', 'A1', 5.9, 5 from dbo.documento_electronico where emis_idemisor = @p0", ruc);
            return ruc;
        }

        [Fact]
        public void GuiaRemision_Obtener_ReadsTheDatabaseWhenThereIsNoJson()
        {
            string ruc = Guia("09");

            var g = new ServicioCore().GuiaRemision_Obtener(ruc, "T001", "5");

            Assert.Equal(("001", new DateTime(2024, 3, 5), "fragil"), (g.IdSucursal, g.FechaEmision, g.Observacion));
            var l = Assert.Single(g.Detalle);
            Assert.Equal((1, 4m, "KGM", "A1", "ARROZ", 5.9m, 20m), (l.NroItem, l.Cantidad, l.UnidadMedida, l.Codigo, l.Descripcion, l.PrecioUnitario, l.ValorVenta));
        }

        [Fact]
        public void GuiaRemision_Obtener_PrefersItsJsonBlob_AndAnUnknownGuideIsNull()
        {
            string ruc = Guia("09");
            // The blob name is RUC-type-series-number with an unpadded number, and the path uses
            // unpadded month and day (3/5).
            string nombre = $"{ruc}-09-T001-5";
            Datos.Blob(C, $"fe/PE/{ruc}/2024/3/5/09/{nombre}/{nombre}.json",
                "{\"eRemitente\":{\"serie\":\"T001\",\"numero\":5,\"observacion\":\"desde json\"},\"lDetalleBien\":[{\"unidadMedida\":\"NIU\",\"cantidadBien\":2,\"codigoSUNAT\":\"10101\",\"precioUnitario\":3.5,"
                + "\"codigoBien\":\"B7\",\"descripcionBien\":\"CAJA\",\"itemBien\":1,\"valorVenta\":7,\"afectacionIgv\":\"10\"}]}");
            var s = new ServicioCore();

            var g = s.GuiaRemision_Obtener(ruc, "T001", "5");

            // "desde json" replaces the database's 'fragil', so the blob wins whenever it exists.
            Assert.Equal(("T001", 5, "desde json"), (g.Serie, g.Numero, g.Observacion));
            // JSON fields map by name: codigoBien becomes Codigo, cantidadBien becomes Cantidad,
            // codigoSUNAT becomes CodigoSunat and afectacionIgv becomes CodigoGravExoIna.
            Assert.Equal(("B7", 2m, "10101", "10"), (g.Detalle[0].Codigo, g.Detalle[0].Cantidad, g.Detalle[0].CodigoSunat, g.Detalle[0].CodigoGravExoIna));
            // Unlike the pre-document readers, an unknown guide number comes back as null.
            Assert.Null(s.GuiaRemision_Obtener(ruc, "T001", "6"));
        }

        [Fact]
        public void GuiaRemisionTransportista_Obtener_ReturnsTheIssueDate_OrNull()
        {
            string ruc = Guia("31");
            var s = new ServicioCore();

            // The carrier guide reader returns only the issue date, as text from Convert.ToString.
            // The expected string is built the same way, so it follows the current culture.
            Assert.Equal(Convert.ToString(new DateTime(2024, 3, 5)), s.GuiaRemisionTransportista_Obtener(ruc, "T001", "5"));
            Assert.Null(s.GuiaRemisionTransportista_Obtener(ruc, "T001", "6"));
            // A type 31 guide is invisible to GuiaRemision_Obtener, which returns null for it.
            Assert.Null(s.GuiaRemision_Obtener(ruc, "T001", "5"));
        }

        /// <summary>
        /// PDF, XML and CDR readers return file bytes as Base64, so expected values are built by
        /// encoding the ASCII text written to each file.
        /// </summary>
        private static string B64(string texto) => Convert.ToBase64String(Encoding.ASCII.GetBytes(texto));

        [Fact]
        public void Pdf_Xml_Cdr_AndJson_ComeFromTheLocalFolderFirst_ThenFromStorage()
        {
            // The local name exists only on disk and the cloud name only in storage, so each
            // lookup path is exercised separately.
            string ruc = Datos.Nuevo("20", 11), local = $"{ruc}-01-F001-1", nube = $"{ruc}-01-F001-2";
            string carpeta = $"/tmp/quarebex/generado/PE/{ruc}/2024/03/05/01/{local}";
            Directory.CreateDirectory(carpeta);
            foreach (var f in new[] { ".pdf", ".xml", ".json" }) File.WriteAllText($"{carpeta}/{local}{f}", "local" + f);
            File.WriteAllText($"{carpeta}/R-{local}.zip", "local.zip");
            // In storage the folder is the uppercased document name and the month and day stay
            // padded (03/05). The files inside use the name as given.
            foreach (var f in new[] { ".pdf", ".xml", ".json" }) Datos.Blob(C, $"fe/PE/{ruc}/2024/03/05/01/{nube.ToUpper()}/{nube}{f}", "nube" + f);
            // The CDR is looked up as R-<name>.zip, both on disk and in storage.
            Datos.Blob(C, $"fe/PE/{ruc}/2024/03/05/01/{nube.ToUpper()}/R-{nube}.zip", "nube.zip");
            // Both JSON files are rewritten with a non-ASCII ñ. DocumentoObtenerJson must return
            // decoded text, not Base64, and keep that character intact.
            File.WriteAllText($"{carpeta}/{local}.json", "localñ.json");
            Datos.Blob(C, $"fe/PE/{ruc}/2024/03/05/01/{nube.ToUpper()}/{nube}.json", "nubeñ.json");
            var s = new ServicioCore();

            foreach (var n in new[] { local, nube })
            {
                string origen = n == local ? "local" : "nube";
                Assert.Equal(B64(origen + ".pdf"), s.PdfObtener(n, ruc, "PE", "2024", "03", "05", "01"));
                Assert.Equal(B64(origen + ".xml"), s.XmlObtener(n, ruc, "PE", "2024", "03", "05", "01"));
                Assert.Equal(B64(origen + ".zip"), s.CdrObtener(n, ruc, "PE", "2024", "03", "05", "01"));
                Assert.Equal(origen + "ñ.json", s.DocumentoObtenerJson(n, ruc, "PE", "2024", "03", "05", "01"));
            }
        }

        /// <summary>
        /// ".." and "a/b" must be refused before any lookup, and "NO-EXISTE" simply has no file.
        /// All three give null from every reader.
        /// </summary>
        [Theory]
        [InlineData("..")]
        [InlineData("a/b")]
        [InlineData("NO-EXISTE")]
        public void Files_RefuseDotDotOrSlashInAName_AndAnUnknownFileIsNull(string nombre)
        {
            string ruc = Datos.Nuevo("20", 11);
            // The blob sits where a name "a/b" would resolve (folder A/B, file a/b.pdf). A null
            // result therefore shows the slash was rejected, not merely unmatched.
            Datos.Blob(C, $"fe/PE/{ruc}/2024/03/05/01/A/B/a/b.pdf", "x");
            var s = new ServicioCore();

            Assert.Null(s.PdfObtener(nombre, ruc, "PE", "2024", "03", "05", "01"));
            Assert.Null(s.XmlObtener(nombre, ruc, "PE", "2024", "03", "05", "01"));
            Assert.Null(s.CdrObtener(nombre, ruc, "PE", "2024", "03", "05", "01"));
            Assert.Null(s.DocumentoObtenerJson(nombre, ruc, "PE", "2024", "03", "05", "01"));
        }

        [Fact]
        public void PdfComandaObtener_FindsTheTicketsDocumentThroughThePedidosTable()
        {
            string ruc = Datos.Nuevo("20", 11), nombre = $"{ruc}-03-B001-123";
            var fila = new DynamicTableEntity(ruc, "T-9");
            fila.Properties["RUC"] = new EntityProperty(ruc);
            // SerieNumero packs series and padded number: "B00100000123" is series B001 and number
            // 00000123. With type 03 that resolves to the blob name RUC-03-B001-123.
            fila.Properties["SerieNumero"] = new EntityProperty("B00100000123");
            // The ticket lookup reads table "PEDIDOS" + RUC, partitioned by RUC and keyed by
            // ticket id ("T-9").
            Datos.Fila("PEDIDOS" + ruc, fila);
            Datos.Blob(C, $"fe/PE/{ruc}/2024/3/5/03/{nombre}/{nombre}.pdf", "%PDF-1.4");
            var s = new ServicioCore();

            Assert.Equal(B64("%PDF-1.4"), s.PdfComandaObtener("T-9", ruc, "2024", "3", "5", "03"));
            // An unknown ticket gives an empty string rather than null.
            Assert.Equal("", s.PdfComandaObtener("T-0", ruc, "2024", "3", "5", "03"));
        }

        [Fact]
        public void ListarLogosPDF_And_ObtenerLogoPDF_ReadTheIssuersLogoFolder()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Logos live under the issuer's LOGOS folder in the same container.
            Datos.Blob(C, $"fe/PE/{ruc}/LOGOS/logo.png", "PNG1");
            Datos.Blob(C, $"fe/PE/{ruc}/LOGOS/sello.jpg", "JPG2");
            var s = new ServicioCore();

            // The listing returns bare file names with extensions. Its order is not relied on, so
            // it is sorted before comparing.
            Assert.Equal(new[] { "logo.png", "sello.jpg" }, s.ListarLogosPDF(ruc).OrderBy(x => x));
            // ObtenerLogoPDF takes name and extension separately and returns the blob as Base64. A
            // missing logo gives null.
            Assert.Equal(B64("JPG2"), s.ObtenerLogoPDF(ruc, "sello", "jpg"));
            Assert.Null(s.ObtenerLogoPDF(ruc, "otro", "png"));
        }
    }
}
