/*
 * Department node holding its provinces, the top of a department, province and district tree.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beDepartamento
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public List<beProvincia> Provincias { get; set; }
    }
}
