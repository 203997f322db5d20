/*
 * Groups a list of beCatalogo entries under its own code and description.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beCatalogoDetalle
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public List<beCatalogo> Lista { get; set; }
    }
}
