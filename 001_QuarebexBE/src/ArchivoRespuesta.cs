/*
 * Pairs a raw byte array with a file name, both marked as data-contract members for serialization.
 */
using System.Runtime.Serialization;

namespace Quarebex.BE
{
    [DataContract]
    public class ArchivoRespuesta
    {
        [DataMember]
        public byte[] ArchivoZip { get; set; }
        [DataMember]
        public string NombreArchivo { get; set; }
    }
}
