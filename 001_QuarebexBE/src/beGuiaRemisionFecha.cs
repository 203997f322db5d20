/*
 * Pairs an existence flag with a nullable emission date. By default they read false and null.
 */
using System;

namespace Quarebex.BE
{
    public class beGuiaRemisionFecha
    {
        public bool Existe { get; set; }
        public Nullable<DateTime> FechaEmision { get; set; }
    }
}
