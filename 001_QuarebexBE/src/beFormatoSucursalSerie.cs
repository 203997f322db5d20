/*
 * Links an issuer, format, branch and series to the CSS names, icon and function name used for
 * that combination; every key is a string.
 */
namespace Quarebex.BE
{
    public class beFormatoSucursalSerie
    {
        public string IdEmisor { get; set; }
        public string IdFormato { get; set; }
        public string IdSucursal { get; set; }
        public string IdCa01 { get; set; }
        public string IdSerie { get; set; }
        public string NombreCss { get; set; }
        public string ClasesEstilo { get; set; }
        public string IconoPDF { get; set; }
        public string NombreFuncionDll { get; set; }
    }
}
