namespace Quarebex.BE
{
    /// <summary>
    /// One row of the SUNAT taxpayer registry: the taxpayer, its state and domicile condition, and
    /// its fiscal address split as in beSucursalDireccion.
    /// </summary>
    public class beRUC
    {
        public string Ruc { get; set; }
        public string RazonSocial { get; set; }
        public string Estado { get; set; }
        public string Condicion { get; set; }
        public string Ubigeo { get; set; }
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
