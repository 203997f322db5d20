/*
 * Four-string record with no logic; Tipo is free text, so no set of kinds is enforced here.
 */
namespace Quarebex.BE
{
    public class beAeropuertoMaritimoTerrestre
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Pais { get; set; }
        public string Tipo { get; set; }
    }
}
