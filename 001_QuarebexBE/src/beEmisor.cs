/*
 * Issuer record: RUC, name, contact data, PFX path and key, SUNAT user and key, and a rubro as
 * numeric id plus description; EstadoProduccion is a short defaulting to 0.
 */
namespace Quarebex.BE
{
    public class beEmisor
    {
        public string RUC { get; set; }
        public string RazonSocial { get; set; }
        public string Direccion { get; set; }
        public string Correo { get; set; }
        public short EstadoProduccion { get; set; }
        public string Telefono { get; set; }
        public string Fax { get; set; }
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        public string ClaveSunat { get; set; }
        public int RubroId { get; set; }
        public string RubroDescripcion { get; set; }
    }
}
