/*
 * A code and name pair of strings, both null until set.
 */
namespace Quarebex.BE
{
    public class beCampoAdicional
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
