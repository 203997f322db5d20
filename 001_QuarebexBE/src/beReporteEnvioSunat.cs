/*
 * Report row for a document sent to SUNAT. It holds the document's type, serie and number, the
 * send date as text, any referenced document, the customer identity, and a CDR code and
 * description.
 */
namespace Quarebex.BE
{
    public class beReporteEnvioSunat 
    {
        public string TipoDocumento { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
        public string FechaEnvioSunat { get; set; }
        public string Codigo { get; set; }
        public string CodigoTipoDocumento { get; set; }
        public string CodigoTipoDocumentoReferencia { get; set; }
        public string SerieReferencia { get; set; }
        /// <summary>
        /// Numero and NumeroReferencia are int, so a missing reference reads as 0 rather than null.
        /// </summary>
        public int NumeroReferencia { get; set; }
        public string TipoDocumentoIdentidadCliente { get; set; }
        public string NroDocumentoIdentidadCliente { get; set; }
        public string CodigoCDR { get; set; }
        public string DescripcionCDR { get; set; }
    }
}
