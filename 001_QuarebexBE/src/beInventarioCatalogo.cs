/*
 * Describes one catalogue item with its stock, price, tax flags, promotion window and image
 * references as settable properties. Promotion hours are strings and promotion days a list of
 * strings, so no time check happens here. Several status values appear twice in different types,
 * for example estadoProducto as a bool and estadoProductoComanda as a string.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beInventarioCatalogo
    {
        public string emisor_id { get; set; }
        public string codigo { get; set; }
        public string codCategoriaInventario { get; set; }
        public string codigoSunat { get; set; }
        public string descripcion { get; set; }
        public string nombreItem { get; set; }
        public string unidad { get; set; }
        public string codigo_unidad { get; set; }
        /// <summary>
        /// Stock is an int, while price and the tax amounts are decimals.
        /// </summary>
        public int stock { get; set; }
        public decimal precio { get; set; }
        public decimal valorUnitario { get; set; }
        public decimal MontoISC { get; set; }
        /// <summary>
        /// Each ISC or OTH flag and its amounts are separate properties; setting one does not
        /// update the others.
        /// </summary>
        public bool indicadorISC { get; set; }
        public decimal porcentajeISC { get; set; }
        public decimal montoProducto { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// Null until a caller assigns it, so lookups on the promotion days need a null check.
        /// </summary>
        public List<string> lDiasPromocion { get; set; }
        public bool ICBPER { get; set; }
        /// <summary>
        /// Start and end hours as free text, with no format or order enforced.
        /// </summary>
        public string horaInicioPromocion { get; set; }
        public string horaFinPromocion { get; set; }
        public bool estadoFechaPromocion { get; set; }
        public decimal precioPromocion { get; set; }
        public bool estadoProducto { get; set; }
        public int cantidadProducto { get; set; }
        public string estadoProductoComanda { get; set; }
        public bool estadoProductoStock { get; set; }
        public string Observacion { get; set; }
        public bool IndicadorPrecioUnitario { get; set; }
        public string SasUriImagen { get; set; }
        public string tipoAfectacion { get; set; }
        /// <summary>
        /// A second SUNAT code field alongside codigoSunat; the class does not keep them in step.
        /// </summary>
        public string cod_sunat { get; set; }
        public decimal pctOtrosCargosDetalle { get; set; }
        public decimal otrosCargosDetalle { get; set; }
        public string graExoIna { get; set; }
        public bool indicadorOTH { get; set; }
    }
}
