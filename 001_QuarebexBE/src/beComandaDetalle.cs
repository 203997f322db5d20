/*
 * Plain settable properties for one line, with no logic: quantities and most amounts are decimal,
 * while codes and labels are strings.
 */
namespace Quarebex.BE
{
    /// <summary>
    /// Order line; beComanda repeats beCotizacion member by member, so its lines carry the members
    /// of beCotizacionDetalle.
    /// </summary>
    public class beComandaDetalle
    {
        public int NroItem { get; set; }
        public decimal Cantidad { get; set; }
        /// <summary>
        /// UnidadMedida and BienServicio each sit beside a *Text string, so the two values are set
        /// separately and nothing here keeps them in step.
        /// </summary>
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
        /// ValorVenta alone is double while the other amounts are decimal, so adding it to them
        /// needs an explicit cast.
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
