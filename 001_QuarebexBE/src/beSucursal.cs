/*
 * Branch record: name, code, a SUNAT local code, address with ubigeo and its country, department,
 * province and district, an int IdRubro, phone, email, a bool Estado, categoria and contacto.
 */
namespace Quarebex.BE
{
    public class beSucursal
    {
        public string Nombre { get; set; }
        public string Codigo { get; set; }
        public string CodigoLocalSunat { get; set; }
        public string Direccion { get; set; }
        public string Ubigeo { get; set; }
        public string Pais { get; set; }
        public string Departamento { get; set; }
        public string Provincia { get; set; }
        public string Distrito { get; set; }
        public int IdRubro { get; set; }
        public string Telefono { get; set; }
        public string Correo { get; set; }
        public bool Estado { get; set; }
        public string Categoria { get; set; }
        public string Contacto { get; set; }
    }
}
