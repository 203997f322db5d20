/*
 * Shapes for a paged voucher query. beEmisorSunat holds client credentials, beTokenSunat an issued
 * token, beParametrosConsultaComprobantes the filters and paging, and
 * beRespuestaConsultaComprobantes<T> one page of results. Results share beComprobanteSunatBase and
 * extend it by state: pending vouchers add amounts and installments, nonconforming ones a
 * beDisconformidad, and corrected ones a beSubsanacion.
 */
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beEmisorSunat
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class beTokenSunat
    {
        /// <summary>
        /// expires_in is text and vencimiento is a DateTime that this class does not derive from
        /// it. Whoever sets vencimiento decides the expiry moment, and until then it holds
        /// DateTime.MinValue.
        /// </summary>
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string token_type { get; set; }
        public DateTime vencimiento { get; set; }
    }

    public class beParametrosConsultaComprobantes
    {
        public string codCpe { get; set; }
        public string fecInicio { get; set; }
        public string fecFin { get; set; }
        public string indTipoPedido { get; set; }
        public string codEstado { get; set; }
        /// <summary>
        /// numPag and numRegPag choose the page and the page size, and both are 0 when not set.
        /// </summary>
        public int numPag { get; set; }
        public int numRegPag { get; set; }
    }
    /// <summary>
    /// The constraint lets one response type carry any of the three voucher shapes, for example
    /// beRespuestaConsultaComprobantes&lt;beComprobanteSunatPendiente&gt;, while code over the base
    /// fields stays shared.
    /// </summary>
    public class beRespuestaConsultaComprobantes<T> where T : beComprobanteSunatBase
    {
        public int numTotalReg { get; set; }
        public int numPag { get; set; }
        public int numRegPag { get; set; }
        public List<T> comprobantes { get; set; }
    }
    public class beComprobanteSunatBase
    {
        public string tiket { get; set; }
        public string indicadorConformidad { get; set; }
        /// <summary>
        /// estado and numCpe are nullable, so an absent value stays null instead of reading as 0.
        /// </summary>
        public int? estado { get; set; }
        public string descripcionEstado { get; set; }
        public string razonSocial { get; set; }
        public string numRuc { get; set; }
        public string codCpe { get; set; }
        public string numSerie { get; set; }
        public int? numCpe { get; set; }
        public DateTime? fecPuestaDisposicion { get; set; }
    }
    public class beComprobanteSunatPendiente : beComprobanteSunatBase
    {
        public DateTime? fecEmision { get; set; }
        public DateTime? fecPlazoPago { get; set; }
        public double? mtoPagoPendiente { get; set; }
        public string codMoneda { get; set; }
        public double? mtoImporteTotalFactura { get; set; }

        /// <summary>
        /// The Rhe amounts sit beside the invoice amounts on the same type and each is nullable, so
        /// a record can leave either group empty.
        /// </summary>
        public double? mtoTotalRhe { get; set; }
        public double? mtoRetencionRhe { get; set; }
        public double? mtoTotalNetoRecibidoRhe { get; set; }

        public List<beCuotasSunat> cuotas { get; set; }

    }
    public class beComprobanteSunatDisconforme : beComprobanteSunatBase
    {
        public beDisconformidad disconformidad { get; set; }
    }
    public class beComprobanteSunatSubsanado : beComprobanteSunatBase
    {
        public beSubsanacion subsanacion { get; set; }
    }
    public class beCuotasSunat
    {
        public string numCuota { get; set; }
        public double? mtoCuota { get; set; }
        public DateTime? fecVencimientoCuota { get; set; }
    }
    public class beDisconformidad
    {
        public DateTime? fecDisconformidad { get; set; }
        public List<string> motivos { get; set; }
        public string sustento { get; set; }
    }
    public class beSubsanacion
    {
        public DateTime? fecSubsanacion { get; set; }
        public List<string> notasCpe { get; set; }
        public string codCpe { get; set; }
        public string numSerie { get; set; }
        public int? numCpe { get; set; }
        public List<string> motivos { get; set; }
        public string comentario { get; set; }
    }
}
