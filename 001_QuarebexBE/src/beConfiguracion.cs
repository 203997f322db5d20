/*
 * Settings bag with no logic. The two decimal counts are ints that read zero when unset,
 * PorcentajeIGV is a decimal with the same zero default, and Detra027OrigDestPdf is the only bool;
 * beComanda holds one of these as its Configuracion.
 */
namespace Quarebex.BE
{
    public class beConfiguracion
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
        public string ComentarioLegal { get; set; }
        public string CuentaCorriente { get; set; }
        public string ComentarioLegalExportacion { get; set; }
        public decimal PorcentajeIGV { get; set; }
        public string LogoPDF { get; set; }
    }
}
