/*
 * Payment condition tied to an IdEmisor, with an integer IdCondicionPago and a description.
 */
namespace Quarebex.BE
{
    public class beCondicionPago
    {
        public string IdEmisor { get; set; }
        public int IdCondicionPago { get; set; }
        public string Descripcion { get; set; }
    }
}
