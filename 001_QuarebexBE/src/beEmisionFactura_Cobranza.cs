/*
 * Carries what one collection invoice needs: numbering and dates, issuer and client identity with
 * address parts, per-category amounts each paired with a code, tax totals, signing and Sunat login
 * settings, and the detail lines. It only stores values, and no total is computed or checked
 * against the lines.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beEmisionFactura_Cobranza
    {
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        public string Serie { get; set; }
        /// <summary>
        /// Numero is an int while Serie is text, so a number such as 12 holds no leading zeros of
        /// its own.
        /// </summary>
        public int Numero { get; set; }
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        public string TipoDocumentoEmision { get; set; }
        public string TipoMoneda { get; set; }
        public string NroDocumentoIdentidadEmisor { get; set; }
        public string RazonSocialEmisor { get; set; }
        public string PaisIdEmisor { get; set; }
        public string CodigoLocalSunat { get; set; }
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
        /// Each amount field has a matching Codigo or Id string beside it, and each half of the
        /// pair is set independently.
        /// </summary>
        public string GravadoCodigo { get; set; }
        public decimal Gravado { get; set; }
        public string InafectoCodigo { get; set; }
        public decimal Inafecto { get; set; }
        public string ExoneradoCodigo { get; set; }
        public decimal Exonerado { get; set; }
        public string GratuitoCodigo { get; set; }
        public decimal Gratuito { get; set; }
        public string ExportacionCodigo { get; set; }
        public decimal Exportacion { get; set; }
        public string DescuentoCodigo { get; set; }
        public decimal Descuento { get; set; }
        /// <summary>
        /// PctOtroCargo and ImporteTotal are double while the other amounts are decimal. C# has no
        /// implicit conversion between the two, so assigning Gravado + IGV to ImporteTotal needs an
        /// explicit cast.
        /// </summary>
        public double PctOtroCargo { get; set; }
        public string IdIgv { get; set; }
        public decimal IGV { get; set; }
        public string IdIsc { get; set; }
        public decimal ISC { get; set; }
        public string IdOth { get; set; }
        public decimal OTH { get; set; }
        public decimal DescuentoGlobal { get; set; }
        public decimal PctDescuentoGlobal { get; set; }
        public decimal OtroCargo { get; set; }
        public decimal BaseImponible { get; set; }
        public double ImporteTotal { get; set; }

        /// <summary>
        /// RutaPFX and ClavePFX hold a certificate file path and its password, and UsuarioSunat and
        /// ClaveSunat hold a login, all as plain strings.
        /// </summary>
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        public string ClaveSunat { get; set; }
        public decimal TipoCambio { get; set; }
        public string Observacion { get; set; }

        /// <summary>
        /// Detail lines stay null until assigned.
        /// </summary>
        public List<beEmisionFactura_CobranzaDetalle> lCobranzaDetalle { get; set; }

    }
}
