/*
 * Catalog entry that adds an abbreviation to the inherited beCatalogo fields.
 */
namespace Quarebex.BE
{
    public class beCatalogoAdd: beCatalogo
    {
        public string Abreviatura { get; set; }
    }
}
