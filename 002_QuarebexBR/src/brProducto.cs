/*
 * Reads product data for an issuer from three sources: SQL Server through daProducto, per-branch
 * JSON blobs in storage, and Azure table entities holding stock figures. The SQL methods each open
 * a fresh connection from Cadena into the inherited conn field, run one daProducto query and close
 * it. The storage methods go through brGenerico helpers for blob download and table listing. Each
 * method catches its exceptions and logs them, either to the RutaLog file or through GuardarLog.
 * It then returns whatever it had built so far, often an empty list, an empty stock or zero.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Quarebex.BE;
using Quarebex.DA;
using Newtonsoft.Json;
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BR
{
    public class brProducto : brGenerico
    {
        /// <summary>
        /// All five filters go straight to daProducto.fListar; this layer adds no validation, so
        /// null or empty values reach the query as given.
        /// </summary>
        public List<beProducto> Listar(string Ruc, string Rubro, string Sede, string Descripcion, string Codigo)
        {
            daProducto cntClase = new daProducto();
            List<beProducto> entLista = new List<beProducto>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    entLista = cntClase.fListar(conn, Ruc, Rubro, Sede, Descripcion, Codigo);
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
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }
        /// <summary>
        /// lenPage and nowPage are forwarded untouched to fListarProducto, which receives the whole
        /// beProducto as its filter.
        /// </summary>
        public List<beProducto> ListarProducto(beProducto Producto, int lenPage, int nowPage)
        {
            List<beProducto> entLista = new List<beProducto>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    daProducto cntClase = new daProducto();
                    entLista = cntClase.fListarProducto(conn, Producto, lenPage, nowPage);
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
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }

        public List<beProductoStorage> ListarProductoXSucursal(string Ruc, string CodigoSucursal)
        {

            List<beProductoStorage> entLista = new List<beProductoStorage>();
            try
            {
                JsonSerializerSettings Settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                System.IO.Stream ms = new System.IO.MemoryStream();
                ms.Position = 0;
                // Blob path example: Ruc "20100" and CodigoSucursal "01" give folder
                // "PE/20100/PRODUCTO" and file "PRODUCTOS-20100-01.json".
                DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, "PE/" + Ruc + "/PRODUCTO", "PRODUCTOS-" + Ruc + "-" + CodigoSucursal + ".json");
                // Rewound to 0 after DescargaBlob fills the stream so that ReadToEnd starts at the
                // first downloaded byte.
                ms.Position = 0;
                string data = new StreamReader(ms, Encoding.Default).ReadToEnd();
                ms.Dispose();
                JsonSerializerSettings settings = Settings;
                // Nulls, default values and unknown JSON members are ignored while binding to
                // beProductoStorage; a blob holding JSON null yields an empty list instead of null
                // through the ?? fallback.
                entLista = JsonConvert.DeserializeObject<List<beProductoStorage>>(data, settings) ?? new List<beProductoStorage>();
            }
            catch (Exception ex)
            {
                // Any exception from the download or the deserialization lands here, and the empty
                // list created at the start is returned.
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return entLista;


        }
        /// <summary>
        /// Returns 0 both when the query reports no products and when it fails, since the catch
        /// leaves the initial value untouched.
        /// </summary>
        public int CantidadProducto(beProducto Producto)
        {
            int CantidadProducto = 0;
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    daProducto cntClase = new daProducto();
                    CantidadProducto = cntClase.fCantidadProducto(conn, Producto);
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
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return CantidadProducto;
        }

        /// <summary>
        /// Like Listar but without the description and code filters, calling
        /// daProducto.fListarProdCat.
        /// </summary>
        public List<beProducto> ListarProdCat(string Ruc, string Rubro, string Sede)
        {
            daProducto cntClase = new daProducto();
            List<beProducto> entLista = new List<beProducto>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    entLista = cntClase.fListarProdCat(conn, Ruc, Rubro, Sede);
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
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }

        public beStock ObtenerStock(string IdEmisor, string Sucursal, string IdProducto)
        {
            // Inputs starts as an empty list so callers can enumerate it even when no entity is
            // found or the lookup fails.
            var Stock = new beStock() { Inputs = new List<InputStock>() };
            try
            {
                // Keys are built from the arguments: IdEmisor "E1", Sucursal "S2" and IdProducto
                // "P3" give PartitionKey "E1-S2" and RowKey "E1-S2-P3".
                var Tabla = new brGenerico().ListarTabla(new brGenerico().TablaQuarebexDoc("producto"), "PartitionKey", IdEmisor + "-" + Sucursal, "RowKey", IdEmisor + "-" + Sucursal + "-" + IdProducto);
                if (Tabla == null) Tabla = new List<DynamicTableEntity>();
                foreach (var producto in Tabla)
                {
                    // With more than one entity, each overwrites Stock, so the last one wins,
                    // while its inputs are appended after the earlier ones.
                    Stock.Stock = producto.Properties["stock"].DoubleValue;
                    // Inputs are stored as separate string properties I_0 to I_{n-1}, each holding
                    // one JSON-serialised InputStock; with CantidadInputs 3 the loop reads I_0,
                    // I_1 and I_2.
                    var cantInputs = producto.Properties["CantidadInputs"].Int32Value;
                    for (int i = 0; i < cantInputs; i++)
                    {
                        // A missing I_n, stock or CantidadInputs property throws
                        // KeyNotFoundException; the catch logs it and Stock is returned with what
                        // was read before that point.
                        var inputs = JsonConvert.DeserializeObject<InputStock>(producto.Properties[$"I_{i}"].StringValue);
                        Stock.Inputs.Add(inputs);
                    }
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ObtenerStock");
            }
            return Stock;
        }

        public List<JsonStockProducto> ObtenerStockJson(string IdEmisor, string Sucursal)
        {
            List<JsonStockProducto> productosLista = new List<JsonStockProducto>();
            JsonStockProducto productoStock = new JsonStockProducto();
            try
            {
                // Only a PartitionKey value is passed, unlike ObtenerStock, so no RowKey narrows
                // the query to one product.
                var Tabla = new brGenerico().ListarTablaJson(new brGenerico().TablaQuarebexDoc("producto"), "PartitionKey", IdEmisor + "-" + Sucursal);
                if (Tabla == null) Tabla = new List<DynamicTableEntity>();
                foreach (var producto in Tabla)
                {
                    // A fresh object per entity keeps list entries from sharing state; entities
                    // without a stock property are still added, with Stock and Producto left at
                    // their defaults.
                    productoStock = new JsonStockProducto();
                    if (producto.Properties.ContainsKey("stock"))
                    {
                        productoStock.Stock = producto.Properties["stock"].DoubleValue;
                        // The product code is whatever follows the "{IdEmisor}-{Sucursal}-" prefix
                        // of the RowKey. A shorter RowKey throws, which aborts the whole listing.
                        var codigoProducto = producto.RowKey.Substring((IdEmisor + "-" + Sucursal + "-").Length);
                        productoStock.Producto = codigoProducto;
                    }
                    productosLista.Add(productoStock);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ObtenerStockJson");
            }
            return productosLista;
        }

        public List<ReduccionStock> ObtenerStockReducido(string IdEmisor, string Sucursal, string IdProducto)
        {
            List<ReduccionStock> productosLista = new List<ReduccionStock>();
            ReduccionStock reduccion = new ReduccionStock();

            try
            {
                // Selects by the idEmisor and idSucursal columns rather than by keys; a null
                // IdEmisor is sent as an empty string.
                var Tabla = new brGenerico().ListarTabla(new brGenerico().TablaQuarebexDoc("StockProductoReducido"), "idEmisor", IdEmisor ?? "", "idSucursal", Sucursal);
                if (Tabla == null) Tabla = new List<DynamicTableEntity>();
                foreach (var producto in Tabla)
                {
                    reduccion = new ReduccionStock();
                    // Each property is read by name, so one entity missing any of them throws and
                    // stops the loop; the entries added before it are still returned after
                    // logging.
                    reduccion.Stock = producto.Properties["cantidadReducida"].DoubleValue;
                    reduccion.idProducto = producto.Properties["idProducto"].StringValue;
                    reduccion.sucursal = producto.Properties["idSucursal"].StringValue;
                    reduccion.Motivo = producto.Properties["motivo"].StringValue;
                    reduccion.Usuario = producto.Properties["usuario"].StringValue;
                    reduccion.idEntrada = producto.Properties["idEntrada"].StringValue;
                    reduccion.precio = producto.Properties["precio"].DoubleValue;
                    // The date is taken from the entity's PartitionKey, not from a property.
                    reduccion.fecha = producto.PartitionKey;

                    reduccion.producto = producto.Properties["producto"].StringValue;
                    productosLista.Add(reduccion);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ObtenerStock");
            }
            return productosLista;
        }
    }
}
