/*
 * Holds display and tax settings as a plain mutable object with no logic. Unset members keep C#
 * defaults: null strings, 0 for the counts and percentage, and false for the flag.
 */
namespace Quarebex.BE
{
    public class Configuracion
    {
        public string Anotacion { get; set; }
        public int CantidadDecimal { get; set; }
        public int CantidadDecimalDetalle { get; set; }
        public string ColorCss { get; set; }
        public string CuentaDetraccion { get; set; }
        public string EstiloCss { get; set; }
        public string FormatoNumerico { get; set; }
        public string FormatoNumericoDetalle { get; set; }
        public string NombreFuncionDll { get; set; }
        public string NroResolucion { get; set; }
        public string VistaPdf { get; set; }
        public bool Detra027OrigDestPdf { get; set; }
        public string ComentarioLegalExportacion { get; set; }
        /// <summary>
        /// A decimal, so it combines with the decimal tax amounts in the document without a cast.
        /// </summary>
        public decimal PorcentajeIGV { get; set; }
        public string LogoPDF { get; set; }
    }
}
