/*
 * Client with a name, identity document, address split into ubigeo, department, province and
 * district, an email and an integer Cantidad defaulting to 0.
 */
namespace Quarebex.BE
{
    public class beCliente2
    {
        public string RazonSocial { get; set; }
        public string DocIdentidad { get; set; }
        public string Direccion { get; set; }
        public string Ubigeo { get; set; }
        public string Departamento { get; set; }
        public string Provincia { get; set; }
        public string Distrito { get; set; }
        public string Email { get; set; }
        public int Cantidad { get; set; }
    }
}
