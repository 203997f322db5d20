/*
 * Holds a table number together with a QR value, an identifier and a QR URL, with no logic linking
 * them.
 */
namespace Quarebex.BE
{
    public class beRegistroQr
    {
        public int numeroMesa { get; set; }
        public string QR { get; set; }
        public string identificador { get; set; }
        public string UrlQr { get; set; }

    }
}
