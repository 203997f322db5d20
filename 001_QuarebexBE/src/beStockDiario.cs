/*
 * Holds a daily stock snapshot as a list of product entries, each with code, description, user,
 * entry id and type.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beStockDiario
    {
        public List<beProductoStock> lProductoStockDiario { get; set; }
    }
    public class beProductoStock
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Usuario { get; set; }
        /// <summary>
        /// Price and both quantities are strings, so callers must parse them before doing
        /// arithmetic.
        /// </summary>
        public string Precio { get; set; }
        public string IdEntrada { get; set; }
        public string CantidadInicial { get; set; }
        public string CantidadReducida { get; set; }
        public string Tipo { get; set; }
    }
}
