/*
 * Describes one line of an invoice collection as settable fields with no logic. Each tax amount
 * has its own code field, and each code and text pair travels together.
 */
namespace Quarebex.BE
{
    public class beEmisionFactura_CobranzaDetalle
    {
        public int NroItem { get; set; }
        public decimal Cantidad { get; set; }
        public string UnidadMedida { get; set; }
        public string UnidadMedidaText { get; set; }
        public string BienServicio { get; set; }
        public string BienServicioText { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal Descuento { get; set; }
        public decimal OtroCargo { get; set; }
        public decimal BaseImponible { get; set; }
        /// <summary>
        /// Unlike the other amounts here, this is a double. C# has no implicit conversion between
        /// double and decimal, so adding it to BaseImponible or Igv needs an explicit cast.
        /// </summary>
        public double ValorVenta { get; set; }
        public string CodigoTipoIgv { get; set; }
        public decimal Igv { get; set; }
        public string CodigoTipoIsc { get; set; }
        public decimal Isc { get; set; }
        public string CodigoTipoOth { get; set; }
        public decimal Oth { get; set; }
        public string CodigoGravExoIna { get; set; }
        public string GravExoIna { get; set; }
    }
}
