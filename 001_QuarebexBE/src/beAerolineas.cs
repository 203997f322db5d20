/*
 * Three-string record with no logic; its RazónSocial property name carries an accent.
 */
namespace Quarebex.BE
{
    public class beAerolineas
    {
        public string Codigo { get; set; }
        public string RazónSocial { get; set; }
        public string Estado { get; set; }
    }
}
