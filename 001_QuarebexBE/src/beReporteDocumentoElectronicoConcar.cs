/*
 * One row of a sales-document report. It holds accounting accounts, area, sub-journal, cost center
 * and customer identity, issue and due dates as strings, and decimal amounts per tax category. It
 * also holds a conversion type, an exchange rate, and the date, type, serie and number of any
 * referenced document. The class only carries these values and does no formatting or validation.
 */
namespace Quarebex.BE
{
    public class beReporteDocumentoElectronicoConcar
    {

        public string Comprobante { get; set; }

        public string CuentaContableCobrar { get; set; }

        public string CuentaContableIngresos { get; set; }

        public string Area { get; set; }

        public string AnexoReferencia { get; set; }

        public string SubDiario { get; set; }

        public string TipoDocumento { get; set; }

        public string TipoDocumentoIdentidad { get; set; }

        public string CentroCosto { get; set; }

        public string NroDocumentoIdentidad { get; set; }

        public string RazonSocial { get; set; }

        public string  FechaEmision { get; set; }

        public string FechaVencimiento { get; set; }

        public string Serie { get; set; }

        /// <summary>
        /// Numero is an int, so an unset value reads as 0. ReferenciaModificaNumero, by contrast,
        /// is a string that is null when unset.
        /// </summary>
        public int Numero { get; set; }

        public string Moneda { get; set; }

        public decimal BaseImponible { get; set; }

        public decimal ValorFacturado { get; set; }

        public decimal ImporteTotalExonerada { get; set; }

        public decimal ImporteTotalInafecta { get; set; }

        public decimal ISC { get; set; }

        public decimal IGV { get; set; }

        public decimal ICBPER { get; set; }

        public decimal OtrosTributos { get; set; }

        public decimal ImporteTotal { get; set; }

        public string TipoConversion { get; set; }

        public decimal TipoCambio { get; set; }

        public string ReferenciaModificaFecha { get; set; }

        public string ReferenciaModificaTipo { get; set; }

        public string ReferenciaModificaSerie { get; set; }

        public string ReferenciaModificaNumero { get; set; }
    }
}
