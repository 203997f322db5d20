/*
 * Plain property bag with no attributes or logic: twelve string members and one int, idRubro,
 * which reads zero when never set. The ubigeo code and the departamento, provincia and distrito
 * names are separate fields, so nothing here keeps them consistent with each other.
 */
namespace Quarebex.BE
{
    public class Sucursal
    {
        public string codSucursal { get; set; }
        public string codLocalSunat { get; set; }
        public string nombreSucursal { get; set; }
        public string direccionSucursal { get; set; }
        public string correoSucursal { get; set; }
        public string telefonoSucursal { get; set; }
        public string ubigeo { get; set; }
        public string departamento { get; set; }
        public string provincia { get; set; }
        public string distrito { get; set; }
        public string pais { get; set; }
        public int idRubro { get; set; }
        public string tipoSucursal { get; set; }
    }
}
