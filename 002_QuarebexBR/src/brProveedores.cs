/*
 * Reads supplier records for a client from storage tables named PROVEEDORES{id}ESAVDOC, where the
 * RowKey is the supplier id. It also reads the items of a supplier's document from the
 * RPPROVEEDORES{id}D table. The listing methods map each entity to beProveedores, turning absent
 * text properties into empty strings and a missing Estado into INACTIVO; ProveedorInfo keeps
 * absent values as null. Every method awaits the inherited table query, logs exceptions through
 * GuardarLog, and returns what it had built. A failure therefore shows up as an empty list, a
 * blank object or false.
 */
using Quarebex.BE;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quarebex.BR
{
    public class brProveedores : brGenerico
    {
        public async Task<List<beProveedores>> ListarProveedores(string emisorId)
        {

            List<beProveedores> Lista = new List<beProveedores>();
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                // All rows of the client's supplier table are read with no filter.
                List<DynamicTableEntity> Tabla = await ListarTablaAllAsync(TablaQuarebexDoc("PROVEEDORES" + emisorId + "ESAVDOC"));

                foreach (var item in Tabla)
                {
                    // idProveedor comes from the RowKey, which identifies the supplier within the
                    // client's table.
                    beProveedores entity = new beProveedores();
                    entity.idProveedor = item.RowKey;
                    entity.tipodocumento = !item.Properties.ContainsKey("TipoDocumento") ? "" : item.Properties["TipoDocumento"].StringValue;
                    entity.razonSocial = !item.Properties.ContainsKey("RazonSocial") ? "" : item.Properties["RazonSocial"].StringValue;
                    entity.nombre = !item.Properties.ContainsKey("Nombre") ? "" : item.Properties["Nombre"].StringValue;
                    entity.apellido = !item.Properties.ContainsKey("Apellido") ? "" : item.Properties["Apellido"].StringValue;
                    entity.direccion = !item.Properties.ContainsKey("Direccion") ? "" : item.Properties["Direccion"].StringValue;
                    entity.telefono = !item.Properties.ContainsKey("Telefono") ? "" : item.Properties["Telefono"].StringValue;
                    entity.correo = !item.Properties.ContainsKey("Correo") ? "" : item.Properties["Correo"].StringValue;
                    // A supplier without an Estado property is reported as INACTIVO rather than
                    // empty.
                    entity.estado = !item.Properties.ContainsKey("Estado") ? "INACTIVO" : item.Properties["Estado"].StringValue;
                    entity.fechaPedido = !item.Properties.ContainsKey("FechaPedido") ? "" : item.Properties["FechaPedido"].StringValue;
                    entity.fechaPago = !item.Properties.ContainsKey("FechaPago") ? "" : item.Properties["FechaPago"].StringValue;

                    Lista.Add(entity);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarProveedores");
            }
            return Lista;
        }

        /// <summary>
        /// Same mapping as ListarProveedores, but only for rows whose RowKey equals idProveedor; a
        /// null id is searched as an empty string.
        /// </summary>
        public async Task<List<beProveedores>> ListarProveedoresXId(string emisorId, string idProveedor)
        {
            List<beProveedores> Lista = new List<beProveedores>();
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                var Tabla = await ListarTablaProveedor(TablaQuarebexDoc("PROVEEDORES" + emisorId + "ESAVDOC"), "RowKey", idProveedor ?? "", null, null);
                foreach (var item in Tabla)
                {
                    beProveedores entity = new beProveedores();
                    entity.idProveedor = item.RowKey;
                    entity.tipodocumento = !item.Properties.ContainsKey("TipoDocumento") ? "" : item.Properties["TipoDocumento"].StringValue;
                    entity.razonSocial = !item.Properties.ContainsKey("RazonSocial") ? "" : item.Properties["RazonSocial"].StringValue;
                    entity.nombre = !item.Properties.ContainsKey("Nombre") ? "" : item.Properties["Nombre"].StringValue;
                    entity.apellido = !item.Properties.ContainsKey("Apellido") ? "" : item.Properties["Apellido"].StringValue;
                    entity.direccion = !item.Properties.ContainsKey("Direccion") ? "" : item.Properties["Direccion"].StringValue;
                    entity.telefono = !item.Properties.ContainsKey("Telefono") ? "" : item.Properties["Telefono"].StringValue;
                    entity.correo = !item.Properties.ContainsKey("Correo") ? "" : item.Properties["Correo"].StringValue;
                    entity.estado = !item.Properties.ContainsKey("Estado") ? "INACTIVO" : item.Properties["Estado"].StringValue;
                    entity.fechaPedido = !item.Properties.ContainsKey("FechaPedido") ? "" : item.Properties["FechaPedido"].StringValue;
                    entity.fechaPago = !item.Properties.ContainsKey("FechaPago") ? "" : item.Properties["FechaPago"].StringValue;

                    Lista.Add(entity);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarProveedoresXId");
            }
            return Lista;
        }
        /// <summary>
        /// Returns only the e-mail and business name of one supplier of the client rucCliente; all
        /// other fields keep their defaults.
        /// </summary>
        public async Task<beProveedores> ProveedorInfo(string idProveedor, string rucCliente)
        {
            var prov = new beProveedores();
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                var Tabla = await ListarTablaProveedor(TablaQuarebexDoc("PROVEEDORES" + rucCliente + "ESAVDOC"), "RowKey", idProveedor ?? "", null, null);
                // If no row matches, the new empty object is returned; if several match, the
                // values from the last one remain.
                foreach (var item in Tabla)
                {
                    prov.correo = !item.Properties.ContainsKey("Correo") ? null : item.Properties["Correo"].StringValue;
                    prov.razonSocial = !item.Properties.ContainsKey("RazonSocial") ? null : item.Properties["RazonSocial"].StringValue;
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarProveedores");
            }
            return prov;
        }

        /// <summary>
        /// Returns true when at least one row of rucCliente's supplier table has RowKey
        /// idProveedor. A failed query also yields false, so false does not prove the supplier is
        /// absent.
        /// </summary>
        public async Task<bool> ExisteProveedor(string idProveedor, string rucCliente)
        {
            bool Existe = false;
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                // Only the row count is used; the properties of matching rows are ignored.
                var Tabla = await ListarTablaProveedor(TablaQuarebexDoc("PROVEEDORES" + rucCliente + "ESAVDOC"), "RowKey", idProveedor ?? "", null, null);
                Existe = Tabla.Count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarProveedores");
            }
            return Existe;
        }

        /// <summary>
        /// Lists the line items of one supplier document by filtering the client's
        /// RPPROVEEDORES{idCliente}D table on the Provedor, Serie and Numero columns.
        /// </summary>
        public async Task<List<beInventarioCatalogo>> ListItemsProveedor(string idProveedor, string idCliente, string serie, string numero)
        {
            List<beInventarioCatalogo> Lista = new List<beInventarioCatalogo>();
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                var Tabla = await ListarTablaItemsProveedor(TablaQuarebexDoc("RPPROVEEDORES" + idCliente + "D"), "Provedor", idProveedor, "Serie", serie, "Numero", numero);

                // Each table row becomes one catalog item, and the item's stock holds the quantity
                // on the document.
                foreach (var item in Tabla)
                {
                    beInventarioCatalogo Entity = new beInventarioCatalogo();
                    Entity.nombreItem = !item.Properties.ContainsKey("Descripcion") ? "" : item.Properties["Descripcion"].StringValue;
                    // Prices are stored as strings and parsed to decimal with the current culture;
                    // text that doesn't parse throws and ends the loop, returning the items mapped
                    // so far.
                    Entity.precio = !item.Properties.ContainsKey("PrecioUnitario") ? 0 : Convert.ToDecimal(item.Properties["PrecioUnitario"].StringValue);
                    Entity.valorUnitario = !item.Properties.ContainsKey("ValorUnitario") ? 0 : Convert.ToDecimal(item.Properties["ValorUnitario"].StringValue);
                    // Cantidad is parsed as decimal and then converted to int, which rounds to the
                    // nearest integer with ties going to even: 3.7 becomes 4 and 2.5 becomes 2.
                    Entity.stock = !item.Properties.ContainsKey("Cantidad") ? 0 : Convert.ToInt32(Convert.ToDecimal(item.Properties["Cantidad"].StringValue));
                    // Missing numeric properties become 0, and a missing unit becomes an empty
                    // string.
                    Entity.unidad = !item.Properties.ContainsKey("UnidadMedida") ? "" : item.Properties["UnidadMedida"].StringValue;
                    Lista.Add(Entity);
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListItemsProveedor");
            }
            return Lista;
        }
    }
}
