/*
 * Role with a short integer id, a name, a description and its list of beMenu entries.
 */
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beRol
    {
        public Int16 Id { get; set; }
        public String Nombre { get; set; }
        public String Descripcion { get; set; }
        public List<beMenu> Menu { get; set; }
    }
}
