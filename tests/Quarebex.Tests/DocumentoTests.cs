/*
 * Checks the document lookups of ServicioCore against rows inserted into the dbBase database.
 * Headers go into documento_electronico, and lines, totals, line taxes, charges, voids and payment
 * terms go into side tables keyed by doce_id or by issuer, series and number. Doc inserts a header
 * and returns its id, and Linea and Total attach rows to that id. Each test then calls one lookup
 * and asserts on the fields it maps.
 */
using Quarebex.Servicio.Core;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Looking up one issued document: lines and taxes, last issue date, perception, void, advances
    /// and payment terms.
    /// </summary>
    public class DocumentoTests
    {
        /// <summary>
        /// Inserts an active document for customer 20100070970 (total 118 PEN) and returns its id.
        /// </summary>
        internal static int Doc(string ruc, string tipo, string serie, int numero, DateTime fecha)
        {
            // Opens the connection string named dbBase and runs one insert whose returning clause
            // yields the new doce_id. The fixed values (PEN, client type 6, total 118, estado 1)
            // are what later assertions on client and total expect.
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["dbBase"].ConnectionString))
            using (var cmd = new SqlCommand("insert into dbo.documento_electronico (emis_idemisor, doce_tipodocumento, doce_serie, doce_numero, doce_fechaemision, doce_moneda, doce_clientetipodocumento, doce_clientedocumento, doce_clienterazonsocial, doce_importetotal, doce_estado) values (@p0, @p1, @p2, @p3, @p4, 'PEN', '6', '20100070970', 'CLIENTE SAC', 118, 1) returning doce_id", conn))
            {
                cmd.Parameters.AddWithValue("@p0", ruc);
                cmd.Parameters.AddWithValue("@p1", tipo);
                cmd.Parameters.AddWithValue("@p2", serie);
                cmd.Parameters.AddWithValue("@p3", numero);
                cmd.Parameters.AddWithValue("@p4", fecha);
                conn.Open();
                // ExecuteScalar reads the first column of the first row, and Convert.ToInt32
                // accepts whichever numeric type the driver returns.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Adds one line. The SQL derives dede_valorunitario as precio / 1.18 and the description
        /// as PRODUCTO plus the code, so precio 59 gives a value of 50.
        /// </summary>
        private static void Linea(int id, int item, decimal cantidad, decimal precio, string codigo)
        {
            Datos.Sql("insert into dbo.documento_electronico_detalle (doce_id, dede_item, dede_cantidad, dede_unidad, dede_descripcion, dede_codigoproducto, dede_preciounitario, dede_valorunitario) values (@p0, @p1, @p2, 'NIU', 'PRODUCTO ' || @p4, @p4, @p3, @p3 / 1.18)", id, item, cantidad, precio, codigo);
        }

        private static void Total(int id, string tipo, string codigo, decimal monto)
        {
            Datos.Sql("insert into dbo.documento_electronico_total (doce_id, doto_tipo, doto_codigo, doto_monto, doto_moneda) values (@p0, @p1, @p2, @p3, 'PEN')", id, tipo, codigo, monto);
        }

        [Fact]
        public void DocumentoElectronico_Obtener_ReturnsHeaderLinesTotalsLineTaxesAndGlobalCharges()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Issued at 14:30 so that the time part shows in the formatted FechaEmision.
            int id = Doc(ruc, "01", "F001", 15, new DateTime(2024, 3, 5, 14, 30, 0));
            Linea(id, 1, 2, 59, "P1");
            Linea(id, 2, 1, 23.6m, "P2");
            Total(id, "T", "1001", 120);
            Total(id, "I", "1000", 21.6m);
            // Per-line taxes of 18 on item 1 and 3.6 on item 2, both with afectación 10 at 18
            // percent.
            Datos.Sql("insert into dbo.documento_electronico_impuesto (doce_id, dede_item, deim_codigo, deim_monto, deim_moneda, deim_afectacion, deim_porcentaje) values (@p0, 1, '1000', 18, 'PEN', '10', 18), (@p0, 2, '1000', 3.6, 'PEN', '10', 18)", id);
            // A document-level charge with code 02, factor 0.05 and base 120, whose amount 6 is
            // 0.05 × 120.
            Datos.Sql("insert into dbo.documento_electronico_cargo (doce_id, deca_codigocargo, deca_factornumerico, deca_monto, deca_basemonto) values (@p0, '02', 0.05, 6, 120)", id);
            // Only item 2 gets another charge of 5 at 10 percent.
            Datos.Sql("update dbo.documento_electronico_detalle set dede_otrocargo = 5, dede_porcentajeotrocargo = 10 where doce_id = @p0 and dede_item = 2", id);

            var doc = new ServicioCore().DocumentoElectronico_Obtener(ruc, "01", "F001", "15");

            Assert.True(doc.EstadoComprobante);
            Assert.Equal(id, doc.Id);
            Assert.Equal(15, doc.Numero);
            // Expected as month/day/year without leading zeros, with a 24-hour time.
            Assert.Equal("3/5/2024 14:30:00", doc.FechaEmision);
            Assert.Equal(120, doc.Gravado);
            Assert.Equal(21.6, doc.IGV);
            Assert.Equal(0, doc.Exportacion);
            Assert.Equal(new[] { 1, 2 }, doc.Detalle.Select(d => d.ID));
            // PrecioVenta of item 1 is cantidad × precio: 2 × 59 = 118.
            Assert.Equal(118, doc.Detalle[0].PrecioVenta);
            Assert.Equal(new[] { 18.0, 3.6 }, doc.Detalle.Select(d => d.IGV));
            Assert.Equal("10", doc.Detalle[1].AfectacionIGV);
            Assert.Equal((5.0, 10m), (doc.Detalle[1].OtroCargo, doc.Detalle[1].PorcentajeOtroCargo));
            Assert.Equal("02", doc.CodigoDescuentoGlobal);
            Assert.Equal(6m, doc.MontoDescuentoGlobal);
            // A second document whose T total uses code 1000: its 300 is expected as Exportacion,
            // with IGV 0.
            int exportacion = Doc(ruc, "01", "F001", 16, new DateTime(2024, 3, 5));
            Total(exportacion, "T", "1000", 300);
            Total(exportacion, "I", "1000", 0);
            var export = new ServicioCore().DocumentoElectronico_Obtener(ruc, "01", "F001", "16");
            Assert.Equal(new[] { 300.0, 0 }, new[] { export.Exportacion, export.IGV });
        }

        [Fact]
        public void DocumentoElectronico_Obtener_ReadsAGuideWithTheGuideReader()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Type 09 takes the guide reader, and its single line of 2.5 × 4 is expected as
            // PrecioVenta 10.
            int id = Doc(ruc, "09", "T001", 4, new DateTime(2024, 3, 5));
            Linea(id, 1, 2.5m, 4, "P1");

            var guia = new ServicioCore().DocumentoElectronico_Obtener(ruc, "09", "T001", "4");

            Assert.Equal(4, guia.Numero);
            Assert.Equal("CLIENTE SAC", guia.ClienteRazonSocial);
            Assert.Equal(10, guia.Detalle.Single().PrecioVenta);
        }

        /// <summary>
        /// Number 99 has no document and abc is not a number. Both are expected as an object with
        /// EstadoComprobante false and Id 0 rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("99")]
        [InlineData("abc")]
        public void DocumentoElectronico_Obtener_UnknownDocumentIsNotFound(string numero)
        {
            string ruc = Datos.Nuevo("20", 11);
            Doc(ruc, "01", "F001", 1, DateTime.Today);

            var doc = new ServicioCore().DocumentoElectronico_Obtener(ruc, "01", "F001", numero);

            Assert.False(doc.EstadoComprobante);
            Assert.Equal(0, doc.Id);
        }

        [Fact]
        public void DocumentoElectronico_UltimaFecha_IsTheLatestIssueOfTheSeries()
        {
            string ruc = Datos.Nuevo("20", 11);
            // F001 has issues on the 5th and 9th of March, and F002's later issue must not count.
            // A series without documents gives DateTime.MinValue.
            Doc(ruc, "01", "F001", 1, new DateTime(2024, 3, 5));
            Doc(ruc, "01", "F001", 2, new DateTime(2024, 3, 9));
            Doc(ruc, "01", "F002", 1, new DateTime(2024, 4, 1));

            Assert.Equal(new DateTime(2024, 3, 9), new ServicioCore().DocumentoElectronico_UltimaFecha(ruc, "01", "F001"));
            Assert.Equal(DateTime.MinValue, new ServicioCore().DocumentoElectronico_UltimaFecha(ruc, "01", "F003"));
        }

        [Fact]
        public void DocumentoElectronico_UltimaFechaString_FormatsTheLatestIssue()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The same latest-issue lookup, expected as dd/MM/yyyy text.
            Doc(ruc, "03", "B001", 1, new DateTime(2024, 3, 9));

            Assert.Equal("09/03/2024", new ServicioCore().DocumentoElectronico_UltimaFechaString(ruc, "03", "B001"));
        }

        /// <summary>
        /// True only when doce_percepcionaplicada is true for the requested number. A false or null
        /// flag gives false, and so does number 8, which has no document.
        /// </summary>
        [Theory]
        [InlineData(true, "7", true)]
        [InlineData(false, "7", false)]
        [InlineData(null, "7", false)]
        [InlineData(true, "8", false)]
        public void DocumentoElectronico_PercepcionAplicada_TellsWhetherThePerceptionWasApplied(bool? aplicada, string numero, bool esperado)
        {
            string ruc = Datos.Nuevo("20", 11);
            int id = Doc(ruc, "01", "F001", 7, DateTime.Today);
            Datos.Sql("update dbo.documento_electronico set doce_percepcionaplicada = @p1 where doce_id = @p0", id, aplicada);

            Assert.Equal(esperado, new ServicioCore().DocumentoElectronico_PercepcionAplicada(ruc, "01", "F001", numero));
        }

        [Fact]
        public void Documento_ComunicacionBaja_ReturnsTheDocumentWithItsTaxBlocks()
        {
            string ruc = Datos.Nuevo("20", 11);
            int id = Doc(ruc, "07", "F001", 3, new DateTime(2024, 3, 5));
            // The credit note references document F001-15 through the referencia columns.
            Datos.Sql("update dbo.documento_electronico set doce_tipodocumentoreferencia = '01', doce_seriereferencia = 'F001', doce_numeroreferencia = 15 where doce_id = @p0", id);
            Total(id, "T", "1001", 100);
            Total(id, "I", "1000", 18);

            var doc = new ServicioCore().Documento_ComunicacionBaja(ruc, "07", "F001", "3");

            // Codigo is the doce_id as text and Fecha is dd/MM/yyyy. ImporteTotal 118 equals the
            // 100 + 18 totals here.
            Assert.Equal(id.ToString(), doc.Codigo);
            Assert.Equal(3, doc.Numero);
            Assert.Equal(15, doc.NumeroReferencia);
            Assert.Equal("05/03/2024", doc.Fecha);
            Assert.Equal(100m, doc.Gravado);
            Assert.Equal("1000", doc.IdIgv);
            Assert.Equal(18m, doc.Igv);
            Assert.Equal(118, doc.ImporteTotal);
            Assert.True(doc.Estado);
        }

        /// <summary>
        /// Estado is expected true only for doce_estado 1 with no comunicacion_baja row. Estado 0,
        /// or a void row for the document, gives false.
        /// </summary>
        [Theory]
        [InlineData(1, false, true)]
        [InlineData(0, false, false)]
        [InlineData(1, true, false)]
        public void Documento_ComunicacionBaja_EstadoIsFalseOnceVoided(int estado, bool conBaja, bool esperado)
        {
            string ruc = Datos.Nuevo("20", 11);
            int id = Doc(ruc, "01", "F001", 1, DateTime.Today);
            Datos.Sql("update dbo.documento_electronico set doce_estado = @p1 where doce_id = @p0", id, estado);
            // The void row points at the document by doce_id.
            if (conBaja) Datos.Sql("insert into dbo.comunicacion_baja (doce_id, cbaj_serie, cbaj_fecha, cbaj_numero) values (@p0, 'RA-20240305', now(), 1)", id);

            Assert.Equal(esperado, new ServicioCore().Documento_ComunicacionBaja(ruc, "01", "F001", "1").Estado);
        }

        [Fact]
        public void ObtenerDetalleBaja_ReturnsTheProductsAndWholeQuantities()
        {
            string ruc = Datos.Nuevo("20", 11);
            int id = Doc(ruc, "01", "F001", 2, DateTime.Today);
            Linea(id, 1, 3, 10, "P1");
            Linea(id, 2, 1, 5, "P2");

            // Each line is expected as product code and quantity, 3 and 1 as whole numbers. An
            // unknown number gives an empty list rather than null.
            var lineas = new ServicioCore().ObtenerDetalleBaja(ruc, "01", "F001", "2");

            Assert.Equal(new[] { "P1:3", "P2:1" }, lineas.Select(l => l.IdProducto + ":" + l.Cantidad));
            Assert.Empty(new ServicioCore().ObtenerDetalleBaja(ruc, "01", "F001", "9"));
        }

        [Fact]
        public void Documento_Percepcion_ReturnsTheDocumentWithItsPaymentTerm()
        {
            string ruc = Datos.Nuevo("20", 11);
            Doc(ruc, "01", "F001", 6, new DateTime(2024, 3, 5));
            // forma_pago is keyed by issuer, series and number only, with the number stored as
            // text; the document type is not a column.
            Datos.Sql("insert into dbo.forma_pago (fact_idemisor, fact_serie, fact_numero, fact_formapago) values (@p0, 'F001', '6', 'Contado')", ruc);

            var doc = new ServicioCore().Documento_Percepcion(ruc, "01", "F001", "6");

            Assert.Equal(6, doc.Numero);
            Assert.Equal("CLIENTE SAC", doc.RazónSocialCliente);
            Assert.Equal("Contado", doc.FormaPago);
            Assert.Equal(118, doc.ImporteTotal);
        }

        [Fact]
        public void FacturaAnticipo_Obtener_ReturnsTheAdvanceInvoiceOfTheCustomer()
        {
            string ruc = Datos.Nuevo("20", 11);
            int id = Doc(ruc, "01", "F001", 9, new DateTime(2024, 3, 5));
            Total(id, "T", "1001", 100);
            Total(id, "I", "1000", 18);

            var factura = new ServicioCore().FacturaAnticipo_Obtener(ruc, "20100070970", "6", "F001", "9");

            Assert.Equal(ruc, factura.IdEmisor);
            Assert.Equal("2024-03-05", factura.FechaEmision);
            Assert.Equal(100m, factura.Gravado);
            Assert.Equal(18m, factura.IGV);
            Assert.Equal(118m, factura.ImporteTotal);
        }

        [Fact]
        public void BoletaAnticipo_Obtener_ReturnsTheAdvanceReceiptOfTheCustomer()
        {
            string ruc = Datos.Nuevo("20", 11);
            Doc(ruc, "03", "B001", 9, new DateTime(2024, 3, 5));

            var boleta = new ServicioCore().BoletaAnticipo_Obtener(ruc, "20100070970", "6", "B001", "9");

            Assert.Equal("20100070970", boleta.DocCliente);
            Assert.Equal(118m, boleta.ImporteTotal);
        }

        /// <summary>
        /// Only a type 01 document for the client that Doc inserts, with document type 6, is found.
        /// A 03 document, another client number or another client document type gives a result
        /// whose IdEmisor is not the ruc.
        /// </summary>
        [Theory]
        [InlineData("01", "20100070970", "6", true)]
        [InlineData("03", "20100070970", "6", false)]
        [InlineData("01", "20999999999", "6", false)]
        [InlineData("01", "20100070970", "1", false)]
        public void FacturaAnticipo_Obtener_MatchesTypeAndCustomer(string tipo, string docCliente, string tipoDocCliente, bool encontrado)
        {
            string ruc = Datos.Nuevo("20", 11);
            Doc(ruc, tipo, "F001", 9, DateTime.Today);

            Assert.Equal(encontrado, new ServicioCore().FacturaAnticipo_Obtener(ruc, docCliente, tipoDocCliente, "F001", "9").IdEmisor == ruc);
        }

        [Fact]
        public void FormaPago_Obtener_ReturnsThePaymentTerm()
        {
            string ruc = Datos.Nuevo("20", 11);
            // A credit term with 1180 pending, due at 15:00 and paid in instalments. An unknown
            // number gives an object whose FormaPago is null.
            Datos.Sql("insert into dbo.forma_pago (fact_idemisor, fact_serie, fact_numero, fact_formapago, fact_montopendientepago, fact_fechapago, fact_pagocuotas) values (@p0, 'F001', '12', 'Credito', 1180, '2024-04-05 15:00', true)", ruc);

            var forma = new ServicioCore().FormaPago_Obtener(ruc, "01", "F001", "12");

            Assert.Equal("Credito", forma.FormaPago);
            Assert.Equal(1180, forma.MontoPendientePago);
            // Expected as year/month/day without leading zeros, with a 24-hour time.
            Assert.Equal("2024/4/5 15:00:00", forma.FechaPago);
            Assert.True(forma.PagoCuotas);
            Assert.Null(new ServicioCore().FormaPago_Obtener(ruc, "01", "F001", "13").FormaPago);
        }

        [Fact]
        public void FormaPagoCuotas_Obtener_ReturnsTheInstalmentsInOrder()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The instalments are inserted Cuota002 first but are expected back as Cuota001 then
            // Cuota002, with FechaPagoCuota as yyyy-MM-dd HH:mm:ss.
            Datos.Sql("insert into dbo.forma_pago_cuota (fact_idemisor, fact_serie, fact_numero, fact_idcuota, fact_montopagocuota, fact_fechapagocuota) values (@p0, 'F001', '12', 'Cuota002', 590, '2024-05-05'), (@p0, 'F001', '12', 'Cuota001', 590, '2024-04-05')", ruc);

            var cuotas = new ServicioCore().FormaPagoCuotas_Obtener(ruc, "01", "F001", "12");

            Assert.Equal(new[] { "Cuota001", "Cuota002" }, cuotas.Select(c => c.IdCuota));
            Assert.Equal("2024-04-05 00:00:00", cuotas[0].FechaPagoCuota);
            Assert.Equal(590, cuotas[1].MontoPagoCuota);
        }
    }
}
