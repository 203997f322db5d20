/*
 * Shapes for purchase-document reporting. beReporteCompra bundles a record count with three lists:
 * documents held as text (beDocumentoCompra), typed records with nullable numbers
 * (beDocumentoCompradb), and email entries with per-file errors (beDocumentoCompraTrash).
 * beArchivoDescarga is the one class with logic: assigning a file extension to its MineType stores
 * the matching MIME type instead. The other classes are plain containers for menu entries,
 * installments, related documents and a flat purchase report row.
 */
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class beReporteCompra
    {
        /// <summary>
        /// CantidadRegistro is set on its own. Nothing ties it to the lengths of the lists below,
        /// and all of those lists are null until assigned.
        /// </summary>
        public int CantidadRegistro { get; set; }
        public List<beDocumentoCompra> DocumentoCompra { get; set; }
        public List<beDocumentoCompradb> DocumentoCompradb { get; set; }
        public List<beDocumentoCompraTrash> DocumentoCompraTrash { get; set; }
    }

    /// <summary>
    /// Every field here is a string, including amounts, exchange rate and number. Values keep the
    /// text form they were filled with and must be parsed before any arithmetic.
    /// </summary>
    public class beDocumentoCompra
    {
        public string TipoDocIdentidad { get; set; }
        public string TipoDocIdentidadText { get; set; }
        public string DocIdentidad { get; set; }
        public string RazonSocial { get; set; }
        public string FechaEmision { get; set; }
        public string HoraEmision { get; set; }
        public string CodTipoDocEmision { get; set; }
        public string TipoDocEmision { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public string Moneda { get; set; }
        public string BaseImponible { get; set; }
        public string Igv { get; set; }
        public string Isc { get; set; }
        public string OtrosCargos { get; set; }
        public string OtrosTributos { get; set; }
        public string OperacionGravada { get; set; }
        public string OperacionInafecta { get; set; }
        public string OperacionExonerada { get; set; }
        public string OperacionExportacion { get; set; }
        public string Importe { get; set; }
        public string TipoCambio { get; set; }
        public string ImporteTipoCambio { get; set; }
        public string Percepcion { get; set; }
        public string ImporteTotal { get; set; }
        public string CodTipoDocEmisionRelacionado { get; set; }
        public string TipoDocEmisionRelacionado { get; set; }
        public string SerieRelacionado { get; set; }
        public string NumeroRelacionado { get; set; }
        public string EstadoCDR { get; set; }
        public string FileName { get; set; }
        public string Email { get; set; }
        public string IdEmail { get; set; }
        public string Estado { get; set; }
    }


    /// <summary>
    /// Typed counterpart of beDocumentoCompra. Numbers are Nullable&lt;Int32&gt; or
    /// Nullable&lt;Double&gt;, so a missing value is null rather than zero, and callers must check
    /// HasValue before reading .Value.
    /// </summary>
    public class beDocumentoCompradb
    { 
        public string IdConformidad { get; set; }
        public string Tiket { get; set; }
        public string IdCliente { get; set; }
        public string TipoIdCliente { get; set; }
        public string TipoIdClienteText { get; set; }
        public string Cliente { get; set; }
        public string IdProveedor { get; set; }
        public string TipoIdProveedor { get; set; }
        public string TipoIdProveedorText { get; set; }
        public string Proveedor { get; set; }
        public string IdCat01 { get; set; }
        public string IdCat01Text { get; set; }
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        public string HoraEmision { get; set; }
        public string Serie { get; set; }
        public Nullable<Int32> Numero { get; set; }
        public string Moneda { get; set; }
        public Nullable<Double> BaseImponible { get; set; }
        public Nullable<Double> Igv { get; set; }
        public Nullable<Double> Isc { get; set; }
        public Nullable<Double> OtrosCargos { get; set; }
        public Nullable<Double> OtrosTributos { get; set; }
        public Nullable<Double> Gravada { get; set; }
        public Nullable<Double> Inafecta { get; set; }
        public Nullable<Double> Exonerada { get; set; }
        public Nullable<Double> Exportacion { get; set; }
        public Nullable<Double> Importe { get; set; }
        public Nullable<Double> TipoCambio { get; set; }
        public Nullable<Double> ImporteTipoCambio { get; set; }
        public Nullable<Double> Percepcion { get; set; }
        public Nullable<Double> ImporteTotal { get; set; }
        public Nullable<Double> Retencion { get; set; }
        public string IdCat01Relacionado { get; set; }
        public string IdCat01RelacionadoText { get; set; }
        public string SerieRelacionado { get; set; }
        public string NumeroRelacionado { get; set; }
        public string CodEstadoCdr { get; set; }
        public string EstadoCdr { get; set; }
        public string CodEstadoConfirmacion { get; set; }
        public string EstadoConfirmacion { get; set; }
        public string LastDateCdr { get; set; }
        public Nullable<Int32> NroEnvios { get; set; }
        public Nullable<Int32> Estado { get; set; }
        public Nullable<Int32> IdEstadoConformidadSunat { get; set; }
        public string EstadoConformidadSunat { get; set; }
        public string EmailFrom { get; set; } 
        public string FechaPlazoPago { get; set; }
        public Nullable<Double> MontoPagoPendiente { get; set; }
        public string FechaCreacion { get; set; }
        public string HoraCreacion { get; set; }
        public string FechaActualizacion { get; set; }
        public string HoraActualizacion { get; set; }
        public string CreatedBy { get; set; } 
       
        
        /// <summary>
        /// Cuotas is a List and DocsRelacionados is an array. Both are null until assigned, and the
        /// array's length is fixed once it is created.
        /// </summary>
        public List<BeCuotasCompra> Cuotas { get; set; }
        public Nullable<Double> MontoDetraccion { get; set; }
        public string CodigoDetraccion { get; set; }
        public Nullable<Double> PorcentajeDetraccion { get; set; }
        public string CuentaDetraccion { get; set; }
        public string OrdenCompra { get; set; }
        public BeDocRelacionado[] DocsRelacionados { get; set; }

    }

    public class BeDocRelacionado { 
        public string Numero { get; set; }
        public string Tipo { get; set; }
    
    }

    /// <summary>
    /// One installment: its number as text, plus an amount and a due date that are both nullable.
    /// </summary>
    public class BeCuotasCompra
    {
        public string NumCuota { get; set; }
        public Nullable<Double> MtoCuota { get; set; }
        public Nullable<DateTime> FecVencimientoCuota { get; set; }
        
    }

    /// <summary>
    /// Groups one email's subject, id, address and optional reception date with per-file entries in
    /// ArchivosTrash, which stays null until assigned.
    /// </summary>
    public class beDocumentoCompraTrash
    {
        public string Asunto { get; set; }
        public string IdEmail { get; set; }
        public string Correo { get; set; }
        public DateTime? FechaRecepcion { get; set; }

        public List<beArchivosTrash> ArchivosTrash { get; set; }
    }

    /// <summary>
    /// Pairs a file name with an error text.
    /// </summary>
    public class beArchivosTrash
    {
        public string nombre { get; set; }
        public string error { get; set; }
    }
    /// <summary>
    /// Download payload: file content as Base64 text, a file name, and a MIME type derived from an
    /// extension.
    /// </summary>
    public class beArchivoDescarga
    {
        public string Base64 { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The setter does not store its argument. It passes the argument to GetMimeType and keeps
        /// the result, so the getter returns a MIME type rather than the extension. For example,
        /// setting "PDF" is lowercased to "pdf", and reading back gives "application/pdf". Before
        /// any set, the getter returns null.
        /// </summary>
        public string MineType { get { return Mime; } set { Mime = GetMimeType(value); } }
        private string Mime;
        /// <summary>
        /// Maps a bare extension, without a leading dot, to a MIME type. xml, zip and pdf are
        /// recognized in any letter case; anything else, including ".pdf" or "txt", yields an empty
        /// string. A null argument throws NullReferenceException at ToLower.
        /// </summary>
        private string GetMimeType(string Extension)
        {
            string MimeType = "";
            Extension = Extension.ToLower();

            switch (Extension)
            {
                case "xml":
                    MimeType = "text/xml";
                    break;
                case "zip":
                    MimeType = "application/zip";
                    break;
                case "pdf":
                    MimeType = "application/pdf";
                    break;

            }

            return MimeType;
        }
    }

    /// <summary>
    /// Menu entry with two ints, Id and IdMenu, and a name. Nothing here relates the two ids.
    /// </summary>
    public class beMenu
    {
        public int Id { get; set; }
        public int IdMenu { get; set; }
        public string Nombre { get; set; }
    }


    /// <summary>
    /// Flat purchase report row in which every value, dates and amounts included, is a string.
    /// </summary>
    public class beReporteCompras
    {

        public string FechaRegistro { get; set; }
        public string FechaRecepcion { get; set; }
        public string NroRuc { get; set; }
        public string Emisor { get; set; }
        public string TipoDoc { get; set; }
        public string Nro01 { get; set; }
        public string Serie { get; set; }
        public string Factura { get; set; }
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        public string Moneda { get; set; }
        public string BaseImponible { get; set; }
        public string Igv { get; set; }
        public string Inafecto { get; set; }
        public string OtrosTributos { get; set; }
        public string Total { get; set; }
        public string Glosa { get; set; }

    }
}
