/*
 * One report row per document: issuer, period, dates, document and counterparty identity, taxable
 * bases, taxes, totals, currency and exchange rate, the modified document's reference, and export
 * and operation fields.
 */
namespace Quarebex.BE
{
    public class beReporteCire
    {
        /// <summary>
        /// Every property is a string, amounts included, so sorting compares text: "10.50" sorts
        /// before "9.00"; parse values before arithmetic or numeric ordering.
        /// </summary>
        public string Ruc { get; set; }
        public string RazonSocial { get; set; }
        public string Periodo { get; set; }
        public string CarSunat { get; set; }
        public string FechaEmision { get; set; }
        public string FechaVcto { get; set; }
        public string TipoDoc { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public string NroFinal { get; set; }
        public string TipoDocIdentidad { get; set; }
        public string NumeroDocIdentidad { get; set; }
        public string RazonSocialCliente { get; set; }
        public string ValorFacturadoExportacion { get; set; }
        public string BIGravada { get; set; }
        public string DstoBI { get; set; }
        public string IGV { get; set; }
        public string DsctoIGV { get; set; }
        public string MtoExonerado { get; set; }
        public string MtoInafecto { get; set; }
        public string ISC { get; set; }
        public string BIGravIVAP { get; set; }
        public string IVAP { get; set; }
        public string ICBPER { get; set; }
        public string OtrosTributos { get; set; }
        public string TotalCP { get; set; }
        public string Moneda { get; set; }
        /// <summary>
        /// TipoCambio is text too, so any currency conversion needs it parsed first.
        /// </summary>
        public string TipoCambio { get; set; }
        /// <summary>
        /// FechaEmisionDocModifica and the three *CPModificado fields name a second document; they
        /// are independent of Serie and Numero above and stay null until set.
        /// </summary>
        public string FechaEmisionDocModifica { get; set; }
        public string TipoCPModificado { get; set; }
        public string SerieCPModificado { get; set; }
        public string NroCPModificado { get; set; }
        public string IDProyectosOperadores { get; set; }
        public string TipoNota { get; set; }
        public string EstComprobante { get; set; }
        public string ValorFOBEmbarcado { get; set; }
        public string ValorOPGratuitas { get; set; }
        public string TipoOperacion { get; set; }
        public string DAM { get; set; }
        public string CLU { get; set; }
    }
}
