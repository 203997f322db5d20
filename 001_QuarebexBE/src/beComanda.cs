/*
 * Property bag for a document header, its line list and a beConfiguracion, deriving from Emisor;
 * no member has logic, so every code, total and tax holds only what the caller stored. Amounts mix
 * types: the category totals, taxes, discounts and TipoCambio are decimal while ImporteTotal and
 * ImporteCobrar are double, so moving a value between them needs an explicit cast and can lose
 * decimal precision. The line list and Configuracion are reference types that stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beComanda : Emisor
    {
        /// <summary>
        /// An int rather than a bool, with no range check, so any integer is accepted.
        /// </summary>
        public int Baja { get; set; }
        public string IdSucursal { get; set; }
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        #region Cabecera
        // Representación impresa
        public string Serie { get; set; }
        /// <summary>
        /// Numero is an int while Serie is a string, so the series-and-number pair is split across
        /// two types and Numero reads zero when unset.
        /// </summary>
        public int Numero { get; set; }
        /// <summary>
        /// Dates are held as strings, so their format is whatever the caller wrote and no date
        /// validity is checked.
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
        /// Each amount is paired with the string code declared just above it; the two are set
        /// independently and are only as consistent as the caller keeps them.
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
        /// Double, unlike the decimal amounts above, so combining it with them requires an explicit
        /// cast.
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
        /// Null until assigned; code that loops over the lines must check for null or initialise
        /// the list first.
        /// </summary>
        public List<beComandaDetalle> lComandaDetalle { get; set; }
        #endregion

        #region Configuración Representación
        /// <summary>
        /// Null until assigned, like the line list, so reading its members needs a null check.
        /// </summary>
        public beConfiguracion Configuracion { get; set; }
        #endregion
    }
}
