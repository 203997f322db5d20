/*
 * Flattened district view with district and province codes and descriptions, plus one more generic
 * Codigo and Descripcion pair.
 */
namespace Quarebex.BE
{
    public class beDistritoDetalle
    {
        public string CodigoDistrito { get; set; }
        public string DescripcionDistrito { get; set; }
        public string CodigoProvincia { get; set; }
        public string DescripcionProvincia { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
