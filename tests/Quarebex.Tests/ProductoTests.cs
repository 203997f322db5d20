/*
 * Checks how the service reads products and categories from three places: the SQL inventory
 * tables, per-branch JSON files in blob storage, and the Azure tables that hold stock and stock
 * reductions. Producto and Categoria insert SQL rows with fixed prices and descriptions. Stock
 * writes a producto table row whose inputs are serialized InputStock objects, and Reduccion writes
 * one StockProductoReducido row per reduction. Each test seeds a fresh RUC, builds ServicioCore
 * and compares codes or joined strings, so both filtering and order are checked. The last test
 * ties the two tables together: the stored stock equals the inputs less the reductions.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using Quarebex.BE;
using Quarebex.Servicio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// Products, inventory catalogue and stock: SQL inventory, branch files and the stock tables.
    /// </summary>
    public class ProductoTests
    {
        /// <summary>
        /// Blob container that the branch product and category files are read from.
        /// </summary>
        public const string Contenedor = "quarebexdoc";

        /// <summary>
        /// Every product gets valor unitario 10.00, precio unitario 11.80, ICBPER true and the same
        /// SUNAT code. Only code, description, rubro, branch, unit, affectation and category vary,
        /// with rubro 1 and branch '001' as defaults.
        /// </summary>
        public static void Producto(string ruc, string codigo, string descripcion, int rubro = 1, string sede = "001", string unidad = "NIU", string afectacion = "10", string categoria = null)
        {
            Datos.Sql("insert into dbo.inventario (emis_idemisor, inve_codigo, inve_codigosunat, inve_descripcion, inve_valorunitario, inve_preciounitario, inve_porcentajeotrocargo, inve_unidad, inve_afectacion, inve_icbper, inve_precioid, rubr_idrubro, sucu_idsucursal, icat_id) values (@p0, @p1, '43211503', @p2, 10.00, 11.80, 0, @p3, @p4, true, 1, @p5, @p6, @p7)",
                ruc, codigo, descripcion, unidad, afectacion, rubro, sede, categoria);
        }

        public static void Categoria(string ruc, string id, string nombre, int rubro)
        {
            // The description is the name plus ' (desc)', which ProductoCat_Listar later returns
            // as CategoriaDes.
            Datos.Sql("insert into dbo.inventario_categoria (emis_idemisor, icat_id, icat_nombre, icat_descripcion, rubr_idrubro) values (@p0, @p1, @p2, @p2 || ' (desc)', @p3)", ruc, id, nombre, rubro);
        }

        /// <summary>
        /// A row of the Azure table producto: stock and its inputs as I_0..I_n JSON.
        /// </summary>
        public static void Stock(string ruc, string sede, string producto, double stock, params InputStock[] entradas)
        {
            // PartitionKey {ruc}-{sede} and RowKey {ruc}-{sede}-{producto} give one row per
            // product and branch.
            var fila = new DynamicTableEntity(ruc + "-" + sede, ruc + "-" + sede + "-" + producto);
            fila.Properties["stock"] = new EntityProperty(stock);
            // CantidadInputs tells the reader how many I_ properties to read; with two entries the
            // row holds I_0 and I_1.
            fila.Properties["CantidadInputs"] = new EntityProperty(entradas.Length);
            for (int i = 0; i < entradas.Length; i++) fila.Properties["I_" + i] = new EntityProperty(JsonConvert.SerializeObject(entradas[i]));
            Datos.Fila("producto", fila);
        }

        /// <summary>
        /// A row of StockProductoReducido; the PartitionKey is the day of the reduction.
        /// </summary>
        public static void Reduccion(string ruc, string sede, string fecha, string producto, string entrada, double cantidad, string motivo = "VENTA")
        {
            // The day is the PartitionKey and a fresh GUID the RowKey, so two reductions on the
            // same day do not overwrite each other.
            var fila = new DynamicTableEntity(fecha, Guid.NewGuid().ToString("N"));
            fila.Properties["idEmisor"] = new EntityProperty(ruc);
            fila.Properties["idSucursal"] = new EntityProperty(sede);
            fila.Properties["idProducto"] = new EntityProperty(producto);
            fila.Properties["idEntrada"] = new EntityProperty(entrada);
            fila.Properties["cantidadReducida"] = new EntityProperty(cantidad);
            // Price, user and product label are fixed. Only keys, product, input, quantity and
            // reason vary.
            fila.Properties["precio"] = new EntityProperty(11.8);
            fila.Properties["motivo"] = new EntityProperty(motivo);
            fila.Properties["usuario"] = new EntityProperty("caja1");
            fila.Properties["producto"] = new EntityProperty("Producto " + producto);
            Datos.Fila("StockProductoReducido", fila);
        }

        /// <summary>
        /// Only P1 and P2 are in branch '001' and rubro 1, which the call asks for; P3 is in branch
        /// 002 and P4 in rubro 2. A description of "0" acts like an empty one, "lapiz" matches
        /// "Lapiz azul" regardless of case, and an unknown code gives an empty list.
        /// </summary>
        [Theory]
        [InlineData("", "", "P1,P2")]
        [InlineData("0", "", "P1,P2")]
        [InlineData("lapiz", "", "P1")]
        [InlineData("", "P2", "P2")]
        [InlineData("", "P9", "")]
        public void Producto_Listar_FiltersTheBranchItemsByDescriptionAndCode(string descripcion, string codigo, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            Producto(ruc, "P1", "Lapiz azul");
            Producto(ruc, "P2", "Cuaderno");
            Producto(ruc, "P3", "Lapiz rojo", sede: "002");
            Producto(ruc, "P4", "Lapiz negro", rubro: 2);

            // Arguments are the RUC, rubro "1", branch "001", then description and code.
            var lista = new ServicioCore().Producto_Listar(ruc, "1", "001", descripcion, codigo);

            Assert.Equal(esperados, string.Join(",", lista.Select(p => p.Codigo)));
            // The price returned is the inventory's 11.80 precio unitario, not the 10.00 unit
            // value.
            Assert.All(lista, p => Assert.Equal(11.80m, p.PrecioUnitario));
        }

        [Fact]
        public void ProductoCat_Listar_GivesUnitAffectationAndCategoryNames()
        {
            string ruc = Datos.Nuevo("20", 11);
            // These rows give the descriptions for unit NIU and affectation 10. On conflict do
            // nothing lets the statement pass when the rows already exist.
            Datos.Sql("insert into dbo.catalogo (cata_idcatalogo, cata_id, cata_descripcion) values ('03', 'NIU', 'UNIDAD (BIENES)'), ('07', '10', 'Gravado - Operacion Onerosa') on conflict do nothing");
            Categoria(ruc, "C1", "Bebidas", 1);
            Producto(ruc, "P1", "Gaseosa", categoria: "C1");

            var p = new ServicioCore().ProductoCat_Listar(ruc, "1", "001").Single();

            Assert.Equal("P1", p.Codigo);
            // Checked only for being non-empty, since an existing catalogue row keeps its own text
            // under on conflict do nothing.
            Assert.False(string.IsNullOrEmpty(p.UnidadDes));
            Assert.False(string.IsNullOrEmpty(p.AfectacionDes));
            // Category id, name and description come from the Categoria row linked through
            // icat_id.
            Assert.Equal(new[] { "C1", "Bebidas", "Bebidas (desc)" }, new[] { p.CategoriaID, p.Categoria, p.CategoriaDes });
            Assert.True(p.Icbper);
        }

        /// <summary>
        /// Codes sort as A1, A2, A3, B0, B1, and the unfiltered count is 5, so this listing spans
        /// every branch and rubro of the issuer. With pages of 2, page 1 gives A1,A2 and page 3
        /// gives the fifth item, B1, while page 2 of 10 is empty. Code "A" keeps the three A codes,
        /// and "mesa" matches both Mesa rows regardless of case.
        /// </summary>
        [Theory]
        [InlineData("", "", "2", "1", "A1,A2", 5)]
        [InlineData("", "", "2", "3", "B1", 5)]
        [InlineData("", "", "10", "2", "", 5)]
        [InlineData("A", "", "10", "1", "A1,A2,A3", 3)]
        [InlineData("", "mesa", "2", "1", "A3,B1", 2)]
        public void InventarioProducto_Listar_PagesTheFilteredListAndCantidadCountsIt(string codigo, string descripcion, string lenPage, string nowPage, string esperados, int cantidad)
        {
            string ruc = Datos.Nuevo("20", 11);
            Producto(ruc, "A1", "Silla");
            Producto(ruc, "A2", "Sillon", sede: "002");
            Producto(ruc, "A3", "Mesa grande");
            Producto(ruc, "B0", "Escritorio", rubro: 2);
            Producto(ruc, "B1", "Mesa chica");
            var servicio = new ServicioCore();

            // The empty strings are filters left unset. lenPage and nowPage arrive as text.
            var pagina = servicio.InventarioProducto_Listar(ruc, codigo, "", "", "", descripcion, "", "", lenPage, nowPage);
            // The count takes the same filters without paging, so it stays 5 even on a page that
            // shows one item or none.
            int total = new ServicioCore().InventarioProducto_Cantidad(ruc, codigo, "", "", "", descripcion, "", "");

            Assert.Equal(esperados, string.Join(",", pagina.Select(p => p.Codigo)));
            Assert.Equal(cantidad, total);
            // Item numbers continue across pages: first = (nowPage − 1) × lenPage + 1, so page 3
            // of 2 starts at 5 and page 1 starts at 1.
            long primero = (Convert.ToInt64(nowPage) - 1) * Convert.ToInt64(lenPage) + 1;
            Assert.Equal(Enumerable.Range(0, pagina.Count).Select(i => primero + i), pagina.Select(p => p.Item));
        }

        /// <summary>
        /// C1 and C2 are rubro 1 and C3 is rubro 2. Pages of 2 give C1,C2 and then C3, while code
        /// C2 and rubro "2" each leave a single category.
        /// </summary>
        [Theory]
        [InlineData("", "", "2", "1", "C1,C2")]
        [InlineData("", "", "2", "2", "C3")]
        [InlineData("C2", "", "10", "1", "C2")]
        [InlineData("", "2", "10", "1", "C3")]
        public void InventarioProductoCategoria_Listar_PagesTheIssuersCategories(string codigo, string rubro, string lenPage, string nowPage, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            // This row gives RubroDes its text, and on conflict do nothing lets it already exist.
            Datos.Sql("insert into dbo.rubro (rubr_idrubro, rubr_descripcion) values (2, 'RESTAURANTE') on conflict do nothing");
            Categoria(ruc, "C1", "Bebidas", 1);
            Categoria(ruc, "C2", "Postres", 1);
            Categoria(ruc, "C3", "Platos", 2);

            var lista = new ServicioCore().InventarioProductoCategoria_Listar(ruc, codigo, rubro, lenPage, nowPage);

            Assert.Equal(esperados, string.Join(",", lista.Select(c => c.Codigo)));
            Assert.All(lista, c => Assert.Equal(ruc, c.EmisorId));
            // Only rubro 2 has a row inserted here, so only those categories are checked for a
            // description.
            Assert.All(lista.Where(c => c.Rubro == 2), c => Assert.False(string.IsNullOrEmpty(c.RubroDes)));
        }

        [Fact]
        public void InventarioProductoCategoria_Listar_Sucursal_ReadsTheBranchFile()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The branch file CATEGORIAS-{ruc}-{sede}.json under PRODUCTO uses the short keys ID,
            // NO and RU. The second entry has no RU and reads back as rubro 0.
            Datos.Blob(Contenedor, "fe/PE/" + ruc + "/PRODUCTO/CATEGORIAS-" + ruc + "-001.json", "[{\"ID\":\"C1\",\"NO\":\"Bebidas\",\"RU\":2},{\"ID\":\"C2\",\"NO\":\"Postres\"}]");
            var servicio = new ServicioCore();

            var lista = servicio.InventarioProductoCategoria_Listar_Sucursal(ruc, "001");

            Assert.Equal("C1:Bebidas:2,C2:Postres:0", string.Join(",", lista.Select(c => c.Codigo + ":" + c.Nombre + ":" + c.Rubro)));
            // With no file for branch 002 the result is an empty list.
            Assert.Empty(servicio.InventarioProductoCategoria_Listar_Sucursal(ruc, "002"));
        }

        [Fact]
        public void InventarioProducto_Listar_Sucursal_ReadsTheBranchFile()
        {
            string ruc = Datos.Nuevo("20", 11);
            // PRODUCTOS-{ruc}-{sede}.json maps ID, DE, PU, CA and ST onto Id, Descripcion, Precio,
            // Categoria and Stock.
            Datos.Blob(Contenedor, "fe/PE/" + ruc + "/PRODUCTO/PRODUCTOS-" + ruc + "-001.json", "[{\"ID\":\"P1\",\"DE\":\"Gaseosa\",\"PU\":3.5,\"CA\":\"C1\",\"ST\":12.5}]");
            var servicio = new ServicioCore();

            var p = servicio.InventarioProducto_Listar_Sucursal(ruc, "001").Single();

            Assert.Equal(new object[] { "P1", "Gaseosa", 3.5, "C1", 12.5 }, new object[] { p.Id, p.Descripcion, p.Precio, p.Categoria, p.Stock });
            Assert.Empty(servicio.InventarioProducto_Listar_Sucursal(ruc, "002"));
        }

        [Fact]
        public void InventarioStock_Obtener_GivesTheStockWithItsInputs()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Two inputs, 10 and 5.5, sit behind a stored stock of 12.5, and the read returns them
            // in I_0, I_1 order.
            Stock(ruc, "001", "P1", 12.5, new InputStock { IdEntrada = "E1", Cantidad = 10, Fecha = new DateTime(2024, 3, 1) }, new InputStock { IdEntrada = "E2", Cantidad = 5.5 });
            var servicio = new ServicioCore();

            var stock = servicio.InventarioStock_Obtener(ruc, "001", "P1");
            // P9 has no row, yet the result is still an object, with Stock null and an empty input
            // list.
            var ninguno = servicio.InventarioStock_Obtener(ruc, "001", "P9");

            Assert.Equal(12.5, stock.Stock);
            Assert.Equal("E1:10,E2:5.5", string.Join(",", stock.Inputs.Select(i => i.IdEntrada + ":" + i.Cantidad)));
            Assert.Null(ninguno.Stock);
            Assert.Empty(ninguno.Inputs);
        }

        [Theory]
        [InlineData("001")]
        [InlineData("0001")]
        public void JsonInventarioObtenerStock_ListsTheStockOfEachProductOfTheBranch(string sede)
        {
            string ruc = Datos.Nuevo("20", 11);
            // The branch code is used as given, whether three or four digits long.
            Stock(ruc, sede, "P1", 4.5);
            Stock(ruc, sede, "P2", 7.25);
            // P3 belongs to branch 009 and must not appear in the list.
            Stock(ruc, "009", "P3", 1.5);

            var lista = new ServicioCore().JsonInventarioObtenerStock(ruc, sede);

            // Sorted by product before comparing.
            Assert.Equal("P1:4.5,P2:7.25", string.Join(",", lista.OrderBy(p => p.Producto).Select(p => p.Producto + ":" + p.Stock)));
        }

        [Fact]
        public void ReduccionStock_Obtener_ListsTheReductionsOfTheBranch()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Two reductions for branch 001 on different days, one of them a MERMA, and one
            // reduction for branch 002.
            Reduccion(ruc, "001", "2024-03-01", "P1", "E1", 2.5);
            Reduccion(ruc, "001", "2024-03-02", "P2", "E2", 1.5, "MERMA");
            Reduccion(ruc, "002", "2024-03-01", "P1", "E3", 9.5);

            // P1 is passed, yet both the P1 and the P2 reduction of branch 001 come back. Each
            // result's fecha is the row's PartitionKey and its Stock is the cantidadReducida.
            var lista = new ServicioCore().ReduccionStock_Obtener(ruc, "001", "P1");

            Assert.Equal("2024-03-01:P1:E1:2.5:VENTA:001,2024-03-02:P2:E2:1.5:MERMA:001", string.Join(",", lista.OrderBy(r => r.fecha).Select(r => r.fecha + ":" + r.idProducto + ":" + r.idEntrada + ":" + r.Stock + ":" + r.Motivo + ":" + r.sucursal)));
            // A branch with no reductions gives an empty list.
            Assert.Empty(new ServicioCore().ReduccionStock_Obtener(ruc, "003", "P1"));
        }

        [Fact]
        public void Stock_IsTheInputsLessTheReductions()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Inputs add to 10.5 + 5.5 = 16 and the reductions below to 2.5 + 2.0 = 4.5, so the
            // stored stock is 16 − 4.5 = 11.5.
            Stock(ruc, "001", "P1", 11.5, new InputStock { IdEntrada = "E1", Cantidad = 10.5 }, new InputStock { IdEntrada = "E2", Cantidad = 5.5 });
            Reduccion(ruc, "001", "2024-03-01", "P1", "E1", 2.5);
            Reduccion(ruc, "001", "2024-03-02", "P1", "E2", 2.0);
            var servicio = new ServicioCore();

            var stock = servicio.InventarioStock_Obtener(ruc, "001", "P1");
            // Filtered to P1 here because the reduction read returns the whole branch.
            var reducido = servicio.ReduccionStock_Obtener(ruc, "001", "P1").Where(r => r.idProducto == "P1").Sum(r => r.Stock);

            // Compares the stored stock with the inputs less the reductions: 11.5 = 16 − 4.5.
            Assert.Equal(stock.Stock, stock.Inputs.Sum(i => i.Cantidad) - reducido);
        }
    }
}
