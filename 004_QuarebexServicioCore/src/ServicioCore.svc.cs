/*
 * Exposes the IServicioCore contract as a WCF service. Nearly every operation creates a
 * business-layer object from the br classes, forwards its string arguments and returns that
 * object's result unchanged. The class has no fields, so nothing carries over between calls and no
 * call order is required. Most operations wrap the delegation in try/catch and rethrow failures as
 * a message-only FaultException, while some later ones let exceptions propagate as thrown. A few
 * do real work: parsing text into booleans, numbers or dates, building product filters from
 * blank-or-value strings, and running the password-recovery and supplier-token email flows.
 */
using Quarebex.BE;
using Quarebex.BR;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Quarebex.Servicio.Core
{
    /// <summary>
    /// Holds no instance state, so whatever instancing mode the host uses, nothing kept in this
    /// class is shared between concurrent or successive calls; every business object is created
    /// inside the operation that uses it and dropped when it returns.
    /// </summary>
    public class ServicioCore : IServicioCore
    {
        /// <summary>
        /// Passes Ruc and IdEmisor, in that order, to brRUC.Obtener. There is no null check here,
        /// so whatever brRUC returns for an unmatched pair, null included, goes straight to the
        /// caller.
        /// </summary>
        public beRUC Ruc_Obtener(string Ruc, string IdEmisor)
        {
            try
            {
                return new brRUC().Obtener(Ruc, IdEmisor);
            }
            catch (Exception ex)
            {
                // (ex.InnerException ?? ex).Message unwraps exactly one level: a wrapper around a
                // lower-level error reports the lower-level message, and an exception without an
                // inner cause reports its own. The exception type, stack trace and any deeper
                // causes are dropped, so the client gets only that text inside a FaultException,
                // which WCF sends as a SOAP fault. The other wrapped operations below close the
                // same way.
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Hands the RazonSocial text to brRUC.ListarRazonsocial untouched (no trimming, case
        /// change or empty check here) and returns its list as-is.
        /// </summary>
        public List<beRUC> ListarRazonsocial(string RazonSocial)
        {
            try
            {
                return new brRUC().ListarRazonsocial(RazonSocial);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Uses the same brRUC type as Ruc_Obtener but calls Listar with the Ruc alone, so no
        /// issuer id narrows the query at this layer; the result is a list rather than a single
        /// beRUC.
        /// </summary>
        public List<beRUC> Ruc_Listar(string Ruc)
        {
            try
            {
                return new brRUC().Listar(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Receives every filter as text because the contract passes strings. Only EsDetalleString
        /// is converted here; the other three reach brCampoAdicional.Listar unchanged and in
        /// declared order.
        /// </summary>
        public List<beCampoAdicional> CampoAdicional_Listar(string Ruc, string IdRubro, string TipoDocumentoEmision, string EsDetalleString)
        {
            try
            {
                // Boolean.Parse trims whitespace and ignores case, so " True " and "false" both
                // parse. "1", "yes" and an empty string throw FormatException, and null throws
                // ArgumentNullException; the catch turns any of these into a fault whose text is
                // the parse error.
                Boolean esDetalle = Boolean.Parse(EsDetalleString);
                return new brCampoAdicional().Listar(Ruc, IdRubro, TipoDocumentoEmision, esDetalle);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Parameterless catalogue read: the list from brCatalogo01.Listar is returned without
        /// filtering or copying here.
        /// </summary>
        public List<beCatalogo> Catalogo01_Listar()
        {
            try
            {
                return new brCatalogo01().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Calls a different method on the same brCatalogo01 type as Catalogo01_Listar, so a change
        /// to that class can affect both operations.
        /// </summary>
        public List<beCatalogo> Catalogo01_ListarReferenciaNota()
        {
            try
            {
                return new brCatalogo01().Catalogo01_ListarReferenciaNota();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// A third entry point into brCatalogo01, through Catalogo01_ListarReferenciaRetencion.
        /// Like the note variant, it takes no arguments, so any selection happens inside the
        /// business class.
        /// </summary>
        public List<beCatalogo> Catalogo01_ListarReferenciaRetencion()
        {
            try
            {
                return new brCatalogo01().Catalogo01_ListarReferenciaRetencion();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo02.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo02_Listar()
        {
            try
            {
                return new brCatalogo02().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo03.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo03_Listar()
        {
            try
            {
                return new brCatalogo03().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo05.Listar's list. It sits before Catalogo04_Listar in this class;
        /// order here has no effect on the contract.
        /// </summary>
        public List<beCatalogo> Catalogo05_Listar()
        {
            try
            {
                return new brCatalogo05().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo04.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo04_Listar()
        {
            try
            {
                return new brCatalogo04().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Unlike most catalogue operations, returns beCatalogoAdd items, so clients deserialize a
        /// different shape for this one.
        /// </summary>
        public List<beCatalogoAdd> Catalogo06_Listar()
        {
            try
            {
                return new brCatalogo06().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns beCatalogoDetalle items from brCatalogo07 rather than plain beCatalogo.
        /// </summary>
        public List<beCatalogoDetalle> Catalogo07_Listar()
        {
            try
            {
                return new brCatalogo07().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo08.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo08_Listar()
        {
            try
            {
                return new brCatalogo08().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo09.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo09_Listar()
        {
            try
            {
                return new brCatalogo09().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo10.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo10_Listar()
        {
            try
            {
                return new brCatalogo10().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo12.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo12_Listar()
        {
            try
            {
                return new brCatalogo12().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo14.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo14_Listar()
        {
            try
            {
                return new brCatalogo14().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo16.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo16_Listar()
        {
            try
            {
                return new brCatalogo16().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo17.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo17_Listar()
        {
            try
            {
                return new brCatalogo17().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo18.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo18_Listar()
        {
            try
            {
                return new brCatalogo18().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo20.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo20_Listar()
        {
            try
            {
                return new brCatalogo20().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo21.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo21_Listar()
        {
            try
            {
                return new brCatalogo21().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns beCatalogoTasa items, the same element type as Catalogo23_Listar; changing
        /// beCatalogoTasa affects both.
        /// </summary>
        public List<beCatalogoTasa> Catalogo22_Listar()
        {
            try
            {
                return new brCatalogo22().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Shares the beCatalogoTasa element type with Catalogo22_Listar but reads through
        /// brCatalogo23.
        /// </summary>
        public List<beCatalogoTasa> Catalogo23_Listar()
        {
            try
            {
                return new brCatalogo23().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo51.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo51_Listar()
        {
            try
            {
                return new brCatalogo51().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo52.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo52_Listar()
        {
            try
            {
                return new brCatalogo52().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo53.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo53_Listar()
        {
            try
            {
                return new brCatalogo53().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo54.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo54_Listar()
        {
            try
            {
                return new brCatalogo54().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo55.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo55_Listar()
        {
            try
            {
                return new brCatalogo55().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo59.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo59_Listar()
        {
            try
            {
                return new brCatalogo59().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo61.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo61_Listar()
        {
            try
            {
                return new brCatalogo61().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo62.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo62_Listar()
        {
            try
            {
                return new brCatalogo62().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo63.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo63_Listar()
        {
            try
            {
                return new brCatalogo63().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo64.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo64_Listar()
        {
            try
            {
                return new brCatalogo64().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogo65.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> Catalogo65_Listar()
        {
            try
            {
                return new brCatalogo65().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCatalogoD37.Listar's list of beCatalogo unchanged.
        /// </summary>
        public List<beCatalogo> CatalogoD37_Listar()
        {
            try
            {
                return new brCatalogoD37().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns a single decimal. Fecha and Moneda stay raw text, so this layer neither parses
        /// nor validates the date format; any such error comes back from brTipoCambio as a fault
        /// message.
        /// </summary>
        public decimal TipoCambio_Obtener(string Fecha, string Moneda)
        {
            try
            {
                return new brTipoCambio().Obtener(Fecha, Moneda);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same two inputs as TipoCambio_Obtener, but it calls brTipoCambioSunat.ObtenerSunat and
        /// returns a list of beTipoCambio instead of one decimal.
        /// </summary>
        public List<beTipoCambio> TipoCambioSunat_Obtener(string Fecha, string Moneda)
        {
            try
            {
                return new brTipoCambioSunat().ObtenerSunat(Fecha, Moneda);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// The user-scoped series lookup. UsuarioId sits between Ruc and TipoDocumento in
        /// brSerie.Listar's argument list, matching the parameter order here.
        /// </summary>
        public List<beSerie> SerieUsuario_Listar(string Ruc, string UsuarioId, string TipoDocumento)
        {
            try
            {
                return new brSerie().Listar(Ruc, UsuarioId, TipoDocumento);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// The issuer-wide counterpart of SerieUsuario_Listar: no user id, and brSerie.ListarTodos
        /// instead of Listar.
        /// </summary>
        public List<beSerie> SerieEmisor_Listar(string Ruc, string TipoDocumento)
        {
            try
            {
                return new brSerie().ListarTodos(Ruc, TipoDocumento);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Passes the Ruc alone to brDocumento.Listar and returns its beDocumento list.
        /// </summary>
        public List<beDocumento> Documento_Listar(string Ruc)
        {
            try
            {
                return new brDocumento().Listar(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Despite returning one beDashboard, it calls brDashboard.Listar, so a rename on either
        /// side has to be done in both places.
        /// </summary>
        public beDashboard Documento_Dashboard(string Ruc, string TipoDocumento)
        {
            try
            {
                return new brDashboard().Listar(Ruc, TipoDocumento);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// A second brDashboard entry point, keyed only by Ruc, returning per-client dashboard
        /// rows.
        /// </summary>
        public List<beClienteDashboard> Cliente_Dashboard(string Ruc)
        {
            try
            {
                return new brDashboard().ListarCliente(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// A third brDashboard entry point, returning beEstadoCdr rows for the Ruc.
        /// </summary>
        public List<beEstadoCdr> Lista_EstadoCdr(string Ruc)
        {
            try
            {
                return new brDashboard().Lista_EstadoCdr(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// User-scoped branch list: Ruc and UsuarioId go to brSucursal.Listar.
        /// </summary>
        public List<beSucursal> SucursalUsuario_Listar(string Ruc, string UsuarioId)
        {
            try
            {
                return new brSucursal().Listar(Ruc, UsuarioId);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Issuer-wide branch list through brSucursal.ListarTodas, with no user filter.
        /// </summary>
        public List<beSucursal> SucursalEmisor_Listar(string Ruc)
        {
            try
            {
                return new brSucursal().ListarTodas(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Identifies one document by the Ruc, TipoDocumento, Serie and Numero quartet, which is
        /// also used by Percepcion and by the DocumentoElectronico operations.
        /// </summary>
        public beDocumentoAdicional Documento_ComunicacionBaja(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brDocumentoAdicional().ComunicacionBaja(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same document key as Documento_ComunicacionBaja, but it returns a list of ProductoList
        /// from ObtenerDetalleBaja.
        /// </summary>
        public List<ProductoList> ObtenerDetalleBaja(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brDocumentoAdicional().ObtenerDetalleBaja(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same key and return type as Documento_ComunicacionBaja, through
        /// brDocumentoAdicional.Percepcion.
        /// </summary>
        public beDocumentoAdicional Documento_Percepcion(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brDocumentoAdicional().Percepcion(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// The parameter list orders the dates before Serie and Numero, but
        /// brDocumentoAdicional.Ventas receives Serie and Numero first and the dates after them.
        /// Changing either signature means keeping this mapping. Paging values IndicePagina and
        /// CantidadRegistro stay strings here.
        /// </summary>
        public beReporteVenta Documento_Ventas(string Ruc, string TipoDocumento, string FechaInicio, string FechaFin, string Serie, string Numero, string RazonSocial, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro)
        {
            try
            {
                return new brDocumentoAdicional().Ventas(Ruc, TipoDocumento, Serie, Numero, FechaInicio, FechaFin, RazonSocial, Estado, EstadoCDR, IndicePagina, CantidadRegistro);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Looks up one electronic document by the four-part key and returns
        /// brDocumentoElectronico.Obtener's result without a null check.
        /// </summary>
        public beDocumentoElectronico DocumentoElectronico_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brDocumentoElectronico().Obtener(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the DateTime from brDocumentoElectronico.UltimaFecha for a series. A document
        /// number is not part of the key.
        /// </summary>
        public DateTime DocumentoElectronico_UltimaFecha(string Ruc, string TipoDocumento, string Serie)
        {
            try
            {
                return new brDocumentoElectronico().UltimaFecha(Ruc, TipoDocumento, Serie);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// A text form of DocumentoElectronico_UltimaFecha for clients that take the date as a
        /// string.
        /// </summary>
        public string DocumentoElectronico_UltimaFechaString(string Ruc, string TipoDocumento, string Serie)
        {
            try
            {
                // Reuses the operation above rather than calling brDocumentoElectronico directly.
                // If that throws, its FaultException has no inner exception, so the rewrap below
                // keeps the same message. The "/" in the format is the current culture's date
                // separator, and day and month are zero-padded to two digits.
                return DocumentoElectronico_UltimaFecha(Ruc, TipoDocumento, Serie).ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brDocumentoElectronico.PercepcionAplicada's bool for the four-part document key.
        /// </summary>
        public Boolean DocumentoElectronico_PercepcionAplicada(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brDocumentoElectronico().PercepcionAplicada(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns brRubro.Listar's entries typed as beCatalogo, the same shape the numbered
        /// catalogues use.
        /// </summary>
        public List<beCatalogo> Rubro_Listar()
        {
            try
            {
                return new brRubro().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Parameterless: returns the beEmisor list from brEmisor.Listar.
        /// </summary>
        public List<beEmisor> Emisor_Listar()
        {
            try
            {
                return new brEmisor().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// IdEmisor comes first and Ca01Id second, in the same order
        /// brEmisorTipoOperacion.ListarEmisorTipoOperacion receives them.
        /// </summary>
        public List<beEmisorTipoOperacion> EmisorTipoOperacion_Listar(string IdEmisor, string Ca01Id)
        {
            try
            {
                return new brEmisorTipoOperacion().ListarEmisorTipoOperacion(IdEmisor, Ca01Id);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Uses the same brEmisor type as Emisor_Listar, keyed by Ruc, and returns one beLogo.
        /// </summary>
        public beLogo Emisor_ObtenerLogo(string Ruc)
        {
            try
            {
                return new brEmisor().ObtenerLogo(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Calls brDistritoDetalle.Listar even though the operation is named for the broader
        /// lookup, and returns beDepartamento items.
        /// </summary>
        public List<beDepartamento> Ubigeo_Listar()
        {
            try
            {
                return new brDistritoDetalle().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the bePuerto list from brAeropuertoterrestremaritimo.Listar.
        /// </summary>
        public List<bePuerto> Puerto_Listar()
        {
            try
            {
                return new brAeropuertoterrestremaritimo().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Five text filters go positionally to brProducto.Listar. None is trimmed or turned into
        /// null here, unlike InventarioProducto_Listar.
        /// </summary>
        public List<beProducto> Producto_Listar(string Ruc, string Rubro, string Sede, string Descripcion, string Codigo)
        {
            try
            {
                return new brProducto().Listar(Ruc, Rubro, Sede, Descripcion, Codigo);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Narrower product lookup: only Ruc, Rubro and Sede, through ListarProdCat.
        /// </summary>
        public List<beProducto> ProductoCat_Listar(string Ruc, string Rubro, string Sede)
        {
            try
            {
                return new brProducto().ListarProdCat(Ruc, Rubro, Sede);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns beCatalogo rows from brCodigoProductoSunat for the given Codigo text.
        /// </summary>
        public List<beCatalogo> CodigoProductoSunat_Listar(string Codigo)
        {
            try
            {
                return new brCodigoProductoSunat().ListarCodigoProductoSunat(Codigo);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// The issuer id comes before the client document and its type. A null result from
        /// ObtenerCliente is passed back as-is.
        /// </summary>
        public beCliente Cliente_Obtener(string IdEmisor, string RucCliente, string TipoDocumentoCliente)
        {
            try
            {
                return new brCliente().ObtenerCliente(IdEmisor, RucCliente, TipoDocumentoCliente);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// DbName is forwarded as the third argument to brCliente.Listar; this layer does not check
        /// it.
        /// </summary>
        public List<beCliente2> Cliente_Listar(string DocEmisor, string TipoDocEmisor, string DbName)
        {
            try
            {
                return new brCliente().Listar(DocEmisor, TipoDocEmisor, DbName);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same issuer inputs as Cliente_Listar minus DbName, but it calls ListarCliente and
        /// returns beCliente rather than beCliente2.
        /// </summary>
        public List<beCliente> Cliente_ListarStorage(string DocEmisor, string TipoDocEmisor)
        {
            try
            {
                return new brCliente().ListarCliente(DocEmisor, TipoDocEmisor);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Fixes the generic helper below to beClienteStorage. The argument order DocEmisor,
        /// Usuario, TipoDocEmisor is kept unchanged.
        /// </summary>
        public List<beClienteStorage> Cliente_ListarJson(string DocEmisor, string Usuario, string TipoDocEmisor)
        {
            return Cliente_ListarJsonBase<beClienteStorage>(DocEmisor, Usuario, TipoDocEmisor);
        }
        /// <summary>
        /// Generic over the row type: brCliente.ListarStorage&lt;T&gt; decides how stored data maps
        /// onto T, and this method only wraps failures in a fault.
        /// </summary>
        public List<T> Cliente_ListarJsonBase<T>(string DocEmisor, string Usuario, string TipoDocEmisor)
        {
            try
            {
                return new brCliente().ListarStorage<T>(DocEmisor, Usuario, TipoDocEmisor);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Forwards IdEmisor and the Descripcion text to brCondicionPago.Listar.
        /// </summary>
        public List<beCondicionPago> CondicionPago_Listar(string IdEmisor, string Descripcion)
        {
            try
            {
                return new brCondicionPago().Listar(IdEmisor, Descripcion);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Paging arrives as text: lenPage is the page length and nowPage the current page,
        /// converted in that order.
        /// </summary>
        public List<beProductoCategoria> InventarioProductoCategoria_Listar(string EmisorId, string Codigo, string RubroId, string lenPage, string nowPage)
        {
            try
            {
                // Convert.ToInt32 turns null into 0, throws FormatException on non-numeric text
                // such as "abc", and throws OverflowException above int.MaxValue. Either exception
                // comes back to the client as a fault.
                return new brProductoCategoria().Listar(EmisorId, Codigo, RubroId, Convert.ToInt32(lenPage), Convert.ToInt32(nowPage)); 
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns category rows for one branch through brProductoCategoria.ListarStorage, without
        /// paging.
        /// </summary>
        public List<beProductoCategoria> InventarioProductoCategoria_Listar_Sucursal(string EmisorId, string Sucursal)
        {
            try
            {
                return new brProductoCategoria().ListarStorage(EmisorId, Sucursal);  
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Builds a beProducto as a filter object instead of passing strings on, then pages through
        /// brProducto.ListarProducto.
        /// </summary>
        public List<beProducto> InventarioProducto_Listar(string Ruc, string CodigoInventario, string CodigoSunat, string Rubro, string Sede, string Descripcion, string Afectacion, string Unidad, string lenPage, string nowPage)
        {
            try
            {
                // The filter object carries the search criteria; the same construction is repeated
                // in InventarioProducto_Cantidad so counts and pages use matching filters.
                beProducto producto = new beProducto();
                producto.Ruc= Ruc;
                // Blank or whitespace-only text becomes null, which is how "no filter" is
                // signalled; any other value is kept untrimmed. For example, "  " gives null and "
                // A1" stays " A1". A null argument throws NullReferenceException on Trim, which
                // the catch turns into a fault.
                producto.Codigo = CodigoInventario.Trim().Length == 0 ? null : CodigoInventario;
                producto.CodigoSunat = CodigoSunat.Trim().Length == 0 ? null : CodigoSunat;
                // Rubro is numeric, so its "no filter" value is -1 instead of null.
                // Convert.ToInt32 accepts surrounding whitespace, so " 7 " becomes 7, while "x"
                // throws and ends as a fault.
                producto.Rubro = Rubro.Trim().Length == 0 ? -1 : Convert.ToInt32(Rubro);
                producto.Descripcion = Descripcion.Trim().Length == 0 ? null : Descripcion;
                producto.Afectacion = Afectacion.Trim().Length == 0 ? null : Afectacion;
                producto.Unidad = Unidad.Trim().Length == 0 ? null : Unidad;

                // Page length then page number, both converted with Convert.ToInt32, so null
                // becomes 0 and non-numeric text faults.
                return new brProducto().ListarProducto(producto, Convert.ToInt32(lenPage), Convert.ToInt32(nowPage));
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns beProductoStorage rows for one branch through ListarProductoXSucursal. There is
        /// no paging or filter object.
        /// </summary>
        public List<beProductoStorage> InventarioProducto_Listar_Sucursal(string Ruc, string CodigoSucursal)
        {
            try
            {
                return new brProducto().ListarProductoXSucursal(Ruc, CodigoSucursal);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the beVehiculoStorage list from brVehiculo.ListarVehiculo for the ruc.
        /// </summary>
        public List<beVehiculoStorage> ListarVehiculo(string ruc) {
            try
            {
                return new brVehiculo().ListarVehiculo(ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the beConductorStorage list from brConductor.ListarConductor for the ruc.
        /// </summary>
        public List<beConductorStorage> ListarConductor(string ruc)
        {
            try
            {
                return new brConductor().ListarConductor(ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Stock for a single product at a branch: IdEmisor, Sucursal and IdProducto go to
        /// brProducto.ObtenerStock in that order.
        /// </summary>
        public beStock InventarioStock_Obtener(string IdEmisor, string Sucursal, string IdProducto)
        {
            try
            {
                return new brProducto().ObtenerStock(IdEmisor, Sucursal, IdProducto);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Branch-wide stock without a product id, returned as JsonStockProducto rows from
        /// ObtenerStockJson.
        /// </summary>
        public List<JsonStockProducto> JsonInventarioObtenerStock(string IdEmisor, string Sucursal)
        {
            try
            {
                return new brProducto().ObtenerStockJson(IdEmisor, Sucursal);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same three-part key as InventarioStock_Obtener but returns a list of ReduccionStock from
        /// ObtenerStockReducido.
        /// </summary>
        public List<ReduccionStock> ReduccionStock_Obtener(string IdEmisor, string Sucursal, string IdProducto)
        {
            try
            {
                return new brProducto().ObtenerStockReducido(IdEmisor, Sucursal, IdProducto);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns a count for the same criteria that InventarioProducto_Listar pages through, so a
        /// client can compute page totals.
        /// </summary>
        public int InventarioProducto_Cantidad(string Ruc, string CodigoInventario, string CodigoSunat, string Rubro, string Sede, string Descripcion, string Afectacion, string Unidad)
        {
            try
            {
                // Mirrors the filter construction in InventarioProducto_Listar line for line. If
                // one is changed and not the other, the count and the listed pages stop matching.
                beProducto producto = new beProducto();
                producto.Ruc = Ruc;
                producto.Codigo = CodigoInventario.Trim().Length == 0 ? null : CodigoInventario;
                producto.CodigoSunat = CodigoSunat.Trim().Length == 0 ? null : CodigoSunat;
                producto.Rubro = Rubro.Trim().Length == 0 ? -1 : Convert.ToInt32(Rubro);
                producto.Descripcion = Descripcion.Trim().Length == 0 ? null : Descripcion;
                producto.Afectacion = Afectacion.Trim().Length == 0 ? null : Afectacion;
                producto.Unidad = Unidad.Trim().Length == 0 ? null : Unidad;

                // No paging arguments here: CantidadProducto receives only the filter object.
                return new brProducto().CantidadProducto(producto);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brFormato.Listar's beFormato list for the Ruc. The operation name alone does not
        /// say what it lists.
        /// </summary>
        public List<beFormato> Listar(string Ruc)
        {
            try
            {
                return new brFormato().Listar(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Five-part key: issuer id, client document, client document type, then series and number,
        /// in the same order FacturaAnticipo_Obtener takes them.
        /// </summary>
        public beFactura FacturaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
            try
            {
                return new brFactura().FacturaAnticipo_Obtener(IdEmisor, DocCliente, TipoDocCliente, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Counterpart of FacturaAnticipo_Obtener using the same five-part key, returning a
        /// beBoleta from brBoleta.
        /// </summary>
        public beBoleta BoletaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero)
        {
            try
            {
                return new brBoleta().BoletaAnticipo_Obtener(IdEmisor, DocCliente, TipoDocCliente, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Filters agencies by the Aerolinea text passed to brAgencia.Listar.
        /// </summary>
        public List<beAgencia> Agencia_Listar(string Aerolinea)
        {
            try
            {
                return new brAgencia().Listar(Aerolinea);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Parameterless: returns the beImpuestoAerolinea list.
        /// </summary>
        public List<beImpuestoAerolinea> ImpuestoAerolinea_Listar()
        {
            try
            {
                return new brImpuestoAerolinea().Listar();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// The date range, Offset, Evento and Cantidad all stay text and go to brEmail.Listar after
        /// Ruc in declared order. Paging and event filtering happen there, not here.
        /// </summary>
        public List<beEmail> Email_Listar(string Ruc, string FechaI, string FechaF, string Offset, string Evento, string Cantidad)
        {
            try
            {
                return new brEmail("user", "12345").Listar(Ruc,FechaI,FechaF, Offset, Evento, Cantidad);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same Ruc and date range as Email_Listar, without paging or event filter, returning
        /// statistic rows from ListarEstadistica.
        /// </summary>
        public List<beEmailEstadistica> Email_EstadisticaListar(string Ruc, string FechaI, string FechaF)
        {
            try
            {
                return new brEmail("user", "12345").ListarEstadistica(Ruc, FechaI, FechaF);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// A purchase report for a client Ruc over a text date range, returned as one
        /// beReporteCompra.
        /// </summary>
        public beReporteCompra Documento_Compra(string RucCliente, string FechaInicio, string FechaFin)
        {
            try
            {
                return new brDocumentoCompras().Compra(RucCliente, FechaInicio, FechaFin);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Extends Documento_Compra with tipoFecha and nombreProveedor and calls Compradb instead
        /// of Compra.
        /// </summary>
        public beReporteCompra Documento_Compradb(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            try
            {
                return new brDocumentoCompras().Compradb(RucCliente, FechaInicio, FechaFin, tipoFecha, nombreProveedor);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Takes the number of emissions as text.
        /// </summary>
        public beReporteCompra Documento_CompraUltimasEmisionesdb(string RucCliente, string Cantidad)
        {
            try
            {
                // int.Parse throws ArgumentNullException on null and FormatException on "" or
                // "abc", unlike Convert.ToInt32, which maps null to 0. Either way the catch
                // reports a fault.
                return new brDocumentoCompras().CompraUltimasEmisionesdb(RucCliente, int.Parse(Cantidad));
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns CompraPreView's beReporteCompra for the client Ruc.
        /// </summary>
        public beReporteCompra Documento_CompraPreView(string RucCliente)
        {
            try
            {
                return new brDocumentoCompras().CompraPreView(RucCliente);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Because the await sits inside the try, an exception stored in the awaited task is
        /// rethrown here and caught. The FaultException then surfaces through the Task this method
        /// returns.
        /// </summary>
        public async Task<beReporteCompra> Documento_CompraTrash(string RucCliente)
        {
            try
            {
                return await new brDocumentoCompras().CompraTrash(RucCliente);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Seven text parts identify one purchase document file; they go to CompraDescarga in
        /// declared order, with Extension last.
        /// </summary>
        public beArchivoDescarga CompraDescarga(string RucCliente, string RucProvedor, string FechaEmision, string TipoDocEmision, string Serie, string Numero, string Extension)
        {
            try
            {
                return new brDocumentoCompras().CompraDescarga(RucCliente, RucProvedor, FechaEmision, TipoDocEmision, Serie, Numero, Extension);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Identifies the file by IdEmail and NombreArchivo plus Extension instead of the document
        /// key used by CompraDescarga.
        /// </summary>
        public beArchivoDescarga CompraPreViewDescarga(string RucCliente, string IdEmail, string NombreArchivo, string Extension)
        {
            try
            {
                return new brDocumentoCompras().CompraPreViewDescarga(RucCliente, IdEmail, NombreArchivo, Extension);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same shape as CompraPreViewDescarga, with the third argument named Nombre, through
        /// CompraTrashDescarga.
        /// </summary>
        public beArchivoDescarga CompraTrashDescarga(string RucCliente, string IdEmail, string Nombre, string Extension)
        {
            try
            {
                return new brDocumentoCompras().CompraTrashDescarga(RucCliente, IdEmail, Nombre, Extension);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns the beConfiguracionEmisor for a Ruc and branch from
        /// ObtenerConfiguracionSucursal.
        /// </summary>
        public beConfiguracionEmisor ConfiguracionSucursalObtener(string Ruc, string Sucursal)
        {
            try
            {
                return new brConfiguracionEmisor().ObtenerConfiguracionSucursal(Ruc, Sucursal);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// The company Ruc comes first, then the client Ruc, in the same order
        /// brGartevo.ReporteCobranza takes them.
        /// </summary>
        public List<beReporteCobranza> ReporteCobranzas(string RucEmpresa, string RucCliente)
        {
            try
            {
                return new brGartevo().ReporteCobranza(RucEmpresa, RucCliente);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Uses the same brGartevo type as ReporteCobranzas, keyed only by the company Ruc.
        /// </summary>
        public List<beAerolineas> ReporteCobranzasAerolineas(string RucEmpresa)
        {
            try
            {
                return new brGartevo().ReporteAerolineas(RucEmpresa);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// The server date is obtained through brEmisor.ServerDate, not computed in this method.
        /// </summary>
        public DateTime ServerDate()
        {
            try
            {
                return new brEmisor().ServerDate();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Keyed by Ruc, Serie and Numero without a document type, as are the comanda, cotizacion,
        /// nota de pedido and orden de trabajo lookups below.
        /// </summary>
        public beEmisionFactura_Cobranza Cobranza_Obtener(string Ruc, string Serie, string Numero)
        {
            try
            {
                return new brEmisionFactura_Cobranza().Cobranza_Obtener(Ruc, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns the beComanda from brComanda.ComandaObtener for the three-part key.
        /// </summary>
        public beComanda ComandaObtener(string Ruc, string Serie, string Numero) {
            try
            {
                return new brComanda().ComandaObtener(Ruc, Serie, Numero);
            }
            catch (Exception ex) {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns the beCotizacion from brCotizacion.CotizacionObtener for the three-part key.
        /// </summary>
        public beCotizacion CotizacionObtener(string Ruc, string Serie, string Numero)
        {
            try
            {
                return new brCotizacion().CotizacionObtener(Ruc, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }


        /// <summary>
        /// Returns the beNotaPedido from brNotaPedido.NotaPedidoObtener for the three-part key.
        /// </summary>
        public beNotaPedido NotaPedidoObtener(string Ruc, string Serie, string Numero)
        {
            try
            {
                return new brNotaPedido().NotaPedidoObtener(Ruc, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns the beOrdenTrabajo from brOrdenTrabajo.OrdenTrabajoObtener for the three-part
        /// key.
        /// </summary>
        public beOrdenTrabajo OrdenTrabajoObtener(string Ruc, string Serie, string Numero)
        {
            try
            {
                return new brOrdenTrabajo().OrdenTrabajoObtener(Ruc, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Parameterless: returns the status log from brGartevo.LogEstados.
        /// </summary>
        public List<beEstadoCobranza> LogEstadoCobranza()
        {
            try
            {
                return new brGartevo().LogEstados();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Looks up one branch address by Ruc and Ubigeo through brSucursal.ObtenerSucursalDir.
        /// </summary>
        public beSucursalDireccion ObtenenerSucursalDir(string Ruc,string Ubigeo)
        {
            try
            {
                return new brSucursal().ObtenerSucursalDir(Ruc, Ubigeo);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Returns beSucursal rows from brSucursal.ObtenerlsUbigeos for the Ruc.
        /// </summary>
        public List<beSucursal> ObtenerlsUbigeos(string Ruc)
        {
            try
            {
                return new brSucursal().ObtenerlsUbigeos(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Issuer-wide role list from brRol.ListarTodas.
        /// </summary>
        public List<beRol> RolEmisor_Listar(string Ruc)
        {
            try
            {
                return new brRol().ListarTodas(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the beMenu list from brMenu.Listar for the Ruc; the fully qualified List type is
        /// the same List&lt;T&gt; used elsewhere.
        /// </summary>
        public System.Collections.Generic.List<beMenu> Menu_Listar(string Ruc)
        {
            try
            {
                return new brMenu().Listar(Ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// IdEmisor and the Desde/Hasta range stay text and go to ListarReporteConcarv2 in that
        /// order.
        /// </summary>
        public System.Collections.Generic.List<beReporteDocumentoElectronicoConcar> ListarReporteConcarv2(string IdEmisor, string Desde, string Hasta)
        {
            try
            {
                return new brReporte().ListarReporteConcarv2(IdEmisor, Desde, Hasta);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same inputs as ListarReporteConcarv2, but it returns beReporteConcarV2 rows from
        /// ListarReporteUsuariosConcar.
        /// </summary>
        public System.Collections.Generic.List<beReporteConcarV2> ListarReporteUsuariosConcar(string IdEmisor, string Desde, string Hasta)
        {
            try
            {
                return new brReporte().ListarReporteUsuariosConcar(IdEmisor, Desde, Hasta);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns one beFormaPago for the four-part document key.
        /// </summary>
        public beFormaPago FormaPago_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brFormaPago().Obtener(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same key as FormaPago_Obtener, but it returns the instalment list from ObtenerCuotas.
        /// </summary>
        public List<beFormaPagoCuotas> FormaPagoCuotas_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            try
            {
                return new brFormaPago().ObtenerCuotas(Ruc, TipoDocumento, Serie, Numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// The file is located by name, issuer id, country, year, month, day and document type, all
        /// as text; brStorage.PdfObtener returns a string.
        /// </summary>
        public string PdfObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            try
            {
                return new brStorage().PdfObtener(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Takes the same seven location parts as PdfObtener, routed to brStorage.XmlObtener.
        /// </summary>
        public string XmlObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            try
            {
                return new brStorage().XmlObtener(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Takes the same seven location parts as PdfObtener, routed to brStorage.CdrObtener.
        /// </summary>
        public string CdrObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            try
            {
                return new brStorage().CdrObtener(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Starts password recovery either by user name or, when no user name is given, by email.
        /// It returns a message for the user, or null when no request record could be stored, and
        /// sets seEnvioCorreo to true only when the email went out. Early returns for an unknown
        /// ruc, user or email leave it false. Nothing here is wrapped in try/catch, so failures
        /// reach WCF as thrown.
        /// </summary>
        public string RecuperarContrasena(string ruc, string usuario, string correo, out bool seEnvioCorreo)
        {
            // Mensaje stays null unless a request record was stored, which is why null is a
            // possible return.
            string Mensaje = null;
            // An out parameter has to be assigned on every path, including the early returns
            // below.
            seEnvioCorreo = false;

            // Treats the literal text "null", in any case, as no user name, so callers that send
            // "null" as text fall through to the email branch. A real null throws
            // NullReferenceException on ToLower, before any lookup.
            if (usuario.ToLower() == "null") { usuario = null; }

            // Whitespace-only names also count as absent, so " " goes to the email branch.
            if (!string.IsNullOrWhiteSpace(usuario))
            {
                // The issuer is resolved from the ruc first; its RUC value, not the raw argument,
                // scopes the user lookup.
                beEmisor datosEmpresa = new brEmisor().ObtenerEmpresaPorRuc(ruc);

                if (datosEmpresa == null) { return $"El ruc {ruc} no se encuentra registrado."; }

                beUsuario datosUsuarioRecuperar = new brUsuario().ObtenerUsuarioPorNombre(usuario, datosEmpresa.RUC);

                if (datosUsuarioRecuperar == null) { return $"El usuario {usuario} no se encuentra registrado."; }

                // Stops before storing a request when the user has no address to send to, whether
                // the address is null or empty.
                if (datosUsuarioRecuperar.Usua_Correo == null || datosUsuarioRecuperar.Usua_Correo == "") { return "El correo no se encuentra registrado, favor de comunicarse con su administrador"; }

                // Stores the request using the user's issuer id and user id. The returned
                // beResumen is what the email is built from.
                beResumen resumen = new brStorage().ResumenGuardarTabla(datosUsuarioRecuperar.Emis_IdEmisor, datosUsuarioRecuperar.Usua_IdUsuario);

                if (resumen != null)
                {
                    // The greeting name is first names plus paternal surname, joined by one space.
                    string nombreCompleto = datosUsuarioRecuperar.Usua_Nombres + " " + datosUsuarioRecuperar.Usua_Paterno;

                    // The email goes to the address held on the user record, not to the correo
                    // argument, which is ignored in this branch.
                    seEnvioCorreo = new brEmail("user", "12345").EnviarEmailCliente(nombreCompleto, resumen, datosUsuarioRecuperar.Usua_Correo);

                    if (seEnvioCorreo)
                    {
                        // ref needs a variable, and the copy keeps the user's stored address
                        // unchanged while Enmascarar rewrites the copy for display.
                        var correoEnmascarado = datosUsuarioRecuperar.Usua_Correo;
                        new brGenerico().Enmascarar(ref correoEnmascarado);
                        Mensaje = "El link para el cambio de contraseña ha sido enviado a " + correoEnmascarado;
                    }
                    else
                    {
                        // A failed send produces this generic text even though the ruc and user
                        // were both found.
                        Mensaje = "Ruc y/o Usuario incorrectos";
                    }
                }
                else
                {
                    // No stored request means no email and a null message, which callers have to
                    // handle.
                    Mensaje = null;
                }
            }
            else {

                // Email branch: the issuer is resolved the same way, and an unknown ruc returns
                // early.
                beEmisor datosEmpresa = new brEmisor().ObtenerEmpresaPorRuc(ruc);

                if (datosEmpresa == null) { return $"El ruc {ruc} no se encuentra registrado."; }

                // Finds the user by the correo argument within the issuer's RUC.
                beUsuario datosUsuarioRecuperar = new brUsuario().ObtenerUsuarioPorCorreo(correo,datosEmpresa.RUC);

                if (datosUsuarioRecuperar == null) { return $"El correo {correo} no se encuentra registrado, favor de comunicarse con su administrador."; }

                // Unlike the user-name branch, the request is stored with the issuer's RUC and the
                // correo text as its two arguments.
                beResumen resumen = new brStorage().ResumenGuardarTabla(datosEmpresa.RUC, correo);

                if (resumen != null)
                {
                    string nombreCompleto = datosUsuarioRecuperar.Usua_Nombres + " " + datosUsuarioRecuperar.Usua_Paterno;

                    // The email goes to the correo argument as supplied.
                    seEnvioCorreo = new brEmail("user", "12345").EnviarEmailCliente(nombreCompleto, resumen, correo);

                    if (seEnvioCorreo)
                    {
                        // The masked copy comes from the argument, so the success message echoes
                        // what the caller typed, partly hidden.
                        var correoEnmascarado = correo;
                        new brGenerico().Enmascarar(ref correoEnmascarado);
                        Mensaje = "El link para el cambio de contraseña ha sido enviado a " + correoEnmascarado;
                    }
                    else
                    {
                        // As in the user-name branch, a failed send yields the generic text.
                        Mensaje = "Ruc y/o Usuario incorrectos";
                    }
                }
                else
                {
                    // No stored request again leaves the message null.
                    Mensaje = null;
                }
            }
            return Mensaje;
        }
        /// <summary>
        /// Returns the stored request for a code, through brStorage. There is no try/catch, so
        /// errors are not converted to a FaultException here.
        /// </summary>
        public beResumen SolicitudListarCodigo(string codigo)
        {
            return new brStorage().SolicitudListarCodigo(codigo);
        }
        /// <summary>
        /// Deletes the stored record for the code and returns brStorage's bool as the outcome.
        /// </summary>
        public bool EliminarRegistroTabla(string codigo)
        {
            return new brStorage().EliminarRegistroTabla(codigo);
        }
        /// <summary>
        /// RolId is already a short in this signature, unlike ObtenerRolMenu and
        /// ListarUsuario_x_RolId, which parse it from text.
        /// </summary>
        public List<beMenu> ListarMenuEmisorRol(string EmisorId, short RolId)
        {
            return new brMenu().ListarMenuEmisorRol(EmisorId, RolId);
        }
        /// <summary>
        /// Returns role-menu rows for the Ruc from brRol.ListarRolMenu.
        /// </summary>
        public List<beRol> ListarRolMenu(string Ruc)
        {
            return new brRol().ListarRolMenu(Ruc);
        }
        /// <summary>
        /// RolId arrives as text and is converted before the lookup.
        /// </summary>
        public beRol ObtenerRolMenu(string Ruc, string RolId)
        {
            // Convert.ToInt16 turns null into 0, throws FormatException on non-numeric text and
            // OverflowException outside -32768..32767 (for example "40000"). With no catch here,
            // those exceptions propagate as thrown.
            short rolId =  Convert.ToInt16(RolId);
            return new brRol().ObtenerRolMenu(Ruc,rolId);
        }
        /// <summary>
        /// Parameterless image list from brImagen.Listar.
        /// </summary>
        public List<beImagen> ListarImagen()
        {
            return new brImagen().Listar();
        }
        /// <summary>
        /// One image for a Ruc and user, through brImagen.Obtener.
        /// </summary>
        public beImagen ObtenerImagenUsuario(string Ruc, string Usuario)
        {
            return new brImagen().Obtener(Ruc,Usuario);
        }
        /// <summary>
        /// Imagen is a text flag that decides whether brUsuario.Listar is asked for images.
        /// </summary>
        public List<beUsuario> ListarUsuario(string Ruc, string Imagen)
        {
            // Exact, case-sensitive comparison: only "true" enables images; "True", "1" or null
            // give false. This differs from the Boolean.Parse used in CampoAdicional_Listar.
            bool imgs = Imagen == "true";
            return new brUsuario().Listar(Ruc, imgs);
        }
        /// <summary>
        /// Returns the user identifiers assigned to a role, after converting RolId with the same
        /// Convert.ToInt16 rules as ObtenerRolMenu.
        /// </summary>
        public List<string> ListarUsuario_x_RolId(string Ruc, string RolId)
        {
            short rolId = Convert.ToInt16(RolId);
            return new brRol().ListarUsuario_x_RolId(Ruc, rolId);
        }
        /// <summary>
        /// Four text keys go to brUsuario.ListarUsuario_x_SerieId in declared order: issuer,
        /// document type, referenced document type, series.
        /// </summary>
        public List<string> ListarUsuario_x_SerieId(string emisorId,string tipoDoc, string tipoDocRef,string serieId)
        {
            return new brUsuario().ListarUsuario_x_SerieId(emisorId, tipoDoc, tipoDocRef, serieId); 
        }
        /// <summary>
        /// Returns brEmisor's user count for the issuer. Errors propagate unwrapped.
        /// </summary>
        public int ObtenerCantidadUsuarios(string emisorId)
        {
            return new brEmisor().ObtenerCantidadUsuarios(emisorId);
        }
        /// <summary>
        /// Returns whether brEmail.EnviarEmailBienvenida reported the welcome email as sent for
        /// Ruc, Usuario and Email.
        /// </summary>
        public bool CrearContrasenaBienvenida(string Ruc, string Usuario, string Email)
        {
            try
            {
                return new brEmail("user", "12345").EnviarEmailBienvenida(Ruc, Usuario, Email);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns brCliente.ClientesActualizados's bool for the Ruc, document type and user.
        /// </summary>
        public bool ClientesActualizados(string Ruc, string TipoDoc, string Usuario)
        {
            try
            {
                return new brCliente().ClientesActualizados(Ruc, TipoDoc, Usuario);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Uses the same seven location parts as PdfObtener, but reads through brDocumento and has
        /// no fault wrapping.
        /// </summary>
        public string DocumentoObtenerJson(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            return new brDocumento().DocumentoObtenerJson(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc);
        }
        /// <summary>
        /// Three-part key to brGuiaRemision.GuiaRemision_Obtener; the result is returned without a
        /// null check.
        /// </summary>
        public beGuiaRemision GuiaRemision_Obtener(string Ruc, string Serie, string Numero)
        {
            return new brGuiaRemision().GuiaRemision_Obtener(Ruc, Serie, Numero);
        }
        /// <summary>
        /// Same key as GuiaRemision_Obtener, but it returns a string from the transportista
        /// variant.
        /// </summary>
        public string GuiaRemisionTransportista_Obtener(string Ruc, string Serie, string Numero)
        {
            return new brGuiaRemision().GuiaRemisionTransportista_Obtener(Ruc, Serie, Numero);
        }

        /// <summary>
        /// Returns the format, branch and series combinations for the Ruc from brEmisor.
        /// </summary>
        public List<beFormatoSucursalSerie> FormatosEmisor_Obtener(string Ruc) {
            return new brEmisor().FormatosEmisor_Obtener(Ruc);
        }
        /// <summary>
        /// Returns the beAsesorComercial linked to the Ruc through brEmisor.
        /// </summary>
        public beAsesorComercial AsesorEmisor_Obtener(string Ruc) {
            return new brEmisor().AsesorEmisor_Obtener(Ruc);
        }
        /// <summary>
        /// Fecha has to be a date in the yyyy-MM-dd pattern; it is parsed here before
        /// BrEntrada.ObtenerEntrada receives it as a DateTime.
        /// </summary>
        public BeEntrada EntradaSucursal_Obtener(string Ruc, string Sucursal, string Fecha, string IdEntrada)
        {
            try
            {
                // ParseExact with a null provider uses the current culture, but the fixed numeric
                // pattern leaves only the hyphens and digit counts to match. Any other layout
                // throws FormatException, and null throws ArgumentNullException; both are reported
                // as faults.
                DateTime fechaConvert = DateTime.ParseExact(Fecha, "yyyy-MM-dd", null);
                return new BrEntrada().ObtenerEntrada(Ruc, Sucursal, fechaConvert, IdEntrada);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Year and month stay text and go to BrEntrada.ListarEntradas; there is no fault wrapping.
        /// </summary>
        public List<BeReporteEntrada> EntradasSucursal_Listar(string Ruc, string Sucursal, string Anio, string Mes)
        {
            return new BrEntrada().ListarEntradas(Ruc, Sucursal, Anio, Mes);
        }
        /// <summary>
        /// Same inputs as SunatComprobantesEstado_Listar but without try/catch, so its errors are
        /// not turned into faults here.
        /// </summary>
        public List<beDocumentoCompradb> SunatComprobantesPendientes_Listar(string Ruc, string FechaInicio, string FechaFin, string tipoFecha,  string Proveedor)
        {
            return new brDocumentoCompras().SunatComprobantesPendientes_Listar(Ruc, FechaInicio, FechaFin, tipoFecha, Proveedor);
        }
        /// <summary>
        /// Takes the five purchase filters used by Documento_Compradb and calls
        /// SunatEstadoEnvioComprobantes.
        /// </summary>
        public List<beDocumentoCompradb> SunatComprobantesEstado_Listar(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor)
        {
            try
            {
                return new brDocumentoCompras().SunatEstadoEnvioComprobantes(RucCliente, FechaInicio, FechaFin, tipoFecha, nombreProveedor);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Records a duplicate for ruc, serie and numero with a seguimiento text and returns the
        /// business layer's bool.
        /// </summary>
        public bool RegistrarDuplicado(string ruc, string serie, string numero, string seguimiento)
        {
            try
            {
                return new BrDocumentoDuplicado().Registrar(ruc, serie, numero, seguimiento);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }

        }
        /// <summary>
        /// Returns the names that brLogo.Listar reports for the ruc.
        /// </summary>
        public List<string> ListarLogosPDF(string ruc)
        {
            try
            {
                return new brLogo().Listar(ruc);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }

        }
        /// <summary>
        /// The name and extension are joined with a dot before the lookup, so "logo" and "png"
        /// become "logo.png". An extension passed with its own dot would produce two dots.
        /// </summary>
        public string ObtenerLogoPDF(string ruc, string nombreArchivo, string extension)
        {
            try
            {
                return new brLogo().Obtener(ruc,$@"{nombreArchivo}.{extension}");
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }

        }

        /// <summary>
        /// As with Documento_Ventas, brReporteEnvioSunat.Listar receives Serie and Numero before
        /// the date range, which is the reverse of this signature.
        /// </summary>
        public beReporteEnvioSunat ReporteEnvioSunat(string Ruc, string TipoDocumento, string FechaInicio, string FechaFin, string Serie, string Numero, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro)
        {
            try
            {
                return new brReporteEnvioSunat().Listar(Ruc, TipoDocumento, Serie, Numero, FechaInicio, FechaFin, Estado, EstadoCDR, IndicePagina, CantidadRegistro);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns inventory categories for an issuer and branch through ObtenerCatalogo.
        /// </summary>
        public List<beCategoriaInventario> ObteneCategoriaInventario(string emisor_id,string sede) {
            try
            {
                return new brCategoriaInventario().ObtenerCatalogo(emisor_id, sede);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Same inputs as ObteneCategoriaInventario, routed to ObtenerCatalogoCarta.
        /// </summary>
        public List<beCategoriaInventario> ObteneCategoriaInventarioCarta(string emisor_id, string sede)
        {
            try
            {
                return new brCategoriaInventario().ObtenerCatalogoCarta(emisor_id, sede);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns beProductoStorage rows from brInventarioCatalogo.ObtenerCatalogo for the issuer
        /// and branch.
        /// </summary>
        public List<beProductoStorage> ObtenerInventarioCatalogo(string emisor_id, string sede_id)
        {
            try {
                return new brInventarioCatalogo().ObtenerCatalogo(emisor_id, sede_id);
            }catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns the QR registrations for an issuer and branch; there is no try/catch.
        /// </summary>
        public List<beRegistroQr> ListarQr(string emisorId, string sede_id) {
            return new brRegistroQr().Listar(emisorId, sede_id);
        }
        /// <summary>
        /// Despite its name, returns a beComanda built by brComanda.EmisorComanda for the ruc and
        /// branch.
        /// </summary>
        public beComanda ListarEmisor(string ruc, string sede)
        {
            return new brComanda().EmisorComanda(ruc, sede);
        }
        /// <summary>
        /// The order is located by issuer, year, month, day, table number and ticket, all text,
        /// passed in that order.
        /// </summary>
        public beComandaPedido Obtener(string emisorId, string anio, string mes, string dia, string numeroMesa, string ticket) {
            return new brComanda().Obtener(emisorId,anio,mes,dia,numeroMesa,ticket);
        }
        /// <summary>
        /// Lists order summaries for an issuer and branch.
        /// </summary>
        public List<beResumenPedido> PedidosListarRUC(string emisorId, string sedeid)
        {
            return new brComanda().PedidosListarRUC(emisorId,sedeid);
        }
        /// <summary>
        /// Lists order summaries for one table number.
        /// </summary>
        public List<beResumenPedido> PedidosListarMesa(string emisorId, string numeroMesa)
        {
            return new brComanda().PedidosListarMesa(emisorId,numeroMesa);
        }
        /// <summary>
        /// Lists order summaries filtered by the estado text.
        /// </summary>
        public List<beResumenPedido> PedidosListarEstado(string emisorId, string estado)
        {
            return new brComanda().PedidosListarEstado(emisorId, estado);
        }
        /// <summary>
        /// Unlike SerieUsuario_Listar, returns a single Series object and takes no document type,
        /// through brSerie.ListarDoc.
        /// </summary>
        public Series SerieUsuario_List(string Ruc, string UsuarioId)
        {
            try
            {
                return new brSerie().ListarDoc(Ruc, UsuarioId);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Locates the order PDF by ticket, issuer, date parts and document type, with no country
        /// part, and returns brArchivo's string.
        /// </summary>
        public string PdfComandaObtener(string ticket, string emisorId, string Anio, string Mes, string Dia, string tipoDoc) {
            return new brArchivo().PdfComandaObtener(ticket, emisorId, Anio, Mes, Dia, tipoDoc);
        }
        /// <summary>
        /// Returns the generated tables as beRegistroQr rows from brComanda.ListarMesa.
        /// </summary>
        public List<beRegistroQr> ListarMesaGenerada(string emisorId, string sede)
        {
            return new brComanda().ListarMesa(emisorId,sede);
        }
        /// <summary>
        /// Synchronous count of issued documents for the issuer, from brStockDocumentosEmitidos.
        /// </summary>
        public beRespuestaStockDocumentos ObtenerCantidadDocumentos(string emisorId)
        {
            return new brStockDocumentosEmitidos().ListarDocumentosEmitidos(emisorId);
        }

        /// <summary>
        /// Async variant on the same business class. Without try/catch, failures travel in the
        /// returned task rather than as a FaultException.
        /// </summary>
        public async Task<beStockDocumentos> ListarStockDocEmitidos(string emisorId)
        {
            return await new brStockDocumentosEmitidos().ListarDocumentosStockEmitidosAsync(emisorId);
        }

        /// <summary>
        /// Parameterless: awaits the billing configuration list.
        /// </summary>
        public async Task<List<beFacturacion>> ListarFacturacionConfig() {
            return await new brFacturacion().ListarConfigFacturacion();
        }

        /// <summary>
        /// Awaits the billing configuration history for one issuer.
        /// </summary>
        public async Task<List<beHistorialFacturacion>> HistorialFacturacionConfig(string idEmisor) {
            return await new brFacturacion().ListarHistorialConfigFacturacion(idEmisor);
        }

        /// <summary>
        /// Awaits the account data for one issuer from brFacturacion.ListarCuentaEmisor.
        /// </summary>
        public async Task<beCuentaEmisor> ObtenerCuentaEmisor(string idEmisor)
        {
            return await new brFacturacion().ListarCuentaEmisor(idEmisor);
        }
        /// <summary>
        /// Only TipoEmisor is required; the other filters are optional and default to null.
        /// </summary>
        public async Task<List<beHistorialFacturado>> ObtenerHistorialFacturado(string TipoEmisor, string FInicio = null,string FFin = null,string idEmisorCliente = null,string razonSocialCliente = null)
        {
            // Each missing filter is sent as the literal text "null". The argument order also
            // changes: client id, start date, end date, TipoEmisor, business name. For example, a
            // call with only TipoEmisor "X" passes ("null", "null", "null", "X", "null").
            return await new brFacturacion().ListarHistorialFacturadoStorage(idEmisorCliente ?? "null",FInicio ?? "null",FFin ?? "null",TipoEmisor, razonSocialCliente ?? "null");
        }
        /// <summary>
        /// Returns the bank list as beCatalogo rows from brCatalogoBanco.ListarBancos.
        /// </summary>
        public List<beCatalogo> Catalogo_Banco()
        {
            try
            {
                return new brCatalogoBanco().ListarBancos();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Uses the same brCatalogoBanco type as Catalogo_Banco, routed to ListarEstados.
        /// </summary>
        public List<beCatalogo> Catalogo_Estado() {
            try
            {
                return new brCatalogoBanco().ListarEstados();
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Six text arguments, starting with the action and country, go to
        /// brFacturacion.ObtenerCodigoPago unchanged.
        /// </summary>
        public async Task<EstadoComprobante> ObtenerCodigoPago(string accion, string pais, string emisor, string tipoDocumento, string serie, string numero) {
            return await new brFacturacion().ObtenerCodigoPago(accion,pais,emisor,tipoDocumento,serie,numero);
        }
        /// <summary>
        /// Awaits the text that brCodigosAccionObtener returns for the action code.
        /// </summary>
        public async Task<string> ObtenerCodigoAccion(string codigoAccion)
        {
            return await new brCodigosAccionObtener().CodigosAccionObtener(codigoAccion);
        }
        /// <summary>
        /// Returns a Task without being async: the report is built synchronously before the task
        /// exists.
        /// </summary>
        public Task<List<beReporteCire>> ObtenerReporteCIRE(string IdEmisor, string FInicio, string FFin) {
            // Task.FromResult wraps an already computed list, so an error thrown while building it
            // surfaces directly from this call rather than inside the task.
            return Task.FromResult(new brReporte().ListarReporteCIRE(IdEmisor, FInicio, FFin));
        }
        /// <summary>
        /// The optional filters default to empty text, except EstadoCDR, which defaults to "-1",
        /// and EsBaja, which defaults to "false". All stay strings for brReporte.
        /// </summary>
        public List<beReporteDocumentoElectronicoContaSis> ListarReporteContaSis(string IdEmisor
            , string Desde
            , string Hasta
            , string TipoDocumentoEmision = ""
            , string Serie = ""
            , string Numero = ""
            , string RazonSocial = ""
            , string EstadoCDR = "-1"
            , string EsBaja = "false")
        {
            // Forwards all nine values in declared order without converting the flag or status
            // texts.
            return new brReporte().ListarReporteContaSis(IdEmisor,Desde,Hasta,TipoDocumentoEmision, Serie, Numero, RazonSocial, EstadoCDR, EsBaja);
        }
        /// <summary>
        /// Awaits the billing report for a text date range.
        /// </summary>
        public async Task<List<beReporteFacturacion>> ListarReporteFacturacion(string FechaInicio, string FechaFin) {
            return await new brFacturacion().ListarReporteFacturacion(FechaInicio, FechaFin);
        }
        /// <summary>
        /// Arguments go to ListarComprasDetalladoStorage in the same order they are declared:
        /// issuer, dates, supplier name, date type.
        /// </summary>
        public async Task<List<beReporteCompras>> ListarReporteCompras(string IdEmisor,string FechaInicio, string FechaFin, string NombreProveedor, string TipoFecha) {
            return await new brCompras().ListarComprasDetalladoStorage(IdEmisor, FechaInicio, FechaFin, NombreProveedor, TipoFecha);
        }
        /// <summary>
        /// Returns brArchivo's ArchivoRespuesta for a bulk purchase download over a date range.
        /// </summary>
        public ArchivoRespuesta DescargarMasivo(string IdCliente, string tipo, string fechaInicio, string fechaFin) {
            return new brArchivo().DescargaMasivaCompra(IdCliente, tipo, fechaInicio, fechaFin);
        }
        /// <summary>
        /// Awaits the supplier list for the issuer.
        /// </summary>
        public async Task<List<beProveedores>> ListaProveedores(string emisorId) {
            return await new brProveedores().ListarProveedores(emisorId);
        }
        /// <summary>
        /// Returns the supplier payments for a client over a text date range, synchronously.
        /// </summary>
        public List<bePagosProveedor> ListarPagosProveedor(string idCliente, string FechaInicio, string FechaFin) {
            return new brPagoProveedor().ListaPagoProveedores(idCliente, FechaInicio, FechaFin);
        }
        /// <summary>
        /// Issues a supplier access token and emails it. It returns a message and sets
        /// seEnvioCorreo to true only when the email was sent. When no token is produced, the
        /// message stays null.
        /// </summary>
        public string GenerarTokenProveedor(string rucCliente, string idProveedor, out bool seEnvioCorreo)
        {
            string Mensaje = null;
            seEnvioCorreo = false;
            // Both supplier calls return tasks and are started here before either is awaited;
            // their results are read through Result further down.
            var proveedorInfo = new brProveedores().ProveedorInfo(idProveedor, rucCliente);
            var validationProveedor = new brProveedores().ExisteProveedor(idProveedor, rucCliente);
            // Result blocks until the existence check finishes. A faulted task throws
            // AggregateException here, and with no catch it propagates as thrown.
            var existProveedor = validationProveedor.Result;
            // An unknown supplier returns early, even though the info request above was already
            // started.
            if (!existProveedor) { return $"El proveedor {idProveedor} no se encuentra registrado."; }
            // The token is built from the client ruc, supplier id, and the supplier's email and
            // business name taken from the info task's result, which blocks until that task
            // completes.
            Autenticacion tokenProveedor = new brStorage().GenerarToken(rucCliente, idProveedor, proveedorInfo.Result.correo, proveedorInfo.Result.razonSocial);
            if (tokenProveedor != null)
            {
                // The email goes to the supplier's address from the info lookup, and the token's
                // Usuario is passed as the recipient name.
                seEnvioCorreo = new brEmail("user", "12345").EnviarEmailProveedor(tokenProveedor.Usuario ,tokenProveedor, proveedorInfo.Result.correo);
                if (seEnvioCorreo)
                {
                    // Masks a local copy so the success message shows the address partly hidden
                    // without changing the lookup result.
                    var correoEnmascarado = proveedorInfo.Result.correo;
                    new brGenerico().Enmascarar(ref correoEnmascarado);
                    Mensaje = "El link con el codigo token ha sido enviado a " + correoEnmascarado;
                }
                else
                {
                    // A failed send produces the same generic text as password recovery.
                    Mensaje = "Ruc y/o Usuario incorrectos";
                }
            }
            return Mensaje;
        }

        /// <summary>
        /// Returns the supplier data string that brStorage.GetProveedor produces for the ruc.
        /// </summary>
        public string GetInfoProveedor(string ruc)
        {
            return new brStorage().GetProveedor(ruc);
        }

        /// <summary>
        /// The await sits inside the try, so errors from the supplier item lookup are reported as
        /// faults through the returned task.
        /// </summary>
        public async Task<List<beInventarioCatalogo>> ListItemProveedores(string idProveedor, string idCliente, string serie, string numero)
        {
            try
            {
                return await new brProveedores().ListItemsProveedor(idProveedor,idCliente,serie,numero);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Transfer history for an issuer, date range and origin branch, grouped as HistorialGroup
        /// by the business layer.
        /// </summary>
        public List<HistorialGroup> GetHistorialTransferido(string emisorId, string fechaInicio, string fechaFin, string sedeOrigen) {
            try
            {
                return new brInventarioCatalogo().ListarHistorial(emisorId,fechaInicio,fechaFin,sedeOrigen);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Awaits stock entries for a branch and date range; no fault wrapping.
        /// </summary>
        public async Task<List<beIngresos>> ListaIngresos(string emisorId, string sede, string fechaInicio, string fechaFin)
        {
            return await new brInventarioCatalogo().ListaIngresos(emisorId,sede,fechaInicio,fechaFin);
        }

        /// <summary>
        /// Like ListaIngresos but adds an indicador text and returns exits.
        /// </summary>
        public async Task<List<beSalidas>> ListaSalidas(string emisorId, string sede, string fechaInicio, string fechaFin, string indicador)
        {
            return await new brInventarioCatalogo().ListaSalidas(emisorId, sede, fechaInicio, fechaFin, indicador);
        }

        /// <summary>
        /// Awaits one beStockDiario for a branch and a single date given as text.
        /// </summary>
        public async Task<beStockDiario> ListaStockDiaro(string emisorId, string sede, string fecha)
        {
            return await new brStockDiario().ListarStockDiario(emisorId, sede, fecha);
        }

        /// <summary>
        /// Awaits the supplier list narrowed by supplier id.
        /// </summary>
        public async Task<List<beProveedores>> ListaProveedoresxId(string emisorId, string idproveedor)
        {
            return await new brProveedores().ListarProveedoresXId(emisorId, idproveedor);
        }
        /// <summary>
        /// Same inputs as EntradasSucursal_Listar, but it returns BeEntrada rows from
        /// ListarEntradasProductos.
        /// </summary>
        public List<BeEntrada> Entradas_Productos_Listar(string Ruc, string Sucursal, string Anio, string Mes)
        {
            return new BrEntrada().ListarEntradasProductos(Ruc, Sucursal, Anio, Mes);
        }

        /// <summary>
        /// Year and month stay text and go to ListarTransferenciasPorFechaAsync along with the
        /// issuer and branch.
        /// </summary>
        public async Task<List<beTransferencia>> ListaGestionTransferenciaProductos(string emisorId, string sede, string anio, string mes)
        {
            return await new brInventarioCatalogo().ListarTransferenciasPorFechaAsync(emisorId, sede, anio, mes);
        }
        /// <summary>
        /// Awaits the image content string that brInventarioCatalogo returns for the given path.
        /// </summary>
        public async Task<string> GetImagenObsTransferencia(string rutaImagen)
        {
            return await new brInventarioCatalogo().ImagenObtenerTransferencia(rutaImagen);
        }
        /// <summary>
        /// Awaits the PDF string for the given path from brInventarioCatalogo.PdfManualObtener.
        /// </summary>
        public async Task<string> GetPdfEmisionManual(string rutaPdf)
        {
            return await new brInventarioCatalogo().PdfManualObtener(rutaPdf);
        }

        /// <summary>
        /// Calls the V1 carrier-guide report in brReporte for an issuer and text date range, with
        /// errors reported as faults.
        /// </summary>
        public List<beReporteGuiaTransportista> ListarReporteGuiasTransportista(string IdEmisor, string Desde, string Hasta)
        {
            try
            {
                return new brReporte().ListarReporteGuiaTransportistaV1(IdEmisor, Desde, Hasta);
            }
            catch (Exception ex)
            {
                throw new FaultException((ex.InnerException ?? ex).Message);
            }
        }
    }
}
