/*
 * Pairs a DNI value with a name, as two plain strings.
 */
namespace Quarebex.BE
{
    public class beDNI
    {
        public string DNI { get; set; }
        public string Nombre { get; set; }
    }
}
