/*
 * Carries one driver entry for a document identified by rucEmisor, serie and numero, with
 * itemConductor as its position. No field is validated, so an unset int reads 0.
 */
namespace Quarebex.BE
{
    public class GuiaRemisionConductor
    {
        public int accion { get; set; }
        public string rucEmisor { get; set; }
        public int numero { get; set; }
        public string serie { get; set; }
        public int itemConductor { get; set; }
        public string tipoConductor { get; set; }
        public string nroDocConductor { get; set; }
        public string tipoDocConductor { get; set; }
        public string nombresConductor { get; set; }
        public string apellidosConductor { get; set; }
        public string licenciaConductor { get; set; }
    }
}
