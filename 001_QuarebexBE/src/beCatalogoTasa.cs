/*
 * Catalog entry that adds a decimal rate to the inherited beCatalogo fields.
 */
namespace Quarebex.BE
{
    public class beCatalogoTasa:beCatalogo
    {
        public decimal Tasa { get; set; }
    }
}
