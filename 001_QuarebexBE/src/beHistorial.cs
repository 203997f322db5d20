/*
 * One transferred item row, with the transferred stock held as text.
 */
namespace Quarebex.BE
{
    public class beHistorial
    {
        public string stockTranferido { get; set; }
        public string codigoItem { get; set; }
        public string nombreItem { get; set; }
    }
}
