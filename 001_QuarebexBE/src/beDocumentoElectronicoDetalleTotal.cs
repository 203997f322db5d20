/*
 * One tax subtotal row: item number, double amount, currency, tax and affectation codes, tax name
 * and a decimal ProcentajeImpuesto.
 */
namespace Quarebex.BE
{
    public class beDocumentoElectronicoDetalleTotal
    {
        public int Item { get; set; }
        public double Monto { get; set; }
        public string Moneda { get; set; }
        public string CodigoTributo { get; set; }
        public string Afectacion { get; set; }
        public string DetalleAfectacion { get; set; }
        public decimal ProcentajeImpuesto { get; set; }
        public string NombreImpuesto { get; set; }
        public string CodigoTipoImpuesto { get; set; }
    }
}
