/*
 * Azure table entity whose keys and timestamp come from TableEntity; its five added properties,
 * Expiracion included, are all strings.
 */
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BE
{
    public class Autenticacion: TableEntity
    {
        public string codigo { get; set; }
        public string Ruc { get; set; }
        public string Usuario { get; set; }
        public string Expiracion { get; set; }
        public string razonSocial { get; set; }
    }
}
