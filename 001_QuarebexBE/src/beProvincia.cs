/*
 * Province node linking up to its department by CodigoDepartamento and down to its districts.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beProvincia
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string CodigoDepartamento { get; set; }
        public List<beDistrito> Distritos { get; set; }
    }
}
