/*
 * Response carrying a message and a document-quota and plan summary. CantidadDocumentos is text
 * while CantidadDocumentEmitido is an int, and the plan dates are strings.
 */
namespace Quarebex.BE
{
    public class beRespuestaStockDocumentos
    {

        public string Message   { get; set; } 

        public string CantidadDocumentos { get; set; }

        public int CantidadDocumentEmitido { get ; set; }

        public decimal CuotaDocumento { get; set; }

        public bool AceptoCuotaDocumento { get; set; }

        public string TipoPlan { get; set; }

        public string FechaContratacion { get; set; }

        public string FechaFinplan { get; set; }

        public decimal CostoPlan { get; set; }

        public string TipoMoneda { get; set; }
        
    }
}
