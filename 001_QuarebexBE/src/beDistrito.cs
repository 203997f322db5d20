/*
 * District entry pointing back to its parent province through CodigoProvincia.
 */
namespace Quarebex.BE
{
    public class beDistrito
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string CodigoProvincia { get; set; }

    }
}
