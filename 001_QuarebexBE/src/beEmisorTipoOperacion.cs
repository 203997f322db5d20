/*
 * Links an IdEmisor to an integer operation type id, with Ca01_Id, a description and a string
 * status.
 */
namespace Quarebex.BE
{
    public class beEmisorTipoOperacion
    {
        public string IdEmisor { get; set; }
        public string Ca01_Id { get; set; }
        public int IdTipoOperacion { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
    }
}
