/*
 * Holds two logo strings, one for the printed representation and one standard.
 */
namespace Quarebex.BE
{
    public class beLogo
    {
        public string RepresentacionImpresa { get; set; }
        public string Estandar { get; set; }
    }
}
