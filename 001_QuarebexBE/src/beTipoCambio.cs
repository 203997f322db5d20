/*
 * Exchange rate for one day, with decimal buy and sell values.
 */
namespace Quarebex.BE
{
    public class beTipoCambio
    {
        public string Dia { get; set; }
        public decimal Compra { get; set; }
        public decimal Venta { get; set; }
    }
}
