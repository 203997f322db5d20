/*
 * Generic code-and-description catalog entry, also the base class of beCatalogoAdd and
 * beCatalogoTasa.
 */
namespace Quarebex.BE
{
    public class beCatalogo
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Cat03_id { get; set; }
        public string Formato { get; set; }
        public string Extra { get; set; }
    }
}
