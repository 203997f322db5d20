/*
 * A data class with public settable properties and no behaviour of its own, so other code fills
 * and reads every value. Dates, amounts and counters are nullable, which lets a record tell "not
 * set" apart from a real zero or default.
 */
using Microsoft.Azure.Cosmos.Table;
using System;

namespace Quarebex.BE
{
    public class BeRespuestaEnvioConfirmacionSunat
    {
        public string Usuario { get; set; }
        /// <summary>
        /// Null until assigned, so a record can exist before any first-send time is known.
        /// </summary>
        public DateTime? FechaPrimerEnvio { get; set; }

        public string NombreArchivo { get; set; }
        public string Tiket { get; set; }
        public string ResponseErrorEnvio { get; set; }

        public string IdEmisor { get; set; }
        public string RSEmisor { get; set; }
        public DateTime? FechaEmision { get; set; }

        public string IdTipoDocumento { get; set; }
        public string Serie { get; set; }
        /// <summary>
        /// Unlike most fields here this int is not nullable, so an unassigned record reads 0, not
        /// null.
        /// </summary>
        public int Numero { get; set; }

        public DateTime? FechaPlazoPago { get; set; }
        public string IndicadorConformidad { get; set; }
        /// <summary>
        /// Amounts are nullable double: null means absent, distinct from 0.0, and values are binary
        /// floating point, not exact decimals.
        /// </summary>
        public double? MontoPagoPendiente { get; set; }
        public double? MtoImporteTotalFactura { get; set; }

        public double? MtoTotalRhe { get; set; }
        public double? MtoRetencionRhe { get; set; }
        public double? MtoTotalNetoRecibidoRhe { get; set; }

        public string MotivosDisconformidad { get; set; }
        public string SustentoDisconformidad { get; set; }

        public DateTime? FechaUltimaRespuesta { get; set; }

        public string EstadoProcesoGARTEVO { get; set; }
        public string EstadoProcesoSunat { get; set; }
        public DateTime? FechaRegistroSunat { get; set; } 
        /// <summary>
        /// Null counters mean no count was recorded, while 0 means one was recorded as zero.
        /// </summary>
        public int? CRegEnviados { get; set; }
        public int? CRegCorrectos { get; set; }
        public string ErroresEnvioConformidadSunat { get; set; }
        public string ResponseErrorConsulta { get; set; }
    }
}
