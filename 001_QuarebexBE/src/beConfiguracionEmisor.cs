/*
 * Settings record with no logic, made mostly of strings. Personalizado and AsignarCuentaContable
 * use the System.Boolean name, the same type as bool, which is what the using directive serves;
 * the two decimal counts are ints. Many members share names with beConfiguracion, but nothing here
 * copies values between the two, so keeping them in step is left to the callers.
 */
using System;

namespace Quarebex.BE
{
    public class beConfiguracionEmisor
    {
        public Boolean Personalizado { get; set; }
        public string IdEmisor { get; set; }
        public string IdSucursal { get; set; }
        public string IdFormatoRepresentacionImpresaDefault { get; set; }
        public string EstiloCss { get; set; }
        public string ColorCss { get; set; }
        public string VistaPdf { get; set; }
        public string VistaCorreo { get; set; }
        public string NombreFuncionDll { get; set; }
        public int CantidadDecimal { get; set; }
        public int CantidadDecimalDetalle { get; set; }
        public string FormatoNumerico { get; set; }
        public string FormatoNumericoDetalle { get; set; }
        /// <summary>
        /// The Ca..._IdDefault members are plain strings; nothing here ties them to any list of
        /// allowed values.
        /// </summary>
        public string Ca02_IdDefault { get; set; }
        public string TipoProducto { get; set; }
        public string Ca03_IdDefault { get; set; }
        public string Ca06_IdDefault { get; set; }
        public string Ca54_IdDefault { get; set; }
        public string TipoCalculo { get; set; }
        public string ComentarioLegal { get; set; }
        public string ComentarioLegalDetraccion { get; set; }
        public string ComentarioLegalExportacion { get; set; }
        public string CuentaCorriente { get; set; }
        public string NroResolucion { get; set; }
        public string Anotacion { get; set; }
        public string AnotacionAerolinea { get; set; }
        public string OtrosCargosDetalle { get; set; }
        public Boolean AsignarCuentaContable { get; set; }
        /// <summary>
        /// Each ReporteVentaBtn member is an independent string, and a null or empty one is stored
        /// as is.
        /// </summary>
        public string ReporteVentaBtnVenta { get; set; }
        public string ReporteVentaBtnStarSoft { get; set; }
        public string ReporteVentaBtnConcar { get; set; }
        public string ReporteVentaBtnContaSis { get; set; }
        public string ReporteVentaBtnContaSisDetallado { get; set; }
        public string ReporteVentaBtnContableRestaurant { get; set; }
        public string ReporteVentaBtnContablePersonalizado { get; set; }
        public string ReporteCierreTurno { get; set; }
        /// <summary>
        /// Usuario and Ip sit beside the settings with no format check on either.
        /// </summary>
        public string Usuario { get; set; }
        public string Ip { get; set; }
    }
}
