/*
 * Record with no logic; idCuentaContable and idDetalle are ints defaulting to zero, and the other
 * eight members are strings, DebeHaber included, so its allowed values go unchecked.
 */
namespace Quarebex.BE
{
    public class beCuentaContableEmisor
    {
        public string idEmisor { get; set; }
        public string Ca01_Id { get; set; }
        public int idCuentaContable { get; set; }
        public int idDetalle { get; set; }
        public string Tipo { get; set; }
        public string CuentaContable { get; set; }
        public string DebeHaber { get; set; }
        public string SubDiario { get; set; }
        public string TipoAnexo { get; set; }
        public string GlosaDetalle { get; set; }
    }
}
