/*
 * Plain JSON shape pairing a product identifier with an optional, nullable stock quantity.
 */
using System;

namespace Quarebex.BE
{
    public class JsonStockProducto
    {
        [Newtonsoft.Json.JsonProperty("Producto")]
        public String Producto { get; set; }
        [Newtonsoft.Json.JsonProperty("Stock")]
        public Nullable<Double> Stock { get; set; }
    }

}
