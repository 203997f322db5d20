/*
 * Carries one vehicle entry for a document identified by rucEmisor, serie and numero, with
 * itemVehiculo as its position. All members are unchecked settable properties.
 */
namespace Quarebex.BE
{
    public class GuiaRemisionVehiculo
    {
        public int accion { get; set; }
        public string rucEmisor { get; set; }
        public int numero { get; set; }
        public string serie { get; set; }
        public int itemVehiculo { get; set; }
        public string nroPlaca { get; set; }
        public string marcaAuto { get; set; }
        public string TUCE { get; set; }
        public string NumeroAutorizacion { get; set; }
        public string CodigoEntidadAutorizadora { get; set; }
        public string Principal { get; set; }
    }
}
