/*
 * Full product view that pairs each coded field with its description text (Rubro and RubroDes,
 * Afectacion and AfectacionDes, Unidad and UnidadDes, Categoria and CategoriaDes), alongside the
 * price fields.
 */
namespace Quarebex.BE
{
    public class beProducto
    {
        public long Item { get; set; }
        public string Ruc { get; set; }
        public string Codigo { get; set; }
        public string CodigoSunat { get; set; }
        public int Rubro { get; set; }
        public string RubroDes { get; set; }
        public string Descripcion { get; set; }
        public string Afectacion { get; set; }
        public string AfectacionDes { get; set; }
        public string Unidad { get; set; }
        public string UnidadDes { get; set; }
        public int PrecioID { get; set; }
        /// <summary>
        /// valor sin IGV
        /// </summary>
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// valor con IGV
        /// </summary>
        public decimal PrecioUnitario { get; set; }
        public decimal PorcentajeOtrosCargos { get; set; }
        public string CategoriaID { get; set; }
        public string Categoria { get; set; }
        public string CategoriaDes { get; set; }
        /// <summary>
        /// Boolean flag; the storage form beProductoStorage has a matching ICBPER field under JSON
        /// key IB.
        /// </summary>
        public bool Icbper { get; set; }
    }
}
