/*
 * One row of a sales-document report with typed fields: dates as DateTime, amounts and percentages
 * as decimal, and document numbers as int. It carries the document's own identity, any modified
 * document, the customer, totals per tax category, the exchange rate, payment terms, cost centers,
 * accounting accounts and special-regime details.
 */
using System;
using System.Runtime.ConstrainedExecution;

namespace Quarebex.BE
{
    public class beReporteDocumentoElectronicoContaSis
    {

        public int CorrelativoMes { get; set; }

        public DateTime  FechaEmision { get; set; }

        public DateTime  FechaVencimiento { get; set; }

        public string   TipoDocumentoEmision { get; set; }

        public string   SerieEmision { get; set; }

        public int      NumeroEmision { get; set; }

        /// <summary>
        /// The DateTime and int fields for the modified document are not nullable. A row with no
        /// modified document still holds default(DateTime) and 0 unless set, so callers cannot tell
        /// "absent" from a default value by type alone.
        /// </summary>
        public DateTime FechaEmisionModifica { get; set; }

        public string   TipoDocumentoEmisionModifica { get; set; }

        public string   SerieEmisionModifica { get; set; }

        public int      NumeroEmisionModifica { get; set; }

        public string   TipoDocumentoCliente { get; set; }

        public string   NumeroDocumentoCliente { get; set; }

        public string   RazonSocialCliente { get; set; }

        public string   Moneda { get; set; }

        public decimal  TotalBaseImponible { get; set; }

        public decimal  TotalGravado { get; set; }

        public decimal  TotalExonerado { get; set; }

        public decimal  TotalInafecto { get; set; }

        public decimal  TotalExportacion { get; set; }

        public decimal  TotalIGV { get; set; }

        public decimal  TotalISC { get; set; }

        public decimal  TotalOtroTributos { get; set; }

        public decimal  TotalOtrosCargos { get; set; }

        /// <summary>
        /// ImporteTotal, TipoCambio and ImporteTotalDolares are set independently, and nothing in
        /// this class derives one from the others.
        /// </summary>
        public decimal  ImporteTotal { get; set; }

        public decimal  TipoCambio { get; set; }

        public decimal  ImporteTotalDolares { get; set; }

        public string   CondicionPago { get; set; }

        public string   CodigoCentroCosto { get; set; }

        public string   CodigoCentroCosto2 { get; set; }

        public string   CuentaContableBaseImponible { get; set; }

        public string   CuentaContableOtrosTributos { get; set; }

        public string   CuentaContableTotal { get; set; }

        /// <summary>
        /// The special-regime group (type, percentage, amount, serie, number, date) uses
        /// non-nullable numeric and DateTime fields, so an unused regime reads as zeros and
        /// default(DateTime).
        /// </summary>
        public string   RegimenEspecial { get; set; }

        public decimal  PorcentajeRegimenEspecial { get; set; }

        public decimal  ImporteRegimenEspecial { get; set; }

        public string   SerieRegimenEspecial { get; set; }

        public int      NumeroRegimenEspecial { get; set; }

        public DateTime FechaRegimenEspecial { get; set; }

        public string  CodigoPresupuesto { get; set; }

        public decimal  PorcentajeIGV { get; set; }

        public string Glosa { get; set; }

        public string MedioPago { get; set; }

        public string CondicionPercepcion { get; set; }

    }
}
