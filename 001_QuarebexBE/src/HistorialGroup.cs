/*
 * Groups one transfer's header data with its item rows in Historiales. Dates and states are stored
 * as text, so the class does no parsing or ordering.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class HistorialGroup
    {
        public string CodigoTransaccion { get; set; }
        public string sedeOrigen { get; set; }
        public string sedeDestino { get; set; }
        public string nombreOrigen { get; set; }
        public string nombreDestino { get; set; }
        public string usuario { get; set; }
        public string fechaTransferido { get; set; }
        public string estado { get; set; }
        public string observacion { get; set; }
        public string imagen { get; set; }
        public string rutaEmisionManual { get; set; }
        public string guiaRuta { get; set; }
        public string fechaGuia { get; set; }
        /// <summary>
        /// Never created here, so it stays null until a caller assigns a list; loops over it need a
        /// null check first.
        /// </summary>
        public List<beHistorial> Historiales { get; set; }
    }
}
