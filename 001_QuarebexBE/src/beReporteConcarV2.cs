/*
 * Contact row of strings: document, email, name parts, two razon social fields, type, document
 * type and address, all null until set.
 */
namespace Quarebex.BE
{
    public class beReporteConcarV2
    {
        public string Documento { get; set; }
        public string Email { get; set; }
        public string Materno { get; set; }
        public string Nombre { get; set; }
        public string Paterno { get; set; }
        public string RazonSocial { get; set; }
        public string RazonSocialr { get; set; }
        public string Tipo { get; set; }
        public string TipoDocumento { get; set; }
        public string Direccion { get; set; }
    }
}
