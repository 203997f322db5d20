/*
 * Supplier record of strings only: id, document type, name parts, contact data, estado, and order
 * and payment dates stored as text.
 */
namespace Quarebex.BE
{
    public class beProveedores
    {
        public string idProveedor { get; set; }
        public string tipodocumento { get; set; }
        public string razonSocial { get; set; }
        public string nombre { get; set; }
        public string apellido { get; set; }
        public string direccion { get; set; }
        public string telefono { get; set; }
        public string correo { get; set; }
        public string estado { get; set; }
        public string fechaPedido { get; set; }
        public string fechaPago { get; set; }
    }
}
