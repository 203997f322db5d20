/*
 * Pairs a record count with a list of beDocumentoAdicional sales documents.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beReporteVenta
    {
        public int CantidadRegistro { get; set; }
        public List<beDocumentoAdicional> Documento_Ventas { get; set; }
    }
}
