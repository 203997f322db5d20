/*
 * Holds one document line: quantity, unit, prices, descriptions, product codes, discount and
 * charge data, and IGV, ISC, OTH and ICBPER amounts with their code strings.
 */
namespace Quarebex.BE
{
    public class beDocumentoElectronicoDetalle
    {
        public int ID { get; set; }
        /// <summary>
        /// Cantidad is decimal but prices and amounts are double, so a line total such as Cantidad
        /// * ValorUnitario needs a cast.
        /// </summary>
        public decimal Cantidad { get; set; }
        public string Unidad { get; set; }
        public string DescripcionUnidad { get; set; }
        public double PrecioVentaUnitario { get; set; }
        public double PrecioVenta { get; set; }
        public string TipoPrecio { get; set; }
        public string Descripcion { get; set; }
        public string CodigoProducto { get; set; }
        public string CodigoProductoSunat { get; set; }
        public string ConceptoTributario { get; set; }
        public string CodigoConceptoTributario { get; set; }
        public string BienServicioDetraccion { get; set; }
        public string FechaInicio { get; set; }
        public double ValorUnitario { get; set; }
        /// <summary>
        /// Descuento and MontoDescuento are separate doubles; neither is derived from the other
        /// here.
        /// </summary>
        public double Descuento { get; set; }
        public double MontoDescuento { get; set; }
        public string unidadMedida65 { get; set; }
        public decimal PorcentajeOtroCargo { get; set; }
        public string CodigoDescuento { get; set; }
        public string CodigoOtroCargo { get; set; }
        public double OtroCargo { get; set; }
        /// <summary>
        /// PrecioUnitarioIcbper is decimal while the ICBPER amount below is double.
        /// </summary>
        public decimal PrecioUnitarioIcbper { get; set; }
        public double IGV { get; set; }
        public string AfectacionIGV { get; set; }
        public double ISC { get; set; }
        public double OTH { get; set; }
        public double ICBPER { get; set; }
        public string IGVCodigo { get; set; }
        public string ISCCodigo { get; set; }
        public string OTHCodigo { get; set; }
        public string ICBPERCodigo { get; set; }
        public string SubAfectacionIGV { get; set; }
        public string TipoISC { get; set; }
        /// <summary>
        /// Percentages are decimal; the type does not fix whether 18 or 0.18 is stored.
        /// </summary>
        public decimal PorcentajeIgv { get; set; }
        public decimal PorcentajeIsc { get; set; }
    }
}
