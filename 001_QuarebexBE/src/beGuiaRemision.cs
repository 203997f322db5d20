/*
 * Carries a guide document's header as one mutable object: identity, issuer and customer data, tax
 * totals, credentials and its lines. No member has logic or validation, so consistency between
 * totals and Detalle rests with whoever fills them. FechaEmision is a DateTime, but the other
 * dates are strings. This shape largely matches beNotaPedido, which keeps FechaEmision as a string
 * and has no FechaEmisionComprobante.
 */
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beGuiaRemision
    {
        /// <summary>
        /// An int, so an unset value reads 0.
        /// </summary>
        public int Baja { get; set; }
        public string IdSucursal { get; set; }
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
        /// <summary>
        /// A DateTime value type: when never assigned it holds default(DateTime), not null, so
        /// callers cannot tell "missing" from that value.
        /// </summary>
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Plain text, unlike FechaEmision, so no format is enforced.
        /// </summary>
        public string FechaVencimiento { get; set; }
        public string TipoDocumentoEmision { get; set; }
        public string TipoDocumentoEmisionText { get; set; }
        public string TipoMoneda { get; set; }
        public string TipoMonedaText { get; set; }
        public string TipoMonedaSimbolo { get; set; }
        public string NroDocumentoIdentidadEmisor { get; set; }
        public string RazonSocialEmisor { get; set; }
        public string UbigeoEmisor { get; set; }
        public string PaisIdEmisor { get; set; }
        public string PaisEmisor { get; set; }
        public string DepartamentoIdEmisor { get; set; }
        public string DepartamentoEmisor { get; set; }
        public string ProvinciaIdEmisor { get; set; }
        public string ProvinciaEmisor { get; set; }
        public string DistritoIdEmisor { get; set; }
        public string DistritoEmisor { get; set; }
        public string CorreoEmisor { get; set; }
        public string FaxEmisor { get; set; }
        public string TelefonoEmisor { get; set; }
        public int RubroIdEmisor { get; set; }
        public string TipoDocumentoIdentidadCliente { get; set; }
        public string NroDocumentoIdentidadCliente { get; set; }
        public string RazonSocialCliente { get; set; }
        public string UbigeoCliente { get; set; }
        public string PaisCliente { get; set; }
        public string DepartamentoCliente { get; set; }
        public string ProvinciaCliente { get; set; }
        public string DistritoCliente { get; set; }
        public string DireccionCliente { get; set; }
        /// <summary>
        /// Each total from here on is paired with a string code field just before it. The decimal
        /// amounts read 0 when never set.
        /// </summary>
        public string GravadoCodigo { get; set; }
        public decimal Gravado { get; set; }
        public string InafectoCodigo { get; set; }
        public decimal Inafecto { get; set; }
        public string ExoneradoCodigo { get; set; }
        public decimal Exonerado { get; set; }
        public string GratuitoCodigo { get; set; }
        public decimal Gratuito { get; set; }
        public string DescuentoCodigo { get; set; }
        public decimal Descuento { get; set; }
        public string ExportacionCodigo { get; set; }
        public decimal Exportacion { get; set; }
        public string IdIgv { get; set; }
        public decimal IGV { get; set; }
        public string IdIsc { get; set; }
        public decimal ISC { get; set; }
        public string IdOth { get; set; }
        public decimal OTH { get; set; }
        /// <summary>
        /// This and OtroCargo have no paired code field, unlike the totals above.
        /// </summary>
        public decimal DescuentoGlobal { get; set; }
        public decimal OtroCargo { get; set; }
        /// <summary>
        /// ImporteTotal and ImporteCobrar are doubles while the totals above are decimals, so
        /// summing them together needs explicit casts.
        /// </summary>
        public double ImporteTotal { get; set; }
        public double ImporteCobrar { get; set; }
        public string Observacion { get; set; }
        public string Usuario { get; set; }
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        /// <summary>
        /// A second emission date kept as text, separate from the DateTime FechaEmision.
        /// </summary>
        public string FechaEmisionComprobante { get; set; }
        public string ClaveSunat { get; set; }
        /// <summary>
        /// A decimal with no default set here. A caller that multiplies by it without assigning it
        /// gets 0.
        /// </summary>
        public decimal TipoCambio { get; set; }
        /// <summary>
        /// Null until assigned; the class neither creates it nor checks it against the header
        /// totals.
        /// </summary>
        public List<beGuiaRemisionDetalle> Detalle { get; set; }
    }
}
