/*
 * Client record of strings, including modifier and FechaModifico; the date is text, so its format
 * is not enforced.
 */
namespace Quarebex.BE
{
    public class beCliente
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string TipoDocumento { get; set; }
        public string Direccion { get; set; }
        public string Correo { get; set; }
        public string UsuarioModifico { get; set; }
        public string FechaModifico { get; set; }
    }
}
