/*
 * Supplier payment row in which every field is a string, Importe included, so amounts must be
 * parsed before any arithmetic or numeric sort.
 */
namespace Quarebex.BE
{
    public class bePagosProveedor
    {
        public string IdProveedor { get; set; }
        public string Proveedor { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public string TipoMoneda { get; set; }
        public string TipoDocumento { get; set; }
        public string Importe { get; set; }
        public string EstadoCDR { get; set; }
        public string Aprobacion { get; set; }
        public string Motivo { get; set; }
        public string FormaPago { get; set; }
        public string FechaEmision { get; set; }
    }
}
