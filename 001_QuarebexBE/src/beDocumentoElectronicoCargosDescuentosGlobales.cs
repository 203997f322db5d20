namespace Quarebex.BE
{
    /// <summary>
    /// Cantidad is text and must be parsed by callers.
    /// </summary>
    public class ProductoList
    {
        public string IdProducto { get; set; }
        public string Cantidad { get; set; }
    }

    /// <summary>
    /// Indicador defaults to false, so a new instance is a charge until set.
    /// </summary>
    public class beDocumentoElectronicoCargosDescuentosGlobales
    {
        /// <summary>
        /// descuento global
        /// true: descuento
        /// false: cargo
        /// </summary>
        public bool Indicador { get; set; }
        /// <summary>
        /// 00 -> Descuentos que afectan la base imponible del IGV/IVAP
        /// 01 -> Descuentos que no afectan la base imponible del IGV/IVAP
        /// 34 -> Gastos fijos acotados del exportador (Premium)
        /// </summary>
        public string CodigoCargo { get; set; }
        public decimal Porcentaje { get; set; }
        public decimal Monto { get; set; }
        public string Moneda { get; set; }
        public decimal BaseMonto { get; set; }
    }
}
