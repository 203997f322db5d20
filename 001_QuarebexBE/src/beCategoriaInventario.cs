/*
 * Record with three strings and a tieneProductos flag that defaults to false.
 */
namespace Quarebex.BE
{
    public class beCategoriaInventario
    {
        public string cod_Id { get; set; }
        public string nombre { get; set; }
        public string descripcion { get; set; }
        public bool tieneProductos { get; set; }
    }
}
