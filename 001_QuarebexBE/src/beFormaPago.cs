/*
 * Payment terms for a document identified by issuer, series and number. beFormaPago holds the form
 * of payment, the pending amount and whether it is paid in installments, and beFormaPagoCuotas
 * holds one installment.
 */
namespace Quarebex.BE
{
    public class beFormaPago
    {
        public string IdEmisor { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public string FormaPago { get; set; }       
        public double MontoPendientePago { get; set; }
        public string FechaPago { get; set; }
        public bool PagoCuotas { get; set; }
    }
    public class beFormaPagoCuotas
    {
        public string IdEmisor { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public string IdCuota { get; set; }
        public double MontoPagoCuota { get; set; }
        public string FechaPagoCuota { get; set; }
    }
}
