/*
 * Transfer between sedes: products as beProductoStorage records, origin and destination in beSede,
 * a supplier, a guide object with an emitirGuia flag, and the issuer, status, notes, an image, a
 * manual emission path and the current date as text.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beTransferencia
    {
        public string key { get; set; }
        public List<beProductoStorage> producto { get; set; }
        public beSede sede { get; set; }
        public beGuiaRemisionObjv2 objGuia { get; set; }
        public beProveedores proveedor { get; set; }
        public string IdEmisor { get; set; }
        public string estado { get; set; }
        public string observacion { get; set; }
        public string imagen { get; set; }
        public bool emitirGuia { get; set; }
        public string rutaEmisionManual { get; set; }
        public string fechaActual { get; set; }

    }

    public class beSede
    {
        public string sedeDestino { get; set; }
        public string sedeOrigen { get; set; }
        public string NombreOrigen { get; set; }
        public string NombreDestino { get; set; }
    }
}
