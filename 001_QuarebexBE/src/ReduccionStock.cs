/*
 * Holds the fields of one stock reduction; precio and Stock are nullable doubles, while fecha and
 * every other field are kept as plain strings.
 */
using System;

namespace Quarebex.BE
{
    public class ReduccionStock
    {
        public string Motivo { get; set; }
        public string idProducto { get; set; }
        public string idEntrada { get; set; }
        public string Usuario { get; set; }
        public string producto { get; set; }
        public Nullable<Double> precio { get; set; }
        public string fecha { get; set; }
        public Nullable<Double> Stock { get; set; }
        public string sucursal { get; set; }
    }
}
