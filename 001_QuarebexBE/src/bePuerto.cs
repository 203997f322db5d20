/*
 * Groups a list of beAeropuertoMaritimoTerrestre entries under a single description.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class bePuerto
    {
        public string Descripcion { get; set; }
        public List<beAeropuertoMaritimoTerrestre> Puertos { get; set; }
    }

}
