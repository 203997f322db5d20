/*
 * Carries an order note's header as one mutable object: issuer and customer identity, tax totals
 * with their codes, credentials and the detail lines. No member holds logic, so totals and lines
 * are not checked against each other. Its fields mirror beGuiaRemision, apart from FechaEmision
 * being a string here, the detail list's name and type, and the lack of FechaEmisionComprobante.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beNotaPedido
    {
        /// <summary>
        /// An int flag, 0 when never set.
        /// </summary>
        public int Baja { get; set; }
        public string IdSucursal { get; set; }
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
        /// <summary>
        /// Text, not DateTime, so parsing and format are left to the code that fills or reads it.
        /// </summary>
        public string FechaEmision { get; set; }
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
        /// Each decimal total from here on comes after its string code field. Unset amounts read 0.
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
        public decimal DescuentoGlobal { get; set; }
        public decimal OtroCargo { get; set; }
        /// <summary>
        /// Doubles, while the totals above are decimals; mixing them needs explicit casts.
        /// </summary>
        public double ImporteTotal { get; set; }
        public double ImporteCobrar { get; set; }
        public string Observacion { get; set; }
        public string Usuario { get; set; }
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        public string ClaveSunat { get; set; }
        /// <summary>
        /// A decimal that reads 0 when never assigned.
        /// </summary>
        public decimal TipoCambio { get; set; }
        /// <summary>
        /// Never created here, so it stays null until assigned.
        /// </summary>
        public List<beNotaPedidoDetalle> lNotaPedidoDetalle { get; set; }
    }
}
