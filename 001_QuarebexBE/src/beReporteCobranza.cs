/*
 * Billing report row with a decimal Importe, a short Estado, DateTime emission, due and
 * last-emission dates, and SerieNC and NumeroNC with FechaEmisionNC.
 */
using System;

namespace Quarebex.BE
{
    public class beReporteCobranza
    {
        public string Ruc { get; set; }
        public string RazonSocial { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public string Moneda { get; set; }
        public decimal Importe { get; set; }
        public DateTime DateLastEmision { get; set; }
        public string TipoOperacion { get; set; }
        public string Plataforma { get; set; }
        public string SerieNC { get; set; }
        public string NumeroNC { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime FechaEmisionNC { get; set; }
        public short Estado { get; set; }
        public string Observaciones { get; set; }
    }
}
