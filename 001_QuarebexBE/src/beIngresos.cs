/*
 * Defines two classes, one for stock entries and one for stock exits, with identical property
 * lists and no shared base type. Quantities are ints, but stock, price and reference quantity are
 * strings, so arithmetic needs parsing first.
 */
namespace Quarebex.BE
{
    public class beIngresos
    {
        public string id { get; set; }
        public string codigo { get; set; }        
        public string fecha { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// Stock and price are text, while cantidad below is an int.
        /// </summary>
        public string stock { get; set; }
        public string precio { get; set; }
        public int cantidad { get; set; }
        public string proveedor { get; set; }
        public string sede { get; set; }
        public string serie { get; set; }
        public int numero { get; set; }
        public string cantidadReferencial { get; set; }
        public int cantidadProducto { get; set; }
        public string itemSugerencia { get; set; }       
        public string proviene { get; set; }
    }

    /// <summary>
    /// Same members as beIngresos but a separate type, so moving data between the two means copying
    /// each property.
    /// </summary>
    public class beSalidas
    {
        public string id { get; set; }
        public string codigo { get; set; }
        public string fecha { get; set; }
        public string descripcion { get; set; }
        public string stock { get; set; }
        public string precio { get; set; }
        public int cantidad { get; set; }
        public string proveedor { get; set; }
        public string sede { get; set; }
        public string serie { get; set; }
        public int numero { get; set; }
        public string cantidadReferencial { get; set; }
        public int cantidadProducto { get; set; }
        public string itemSugerencia { get; set; }
        public string proviene { get; set; }
    }
}
