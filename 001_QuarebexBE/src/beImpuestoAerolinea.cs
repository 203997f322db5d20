/*
 * Code and description pair for an airline tax entry.
 */
namespace Quarebex.BE
{
    public class beImpuestoAerolinea
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
