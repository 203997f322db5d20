/*
 * Tests stock data kept in two places. JSON blobs sit in container C under fe/PE/{issuer}/.
 * Storage table rows sit in tables named with the issuer (INGRESOS, SALIDAS, HISTORIALPS) or in
 * the shared Entradas table, partitioned by issuer|branch|year-month. Each test seeds one new
 * issuer, calls one ServicioCore method and compares ids, counts and formatted dates. Lookups that
 * find nothing are expected to return an empty object or list, or null for blob reads. The last
 * test reads the text log named by the RutaLog setting.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.BE;
using Quarebex.Servicio.Core;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Stock entries, inputs and outputs, daily stock, transfers between branches and the
    /// duplicate-submission log.
    /// </summary>
    public class StockTests
    {
        private const string C = ProductoTests.Contenedor;

        /// <summary>
        /// Each property takes the type of the C# value passed (string, int, double or DateTime),
        /// and only the listed properties are set.
        /// </summary>
        private static void Fila(string tabla, string pk, string rk, params (string, object)[] props)
        {
            var fila = new DynamicTableEntity(pk, rk);
            foreach (var (nombre, valor) in props) fila.Properties[nombre] = EntityProperty.CreateEntityPropertyFromObject(valor);
            Datos.Fila(tabla, fila);
        }

        [Fact]
        public void EntradaSucursal_Obtener_ReadsTheEntryOfThatMonth()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The path holds branch, year and a month without a leading zero (2024/3).
            Datos.Blob(C, "fe/PE/" + ruc + "/ENTRADAS/001/2024/3/Entrada-E1.json", "{\"IdEntrada\":\"E1\",\"Fecha\":\"2024-03-05\",\"Prooveedor\":{\"idProveedor\":\"20100000001\"},\"DetallesEntrada\":[{\"IdProducto\":\"P1\",\"Cantidad\":10,\"CostoUnitario\":2.5,\"CostoTotal\":25}]}");
            var servicio = new ServicioCore();

            var entrada = servicio.EntradaSucursal_Obtener(ruc, "001", "2024-03-05", "E1");

            // Quantities come back as doubles: Cantidad 10 and CostoTotal 25.
            Assert.Equal(new object[] { "E1", "20100000001", "P1", 10.0, 25.0 }, new object[] { entrada.IdEntrada, entrada.Prooveedor.idProveedor, entrada.DetallesEntrada[0].IdProducto, entrada.DetallesEntrada[0].Cantidad, entrada.DetallesEntrada[0].CostoTotal });
            // An unknown id, or the same id looked up under April, gives an object with a null
            // IdEntrada rather than null.
            Assert.Null(servicio.EntradaSucursal_Obtener(ruc, "001", "2024-03-05", "E9").IdEntrada);
            Assert.Null(servicio.EntradaSucursal_Obtener(ruc, "001", "2024-04-05", "E1").IdEntrada);
        }

        [Theory]
        [InlineData("001", "03", "E2,E1")]
        [InlineData("002", "03", "E3")]
        [InlineData("001", "04", "")]
        public void EntradasSucursal_Listar_ListsTheEntriesOfTheMonthNewestFirst(string sede, string mes, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            // Partitions are issuer|branch|yyyy-MM, while the query passes year and month "03"
            // separately.
            Fila("Entradas", ruc + "|001|2024-03", "E1", ("IdProveedor", "20100000001"), ("Nombres", "Proveedor Uno"), ("Fecha", new DateTime(2024, 3, 5, 0, 0, 0, DateTimeKind.Utc)), ("FechaCreacion", "2024-03-05 09:00:00"));
            Fila("Entradas", ruc + "|001|2024-03", "E2", ("IdProveedor", "20100000002"), ("FechaCreacion", "2024-03-20 09:00:00"));
            Fila("Entradas", ruc + "|002|2024-03", "E3", ("FechaCreacion", "2024-03-07 09:00:00"));

            var lista = new ServicioCore().EntradasSucursal_Listar(ruc, sede, "2024", mes);

            // Entries are expected newest first by FechaCreacion: E2 (20 March) before E1 (5
            // March).
            Assert.Equal(esperados, string.Join(",", lista.Select(e => e.IdEntrada)));
            // Fecha was stored as UTC midnight, so it is converted back before its date is
            // compared.
            if (esperados == "E2,E1") Assert.Equal(new object[] { "Proveedor Uno", new DateTime(2024, 3, 5) }, new object[] { lista[1].Nombres, lista[1].Fecha.Value.ToUniversalTime().Date });
        }

        [Fact]
        public void Entradas_Productos_Listar_ReadsEveryEntryOfTheMonth()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Here the month folder is "3" and every blob in it is read; the April blob lies
            // outside it.
            Datos.Blob(C, "fe/PE/" + ruc + "/ENTRADAS/001/2024/3/Entrada-E1.json", "{\"IdEntrada\":\"E1\",\"Fecha\":\"2024-03-05T10:00:00\",\"DetallesEntrada\":[{\"IdProducto\":\"P1\",\"Cantidad\":4}]}");
            Datos.Blob(C, "fe/PE/" + ruc + "/ENTRADAS/001/2024/3/Entrada-E2.json", "{\"IdEntrada\":\"E2\",\"Fecha\":\"2024-03-20T10:00:00\"}");
            Datos.Blob(C, "fe/PE/" + ruc + "/ENTRADAS/001/2024/4/Entrada-E3.json", "{\"IdEntrada\":\"E3\",\"Fecha\":\"2024-04-01T10:00:00\"}");
            var servicio = new ServicioCore();

            var lista = servicio.Entradas_Productos_Listar(ruc, "001", "2024", "3");

            // Fecha comes back as dd-MM-yyyy text. Blob order is not assumed, hence the OrderBy.
            Assert.Equal("E1:05-03-2024,E2:20-03-2024", string.Join(",", lista.OrderBy(e => e.IdEntrada).Select(e => e.IdEntrada + ":" + e.Fecha)));
            Assert.Empty(servicio.Entradas_Productos_Listar(ruc, "001", "2024", "5"));
        }

        /// <summary>
        /// Fills the table prefix + issuer with four movements: M1 (branch 001, 1 March), M2 (001,
        /// 31 March), M3 at branch 002, and M4 (001, 1 April). The INGRESOS and SALIDAS tests both
        /// use it.
        /// </summary>
        private static string Movimientos(string tabla)
        {
            string ruc = Datos.Nuevo("20", 11);
            Fila(tabla + ruc, "2024-03-01", "M1", ("Sede", "001"), ("Codigo", "P1"), ("CantidadCompra", "10"), ("Numero", 15), ("CantidadProducto", 10), ("Proviene", "COMPRA"));
            Fila(tabla + ruc, "2024-03-31", "M2", ("Sede", "001"), ("Codigo", "P2"), ("CantidadCompra", "3"), ("Proviene", "TRANSFERENCIA"));
            Fila(tabla + ruc, "2024-03-15", "M3", ("Sede", "002"), ("Codigo", "P1"), ("Proviene", "COMPRA"));
            Fila(tabla + ruc, "2024-04-01", "M4", ("Sede", "001"), ("Codigo", "P1"), ("Proviene", "COMPRA"));
            return ruc;
        }

        [Theory]
        [InlineData("001", "2024-03-01", "2024-03-31", "M1,M2")]
        [InlineData("001", "2024-03-02", "2024-04-30", "M2,M4")]
        [InlineData("002", "2024-03-01", "2024-03-31", "M3")]
        [InlineData("001", "2024-05-01", "2024-05-31", "")]
        public void ListaIngresos_ListsTheInputsOfTheBranchInTheDateRange(string sede, string desde, string hasta, string esperados)
        {
            // Both range ends are inclusive: 1 to 31 March takes M1 and M2, and 2 March to 30
            // April takes M2 and M4.
            string ruc = Movimientos("INGRESOS");

            var lista = new ServicioCore().ListaIngresos(ruc, sede, desde, hasta).Result;

            Assert.Equal(esperados, string.Join(",", lista.Select(i => i.id)));
            // The string CantidadCompra "10" is expected back as the number 10.
            if (esperados == "M1,M2") Assert.Equal(new object[] { "P1", 10, 15, 10 }, new object[] { lista[0].codigo, lista[0].cantidad, lista[0].numero, lista[0].cantidadProducto });
        }

        [Theory]
        [InlineData("COMPRA", "M1")]
        [InlineData("TRANSFERENCIA", "M2")]
        [InlineData("VENTA", "")]
        public void ListaSalidas_ListsTheOutputsOfTheBranchInTheDateRangeByOrigin(string indicador, string esperados)
        {
            string ruc = Movimientos("SALIDAS");

            var lista = new ServicioCore().ListaSalidas(ruc, "001", "2024-03-01", "2024-03-31", indicador).Result;

            Assert.Equal(esperados, string.Join(",", lista.Select(i => i.id)));
            // Every returned item has the requested origin, and VENTA matches none.
            Assert.All(lista, s => Assert.Equal(indicador, s.proviene));
        }

        [Theory]
        [InlineData("2024-03-01", "001", "P1:E1:10.5:2.5:VENTA,P2:E3::1.5:MERMA")]
        [InlineData("2024-03-02", "001", "P1:E2:5:2:VENTA")]
        [InlineData("2024-03-01", "002", "P1:E1::9.5:VENTA")]
        [InlineData("2024-03-03", "001", "")]
        public void ListaStockDiaro_GivesEachReductionOfTheDayWithItsInitialQuantity(string fecha, string sede, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            // Branch 001 holds P1 with entries E1 (10.5) and E2 (5).
            ProductoTests.Stock(ruc, "001", "P1", 11.0, new InputStock { IdEntrada = "E1", Cantidad = 10.5 }, new InputStock { IdEntrada = "E2", Cantidad = 5 });
            ProductoTests.Reduccion(ruc, "001", "2024-03-01", "P1", "E1", 2.5);
            // A reduction with no type given is expected as VENTA; this one is MERMA.
            ProductoTests.Reduccion(ruc, "001", "2024-03-01", "P2", "E3", 1.5, "MERMA");
            ProductoTests.Reduccion(ruc, "001", "2024-03-02", "P1", "E2", 2);
            ProductoTests.Reduccion(ruc, "002", "2024-03-01", "P1", "E1", 9.5);

            var stock = new ServicioCore().ListaStockDiaro(ruc, sede, fecha).Result;

            // CantidadInicial is the quantity of the reduced entry in that branch's stock: 10.5
            // for E1 and 5 for E2. P2/E3 and branch 002 have no stock, so it is empty there. A day
            // with no reductions gives nothing.
            Assert.Equal(esperados, string.Join(",", stock.lProductoStockDiario.OrderBy(p => p.Codigo).Select(p => p.Codigo + ":" + p.IdEntrada + ":" + p.CantidadInicial + ":" + p.CantidadReducida + ":" + p.Tipo)));
            // Description, user and price are expected in the same form for every item.
            Assert.All(stock.lProductoStockDiario, p => Assert.Equal(new[] { "Producto " + p.Codigo, "caja1", "11.8" }, new[] { p.Descripcion, p.Usuario, p.Precio }));
        }

        [Theory]
        [InlineData("001", "2024-03-01", "2024-03-31", "TX1:2,TX2:1")]
        [InlineData("001", "2024-03-06", "2024-03-31", "TX2:1")]
        [InlineData("002", "2024-03-01", "2024-03-31", "TX3:1")]
        [InlineData("001", "2024-04-01", "2024-04-30", "")]
        public void GetHistorialTransferido_GroupsTheTransfersOfTheBranchByTransaction(string origen, string desde, string hasta, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            // Only H1 sets user, destination and state; H2 to H4 set fewer fields.
            Fila("HISTORIALPS" + ruc, "2024-03-05", "H1", ("Transaccion", "TX1"), ("SedeOrigen", "001"), ("SedeDestino", "002"), ("Usuario", "ana"), ("Estado", "ENVIADO"), ("CodigoItem", "P1"), ("Descripcion", "Lomo"), ("StockTranferido", 2.5));
            Fila("HISTORIALPS" + ruc, "2024-03-05", "H2", ("Transaccion", "TX1"), ("SedeOrigen", "001"), ("CodigoItem", "P2"), ("StockTranferido", 4.0));
            Fila("HISTORIALPS" + ruc, "2024-03-10", "H3", ("Transaccion", "TX2"), ("SedeOrigen", "001"), ("CodigoItem", "P1"));
            Fila("HISTORIALPS" + ruc, "2024-03-10", "H4", ("Transaccion", "TX3"), ("SedeOrigen", "002"), ("CodigoItem", "P1"));

            var lista = new ServicioCore().GetHistorialTransferido(ruc, desde, hasta, origen);

            // Rows are grouped by Transaccion within the date range and origin branch. TX1 holds
            // H1 and H2, TX2 holds H3, and TX3 belongs to branch 002.
            Assert.Equal(esperados, string.Join(",", lista.Select(g => g.CodigoTransaccion + ":" + g.Historiales.Count)));
            var tx1 = lista.FirstOrDefault(g => g.CodigoTransaccion == "TX1");
            // Header fields come from H1. StockTranferido 4.0 prints as 4, and a missing
            // Descripcion prints as empty.
            if (tx1 != null) Assert.Equal(new[] { "ana", "002", "ENVIADO", "P1:Lomo:2.5,P2::4" }, new[] { tx1.usuario, tx1.sedeDestino, tx1.estado, string.Join(",", tx1.Historiales.Select(h => h.codigoItem + ":" + h.nombreItem + ":" + h.stockTranferido)) });
        }

        [Fact]
        public void ListaGestionTransferenciaProductos_ReadsTheTransfersOfTheMonth()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Each blob is a JSON array, and its ID and ST fields are expected as Id and Stock.
            Datos.Blob(C, "fe/PE/" + ruc + "/TRANSFERENCIA/001/2024/03/T1.json", "[{\"key\":\"K1\",\"estado\":\"PENDIENTE\",\"fechaActual\":\"2024-03-05T10:20:30\",\"producto\":[{\"ID\":\"P1\",\"ST\":3}],\"sede\":{\"sedeOrigen\":\"001\",\"sedeDestino\":\"002\"}},{\"key\":\"K2\",\"fechaActual\":\"2024-03-06T08:00:00\"}]");
            Datos.Blob(C, "fe/PE/" + ruc + "/TRANSFERENCIA/001/2024/03/T2.json", "[{\"key\":\"K3\",\"fechaActual\":\"2024-03-07T08:00:00\"}]");
            var servicio = new ServicioCore();

            var lista = servicio.ListaGestionTransferenciaProductos(ruc, "001", "2024", "03").Result;

            // Items from every blob of the month come back in one list, K1, K2, K3, with
            // fechaActual reformatted as dd/MM/yyyy HH:mm:ss.
            Assert.Equal("K1:05/03/2024 10:20:30,K2:06/03/2024 08:00:00,K3:07/03/2024 08:00:00", string.Join(",", lista.Select(t => t.key + ":" + t.fechaActual)));
            Assert.Equal(new object[] { "002", "P1", 3.0 }, new object[] { lista[0].sede.sedeDestino, lista[0].producto[0].Id, lista[0].producto[0].Stock });
            // A month with no blobs gives an empty list.
            Assert.Empty(servicio.ListaGestionTransferenciaProductos(ruc, "001", "2024", "04").Result);
        }

        [Fact]
        public void GetImagenObsTransferencia_And_GetPdfEmisionManual_GiveTheBlobByItsParts()
        {
            string ruc = Datos.Nuevo("20", 11);
            Datos.Blob(C, "fe/PE/" + ruc + "/TRANSFERENCIA/001/2024/03/IMAGEN/obs.png", "imagen");
            Datos.Blob(C, "fe/PE/" + ruc + "/TRANSFERENCIA/001/MANUAL/manual.pdf", "%PDF-1.4");
            var servicio = new ServicioCore();

            // The pipe-separated argument names the blob path after fe/, one part per folder, and
            // the content comes back as Base64.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("imagen")), servicio.GetImagenObsTransferencia("PE|" + ruc + "|TRANSFERENCIA|001|2024|03|IMAGEN|obs.png").Result);
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("%PDF-1.4")), servicio.GetPdfEmisionManual("PE|" + ruc + "|TRANSFERENCIA|001|MANUAL|manual.pdf").Result);
            // A missing blob, or an argument that names no path, gives null.
            Assert.Null(servicio.GetImagenObsTransferencia("PE|" + ruc + "|TRANSFERENCIA|001|2024|03|IMAGEN|otra.png").Result);
            Assert.Null(servicio.GetPdfEmisionManual("nada").Result);
        }

        [Fact]
        public void RegistrarDuplicado_WritesTheSubmissionToTheLog()
        {
            string ruc = Datos.Nuevo("20", 11);

            Assert.True(new ServicioCore().RegistrarDuplicado(ruc, "F001", "15", "web"));

            string linea = ruc + "-F001-15=> Variable Seguimiento: web";
            string ruta = ConfigurationManager.AppSettings["RutaLog"];
            // Waits up to 20 × 100 ms for the line, so a log line written after the call returns
            // is still found.
            for (int i = 0; i < 20 && !File.ReadAllText(ruta).Contains(linea); i++) Thread.Sleep(100);
            // The line is expected to be prefixed with |Registro Duplicado|.
            Assert.Contains("|Registro Duplicado|" + linea, File.ReadAllText(ruta));
        }
    }
}
