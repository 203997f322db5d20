/*
 * One line of a beCotizacion, with no logic: nothing derives BaseImponible, Igv or ValorVenta from
 * Cantidad and the unit values, so each holds whatever the caller stored. ValorVenta is a double
 * while the other amounts are decimal.
 */
namespace Quarebex.BE
{
    public class beCotizacionDetalle
    {
        /// <summary>
        /// Not checked for uniqueness or order within the list.
        /// </summary>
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
        public double ValorVenta { get; set; }
        public string CodigoTipoIgv { get; set; }
        public decimal Igv { get; set; }
        public string CodigoTipoIsc { get; set; }
        public decimal Isc { get; set; }
        public string CodigoTipoOth { get; set; }
        public decimal Oth { get; set; }
        /// <summary>
        /// Code and text pairs here are set independently and may disagree.
        /// </summary>
        public string CodigoGravExoIna { get; set; }
        public string GravExoIna { get; set; }
    }
}
