/*
 * Tests the billing side of the service against seeded database rows and table-storage entities.
 * Emisor, Documentos and Stock set up an issuer's plan, its issued documents and its per-type
 * stock counters, and the tests then check how ServicioCore counts documents, adds web and API
 * emissions, and works out extras and debt. Facturado writes invoices that the platform issued to
 * its clients, which feed the payment-history and payment-code tests. Each test works on a freshly
 * generated issuer or client id, so it picks its own rows out of results that can also hold other
 * tests' data.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// The issuer's plan (quota, documents used per type, web and API), the platform's billing of its issuers, and payment
    /// and action codes.
    /// </summary>
    public class FacturacionTests
    {
        /// <summary>
        /// An issuer whose plan runs through 2024 with the given quota, fee per extra document and plan cost.
        /// </summary>
        private static string Emisor(string cantidad, decimal cuota = 0.5m, decimal costo = 50m)
        {
            // The generated value serves as the issuer's id (RUC) in every table the tests seed.
            string ruc = Datos.Nuevo("20", 11);
            // The plan dates (contracted 2024-01-01, ending 2024-12-31) decide which documents and
            // stock rows later count as issued within the plan; the billing date 2024-01-05 is
            // stored separately.
            Datos.Sql("insert into dbo.emisor (emis_idemisor, emis_razonsocial, emis_cantidaddocumento, emis_cuotadocumento, emis_tipoplan, emis_monedadocumento, emis_costoplan, emis_fechacontratacion, emis_fechafinplan, emis_fechafacturacion, emis_facturacionespecial, emis_aceptocuotadocumento) "
                + "values (@p0, @p1, @p2, @p3, 'PLAN " + cantidad + "', 'PEN', @p4, '2024-01-01', '2024-12-31', '2024-01-05', false, true)", ruc, "EMPRESA " + ruc, cantidad, cuota, costo);
            return ruc;
        }

        /// <summary>
        /// Inserts one invoice per given date, numbered 1, 2, 3… in argument order so the rows
        /// never share a number; DateTime.Parse lets a date carry a time such as "2024-06-30
        /// 23:00".
        /// </summary>
        private static void Documentos(string ruc, params string[] fechas)
        {
            for (int i = 0; i < fechas.Length; i++)
            {
                Datos.Sql("insert into dbo.documento_electronico (emis_idemisor, doce_tipodocumento, doce_serie, doce_numero, doce_fechaemision, doce_estado) values (@p0, '01', 'F001', @p1, @p2, 1)", ruc, i + 1, DateTime.Parse(fechas[i]));
            }
        }

        /// <summary>
        /// Writes one stock counter to the given table: tests use "STOCKPLAN"+ruc for web emissions
        /// and "STOCKPLAN"+ruc+"API" for API ones, and the row key joins the type and a yyyyMMdd
        /// date.
        /// </summary>
        private static void Stock(string tabla, string tipo, string fecha, int cantidad)
        {
            var fila = new DynamicTableEntity("STOCK", tipo + "-" + fecha);
            fila.Properties["TipoDocumento"] = new EntityProperty(tipo);
            fila.Properties["Cantidad"] = new EntityProperty(cantidad);
            Datos.Fila(tabla, fila);
        }

        [Fact]
        public void ObtenerCantidadDocumentos_CountsTheDocumentsIssuedWithinThePlan()
        {
            string ruc = Emisor("100");
            // Only the first three dates fall inside 2024-01-01..2024-12-31; "2024-12-31 10:00"
            // still counts, so the plan's end date covers its whole last day.
            Documentos(ruc, "2024-02-01", "2024-06-30 23:00", "2024-12-31 10:00", "2023-12-31", "2025-01-01");

            var plan = new ServicioCore().ObtenerCantidadDocumentos(ruc);

            Assert.Equal("100", plan.CantidadDocumentos);
            Assert.Equal(3, plan.CantidadDocumentEmitido);
            Assert.Equal(0.5m, plan.CuotaDocumento);
            Assert.True(plan.AceptoCuotaDocumento);
            Assert.Equal("2024-01-01", plan.FechaContratacion);
            Assert.Equal("2024-12-31", plan.FechaFinplan);
            Assert.Equal("PEN", plan.TipoMoneda);
        }

        [Fact]
        public void ObtenerCantidadDocumentos_UnknownIssuer_GivesAnEmptyPlan()
        {
            // An issuer with no emisor row still returns a plan object, with null quota and zero
            // issued.
            var plan = new ServicioCore().ObtenerCantidadDocumentos(Datos.Nuevo("20", 11));

            Assert.Null(plan.CantidadDocumentos);
            Assert.Equal(0, plan.CantidadDocumentEmitido);
        }

        [Fact]
        public void ListarStockDocEmitidos_AddsWebAndApiEmissionsOfThePlanPerType()
        {
            string ruc = Emisor("100");
            // Web plus API rows: Factura 5+4=9, Boleta 2, type 99 → DocumentoCobranza 1, type 102
            // → Comanda 3, API type 103 → OrdenCompra 2; the 2023 row of 40 lies before the plan
            // starts and is left out, so the total is 5+2+1+4+3+2=17.
            Stock("STOCKPLAN" + ruc, "01", "20240101", 5);
            Stock("STOCKPLAN" + ruc, "03", "20240101", 2);
            Stock("STOCKPLAN" + ruc, "99", "20240101", 1);
            Stock("STOCKPLAN" + ruc, "01", "20230101", 40);
            Stock("STOCKPLAN" + ruc + "API", "01", "20240101", 4);
            Stock("STOCKPLAN" + ruc, "102", "20240101", 3);
            Stock("STOCKPLAN" + ruc + "API", "103", "20240101", 2);

            var stock = new ServicioCore().ListarStockDocEmitidos(ruc).Result;

            Assert.Equal(9, stock.Factura);
            Assert.Equal(2, stock.Boleta);
            Assert.Equal(1, stock.DocumentoCobranza);
            Assert.Equal((3, 2), (stock.Comanda, stock.OrdenCompra));
            Assert.Equal(17, stock.TotalDocumentoEmitidos);
            Assert.Equal("100", stock.DocumentosAdquiridos);
            // FechaFacturacion is expected to equal the contract date, not the stored billing date
            // 2024-01-05.
            Assert.Equal("2024-01-01", stock.FechaFacturacion);
            Assert.Equal("2024-12-31", stock.FechaVencimientoContrato);
            Assert.Equal(0.5m, stock.CostoXDocumentoAdicional);
        }

        /// <summary>
        /// Extras are documents issued beyond the quota: quota 2 with 3 issued gives 1, while a
        /// quota equal to or above the count gives 0, never a negative number.
        /// </summary>
        [Theory]
        [InlineData("2", 3, 1)]
        [InlineData("3", 3, 0)]
        [InlineData("5", 3, 0)]
        public void ListarStockDocEmitidos_DocumentsOverTheQuotaAreExtras(string cantidad, int emitidos, int adicionales)
        {
            string ruc = Emisor(cantidad);
            Documentos(ruc, Enumerable.Repeat("2024-03-01", emitidos).ToArray());

            Assert.Equal(adicionales, new ServicioCore().ListarStockDocEmitidos(ruc).Result.EmitidosAdicionales);
        }

        [Fact]
        public void ObtenerCuentaEmisor_SumsWebAndApiApartAndCountsActiveUsers()
        {
            string ruc = Emisor("100");
            Documentos(ruc, "2024-05-01");
            // Only the web flag is set, so EsApi stays false and the unset API document types come
            // back as "[]".
            Datos.Sql("update dbo.emisor set emis_esweb = true, emis_usuariosdisponiblesweb = 5, emis_tiposdocumentosweb = '[\"01\"]' where emis_idemisor = @p0", ruc);
            Datos.Sql("insert into dbo.configuracion_emisor (emis_idemisor, cemi_reporteventabtnconcar) values (@p0, 'S')", ruc);
            // Users a and b are active on WEB (2), c is inactive and not counted, and d is the one
            // active API user.
            Datos.Sql("insert into dbo.usuario (emis_idemisor, usua_idusuario, usua_estado, usua_plataforma) values (@p0, 'a', 1, 'WEB'), (@p0, 'b', 1, 'WEB'), (@p0, 'c', 0, 'WEB'), (@p0, 'd', 1, 'API')", ruc);
            Stock("STOCKPLAN" + ruc, "01", "20240101", 5);
            Stock("STOCKPLAN" + ruc, "07", "20240101", 1);
            Stock("STOCKPLAN" + ruc + "API", "03", "20240101", 4);

            var cuenta = new ServicioCore().ObtenerCuentaEmisor(ruc).Result;

            Assert.Equal("EMPRESA " + ruc, cuenta.RazonSocial);
            Assert.Equal("1", cuenta.CantidadDocumentoEmitido);
            Assert.True(cuenta.EsWeb);
            Assert.False(cuenta.EsApi);
            Assert.Equal("[\"01\"]", cuenta.TipoDocumentoWeb);
            Assert.Equal("[]", cuenta.TipoDocumentoApi);
            Assert.True(cuenta.ReporteVentaBtnConcar);
            Assert.False(cuenta.ReporteVentaBtnVenta);
            Assert.Equal("2", cuenta.UsuariosActivosWeb);
            Assert.Equal("5", cuenta.UsuariosDisponiblesWeb);
            Assert.Equal("1", cuenta.UsuariosActivosApi);
            // The web totals add both web rows, 5 of type 01 and 1 of type 07, giving 6; the API
            // breakdown holds only the 4 API boletas.
            Assert.Equal(6, cuenta.EmisionesWeb.TotalWeb);
            Assert.Equal(0, cuenta.EmisionesWeb.TotalApi);
            Assert.Equal(4, cuenta.EmisionesApi.TotalApi);
            Assert.Equal(4, cuenta.EmisionesApi.Boleta);
            // A second issuer has no configuracion_emisor row: the account is still built, the
            // Concar button reads false, and its web stock still shows 3 comandas.
            string sinConfiguracion = Emisor("100");
            Stock("STOCKPLAN" + sinConfiguracion, "102", "20240101", 3);
            var otra = new ServicioCore().ObtenerCuentaEmisor(sinConfiguracion).Result;
            Assert.Equal(("EMPRESA " + sinConfiguracion, false, 3), (otra.RazonSocial, otra.ReporteVentaBtnConcar, otra.EmisionesWeb.Comanda));
        }

        [Fact]
        public void ListarFacturacionConfig_ListsEveryIssuersPlan()
        {
            string ruc = Emisor("300", 0.25m, 120.5m);

            var plan = new ServicioCore().ListarFacturacionConfig().Result.Single(f => f.idEmisor == ruc);

            Assert.Equal("300", plan.CantidadDocumento);
            // CuotaDocumento comes back as text and is parsed with the invariant culture;
            // FacturacionEspecial is the text form of the stored boolean.
            Assert.Equal(0.25m, decimal.Parse(plan.CuotaDocumento, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("PLAN 300", plan.TipoPlan);
            Assert.Equal("False", plan.FacturacionEspecial);
        }

        [Fact]
        public void HistorialFacturacionConfig_ListsTheIssuersPlanChangesNewestFirst()
        {
            string ruc = Emisor("100");
            // Two plan changes are inserted oldest first; the one with the later billing and
            // modification dates must come back first.
            Datos.Sql("insert into dbo.historial_facturacion (emis_idemisor, hist_cantidaddocumento, hist_cuotadocumento, hist_tipoplan, hist_fechafacturacion, hist_fechamodificacion, hist_usuariomodificacion) values "
                + "(@p0, '50', 0.6, 'PLAN 50', '2023-01-05', '2023-01-01', 'admin'), (@p0, '100', 0.5, 'PLAN 100', '2024-01-05', '2024-01-01', 'ventas')", ruc);

            var historial = new ServicioCore().HistorialFacturacionConfig(ruc).Result;

            Assert.Equal(new[] { "PLAN 100", "PLAN 50" }, historial.Select(h => h.Hist_TipoPlan));
            Assert.Equal("2024-01-05", historial[0].Hist_FechaFacturacion);
            Assert.Equal("ventas", historial[0].Hist_UsuarioModificacion);
            Assert.All(historial, h => Assert.Equal(ruc, h.RUC));
        }

        /// <summary>
        /// An invoice the platform issued to one of its issuers (table RP20600705785C).
        /// </summary>
        private static void Facturado(string cliente, string razonSocial, int numero, DateTime emision, string estadoPago = "1", bool baja = false, string cdr = "La Factura numero F001-1, ha sido aceptada", string adjunto = null)
        {
            // Partition key is the emission day and the row key a new GUID, so several invoices
            // for one client and day never collide.
            var fila = new DynamicTableEntity(emision.ToString("yyyy-MM-dd"), Guid.NewGuid().ToString("N"));
            fila.Properties["IdEmisor"] = new EntityProperty("20600705785");
            fila.Properties["CodigoTipoDocumentoEmision"] = new EntityProperty("01");
            fila.Properties["NroDocumentoIdentidad"] = new EntityProperty(cliente);
            fila.Properties["RazonSocial"] = new EntityProperty(razonSocial);
            fila.Properties["Serie"] = new EntityProperty("F001");
            fila.Properties["Numero"] = new EntityProperty(numero);
            // Marking the value as UTC keeps the stored instant equal to the clock time given,
            // since table storage keeps DateTime values in UTC.
            fila.Properties["FechaEmision"] = new EntityProperty(DateTime.SpecifyKind(emision, DateTimeKind.Utc));
            fila.Properties["Moneda"] = new EntityProperty("SOLES");
            fila.Properties["ImporteTotalCobrar"] = new EntityProperty(118.5);
            fila.Properties["CodigoEstadoPago"] = new EntityProperty(estadoPago);
            fila.Properties["Baja"] = new EntityProperty(baja);
            fila.Properties["CdrMessage"] = new EntityProperty(cdr);
            if (adjunto != null) fila.Properties["ArchivoAdjunto"] = new EntityProperty(adjunto);
            Datos.Fila("RP20600705785C", fila);
        }

        [Fact]
        public void ObtenerHistorialFacturado_ListsTheClientsInvoicesWithTheirPayment()
        {
            string cliente = Datos.Nuevo("20", 11);
            // Payment state "2" must show as PAGADO and "1" as PENDIENTE; only invoice 7 carries
            // an attachment.
            Facturado(cliente, "CLIENTE " + cliente, 7, new DateTime(2024, 3, 10, 15, 0, 0), "2", adjunto: "voucher.pdf");
            Facturado(cliente, "CLIENTE " + cliente, 8, new DateTime(2024, 3, 11, 15, 0, 0), "1");

            var facturas = new ServicioCore().ObtenerHistorialFacturado("R", "2024-03-01", "2024-03-31", cliente, "null").Result;

            Assert.Equal("PENDIENTE", facturas.Single(x => x.IdFactura == "F001-8").Status);
            var f = facturas.Single(x => x.IdFactura == "F001-7");
            Assert.Equal("F001-7", f.IdFactura);
            Assert.Equal("2024-03-10", f.FechaFacturada);
            // The stored currency "SOLES" is reported as the code PEN, and the total comes back as
            // text in the current culture.
            Assert.Equal("PEN", f.Moneda);
            Assert.Equal("PAGADO", f.Status);
            Assert.Equal(118.5, double.Parse(f.Total, System.Globalization.CultureInfo.CurrentCulture));
            // The attachment is reported as a link under the client's PAGOS folder, ending in the
            // stored file name.
            Assert.Contains("/fe/PE/20600705785/PAGOS/" + cliente + "/voucher.pdf", f.ArchivoAdjunto);
        }

        [Theory]
        [InlineData("R", true, null, "2024-03-01", "2024-03-31", "F001-1")]
        [InlineData("R", true, null, "2024-03-01", "2024-04-30", "F001-1 F001-2")]
        [InlineData("R", true, null, "null", "null", "F001-3")]
        [InlineData("R", true, null, null, null, "F001-3")]
        [InlineData("N", false, "cliente h", "2024-04-01", "2024-04-30", "F001-2")]
        [InlineData("N", false, "otro", "2024-03-01", "2024-04-30", "")]
        public void ObtenerHistorialFacturado_FiltersByClientNameAndDates(string tipo, bool porRuc, string razonSocial, string inicio, string fin, string esperadas)
        {
            string cliente = Datos.Nuevo("20", 11), nombre = "CLIENTE H" + cliente;
            Facturado(cliente, nombre, 1, new DateTime(2024, 3, 10, 15, 0, 0));
            Facturado(cliente, nombre, 2, new DateTime(2024, 4, 20, 15, 0, 0));
            Facturado(cliente, nombre, 3, DateTime.UtcNow);

            var facturas = new ServicioCore().ObtenerHistorialFacturado(tipo, inicio, fin, porRuc ? cliente : "null", razonSocial == null ? "null" : razonSocial + cliente).Result;

            Assert.Equal(esperadas, string.Join(" ", facturas.Select(f => f.IdFactura).OrderBy(x => x)));
        }

        [Fact]
        public void ObtenerCodigoPago_GivesEachPendingInvoiceItsOwnCode()
        {
            string cliente = Datos.Nuevo("20", 11);
            Facturado(cliente, "CLIENTE " + cliente, 1, DateTime.UtcNow);
            Facturado(cliente, "CLIENTE " + cliente, 2, DateTime.UtcNow);
            var servicio = new ServicioCore();

            // Asking twice for invoice 1 must give the same code, and invoice 2 must get a
            // different positive code.
            var primero = servicio.ObtenerCodigoPago("1", "PE", cliente, "01", "F001", "1").Result;
            var otraVez = servicio.ObtenerCodigoPago("1", "PE", cliente, "01", "F001", "1").Result;
            var segundo = servicio.ObtenerCodigoPago("1", "PE", cliente, "01", "F001", "2").Result;

            Assert.True(primero.EstadoSunat);
            Assert.True(int.Parse(primero.CodigoPago) > 0);
            Assert.Equal(primero.CodigoPago, otraVez.CodigoPago);
            Assert.NotEqual(primero.CodigoPago, segundo.CodigoPago);
        }

        [Theory]
        [InlineData(false, "1", "La Factura numero F001-1, ha sido aceptada", true)]
        [InlineData(false, "0", "El comprobante ha sido aceptado", true)]
        [InlineData(true, "1", "La Factura numero F001-1, ha sido aceptada", false)]
        [InlineData(false, "2", "La Factura numero F001-1, ha sido aceptada", false)]
        [InlineData(false, "3", "La Factura numero F001-1, ha sido aceptada", false)]
        [InlineData(false, "1", "La Factura numero F001-1, ha sido rechazada", false)]
        public void ObtenerCodigoPago_OnlyForAnAcceptedUnpaidInvoiceNotVoided(bool baja, string estadoPago, string cdr, bool conCodigo)
        {
            string cliente = Datos.Nuevo("20", 11);
            Facturado(cliente, "CLIENTE " + cliente, 5, DateTime.UtcNow, estadoPago, baja, cdr);

            var estado = new ServicioCore().ObtenerCodigoPago("1", "PE", cliente, "01", "F001", "5").Result;

            Assert.Equal(conCodigo, !string.IsNullOrEmpty(estado.CodigoPago));
            Assert.Equal(baja, estado.Baja);
        }

        [Fact]
        public void ObtenerCodigoPago_UnknownInvoice_GivesAStatusWithoutCode()
        {
            var servicio = new ServicioCore();

            // An invoice that does not exist still returns a status object, with no code and
            // EstadoSunat false; a non-numeric number such as "nueve" also yields no code.
            var estado = servicio.ObtenerCodigoPago("1", "PE", Datos.Nuevo("20", 11), "01", "F001", "9").Result;
            Assert.NotNull(estado);
            Assert.Null(estado.CodigoPago);
            Assert.False(estado.EstadoSunat);
            Assert.Null(servicio.ObtenerCodigoPago("1", "PE", Datos.Nuevo("20", 11), "01", "F001", "nueve").Result.CodigoPago);
        }

        [Fact]
        public void ObtenerCodigoAccion_ReturnsTheTextShownToTheClient()
        {
            int codigo = int.Parse(Datos.Nuevo("7", 8));
            // The id is the generated value parsed as int, so the lookup below passes it back as
            // text.
            Datos.Sql("insert into dbo.codigo_accion (acc_id, acc_descr_mostrarcliente) values (@p0, 'Pago registrado')", codigo);
            var servicio = new ServicioCore();

            Assert.Equal("Pago registrado", servicio.ObtenerCodigoAccion(codigo.ToString()).Result);
            // An id with no row, or one that is not a number, gives an empty string rather than
            // null.
            Assert.Equal("", servicio.ObtenerCodigoAccion((codigo + 1).ToString()).Result);
            Assert.Equal("", servicio.ObtenerCodigoAccion("abc").Result);
        }

        [Fact]
        public void ListarReporteFacturacion_OwesThePlanPlusTheDocumentsOverTheQuota()
        {
            string excedido = Emisor("2", 0.5m, 50m), holgado = Emisor("10", 0.5m, 80m);
            // March 1999 for excedido holds 3 documents (the 20:00 one on the 31st counts, 1 April
            // does not), so its debt is plan 50 + (3−2)×0.5 = 50.5; holgado's single document
            // stays within its quota of 10 and owes just 80. The documents count although they lie
            // outside the 2024 plan dates, so the report goes by the requested period.
            Documentos(excedido, "1999-03-02", "1999-03-15", "1999-03-31 20:00", "1999-04-01");
            Documentos(holgado, "1999-03-05");
            // "on conflict do nothing" keeps the insert from failing when a rate for that day and
            // currency already exists.
            Datos.Sql("insert into dbo.tipo_cambio (tcam_fecha, ca02_id, tcam_montocambio) values ('1999-03-30', 'USD', 3.456) on conflict do nothing");

            var reporte = new ServicioCore().ListarReporteFacturacion("1999-03-01", "1999-03-31").Result;

            // The report lists every issuer with activity, so each test issuer is picked out by
            // its RUC.
            var a = reporte.Single(r => r.Ruc == excedido);
            var b = reporte.Single(r => r.Ruc == holgado);
            Assert.Equal("3", a.CantidadDocumentoEmitido);
            Assert.Equal(50.5m, decimal.Parse(a.MontoDeuda));
            Assert.Equal("1", b.CantidadDocumentoEmitido);
            Assert.Equal(80m, decimal.Parse(b.MontoDeuda));
            Assert.Equal("PLAN", a.Detalle);
            Assert.Equal(3.456m, decimal.Parse(a.TipoCambio));
        }
    }
}
