/*
 * Names an image and carries its content as a string.
 */
namespace Quarebex.BE
{
    public class beImagen
    {
        public string Nombre { get; set; }
        public string Data { get; set; }
    }
}
