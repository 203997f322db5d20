/*
 * Holds one electronic document's header, its lines in Detalle, tax totals each paired with a code
 * string, and three global adjustments (other charge, discount, advance), each with a code,
 * amount, percentage and base.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beDocumentoElectronico
    {
        public int Id { get; set; }
        /// <summary>
        /// Serie is text but Numero is int, so leading zeros are lost: a number written 00000123 is
        /// held as 123.
        /// </summary>
        public string Serie { get; set; }
        public int Numero { get; set; }
        /// <summary>
        /// Dates are plain strings; no format is checked here.
        /// </summary>
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        public string Moneda { get; set; }
        public string ClienteRazonSocial { get; set; }
        public string ClienteDocumento { get; set; }
        public string ClienteTipoDocumento { get; set; }
        public string ClienteDireccion { get; set; }
        public string ClienteUbigeo { get; set; }
        /// <summary>
        /// Header amounts are double while the global adjustment fields below are decimal, so
        /// mixing them in one expression needs an explicit cast.
        /// </summary>
        public double ValorVenta { get; set; }
        public double PrecioVenta { get; set; }
        public double Descuento { get; set; }
        public double OtroCargo { get; set; }
        public double Anticipo { get; set; }
        public double ImporteTotal { get; set; }
        /// <summary>
        /// Detalle has no initializer, so it is null on a new instance and must be assigned before
        /// lines are added.
        /// </summary>
        public List<beDocumentoElectronicoDetalle> Detalle { get; set; }
        public double Gravado { get; set; }
        public double Exonerado { get; set; }
        public double Exportacion { get; set; }
        public double Inafecto { get; set; }
        public double Gratuito { get; set; }
        public double Percepcion { get; set; }
        public double Detraccion { get; set; }
        public double IGV { get; set; }
        public double ISC { get; set; }
        public double OTH { get; set; }
        public double ICBPER { get; set; }
        /// <summary>
        /// Each *Codigo string below sits beside the amount of the same name above, for example
        /// IGVCodigo with IGV.
        /// </summary>
        public string GravadoCodigo { get; set; }
        public string ExoneradoCodigo { get; set; }
        public string ExportacionCodigo { get; set; }
        public string InafectoCodigo { get; set; }
        public string GratuitoCodigo { get; set; }
        public string PercepcionCodigo { get; set; }
        public string DetraccionCodigo { get; set; }
        public string IGVCodigo { get; set; }
        public string ISCCodigo { get; set; }
        public string OTHCodigo { get; set; }
        public string ICBPERCodigo { get; set; }
        public string CodigoOtroCargoGlobal { get; set; }
        public string CodigoDescuentoGlobal { get; set; }
        public string CodigoAnticipoGlobal { get; set; }
        /// <summary>
        /// For each adjustment, Monto, Porcentaje and MontoBase are stored independently; nothing
        /// here derives one from the others.
        /// </summary>
        public decimal MontoOtroCargoGlobal { get; set; }
        public decimal MontoDescuentoGlobal { get; set; }
        public decimal MontoAnticipoGlobal { get; set; }
        public decimal PorcentajeOtroCargoGlobal { get; set; }
        public decimal PorcentajeDescuentoGlobal { get; set; }
        public decimal PorcentajeAnticipoGlobal { get; set; }
        public decimal MontoBaseOtroCargoGlobal { get; set; }
        public decimal MontoBaseDescuentoGlobal { get; set; }
        public decimal MontoBaseAnticipoGlobal { get; set; }
        /// <summary>
        /// A bool, so it is false until set.
        /// </summary>
        public bool EstadoComprobante { get; set; }
    }
}
