/*
 * Billing report row for a customer identified by RUC. Apart from the bool IndicadorEmisionEscala,
 * every field is a string, including counts, amounts and the exchange rate, so values must be
 * parsed before arithmetic.
 */
namespace Quarebex.BE
{
    public class beReporteFacturacion
    {

        public bool IndicadorEmisionEscala { get; set; }

        public string TipoCambio { get; set; }

        public string Ruc { get; set; }

        public string RazonSocial { get; set; }

        public string CantidadDocumentoEmitido { get; set; }

        public string Emis_CuotaDocumento { get; set; }

        public string Emis_MonedaDocumento { get; set; }

        public string Emis_CantidadDocumento { get; set; }

        public string MontoDeuda { get; set; }

        public string Tipoplan { get; set; }

        public string FechaFacturada { get; set; }

        public string Detalle { get; set; }
    }
}
