/*
 * Wraps a list of order lines; lDetalle is null until assigned.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beComandaPedido
    {
        public List<beComandaDetalle> lDetalle { get; set; }
    }
}
