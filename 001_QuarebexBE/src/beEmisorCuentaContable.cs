/*
 * Maps an issuer to one accounting-account setup: the account and its type, sub-journal, annex
 * type, debit or credit side and cost center, all as strings.
 */
namespace Quarebex.BE
{
    public class beEmisorCuentaContable
    {
        public string IdEmisor { get; set; }
        public string RazonSocialEmisor { get; set; }
        public string CuentaContable { get; set; }
        public string TipoCuentaContable { get; set; }
        public string SubDiario { get; set; }
        public string TipoAnexo { get; set; }
        public string DebeHaber { get; set; }
        public string CentroCosto { get; set; }
    }
}
