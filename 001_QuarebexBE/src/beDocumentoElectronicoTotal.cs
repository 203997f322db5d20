/*
 * A typed, coded total: type, code, description, double amount and currency.
 */
namespace Quarebex.BE
{
    public class beDocumentoElectronicoTotal
    {
        public string Tipo { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public double Monto { get; set; }
        public string Moneda { get; set; }
    }
}
