/*
 * Five-string record with no logic; RazónSocial carries an accent, as in beAerolineas.
 */
namespace Quarebex.BE
{
    public class beAgencia
    {
        public string CodigoIATA { get; set; }
        public string CodigoAerolinea { get; set; }
        public string Ruc { get; set; }
        public string RazónSocial { get; set; }
        public string TipoAgencia { get; set; }
    }
}
