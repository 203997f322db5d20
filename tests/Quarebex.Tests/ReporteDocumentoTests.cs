/*
 * Tests the report methods of ServicioCore over issued documents: the dashboard counts, per-client
 * counts, per-CDR-state counts, the five latest documents from table storage, the paged sales
 * report and the SUNAT submission report. Documents are created through DocumentoTests.Doc, which
 * returns the new doce_id. Set then adjusts individual columns of that row. Table storage rows are
 * seeded with Datos.Fila for the data the service reads outside SQL, such as the disconformity
 * flags and the latest-document list. Date range arguments are ddMMyyyy strings, and "-1" leaves
 * the state filters unset.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Dashboard, sales report and SUNAT submission report over the issued documents.
    /// </summary>
    public class ReporteDocumentoTests
    {
        /// <summary>
        /// Returns the doce_id of the inserted document so Set can target it.
        /// </summary>
        private static int Doc(string ruc, string tipo, string serie, int numero, DateTime fecha) => DocumentoTests.Doc(ruc, tipo, serie, numero, fecha);

        private static void Set(int id, string columnas, params object[] valores)
        {
            // The id is placed first so it binds to @p0 in the where clause. The caller's values
            // shift to @p1 and up, and their columns text must refer to them that way.
            Datos.Sql("update dbo.documento_electronico set " + columnas + " where doce_id = @p0", new object[] { id }.Concat(valores).ToArray());
        }

        [Fact]
        public void Documento_Dashboard_CountsTheYearTheMonthAndEachDay()
        {
            string ruc = Datos.Nuevo("20", 11);
            DateTime hoy = DateTime.Today;
            Doc(ruc, "01", "F001", 1, hoy.AddHours(9));
            Doc(ruc, "01", "F001", 2, hoy.AddHours(10));
            Doc(ruc, "01", "F001", 3, hoy.AddHours(11));
            Doc(ruc, "03", "B001", 1, hoy);
            // The one-year-old invoice and the type 03 receipt are noise. Neither may enter the
            // type 01 counts for this year, this month or today.
            Doc(ruc, "01", "F001", 4, hoy.AddYears(-1));

            var tablero = new ServicioCore().Documento_Dashboard(ruc, "01");

            Assert.Equal(3, tablero.CantidadAnioActual);
            Assert.Equal(3, tablero.CantidadMesActual);
            Assert.Equal(0.25, tablero.Promedio);
            // Today's three invoices collapse into one day entry, coded with the day of month and
            // holding the count 3.
            Assert.Equal(new[] { hoy.Day + ":3" }, tablero.Dia.Select(d => d.Codigo + ":" + d.Descripcion));
        }

        [Fact]
        public void Dashboard_IssuerWithNoDocuments_GivesZerosAndNoCdrStates()
        {
            string ruc = Datos.Nuevo("20", 11);

            var tablero = new ServicioCore().Documento_Dashboard(ruc, "01");

            Assert.Equal(0, tablero.CantidadAnioActual);
            Assert.Equal(0, tablero.Promedio);
            Assert.Empty(tablero.Dia);
            // With no documents, Lista_EstadoCdr returns null while Cliente_Dashboard returns an
            // empty list.
            Assert.Null(new ServicioCore().Lista_EstadoCdr(ruc));
            Assert.Empty(new ServicioCore().Cliente_Dashboard(ruc));
        }

        [Fact]
        public void Cliente_Dashboard_CountsTheDocumentsOfEachClient()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Two clients are inserted, but Doc gives both invoices to the first, so the second
            // must still be listed with a count of 0.
            Datos.Sql("insert into dbo.cliente (emis_idemisor, clie_tipo, clie_idcliente, clie_razonsocial) values (@p0, '6', '20100070970', 'CLIENTE SAC'), (@p0, '1', '45678912', 'JUAN PEREZ')", ruc);
            Doc(ruc, "01", "F001", 1, DateTime.Today);
            Doc(ruc, "01", "F001", 2, DateTime.Today);

            var clientes = new ServicioCore().Cliente_Dashboard(ruc);

            Assert.Equal(new[] { "20100070970:CLIENTE SAC:2", "45678912:JUAN PEREZ:0" }, clientes.Select(c => c.Ruc + ":" + c.RazonSocial + ":" + c.Cantidad));
        }

        [Fact]
        public void Lista_EstadoCdr_CountsTheDocumentsPerCdrState()
        {
            string ruc = Datos.Nuevo("20", 11);
            Set(Doc(ruc, "01", "F001", 1, DateTime.Today), "doce_estadocdr = 1");
            Set(Doc(ruc, "01", "F001", 2, DateTime.Today), "doce_estadocdr = 1");
            Set(Doc(ruc, "01", "F001", 3, DateTime.Today), "doce_estadocdr = 0");
            // The receipt's CDR state is never set, and it is counted as PENDIENTE below. The
            // count spans all document types, unlike the type-filtered dashboard.
            Doc(ruc, "03", "B001", 1, DateTime.Today);

            var estados = new ServicioCore().Lista_EstadoCdr(ruc);

            // State 1 gives ACEPTADO with 2 documents and state 0 gives RECHAZADO with 1. The
            // assertion also fixes the list order.
            Assert.Equal(new[] { "ACEPTADO:2", "PENDIENTE:1", "RECHAZADO:1" }, estados.Select(e => e.DescripcionEstado + ":" + e.ValorCantidad));
        }

        [Fact]
        public void Documento_Listar_ReturnsTheFiveLatestFromTheIssuersTable()
        {
            string ruc = Datos.Nuevo("20", 11);
            DateTime hoy = DateTime.Today;
            for (int i = 1; i <= 6; i++)
            {
                // Documents 1 to 3 fall today at 09:00 to 11:00, and 4 to 6 fall yesterday at
                // 12:00 to 14:00.
                DateTime fecha = i <= 3 ? hoy.AddHours(8 + i) : hoy.AddDays(-1).AddHours(8 + i);
                // Rows go to table "RP" + RUC + "C", partitioned by issue date and keyed by
                // type-series-number.
                var fila = new DynamicTableEntity(fecha.ToString("yyyy-MM-dd"), "01-F001-" + i);
                fila.Properties["FechaEmision"] = new EntityProperty(fecha.ToUniversalTime());
                fila.Properties["Numero"] = new EntityProperty(i);
                fila.Properties["Serie"] = new EntityProperty("F001");
                fila.Properties["Sucursal"] = new EntityProperty("0001");
                fila.Properties["CodigoTipoDocumentoEmision"] = new EntityProperty("01");
                Datos.Fila("RP" + ruc + "C", fila);
            }

            var docs = new ServicioCore().Documento_Listar(ruc);

            // Sorted by issue time, newest first, and cut to five: today's 3, 2, 1, then
            // yesterday's 6, 5. Document 4 is the one dropped.
            Assert.Equal(new[] { 3, 2, 1, 6, 5 }, docs.Select(d => d.Numero));
            // FechaEmision is stored in UTC but must come back as local time, formatted dd/MM/yyyy
            // HH:mm.
            Assert.Equal(hoy.AddHours(11).ToString("dd/MM/yyyy HH:mm"), docs[0].Fecha);
            Assert.Equal("0001", docs[0].Sede);
            // An issuer with no such table yields an empty list.
            Assert.Empty(new ServicioCore().Documento_Listar(Datos.Nuevo("20", 11)));
        }

        [Fact]
        public void Documento_Ventas_ReturnsThePageWithVoidSummaryAndDisconformity()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The upsert keeps the catalogue entry for type 01 as 'FACTURA' whatever an earlier
            // run left there.
            Datos.Sql("insert into dbo.catalogo (cata_idcatalogo, cata_id, cata_descripcion) values ('01', '01', 'FACTURA') on conflict (cata_idcatalogo, cata_id) do update set cata_descripcion = excluded.cata_descripcion");
            int id = Doc(ruc, "01", "F001", 1, new DateTime(2024, 3, 5));
            // This void communication is what turns document 1 into a voided row with BajaSerie,
            // BajaNumero and EstadoCDR 2.
            Datos.Sql("insert into dbo.comunicacion_baja (doce_id, cbaj_serie, cbaj_tipo, cbaj_fecha, cbaj_numero) values (@p0, 'RA-20240306', 'RA', '2024-03-06', 2)", id);
            Set(Doc(ruc, "01", "F001", 2, new DateTime(2024, 3, 6)), "doce_estadocdr = 1, doce_codigocdr = '0', doce_idcuentacontable = '121201'");
            // Both account rows share account 121201, but only the one for type '01' may supply
            // the description.
            Datos.Sql("insert into dbo.emisor_cuenta_contable (emis_idemisor, ca01_id, ecco_idcuentacontable, ecco_descripcion) values (@p0, '01', 121201, 'VENTAS NACIONALES'), (@p0, '03', 121201, 'BOLETAS')", ruc);
            // The flag "1" in the issuer's RP table marks document 1 as disconformed. The details
            // come from the ConformidadSunatDisconformes table under the same partition and row
            // keys.
            Datos.Fila("RP" + ruc + "C", new DynamicTableEntity("2024-03-05", "01-F001-1") { Properties = { ["DisconformidadSunat"] = new EntityProperty("1") } });
            Datos.Fila("ConformidadSunatDisconformes" + ruc, new DynamicTableEntity("2024-03-05", "01-F001-1")
            {
                Properties = { ["FecDisconformidad"] = new EntityProperty(new DateTime(2024, 3, 7, 0, 0, 0, DateTimeKind.Utc)), ["Motivos"] = new EntityProperty("01,03"), ["Sustento"] = new EntityProperty("No reconocido") }
            });

            // The final "1" and "20" are the page number and page size.
            var reporte = new ServicioCore().Documento_Ventas(ruc, "01", "01032024", "31032024", "", "", "", "-1", "-1", "1", "20");

            Assert.Equal(2, reporte.CantidadRegistro);
            Assert.Equal(new[] { 2, 1 }, reporte.Documento_Ventas.Select(d => d.Numero));
            var anulado = reporte.Documento_Ventas[1];
            Assert.Equal("FACTURA", anulado.TipoDocumento);
            Assert.Equal("05/03/2024", anulado.Fecha);
            Assert.Equal("RA-20240306", anulado.BajaSerie);
            Assert.Equal(2, anulado.BajaNumero);
            Assert.Equal(2, anulado.EstadoCDR);
            // Motivos stored as "01,03" come back split on the comma.
            Assert.Equal(new[] { "01", "03" }, anulado.DisconformidadSunat.Motivos);
            Assert.Equal(1, reporte.Documento_Ventas[0].EstadoCDR);
            // Document 1 has no account, so both the id and the description are empty.
            Assert.Equal(new[] { "121201:VENTAS NACIONALES", ":" }, reporte.Documento_Ventas.Select(d => d.IdCuentaContable + ":" + d.DescripcionCuentaContable));
            Assert.Null(reporte.Documento_Ventas[0].DisconformidadSunat);
        }

        [Fact]
        public void Documento_Ventas_PagesWithinTheDateRangeAndCountsAll()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Each March document is issued at 23:00. Document 5 on the 5th therefore shows that
            // the end date "05032024" covers the whole day.
            for (int i = 1; i <= 5; i++) Doc(ruc, "01", "F001", i, new DateTime(2024, 3, i, 23, 0, 0));
            Doc(ruc, "01", "F001", 6, new DateTime(2024, 4, 1));
            // February 29 at 23:59 lies just before the range and must stay out.
            Doc(ruc, "01", "F001", 7, new DateTime(2024, 2, 29, 23, 59, 0));

            // Page 2 with size 2 over the newest-first list 5, 4, 3, 2, 1 gives 3 and 2.
            var pagina = new ServicioCore().Documento_Ventas(ruc, "01", "01032024", "05032024", "", "", "", "-1", "-1", "2", "2");
            // Empty page arguments return every matching row without paging.
            var todo = new ServicioCore().Documento_Ventas(ruc, "01", "01032024", "05032024", "", "", "", "-1", "-1", "", "");

            // CantidadRegistro counts all five matching documents, not just the two on the page.
            Assert.Equal(5, pagina.CantidadRegistro);
            Assert.Equal(new[] { 3, 2 }, pagina.Documento_Ventas.Select(d => d.Numero));
            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, todo.Documento_Ventas.Select(d => d.Numero));
        }

        [Theory]
        [InlineData("", "", "", "-1", "-1", "1,2,3,4")]
        [InlineData("F001", "", "", "-1", "-1", "1,2,3")]
        [InlineData("F001", "2", "", "-1", "-1", "2")]
        [InlineData("", "", "juan", "-1", "-1", "4")]
        [InlineData("", "", "", "1", "-1", "1,3,4")]
        [InlineData("", "", "", "0", "-1", "2")]
        [InlineData("", "", "", "-1", "1", "1")]
        [InlineData("", "", "", "-1", "0", "3")]
        [InlineData("", "", "", "-1", "2", "2,4")]
        public void Documento_Ventas_AppliesTheOptionalFilters(string serie, string numero, string razonSocial, string estado, string estadoCdr, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            Set(Doc(ruc, "01", "F001", 1, new DateTime(2024, 3, 1)), "doce_estadocdr = 1");
            Set(Doc(ruc, "01", "F001", 2, new DateTime(2024, 3, 2)), "doce_estado = 0");
            Set(Doc(ruc, "01", "F001", 3, new DateTime(2024, 3, 3)), "doce_estadocdr = 0");
            Set(Doc(ruc, "01", "F002", 4, new DateTime(2024, 3, 4)), "doce_clienterazonsocial = 'Juan Perez'");
            // The receipt shares the date range but is type 03, so no case here may return it.
            Doc(ruc, "03", "B001", 5, new DateTime(2024, 3, 4));

            var reporte = new ServicioCore().Documento_Ventas(ruc, "01", "01032024", "31032024", serie, numero, razonSocial, estado, estadoCdr, "1", "20");

            Assert.Equal(esperados, string.Join(",", reporte.Documento_Ventas.Select(d => d.Numero).OrderBy(n => n)));
            // The total count must agree with the filtered rows, one per expected number.
            Assert.Equal(esperados.Split(',').Length, reporte.CantidadRegistro);
        }

        [Fact]
        public void ReporteEnvioSunat_ReturnsTheSubmissionStatusOfTheDocument()
        {
            string ruc = Datos.Nuevo("20", 11);
            Set(Doc(ruc, "07", "F001", 8, new DateTime(2024, 3, 5)), "doce_tipodocumentoreferencia = '01', doce_seriereferencia = 'F001', doce_numeroreferencia = 3, doce_fechaenviosunat = '2024-03-05 18:20', doce_estadocdr = 1, doce_codigocdr = '0', doce_descripcioncdr = 'La Nota de credito ha sido aceptada'");
            Doc(ruc, "07", "F001", 9, new DateTime(2024, 3, 6));

            // Here the arguments are series, number, the two state filters, page and size. Page 2
            // of size 1 over numbers 9, 8, newest first, yields document 8.
            var envio = new ServicioCore().ReporteEnvioSunat(ruc, "07", "01032024", "31032024", "", "", "-1", "-1", "2", "1");

            Assert.Equal(8, envio.Numero);
            // The submission time comes back formatted dd/MM/yyyy HH:mm.
            Assert.Equal("05/03/2024 18:20", envio.FechaEnvioSunat);
            Assert.Equal(3, envio.NumeroReferencia);
            Assert.Equal("0", envio.CodigoCDR);
            // The client's document number is not set by this test, so it is the one Doc writes.
            Assert.Equal("20100070970", envio.NroDocumentoIdentidadCliente);
            // A CDR state filter of 0 matches neither document. The method then returns an object
            // with a null Serie rather than null.
            Assert.Null(new ServicioCore().ReporteEnvioSunat(ruc, "07", "01032024", "31032024", "", "", "-1", "0", "", "").Serie);
        }
    }
}
