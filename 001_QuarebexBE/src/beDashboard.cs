/*
 * Three dashboard result shapes: a year total, a month count and an average with a per-day
 * beCatalogo list; a per-client count by Ruc; and a count per status description.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beDashboard
    {
        public double CantidadAnioActual { get; set; }

        public int CantidadMesActual { get; set; }

        public double Promedio { get; set; }
        public List<beCatalogo> Dia { get; set; }

    }

    public class beClienteDashboard
    {
        public int Cantidad { get; set; }
        public string Ruc { get; set; }
        public string RazonSocial { get; set; }

    }


    public class beEstadoCdr
    {
        public string DescripcionEstado { get; set; }
        public int ValorCantidad { get; set; }
    }
}
