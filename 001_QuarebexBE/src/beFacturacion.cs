/*
 * Billing records for issuers. beFacturacion is an issuer's current plan, and
 * beHistorialFacturacion is a past plan with who changed it and when. beHistorialFacturado is an
 * issued bill with its payment data, and EstadoComprobante holds a voucher's status flags; all are
 * plain properties.
 */
namespace Quarebex.BE
{
    public class beFacturacion
    {
        public string idEmisor { get; set; }
        public string razonSocial { get; set; }
        public string CantidadDocumento { get; set; }
        public string CuotaDocumento { get; set; }
        public string TipoPlan { get; set; }
        public string MonedaDocumento { get; set; }
        public string FechaFacturacion { get; set; }
        public string CostoPlan { get; set; }
        /// <summary>
        /// FacturacionEspecial is a string here but a bool in beHistorialFacturacion and
        /// beCuentaEmisor, so copying between them needs a conversion such as bool.Parse("true").
        /// </summary>
        public string FacturacionEspecial { get; set; }
    }

    public class beHistorialFacturacion
    {
        public string RUC { get; set; }
        public string Hist_CantidadDocumento { get; set; }
        public string Hist_CuotaDocumento { get; set; }
        public string Hist_TipoPlan { get; set; }
        public string Hist_MonedaDocumento { get; set; }
        public string Hist_FechaFacturacion { get; set; }
        public string Hist_CostoPlan { get; set; }
        public bool Hist_FacturacionEspecial { get; set; }
        public string Hist_FechaModificacion { get; set; }
        public string Hist_UsuarioModificacion { get; set; }
    }
    public class beHistorialFacturado
    {
        public string Ruc { get; set; }
        public string RazonSocial { get; set; }
        public string IdFactura { get; set; }
        public string FechaFacturada { get; set; }
        public string FechaVencimiento { get; set; }
        public string Moneda { get; set; }
        /// <summary>
        /// Total and every date are text, so sorting by them goes by characters, not by value or
        /// time.
        /// </summary>
        public string Total { get; set; }
        public string Status { get; set; }
        public string CodigoEstado { get; set; }
        public string IdBanco { get; set; }
        public string FechaPago { get; set; }
        public string TipoDocCliente { get; set; }
        public string EmisionUsuario { get; set; }
        public string MonedaPago { get; set; }
        public string ArchivoAdjunto { get; set; }
        public string NroOperacion { get; set; }
    }

    public class EstadoComprobante
    {
        public bool EstadoSunat { get; set; }
        /// <summary>
        /// The three flags are independent, and nothing here stops Baja and EstadoPago from both
        /// being true.
        /// </summary>
        public bool Baja { get; set; }
        public bool EstadoPago { get; set; }
        public string CodigoPago { get; set; }
        public string FechaPago { get; set; }
    }
}
