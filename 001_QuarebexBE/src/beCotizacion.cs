/*
 * Header-and-lines property bag whose header members match beComanda's, but it derives from no
 * base type and has no Configuracion. With no shared base, a change to one header is not reflected
 * in the other. Category totals and taxes are decimal while ImporteTotal and ImporteCobrar are
 * double, so mixing them needs explicit casts, and the line list is null until assigned.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beCotizacion
    {
        /// <summary>
        /// Integer rather than bool, with no range enforced.
        /// </summary>
        public int Baja { get; set; }
        public string IdSucursal { get; set; }
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        #region Cabecera
        // Representación impresa
        public string Serie { get; set; }
        /// <summary>
        /// Int reading zero when unset, kept apart from the string Serie.
        /// </summary>
        public int Numero { get; set; }
        /// <summary>
        /// Dates are strings with no format or validity check.
        /// </summary>
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        public string TipoDocumentoEmision { get; set; }
        public string TipoDocumentoEmisionText { get; set; }
        public string TipoMoneda { get; set; }
        public string TipoMonedaText { get; set; }
        public string TipoMonedaSimbolo { get; set; }

        // Datos del emisor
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

        // Datos del cliente
        public string TipoDocumentoIdentidadCliente { get; set; }
        public string NroDocumentoIdentidadCliente { get; set; }
        public string RazonSocialCliente { get; set; }
        public string UbigeoCliente { get; set; }
        public string PaisCliente { get; set; }
        public string DepartamentoCliente { get; set; }
        public string ProvinciaCliente { get; set; }
        public string DistritoCliente { get; set; }
        public string DireccionCliente { get; set; }

        // IMPORTES TOTALES -----------------------------
        public string GravadoCodigo { get; set; }
        /// <summary>
        /// Amount and its preceding code are set independently, so nothing keeps the pair
        /// consistent.
        /// </summary>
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
        /// Double, unlike the decimal amounts above; an explicit cast is required to combine them.
        /// </summary>
        public double ImporteTotal { get; set; }
        public double ImporteCobrar { get; set; }

        // Observacion
        public string Observacion { get; set; }
        public string Usuario { get; set; }

        // Firma digital
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        public string ClaveSunat { get; set; }

        // Tipo de cambio
        public decimal TipoCambio { get; set; }
        #endregion
        #region Detalle
        /// <summary>
        /// Null until assigned, so iterating the lines needs a null check or prior initialisation.
        /// </summary>
        public List<beCotizacionDetalle> lCotizacionDetalle { get; set; }
        #endregion
    }
}
