/*
 * Identifies one document by type, series and number, with its date and Sede held as strings.
 */
using System;

namespace Quarebex.BE
{
    public class beDocumento
    {
        public String TipoDocumento { get; set; }
        public String Serie { get; set; }
        public int Numero { get; set; }
        public String Fecha { get; set; }
        public String Sede { get; set; }
    }
}
