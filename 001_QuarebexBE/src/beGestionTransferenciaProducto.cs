/*
 * Product transfer row between SedeOrigen and SedeDestino, with stock and price as double and
 * Estado as a string.
 */
namespace Quarebex.BE
{
    public class beGestionTransferenciaProducto
    {
        public string Codigo { get; set; }
        public string CodigoProducto { get; set; }
        public string Descripcion { get; set; }
        public double Stock { get; set; }
        public string SedeOrigen { get; set; }
        public string SedeDestino { get; set; }
        public string UnidadMedida { get; set; }
        public double Precio { get; set; }
        public string Estado { get; set; }
    }
}
