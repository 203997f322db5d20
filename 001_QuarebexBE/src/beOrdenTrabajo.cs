/*
 * Plain data holders for a work order: a header with issuer, customer, currency, tax-category
 * totals and charges, plus a list of line items of type beOrdenTrabajoDetalle. Neither class has
 * behavior. Every member is an auto-property, so callers fill and read them directly, and nothing
 * checks that the header totals agree with the lines. Dates travel as strings, so they keep
 * whatever format the producer writes.
 */
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beOrdenTrabajo
    {
        public int Baja { get; set; }
        public string IdSucursal { get; set; }
        public string UblVersionId { get; set; }
        public string CustomizationId { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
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
        public string GravadoCodigo { get; set; }
        /// <summary>
        /// Each tax category is a pair: a string code property followed by its decimal amount
        /// (GravadoCodigo with Gravado, InafectoCodigo with Inafecto, and so on). Nothing links the
        /// two, so a caller must set both together.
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

        /// <summary>
        /// Tax totals use the same pairing: IdIgv goes with IGV, IdIsc with ISC and IdOth with OTH.
        /// </summary>
        public string IdIgv { get; set; }
        public decimal IGV { get; set; }
        public string IdIsc { get; set; }
        public decimal ISC { get; set; }
        public string IdOth { get; set; }
        public decimal OTH { get; set; }
        public decimal DescuentoGlobal { get; set; }
        public decimal OtroCargo { get; set; }
        /// <summary>
        /// ImporteTotal and ImporteCobrar are double while the amounts above are decimal. Combining
        /// them needs an explicit cast, and a decimal converted to double can lose digits beyond
        /// double's precision.
        /// </summary>
        public double ImporteTotal { get; set; }
        public double ImporteCobrar { get; set; }
        public string Observacion { get; set; }
        public string Usuario { get; set; }

        /// <summary>
        /// A certificate path and its password, and a SUNAT user and password, travel with the
        /// order as plain string properties. This class does nothing with them beyond holding them.
        /// </summary>
        public string RutaPFX { get; set; }
        public string ClavePFX { get; set; }
        public string UsuarioSunat { get; set; }
        public string ClaveSunat { get; set; }
        public decimal TipoCambio { get; set; }

        /// <summary>
        /// This property has no initializer, so it stays null until a caller assigns a list, and
        /// code that iterates it must handle null.
        /// </summary>
        public List<beOrdenTrabajoDetalle> lOrdenTrabajoDetalle { get; set; }
    }

    /// <summary>
    /// One line item of the order. NroItem is a plain int, and no uniqueness or ordering is
    /// enforced here.
    /// </summary>
    public class beOrdenTrabajoDetalle
    {
        public int NroItem { get; set; }
        public decimal Cantidad { get; set; }
        public string UnidadMedida { get; set; }
        public string UnidadMedidaText { get; set; }
        public string BienServicio { get; set; }
        public string BienServicioText { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal Descuento { get; set; }
        public decimal OtroCargo { get; set; }
        public decimal BaseImponible { get; set; }
        /// <summary>
        /// ValorVenta is double while the other line amounts are decimal, matching the header's
        /// ImporteTotal, so arithmetic across them needs a cast.
        /// </summary>
        public double ValorVenta { get; set; }

        public string CodigoTipoIgv { get; set; }
        public decimal Igv { get; set; }
        public string CodigoTipoIsc { get; set; }
        public decimal Isc { get; set; }
        public string CodigoTipoOth { get; set; }
        public decimal Oth { get; set; }
        /// <summary>
        /// CodigoGravExoIna and GravExoIna are a code and a text held side by side, like
        /// UnidadMedida with UnidadMedidaText and BienServicio with BienServicioText. Nothing keeps
        /// each pair consistent.
        /// </summary>
        public string CodigoGravExoIna { get; set; }
        public string GravExoIna { get; set; }
    }
}
