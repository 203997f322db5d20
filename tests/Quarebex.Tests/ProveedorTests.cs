/*
 * Checks the supplier side of the service against Azure tables seeded per test. It covers the
 * supplier list and single-supplier lookup, payments filtered by creation date, the items of one
 * supplier invoice, and the token flow that stores a code and mails it. Table names carry the
 * issuer RUC (PROVEEDORES{ruc}ESAVDOC, RPPROVEEDORES{ruc}T and RPPROVEEDORES{ruc}D), while
 * TokenProveedores is a single table for all issuers. The token test reads back the stored row and
 * the written message, and checks that the mail links the stored code. Several service methods
 * return tasks, which are waited on with .Result.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json.Linq;
using Quarebex.Servicio.Core;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    /// <summary>
    /// The supplier portal: an issuer's suppliers, their payments and invoice items, and the access token mailed to a
    /// supplier.
    /// </summary>
    public class ProveedorTests
    {
        // Where the HTTP stand-in (stubs/Http) keeps each message the mail API receives.
        private const string Buzon = "/tmp/quarebex/mail";

        /// <summary>
        /// One row per supplier, with PartitionKey PROVEEDOR and the supplier's id as RowKey.
        /// Estado is left out when null, so the read of a row without it can be checked.
        /// </summary>
        private static void Proveedor(string ruc, string id, string razonSocial, string correo, string estado)
        {
            var fila = new DynamicTableEntity("PROVEEDOR", id);
            fila.Properties["TipoDocumento"] = new EntityProperty("6");
            fila.Properties["RazonSocial"] = new EntityProperty(razonSocial);
            fila.Properties["Correo"] = new EntityProperty(correo);
            fila.Properties["FechaPedido"] = new EntityProperty("2024-03-01");
            if (estado != null) fila.Properties["Estado"] = new EntityProperty(estado);
            Datos.Fila("PROVEEDORES" + ruc + "ESAVDOC", fila);
        }

        [Fact]
        public void ListaProveedores_ListsTheIssuersSuppliers()
        {
            string ruc = Datos.Nuevo("20", 11), a = Datos.Nuevo("20", 11), b = Datos.Nuevo("10", 11);
            Proveedor(ruc, a, "INSUMOS SAC", "compras@insumos.example", "ACTIVO");
            Proveedor(ruc, b, "JUAN PEREZ", "juan@perez.example", null);
            var servicio = new ServicioCore();

            var lista = servicio.ListaProveedores(ruc).Result;

            Assert.Equal(2, lista.Count);
            // Telefono is never stored and reads back as an empty string, while FechaPedido comes
            // back as the stored text.
            Assert.Contains(lista, p => p.idProveedor == a && p.razonSocial == "INSUMOS SAC" && p.estado == "ACTIVO" && p.fechaPedido == "2024-03-01" && p.telefono == "");
            // A row without Estado is reported as INACTIVO.
            Assert.Contains(lista, p => p.idProveedor == b && p.estado == "INACTIVO");
            // An issuer with no supplier rows gives an empty list.
            Assert.Empty(servicio.ListaProveedores(Datos.Nuevo("20", 11)).Result);
        }

        [Fact]
        public void ListaProveedoresxId_ReturnsOnlyThatSupplier()
        {
            string ruc = Datos.Nuevo("20", 11), a = Datos.Nuevo("20", 11), b = Datos.Nuevo("20", 11);
            Proveedor(ruc, a, "INSUMOS SAC", "compras@insumos.example", "ACTIVO");
            Proveedor(ruc, b, "OTRO SAC", "otro@otro.example", "ACTIVO");
            var servicio = new ServicioCore();

            // Only the row whose RowKey is a comes back, with its name and mail.
            var p = Assert.Single(servicio.ListaProveedoresxId(ruc, a).Result);
            Assert.Equal("INSUMOS SAC", p.razonSocial);
            Assert.Equal("compras@insumos.example", p.correo);
            // An empty id matches no row and gives an empty list.
            Assert.Empty(servicio.ListaProveedoresxId(ruc, "").Result);
        }

        [Fact]
        public void ListarPagosProveedor_ListsThePaymentsCreatedWithinTheDates()
        {
            string ruc = Datos.Nuevo("20", 11), proveedor = Datos.Nuevo("20", 11);
            // Payments are keyed by creation day. Numbers 1 and 2 fall on the first and last day
            // asked for, 3 falls one day after and 4 one day before, so the range includes both
            // ends.
            foreach (var (numero, creado) in new[] { (1, "2024-03-01"), (2, "2024-03-31"), (3, "2024-04-01"), (4, "2024-02-29") })
            {
                var fila = new DynamicTableEntity(creado, numero.ToString());
                fila.Properties["IdProveedor"] = new EntityProperty(proveedor);
                fila.Properties["Proveedor"] = new EntityProperty("INSUMOS SAC");
                fila.Properties["Serie"] = new EntityProperty("F001");
                fila.Properties["Numero"] = new EntityProperty(numero);
                fila.Properties["Moneda"] = new EntityProperty("PEN");
                fila.Properties["IdCat01"] = new EntityProperty("01");
                fila.Properties["Importe"] = new EntityProperty(118.5);
                fila.Properties["Aprobacion"] = new EntityProperty("APROBADO");
                fila.Properties["FechaEmision"] = new EntityProperty(new DateTime(2024, 2, 28, 0, 0, 0, DateTimeKind.Utc));
                fila.Properties["HoraEmision"] = new EntityProperty("10:15:00");
                fila.Properties["FechaCreacion"] = new EntityProperty(creado);
                // Each payment is its own row, with the number as RowKey.
                Datos.Fila("RPPROVEEDORES" + ruc + "T", fila);
            }
            var servicio = new ServicioCore();

            var pagos = servicio.ListarPagosProveedor(ruc, "2024-03-01", "2024-03-31");

            // Numbers come back as text and are sorted here, so query order is not checked.
            Assert.Equal(new[] { "1", "2" }, pagos.Select(p => p.Numero).OrderBy(n => n));
            // Both matching rows share supplier, amount and issue date, so either one can come
            // first.
            var pago = pagos[0];
            Assert.Equal(proveedor, pago.IdProveedor);
            // Importe arrives as a string and is parsed here. FechaEmision is the stored date
            // joined with HoraEmision.
            Assert.Equal(118.5, double.Parse(pago.Importe));
            Assert.Equal("2024-02-28 10:15:00", pago.FechaEmision);
            // No Motivo property is written, and the result keeps it null.
            Assert.Null(pago.Motivo);
            Assert.Empty(servicio.ListarPagosProveedor(Datos.Nuevo("20", 11), "2024-03-01", "2024-03-31"));
        }

        [Fact]
        public void GenerarTokenProveedor_StoresTheTokenAndMailsItToTheSupplier()
        {
            // The mail address embeds the supplier id, so the message can be picked out of a
            // folder other tests also write to.
            string ruc = Datos.Nuevo("20", 11), id = Datos.Nuevo("20", 11), correo = "ventas@p" + id + ".example";
            Proveedor(ruc, id, "INSUMOS SAC", correo, "ACTIVO");

            string mensaje = new ServicioCore().GenerarTokenProveedor(ruc, id, out bool enviado);

            Assert.True(enviado);
            // The address is shown masked: in "ventas" the second and third letters become **
            // (v**tas) and the rest stays unchanged.
            Assert.Equal("El link con el codigo token ha sido enviado a v**tas@p" + id + ".example", mensaje);
            // The token row's RowKey is {issuer}-{supplier}. It stores the supplier id as Ruc, the
            // mail address as Usuario, and the supplier's name.
            var token = Datos.Cuenta.CreateCloudTableClient().GetTableReference("TokenProveedores")
                .ExecuteQuery(new TableQuery<DynamicTableEntity>().Where(TableQuery.GenerateFilterCondition("RowKey", "eq", ruc + "-" + id))).Single();
            string codigo = token.Properties["codigo"].StringValue;
            Assert.Equal(id, token.Properties["Ruc"].StringValue);
            Assert.Equal(correo, token.Properties["Usuario"].StringValue);
            Assert.Equal("INSUMOS SAC", token.Properties["razonSocial"].StringValue);
            // Expiracion must fall within two minutes either side of the current UTC time.
            Assert.InRange(DateTime.Parse(token.Properties["Expiracion"].StringValue), DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow.AddMinutes(2));
            // Each received message is a JSON file in Buzon, and Single fails if this address
            // appears in none of them or in more than one.
            var mail = Directory.GetFiles(Buzon, "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).Single(m => m.ToString().Contains(correo));
            Assert.Equal("ESAVDOC - TOKEN PROVEEDOR", (string)mail["subject"]);
            Assert.Equal(correo, (string)mail["mensaje"]["Destinatarios"][0]["email"]);
            // The html carries Codigo={code}, which ties the mail to the stored token.
            Assert.Contains("Codigo=" + codigo, (string)mail["mensaje"]["html"]);
        }

        [Fact]
        public void GenerarTokenProveedor_UnknownSupplier_SendsNothing()
        {
            string ruc = Datos.Nuevo("20", 11), id = Datos.Nuevo("20", 11);
            // Only a different supplier exists for this issuer, so the lookup by id finds nothing.
            Proveedor(ruc, Datos.Nuevo("20", 11), "OTRO SAC", "otro@otro.example", "ACTIVO");

            string mensaje = new ServicioCore().GenerarTokenProveedor(ruc, id, out bool enviado);

            Assert.False(enviado);
            // enviado is false and the message names the unregistered id.
            Assert.Equal("El proveedor " + id + " no se encuentra registrado.", mensaje);
        }

        [Fact]
        public void GetInfoProveedor_ReturnsTheNameOfTheSupplierHoldingAToken()
        {
            string id = Datos.Nuevo("20", 11);
            // The lookup receives only the supplier id and finds the row through its Ruc property.
            // The PartitionKey here is a timestamp and the RowKey an issuer-supplier pair.
            var fila = new DynamicTableEntity(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Datos.Nuevo("20", 11) + "-" + id);
            fila.Properties["Ruc"] = new EntityProperty(id);
            fila.Properties["razonSocial"] = new EntityProperty("INSUMOS SAC");
            Datos.Fila("TokenProveedores", fila);
            var servicio = new ServicioCore();

            Assert.Equal("INSUMOS SAC", servicio.GetInfoProveedor(id));
            // An id with no token gives an empty string, not null.
            Assert.Equal("", servicio.GetInfoProveedor(Datos.Nuevo("20", 11)));
        }

        [Fact]
        public void ListItemProveedores_ListsTheItemsOfOneSupplierInvoice()
        {
            string ruc = Datos.Nuevo("20", 11), proveedor = Datos.Nuevo("20", 11);
            // Four items: the wanted supplier's F001-5 (TORNILLO), its F001-6 and F002-5, and
            // another supplier's F001-5. Only TORNILLO matches supplier, series and number
            // together.
            foreach (var (prov, serie, numero, item) in new[] { (proveedor, "F001", 5, "TORNILLO"), (proveedor, "F001", 6, "TUERCA"), (proveedor, "F002", 5, "ARANDELA"), ("20000000001", "F001", 5, "CLAVO") })
            {
                // The supplier is the PartitionKey and is also written to the Provedor property.
                var fila = new DynamicTableEntity(prov, serie + numero + item);
                fila.Properties["Provedor"] = new EntityProperty(prov);
                fila.Properties["Serie"] = new EntityProperty(serie);
                fila.Properties["Numero"] = new EntityProperty(numero);
                fila.Properties["Descripcion"] = new EntityProperty(item);
                // Prices and quantity are stored as strings and read back as decimal 12 and 10 and
                // integer 3.
                fila.Properties["PrecioUnitario"] = new EntityProperty("12");
                fila.Properties["ValorUnitario"] = new EntityProperty("10");
                fila.Properties["Cantidad"] = new EntityProperty("3");
                fila.Properties["UnidadMedida"] = new EntityProperty("NIU");
                Datos.Fila("RPPROVEEDORES" + ruc + "D", fila);
            }
            var servicio = new ServicioCore();

            var item1 = Assert.Single(servicio.ListItemProveedores(proveedor, ruc, "F001", "5").Result);
            Assert.Equal("TORNILLO", item1.nombreItem);
            Assert.Equal(12m, item1.precio);
            Assert.Equal(10m, item1.valorUnitario);
            Assert.Equal(3, item1.stock);
            Assert.Equal("NIU", item1.unidad);
            // A number that is not numeric, such as "cinco", yields an empty list rather than an
            // exception.
            Assert.Empty(servicio.ListItemProveedores(proveedor, ruc, "F001", "cinco").Result);
        }
    }
}
