/*
 * Date and time kept as two separate strings.
 */
namespace Quarebex.BE
{
    public class beEstadoCobranza
    {
        public string Fecha { get; set; }
        public string Hora { get; set; }
    }
}
