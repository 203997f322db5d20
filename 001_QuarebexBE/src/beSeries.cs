/*
 * Groups series lists by document kind: Series holds one Factura, one Boleta and one Comanda, and
 * each of these wraps its own list of series strings.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class Boleta
    {
        public List<string> Series { get; set; } 
    }
    public class Comanda
    {
        public List<string> Series { get; set; }
    }
    public class Factura
    {
        public List<string> Series { get; set; }
    }
    public class Series
    {
        public Factura Factura { get; set; }
        public Boleta Boleta { get; set; }
        public Comanda Comanda { get; set; }


    }
}
