/*
 * Address split into via type and name, zone code and type, number, kilometre, interior, lote,
 * departamento and manzana, all strings.
 */
namespace Quarebex.BE
{
    public class beSucursalDireccion
    {
        public string TipoVia { get; set; }
        public string NombreVia { get; set; }
        public string CodigoZona { get; set; }
        public string Tipozona { get; set; }
        public string Numero { get; set; }
        public string Kilometro { get; set; }
        public string Interior { get; set; }
        public string Lote { get; set; }
        public string Departamento { get; set; }
        public string Manzana { get; set; }
    }
}
