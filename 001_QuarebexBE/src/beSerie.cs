/*
 * Describes one document series by its document type, reference type, level and kind, all as
 * strings.
 */
namespace Quarebex.BE
{
    public class beSerie
    {
        public string Serie { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoReferencia { get; set; }
        public string Nivel { get; set; }
        public string Tipo { get; set; }
    }
}
