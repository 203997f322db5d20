/*
 * Tests restaurant data that ServicioCore reads from table storage and blobs: orders kept one row
 * per ticket in PEDIDOS{Ruc}, comanda details, table QR lists and the menu built from category and
 * product files. Pedido and Pedidos seed orders whose branches, tables, states and UTC start times
 * the listing tests filter on, and Carta writes a category file and the product file of branch 001
 * for the menu tests. ListarEmisor is checked against issuer, branch, location and configuration
 * rows in the database.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Restaurant orders (table PEDIDOS{Ruc}), tables with QR codes and the menu card (blobs).
    /// </summary>
    public class PedidoTests
    {
        /// <summary>
        /// Blob container shared with the product tests, so the paths below land where ServicioCore
        /// reads them.
        /// </summary>
        private const string C = ProductoTests.Contenedor;

        private static void Pedido(string ruc, string ticket, string sede, int mesa, string estado, DateTime fechaUtc)
        {
            // Partition key is the RUC and row key the ticket, so each ticket is one order row.
            var fila = new DynamicTableEntity(ruc, ticket);
            fila.Properties["Ticket"] = new EntityProperty(ticket);
            fila.Properties["RUC"] = new EntityProperty(ruc);
            fila.Properties["SedeId"] = new EntityProperty(sede);
            fila.Properties["NumeroMesa"] = new EntityProperty(mesa);
            fila.Properties["Descripcion"] = new EntityProperty("Mesa " + mesa);
            fila.Properties["Estado"] = new EntityProperty(estado);
            fila.Properties["NombreIdentificador"] = new EntityProperty("Mozo 1");
            fila.Properties["FechaInicio"] = new EntityProperty(DateTime.SpecifyKind(fechaUtc, DateTimeKind.Utc));
            // The sequence number is the ticket without its first character, e.g. "T12" gives 12.
            fila.Properties["Correlativo"] = new EntityProperty(long.Parse(ticket.Substring(1)));
            Datos.Fila("PEDIDOS" + ruc, fila);
        }

        private static string Pedidos(string ruc)
        {
            // T1–T3 sit at table 5 of branch 001 in states ABIERTO, PENDIENTE and CERRADO; T4 is
            // open at table 7 of branch 002.
            Pedido(ruc, "T1", "001", 5, "ABIERTO", new DateTime(2024, 3, 5, 15, 0, 0));
            Pedido(ruc, "T2", "001", 5, "PENDIENTE", new DateTime(2024, 3, 5, 15, 30, 0));
            Pedido(ruc, "T3", "001", 5, "CERRADO", new DateTime(2024, 3, 5, 16, 0, 0));
            Pedido(ruc, "T4", "002", 7, "ABIERTO", new DateTime(2024, 3, 5, 17, 0, 0));
            return ruc;
        }

        /// <summary>
        /// Sorting the tickets makes the comparison independent of the order rows are returned in.
        /// </summary>
        private static string Tickets(System.Collections.Generic.IEnumerable<Quarebex.BE.beResumenPedido> lista) => string.Join(",", lista.Select(p => p.Ticket).OrderBy(t => t));

        [Fact]
        public void ListarEmisor_GivesTheIssuerBranchAndPrintConfiguration()
        {
            string ruc = Datos.Nuevo("20", 11), dep = Datos.Nuevo("D", 8), pro = Datos.Nuevo("P", 8), dis = Datos.Nuevo("U", 8);
            // The district, province and department rows link by id, so the branch's ubigeo
            // resolves to MIRAFLORES, LIMA, LIMA.
            foreach (string sql in new[] { @"insert into dbo.emisor (emis_idemisor, emis_razonsocial, emis_correo, rubr_idrubro, emis_osebalanceado, emis_logo) values (@p0, 'RESTAURANTE SAC', 'r@x.pe', 2, '1', '\x0102'::bytea)",
                "insert into dbo.sucursal (emis_idemisor, sucu_idsucursal, sucu_nombre, sucu_codigolocalsunat, sucu_direccion, sucu_ubigeo) values (@p0, '001', 'Principal', '0000', 'Av. Sol 1', @p3), (@p0, '002', 'Otra', '0001', 'Jr. Luna 2', @p3)",
                "insert into dbo.configuracion_sucursal (emis_idemisor, sucu_idsucursal, csuc_anotacion, csuc_cantidaddecimal, csuc_formatonumerico, csuc_formatonumericodetalle, csuc_porcentajeigv) values (@p0, '001', 'Gracias', 2, 'N2', 'N4', 18)",
                "insert into dbo.configuracion_emisor (emis_idemisor, cemi_cantidaddecimaldetalle) values (@p0, 4)",
                "insert into dbo.departamento values (@p1, 'LIMA')", "insert into dbo.provincia values (@p2, 'LIMA', @p1)", "insert into dbo.distrito values (@p3, 'MIRAFLORES', @p2)" })
                Datos.Sql(sql, ruc, dep, pro, dis);
            var servicio = new ServicioCore();

            var comanda = servicio.ListarEmisor(ruc, "001");

            Assert.Equal(new[] { ruc, "RESTAURANTE SAC", "2", "1", "001" }, new[] { comanda.rucEmisor, comanda.razonsocialEmisor, comanda.rubroEmisor, comanda.valida, comanda.IdSucursal });
            Assert.Equal(new[] { "Principal", "0000", "Av. Sol 1", "MIRAFLORES", "LIMA", "LIMA" }, new[] { comanda.sucursalEmisor.nombreSucursal, comanda.sucursalEmisor.codLocalSunat, comanda.sucursalEmisor.direccionSucursal, comanda.sucursalEmisor.distrito, comanda.sucursalEmisor.provincia, comanda.sucursalEmisor.departamento });
            // The logo bytes come back as text in LogoPDF, and the detail decimals come from the
            // issuer configuration rather than the branch.
            Assert.Equal(new object[] { "Gracias", 2, 4, "N2", "N4", 18m, "AQI=" }, new object[] { comanda.Configuracion.Anotacion, comanda.Configuracion.CantidadDecimal, comanda.Configuracion.CantidadDecimalDetalle, comanda.Configuracion.FormatoNumerico, comanda.Configuracion.FormatoNumericoDetalle, comanda.Configuracion.PorcentajeIGV, comanda.Configuracion.LogoPDF });
            // Branch 002 has no configuration row, so the annotation is empty rather than null; an
            // unknown branch still returns an object whose RUC is null.
            Assert.Equal("", servicio.ListarEmisor(ruc, "002").Configuracion.Anotacion);
            Assert.Null(servicio.ListarEmisor(ruc, "003").rucEmisor);
        }

        [Fact]
        public void Obtener_ReadsTheOrderWithItsLines()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Comanda blobs live at fe/PE/{ruc}/COMANDA/yyyy/MM/dd/{ruc}-{mesa}-{ticket}.json; a
            // blob holding "{}" still gives an empty detail list, and a missing one gives null.
            Datos.Blob(C, "fe/PE/" + ruc + "/COMANDA/2024/03/05/" + ruc + "-5-T1.json", "{\"lDetalle\":[{},{}]}");
            Datos.Blob(C, "fe/PE/" + ruc + "/COMANDA/2024/03/05/" + ruc + "-6-T2.json", "{}");
            var servicio = new ServicioCore();

            Assert.Equal(2, servicio.Obtener(ruc, "2024", "03", "05", "5", "T1").lDetalle.Count);
            Assert.Empty(servicio.Obtener(ruc, "2024", "03", "05", "6", "T2").lDetalle);
            Assert.Null(servicio.Obtener(ruc, "2024", "03", "05", "5", "T9"));
        }

        [Fact]
        public void PedidosListarRUC_ListsTheOrdersOfTheBranchInLimaTime()
        {
            string ruc = Pedidos(Datos.Nuevo("20", 11));

            var lista = new ServicioCore().PedidosListarRUC(ruc, "001");

            // All three orders of branch 001 appear whatever their state; T4 belongs to branch
            // 002.
            Assert.Equal("T1,T2,T3", Tickets(lista));
            var t1 = lista.Single(p => p.Ticket == "T1");
            // 15:00 UTC is shown as 10:00, five hours back, in Lima time, formatted with
            // DateTime.ToString in the current culture.
            Assert.Equal(new object[] { 5, "ABIERTO", "Mesa 5", 1, new DateTime(2024, 3, 5, 10, 0, 0).ToString() }, new object[] { t1.NumeroMesa, t1.Estado, t1.Descripcion, t1.Correlativo, t1.FechaInicio });
            Assert.Empty(new ServicioCore().PedidosListarRUC(Datos.Nuevo("20", 11), "001"));
        }

        [Theory]
        [InlineData("5", "T1,T2")]
        [InlineData("7", "T4")]
        [InlineData("9", "")]
        [InlineData("x", "")]
        public void PedidosListarMesa_KeepsOpenAndPendingOrdersOfTheTable(string mesa, string esperados)
        {
            string ruc = Pedidos(Datos.Nuevo("20", 11));

            Assert.Equal(esperados, Tickets(new ServicioCore().PedidosListarMesa(ruc, mesa)));
        }

        [Theory]
        [InlineData("abierto", "T1,T4")]
        [InlineData("CERRADO", "T3")]
        [InlineData("ANULADO", "")]
        public void PedidosListarEstado_ListsTheOrdersInThatState(string estado, string esperados)
        {
            string ruc = Pedidos(Datos.Nuevo("20", 11));

            var lista = new ServicioCore().PedidosListarEstado(ruc, estado);

            Assert.Equal(esperados, Tickets(lista));
            if (esperados == "T3") Assert.Equal(new DateTime(2024, 3, 5, 11, 0, 0).ToString(), lista[0].FechaInicio);
        }

        [Fact]
        public void PedidosListarMesa_ReadsTheRowsPastTheFirstSegment()
        {
            string ruc = Datos.Nuevo("20", 11);
            // A table-storage query returns at most 1000 entities per segment, so 1001 rows are
            // found only when the continuation token is followed.
            for (int i = 1; i <= 1001; i++) Pedido(ruc, "T" + i, "001", 5, "ABIERTO", new DateTime(2024, 3, 5, 15, 0, 0));

            Assert.Equal(1001, new ServicioCore().PedidosListarMesa(ruc, "5").Count);
        }

        [Fact]
        public void ListarQr_And_ListarMesaGenerada_ListTheTablesWithoutAndWithTheirCodes()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The sede folder is S1 while the calls pass "s1", so the folder name is upper-cased;
            // the second table has no identifier or URL.
            Datos.Blob(C, "fe/PE/" + ruc + "/LISTA-MESAS-QR/S1/" + ruc + ".json", "[{\"numeroMesa\":1,\"QR\":\"iVBOR1\",\"identificador\":\"m1\",\"UrlQr\":\"http://127.0.0.1/m1\"},{\"numeroMesa\":2,\"QR\":\"iVBOR2\"}]");
            var servicio = new ServicioCore();

            var sinQr = servicio.ListarQr(ruc, "s1");
            var conQr = servicio.ListarMesaGenerada(ruc, "s1");

            // ListarQr keeps the number and identifier but drops the QR text, while
            // ListarMesaGenerada keeps the QR; for a missing folder the first gives null and the
            // second an empty list.
            Assert.Equal("1:m1:,2::", string.Join(",", sinQr.Select(m => m.numeroMesa + ":" + m.identificador + ":" + m.QR)));
            Assert.Equal("1:iVBOR1,2:iVBOR2", string.Join(",", conQr.Select(m => m.numeroMesa + ":" + m.QR)));
            Assert.Null(servicio.ListarQr(ruc, "S2"));
            Assert.Empty(servicio.ListarMesaGenerada(ruc, "S2"));
        }

        private static string Carta(string ruc)
        {
            // Three categories, with products of branch 001 only in C1 (Chicha) and C3 (Lomo); the
            // product file uses the short keys ID, DE, CA and PU.
            Datos.Blob(C, "fe/PE/" + ruc + "/INVENTARIOCATEGORIA-CARTA/" + ruc + ".json", "[{\"cod_Id\":\"C1\",\"nombre\":\"Bebidas\"},{\"cod_Id\":\"C2\",\"nombre\":\"Postres\"},{\"cod_Id\":\"C3\",\"nombre\":\"Platos\"}]");
            Datos.Blob(C, "fe/PE/" + ruc + "/PRODUCTO/PRODUCTOS-" + ruc + "-001.json", "[{\"ID\":\"P2\",\"DE\":\"Chicha\",\"CA\":\"C1\",\"PU\":4.5},{\"ID\":\"P1\",\"DE\":\"Lomo\",\"CA\":\"C3\",\"PU\":30}]");
            return ruc;
        }

        [Fact]
        public void ObteneCategoriaInventario_MarksTheCategoriesWithProducts()
        {
            string ruc = Carta(Datos.Nuevo("20", 11));

            var lista = new ServicioCore().ObteneCategoriaInventario(ruc, "001");

            // Categories keep their file order, and C2 has no product, so it is marked False.
            Assert.Equal("C1:True,C2:False,C3:True", string.Join(",", lista.Select(c => c.cod_Id + ":" + c.tieneProductos)));
        }

        [Theory]
        [InlineData("001", "C1,C3")]
        [InlineData("002", "")]
        public void ObteneCategoriaInventarioCarta_ListsOnlyCategoriesWithProductsOfTheBranch(string sede, string esperados)
        {
            string ruc = Carta(Datos.Nuevo("20", 11));

            var lista = new ServicioCore().ObteneCategoriaInventarioCarta(ruc, sede);

            Assert.Equal(esperados, string.Join(",", lista.Select(c => c.cod_Id)));
        }

        [Fact]
        public void ObtenerInventarioCatalogo_GivesTheBranchProductsSortedById()
        {
            string ruc = Carta(Datos.Nuevo("20", 11));
            var servicio = new ServicioCore();

            var lista = servicio.ObtenerInventarioCatalogo(ruc, "001");

            // The file lists P2 before P1, so the result is sorted by Id, and DE and PU map to
            // Descripcion and Precio.
            Assert.Equal("P1:Lomo:30,P2:Chicha:4.5", string.Join(",", lista.Select(p => p.Id + ":" + p.Descripcion + ":" + p.Precio)));
            Assert.Empty(servicio.ObtenerInventarioCatalogo(ruc, "002"));
        }
    }
}
