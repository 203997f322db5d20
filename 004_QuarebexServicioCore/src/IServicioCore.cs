/*
 * Declares the WCF service contract through which clients reach catalog lists, taxpayer and issuer
 * lookups, single documents and their files, inventory and stock, sales, purchase and billing
 * reports, users, roles and menus, and order tickets. Nearly every input, including dates, page
 * positions, counts and flags, travels as a string rather than a typed value. Some operations
 * return Task results. WCF runs those asynchronously on the service but describes them to clients
 * by their inner result type, so a client sees the same reply shape either way.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Quarebex.Servicio.Core
{
    /// <summary>
    /// No Name or Namespace is set, so the contract is named after this interface and uses WCF's
    /// default namespace; renaming the interface changes what clients bind to. Operation names must
    /// stay unique within the contract, since WCF rejects two operations with the same name unless
    /// one is given an explicit Name.
    /// </summary>
    [ServiceContract]
    public interface IServicioCore
    {
        /// <summary>
        /// Takes an IdEmisor beyond the RUC itself, whereas daRUC.fObtener needs only the RUC.
        /// </summary>
        [OperationContract]
        beRUC Ruc_Obtener(string Ruc, string IdEmisor);

        /// <summary>
        /// Takes the same single argument as daRUC.fListarRazonSocial. The operation name keeps its
        /// lowercase s, and clients must call it exactly as spelled here.
        /// </summary>
        [OperationContract]
        List<beRUC> ListarRazonsocial(string RazonSocial);

        /// <summary>
        /// Takes the same single argument as daRUC.fListar, the prefix search.
        /// </summary>
        [OperationContract]
        List<beRUC> Ruc_Listar(string Ruc);

        /// <summary>
        /// EsDetalleString is text here, while daCampoAdicional.fListar takes the same filter as a
        /// bool and sends it as a bit.
        /// </summary>
        [OperationContract]
        List<beCampoAdicional> CampoAdicional_Listar(string Ruc, string IdRubro, string TipoDocumentoEmision, string EsDetalleString);

        /// <summary>
        /// The catalog operations take no arguments and return a whole list. Most return
        /// beCatalogo, but 06 returns beCatalogoAdd, 07 beCatalogoDetalle, and 22 and 23
        /// beCatalogoTasa, so their items have a different shape.
        /// </summary>
        [OperationContract]
        List<beCatalogo> Catalogo01_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo01_ListarReferenciaNota();

        [OperationContract]
        List<beCatalogo> Catalogo01_ListarReferenciaRetencion();

        [OperationContract]
        List<beCatalogo> Catalogo02_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo03_Listar();

        /// <summary>
        /// 05 is declared before 04; declaration order has no effect on the contract.
        /// </summary>
        [OperationContract]
        List<beCatalogo> Catalogo05_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo04_Listar();

        [OperationContract]
        List<beCatalogoAdd> Catalogo06_Listar();

        [OperationContract]
        List<beCatalogoDetalle> Catalogo07_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo08_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo09_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo10_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo12_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo14_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo16_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo17_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo18_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo20_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo21_Listar();

        [OperationContract]
        List<beCatalogoTasa> Catalogo22_Listar();

        [OperationContract]
        List<beCatalogoTasa> Catalogo23_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo51_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo52_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo53_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo54_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo55_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo59_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo61_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo62_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo63_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo64_Listar();

        [OperationContract]
        List<beCatalogo> Catalogo65_Listar();

        [OperationContract]
        List<beCatalogo> CatalogoD37_Listar();

        /// <summary>
        /// Mirrors daTipoCambio.fObtener: a date and a currency as text in, one decimal back.
        /// TipoCambioSunat_Obtener below takes the same two arguments but returns a list of
        /// beTipoCambio.
        /// </summary>
        [OperationContract]
        decimal TipoCambio_Obtener(string Fecha, string Moneda);

        [OperationContract]
        List<beTipoCambio> TipoCambioSunat_Obtener(string Fecha, string Moneda);

        /// <summary>
        /// SerieUsuario_Listar takes RUC, user and document type, and SerieEmisor_Listar drops the
        /// user. SerieUsuario_List further down takes just RUC and user and returns a single Series
        /// object.
        /// </summary>
        [OperationContract]
        List<beSerie> SerieUsuario_Listar(string Ruc, string UsuarioId, string TipoDocumento);

        [OperationContract]
        List<beSerie> SerieEmisor_Listar(string Ruc, string TipoDocumento);

        [OperationContract]
        List<beDocumento> Documento_Listar(string Ruc);

        [OperationContract]
        beDashboard Documento_Dashboard(string Ruc, string TipoDocumento);

        [OperationContract]
        List<beClienteDashboard> Cliente_Dashboard(string Ruc);

        [OperationContract]
        List<beEstadoCdr> Lista_EstadoCdr(string Ruc);

        [OperationContract]
        List<beSucursal> SucursalUsuario_Listar(string Ruc, string UsuarioId);

        [OperationContract]
        List<beSucursal> SucursalEmisor_Listar(string Ruc);

        /// <summary>
        /// This and several later operations identify one document by RUC, document type, series
        /// and number, all four as strings.
        /// </summary>
        [OperationContract]
        beDocumentoAdicional Documento_ComunicacionBaja(string Ruc, string TipoDocumento, string Serie, string Numero);

        [OperationContract]
        List<ProductoList> ObtenerDetalleBaja(string Ruc, string TipoDocumento, string Serie, string Numero);

        [OperationContract]
        beDocumentoAdicional Documento_Percepcion(string Ruc, string TipoDocumento, string Serie, string Numero);

        /// <summary>
        /// Takes eleven string arguments; IndicePagina and CantidadRegistro carry paging values as
        /// text alongside the date range and filters.
        /// </summary>
        [OperationContract]
        beReporteVenta Documento_Ventas(string Ruc, string TipoDocumento, string FechaInicio, string FechaFin, string Serie, string Numero, string RazonSocial, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro);

        [OperationContract]
        beDocumentoElectronico DocumentoElectronico_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero);

        /// <summary>
        /// This and DocumentoElectronico_UltimaFechaString take the same three arguments and differ
        /// only in returning a DateTime or a string.
        /// </summary>
        [OperationContract]
        DateTime DocumentoElectronico_UltimaFecha(string Ruc, string TipoDocumento, string Serie);

        [OperationContract]
        string DocumentoElectronico_UltimaFechaString(string Ruc, string TipoDocumento, string Serie);

        [OperationContract]
        Boolean DocumentoElectronico_PercepcionAplicada(string Ruc, string TipoDocumento, string Serie, string Numero);

        [OperationContract]
        List<beCatalogo> Rubro_Listar();

        [OperationContract]
        List<beEmisor> Emisor_Listar();

        [OperationContract]
        List<beEmisorTipoOperacion> EmisorTipoOperacion_Listar(string IdEmisor, string Ca01Id);

        [OperationContract]
        beLogo Emisor_ObtenerLogo(string Ruc);

        [OperationContract]
        List<beDepartamento> Ubigeo_Listar();

        [OperationContract]
        List<bePuerto> Puerto_Listar();

        /// <summary>
        /// ProductoCat_Listar below takes the first three of these arguments, without Descripcion
        /// and Codigo.
        /// </summary>
        [OperationContract]
        List<beProducto> Producto_Listar(string Ruc, string Rubro, string Sede, string Descripcion, string Codigo);

        [OperationContract]
        List<beProducto> ProductoCat_Listar(string Ruc, string Rubro, string Sede);

        [OperationContract]
        List<beCatalogo> CodigoProductoSunat_Listar(string Codigo);

        [OperationContract]
        beCliente Cliente_Obtener(string IdEmisor, string RucCliente, string TipoDocumentoCliente);

        /// <summary>
        /// Cliente_Listar takes a DbName string and returns beCliente2. Cliente_ListarStorage and
        /// Cliente_ListarJson return other client types for the same issuer document arguments.
        /// </summary>
        [OperationContract]
        List<beCliente2> Cliente_Listar(string DocEmisor, string TipoDocEmisor, string DbName);

        [OperationContract]
        List<beCliente> Cliente_ListarStorage(string DocEmisor, string TipoDocEmisor);

        [OperationContract]
        List<beClienteStorage> Cliente_ListarJson(string DocEmisor, string Usuario, string TipoDocEmisor);

        [OperationContract]
        List<beCondicionPago> CondicionPago_Listar(string IdEmisor, string Descripcion);

        /// <summary>
        /// lenPage and nowPage are strings here but ints in daProductoCategoria.fListar, which
        /// sends them to its procedure unchanged.
        /// </summary>
        [OperationContract]
        List<beProductoCategoria> InventarioProductoCategoria_Listar(string EmisorId, string Codigo, string RubroId, string lenPage, string nowPage);

        [OperationContract]
        List<beProductoCategoria> InventarioProductoCategoria_Listar_Sucursal(string EmisorId, string Sucursal);

        /// <summary>
        /// Also pages with string lenPage and nowPage. InventarioProducto_Cantidad takes the same
        /// eight filters without the paging pair and returns an int.
        /// </summary>
        [OperationContract]
        List<beProducto> InventarioProducto_Listar(string Ruc, string CodigoInventario, string CodigoSunat, string Rubro, string Sede, string Descripcion, string Afectacion, string Unidad, string lenPage, string nowPage);

        [OperationContract]
        List<beProductoStorage> InventarioProducto_Listar_Sucursal(string Ruc, string CodigoSucursal);

        [OperationContract]
        List<beVehiculoStorage> ListarVehiculo(string ruc);

        [OperationContract]
        List<beConductorStorage> ListarConductor(string ruc);

        /// <summary>
        /// The stock operations take issuer, branch and product as strings. ReduccionStock_Obtener
        /// returns ReduccionStock rows, the type brStockDiario.ListarStockDiario filters by day.
        /// </summary>
        [OperationContract]
        beStock InventarioStock_Obtener(string IdEmisor, string Sucursal, string IdProducto);

        [OperationContract]
        List<JsonStockProducto> JsonInventarioObtenerStock(string IdEmisor, string Sucursal);

        [OperationContract]
        List<ReduccionStock> ReduccionStock_Obtener(string IdEmisor, string Sucursal, string IdProducto);

        [OperationContract]
        int InventarioProducto_Cantidad(string Ruc, string CodigoInventario, string CodigoSunat, string Rubro, string Sede, string Descripcion, string Afectacion, string Unidad);

        [OperationContract]
        List<beFormato> Listar(string Ruc);

        [OperationContract]
        beFactura FacturaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero);

        [OperationContract]
        beBoleta BoletaAnticipo_Obtener(string IdEmisor, string DocCliente, string TipoDocCliente, string Serie, string Numero);

        [OperationContract]
        List<beAgencia> Agencia_Listar(string Aerolinea);

        [OperationContract]
        List<beImpuestoAerolinea> ImpuestoAerolinea_Listar();

        [OperationContract]
        List<beEmail> Email_Listar(string Ruc, string FechaI, string FechaF, string Offset, string Evento, string Cantidad);

        [OperationContract]
        List<beEmailEstadistica> Email_EstadisticaListar(string Ruc, string FechaI, string FechaF);

        [OperationContract]
        beReporteCompra Documento_Compra(string RucCliente, string FechaInicio, string FechaFin);

        [OperationContract]
        beReporteCompra Documento_Compradb(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor);

        [OperationContract]
        beReporteCompra Documento_CompraUltimasEmisionesdb(string RucCliente, string Cantidad);

        [OperationContract]
        beReporteCompra Documento_CompraPreView(string RucCliente);

        /// <summary>
        /// The only Task operation among the purchase reports; clients still receive a plain
        /// beReporteCompra.
        /// </summary>
        [OperationContract]
        Task<beReporteCompra> Documento_CompraTrash(string RucCliente);

        /// <summary>
        /// The three downloads return beArchivoDescarga. CompraDescarga names the file by supplier,
        /// emission date, type, series, number and extension; the other two use an email id, a file
        /// name and an extension.
        /// </summary>
        [OperationContract]
        beArchivoDescarga CompraDescarga(string RucCliente, string RucProvedor, string FechaEmision, string TipoDocEmision, string Serie, string Numero, string Extension);

        [OperationContract]
        beArchivoDescarga CompraPreViewDescarga(string RucCliente, string IdEmail, string NombreArchivo, string Extension);

        [OperationContract]
        beArchivoDescarga CompraTrashDescarga(string RucCliente, string IdEmail, string Nombre, string Extension);

        [OperationContract]
        beConfiguracionEmisor ConfiguracionSucursalObtener(string Ruc, string Sucursal);

        [OperationContract]
        List<beReporteCobranza> ReporteCobranzas(string RucEmpresa, string RucCliente);

        [OperationContract]
        List<beAerolineas> ReporteCobranzasAerolineas(string RucEmpresa);

        [OperationContract]
        DateTime ServerDate();

        [OperationContract]
        beEmisionFactura_Cobranza Cobranza_Obtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        beComanda ComandaObtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        beCotizacion CotizacionObtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        beNotaPedido NotaPedidoObtener(string Ruc, string Serie, string Numero);

        /// <summary>
        /// Takes the same three keys as daOrdenTrabajo.fObtenerOrdenTrabajo, minus the connection,
        /// and returns the same type.
        /// </summary>
        [OperationContract]
        beOrdenTrabajo OrdenTrabajoObtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        List<beEstadoCobranza> LogEstadoCobranza();

        [OperationContract]
        beSucursalDireccion ObtenenerSucursalDir(string Ruc,string Ubigeo);

        [OperationContract]
        List<beSucursal> ObtenerlsUbigeos(string Ruc);

        [OperationContract]
        List<beRol> RolEmisor_Listar(string Ruc);

        [OperationContract]
        System.Collections.Generic.List<beMenu> Menu_Listar(string Ruc);

        /// <summary>
        /// ListarReporteConcarv2, ListarReporteUsuariosConcar and ListarReporteGuiasTransportista
        /// share the issuer plus a Desde and Hasta range, all as strings.
        /// </summary>
        [OperationContract]
        System.Collections.Generic.List<beReporteDocumentoElectronicoConcar> ListarReporteConcarv2(string IdEmisor, string Desde, string Hasta);

        [OperationContract]
        System.Collections.Generic.List<beReporteConcarV2> ListarReporteUsuariosConcar(string IdEmisor, string Desde, string Hasta);

        /// <summary>
        /// The payment form and its instalments use the same four document keys as the document
        /// operations above.
        /// </summary>
        [OperationContract]
        beFormaPago FormaPago_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero);

        [OperationContract]
        List<beFormaPagoCuotas> FormaPagoCuotas_Obtener(string Ruc, string TipoDocumento, string Serie, string Numero);

        /// <summary>
        /// PdfObtener, XmlObtener, CdrObtener and DocumentoObtenerJson share one argument list,
        /// with year, month and day as separate strings, and each returns a single string.
        /// </summary>
        [OperationContract]
        string PdfObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc);

        [OperationContract]
        string XmlObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc);

        [OperationContract]
        string CdrObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc);

        /// <summary>
        /// The out flag comes back to the client inside the reply, next to the returned string, so
        /// seEnvioCorreo is set only once the call completes. GenerarTokenProveedor uses the same
        /// pattern.
        /// </summary>
        [OperationContract]
        string RecuperarContrasena(string ruc, string usuario, string correo, out bool seEnvioCorreo);

        [OperationContract]
        beResumen SolicitudListarCodigo(string codigo);

        [OperationContract]
        bool EliminarRegistroTabla(string codigo);

        /// <summary>
        /// RolId is a short here but a string in ObtenerRolMenu and ListarUsuario_x_RolId, so
        /// clients pass the same role id in two forms.
        /// </summary>
        [OperationContract]
        List<beMenu> ListarMenuEmisorRol(string EmisorId, short RolId);

        [OperationContract]
        List<beRol> ListarRolMenu(string Ruc);

        [OperationContract]
        beRol ObtenerRolMenu(string Ruc, string RolId);

        [OperationContract]
        List<beImagen> ListarImagen();

        [OperationContract]
        beImagen ObtenerImagenUsuario(string Ruc, string Usuario);

        [OperationContract]
        List<beUsuario> ListarUsuario(string Ruc, string Imagen);

        [OperationContract]
        List<string> ListarUsuario_x_RolId(string Ruc, string RolId);

        [OperationContract]
        List<string> ListarUsuario_x_SerieId(string emisorId,string tipoDoc, string tipoDocRef,string serieId);

        [OperationContract]
        int ObtenerCantidadUsuarios(string emisorId);

        [OperationContract]
        bool CrearContrasenaBienvenida(string Ruc, string Usuario, string Email);

        [OperationContract]
        bool ClientesActualizados(string Ruc, string TipoDoc, string Usuario);

        [OperationContract]
        string DocumentoObtenerJson(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc);

        [OperationContract]
        beGuiaRemision GuiaRemision_Obtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        string GuiaRemisionTransportista_Obtener(string Ruc, string Serie, string Numero);

        [OperationContract]
        List<beFormatoSucursalSerie> FormatosEmisor_Obtener(string Ruc);

        [OperationContract]
        beAsesorComercial AsesorEmisor_Obtener(string Ruc);

        /// <summary>
        /// EntradaSucursal_Obtener fetches one entry by branch, date and IdEntrada.
        /// EntradasSucursal_Listar and Entradas_Productos_Listar take year and month strings
        /// instead.
        /// </summary>
        [OperationContract]
        BeEntrada EntradaSucursal_Obtener(string Ruc, string Sucursal, string Fecha, string IdEntrada);

        [OperationContract]
        List<BeReporteEntrada> EntradasSucursal_Listar(string Ruc, string Sucursal, string Anio, string Mes);

        /// <summary>
        /// This and SunatComprobantesEstado_Listar take five arguments of the same kind under
        /// different names and return the same type.
        /// </summary>
        [OperationContract]
        List<beDocumentoCompradb> SunatComprobantesPendientes_Listar(string Ruc, string FechaInicio, string FechaFin, string tipoFecha, string Proveedor);

        [OperationContract]
        List<beDocumentoCompradb> SunatComprobantesEstado_Listar(string RucCliente, string FechaInicio, string FechaFin, string tipoFecha, string nombreProveedor);

        [OperationContract]
        bool RegistrarDuplicado(string ruc, string serie, string numero, string seguimiento);

        [OperationContract]
        List<string> ListarLogosPDF(string ruc);

        [OperationContract]
        string ObtenerLogoPDF(string ruc, string nombreArchivo, string extension);

        /// <summary>
        /// Takes the arguments of Documento_Ventas minus RazonSocial, in the same order.
        /// </summary>
        [OperationContract]
        beReporteEnvioSunat ReporteEnvioSunat(string Ruc, string TipoDocumento, string FechaInicio, string FechaFin, string Serie, string Numero, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro);

        /// <summary>
        /// This and ObteneCategoriaInventarioCarta take identical arguments and return the same
        /// type.
        /// </summary>
        [OperationContract]
        List<beCategoriaInventario> ObteneCategoriaInventario(string emisor_id,string sede);

        [OperationContract]
        List<beCategoriaInventario> ObteneCategoriaInventarioCarta(string emisor_id, string sede);

        [OperationContract]
        List<beProductoStorage> ObtenerInventarioCatalogo(string emisor_id, string sede_id);

        [OperationContract]
        List<beRegistroQr> ListarQr(string emisorId, string sede_id);

        /// <summary>
        /// Returns a beComanda, the same type as ComandaObtener, but is keyed by ruc and sede
        /// instead of series and number.
        /// </summary>
        [OperationContract]
        beComanda ListarEmisor(string ruc, string sede);

        /// <summary>
        /// Identifies an order by issuer, then anio, mes and dia as separate strings, numeroMesa
        /// and ticket. PdfComandaObtener uses the same date split.
        /// </summary>
        [OperationContract]
        beComandaPedido Obtener(string emisorId, string anio, string mes, string dia, string numeroMesa, string ticket);

        /// <summary>
        /// Orders are listed by sedeid, by numeroMesa or by estado, each through its own operation
        /// rather than through optional filters.
        /// </summary>
        [OperationContract]
        List<beResumenPedido> PedidosListarRUC(string emisorId, string sedeid);

        [OperationContract]
        List<beResumenPedido> PedidosListarMesa(string emisorId, string numeroMesa);

        [OperationContract]
        List<beResumenPedido> PedidosListarEstado(string emisorId, string estado);

        [OperationContract]
        Series SerieUsuario_List(string Ruc, string UsuarioId);

        [OperationContract]
        string PdfComandaObtener(string ticket, string emisorId, string Anio, string Mes, string Dia, string tipoDoc);

        [OperationContract]
        List<beRegistroQr> ListarMesaGenerada(string emisorId, string sede);

        /// <summary>
        /// ObtenerCantidadDocumentos is synchronous and ListarStockDocEmitidos below returns a
        /// Task, although both take only the issuer.
        /// </summary>
        [OperationContract]
        beRespuestaStockDocumentos ObtenerCantidadDocumentos(string emisorId);

        [OperationContract]
        Task<beStockDocumentos> ListarStockDocEmitidos(string emisorId);

        [OperationContract]
        Task<List<beFacturacion>> ListarFacturacionConfig();

        [OperationContract]
        Task<List<beHistorialFacturacion>> HistorialFacturacionConfig(string idEmisor);

        [OperationContract]
        Task<beCuentaEmisor> ObtenerCuentaEmisor(string idEmisor);

        /// <summary>
        /// The null defaults here exist only for C# code calling through this interface. WCF does
        /// not carry them into the service description, so proxy clients pass every argument.
        /// </summary>
        [OperationContract]
        Task<List<beHistorialFacturado>> ObtenerHistorialFacturado(string TipoEmisor, string FInicio = null,string FFin = null,string idEmisorCliente = null,string razonSocialCliente = null);

        [OperationContract]
        List<beCatalogo> Catalogo_Banco();

        [OperationContract]
        List<beCatalogo> Catalogo_Estado();

        /// <summary>
        /// ObtenerCodigoPago and ObtenerCodigoAccion are Task operations. The first identifies a
        /// document by action, country, issuer, type, series and number.
        /// </summary>
        [OperationContract]
        Task<EstadoComprobante> ObtenerCodigoPago(string accion, string pais, string emisor, string tipoDocumento, string serie, string numero);

        [OperationContract]
        Task<string> ObtenerCodigoAccion(string codigoAccion);

        [OperationContract]
        Task<List<beReporteCire>> ObtenerReporteCIRE(string IdEmisor, string FInicio, string FFin);

        /// <summary>
        /// Its text defaults, such as "-1" for EstadoCDR and "false" for EsBaja, apply only to
        /// callers compiled against this interface, as with ObtenerHistorialFacturado.
        /// </summary>
        [OperationContract]
        List<beReporteDocumentoElectronicoContaSis> ListarReporteContaSis(string IdEmisor , string Desde , string Hasta , string TipoDocumentoEmision = "" , string Serie = "" , string Numero = "" , string RazonSocial = "" , string EstadoCDR = "-1" , string EsBaja = "false");

        [OperationContract]
        Task<List<beReporteFacturacion>> ListarReporteFacturacion(string FechaInicio, string FechaFin);

        [OperationContract]
        Task<List<beReporteCompras>> ListarReporteCompras(string IdEmisor,string FechaInicio, string FechaFin, string NombreProveedor, string TipoFecha);

        /// <summary>
        /// Returns an ArchivoRespuesta for a client, a tipo and a date range, all given as text.
        /// </summary>
        [OperationContract]
        ArchivoRespuesta DescargarMasivo(string IdCliente, string tipo, string fechaInicio, string fechaFin);

        [OperationContract]
        Task<List<beProveedores>> ListaProveedores(string emisorId);

        [OperationContract]
        List<bePagosProveedor> ListarPagosProveedor(string idCliente, string FechaInicio, string FechaFin);

        [OperationContract]
        string GenerarTokenProveedor(string rucCliente, string idProveedor, out bool seEnvioCorreo);

        [OperationContract]
        string GetInfoProveedor(string ruc);

        [OperationContract]
        Task<List<beInventarioCatalogo>> ListItemProveedores(string idProveedor, string idCliente, string serie, string numero);

        [OperationContract]
        List<HistorialGroup> GetHistorialTransferido(string emisorId, string fechaInicio, string fechaFin, string sedeOrigen);

        /// <summary>
        /// ListaIngresos and ListaSalidas take the same issuer, branch and date range; ListaSalidas
        /// adds an indicador string.
        /// </summary>
        [OperationContract]
        Task<List<beIngresos>> ListaIngresos(string emisorId, string sede, string fechaInicio, string fechaFin);

        [OperationContract]
        Task<List<beSalidas>> ListaSalidas(string emisorId, string sede, string fechaInicio, string fechaFin, string indicador);

        /// <summary>
        /// Has the same arguments and Task&lt;beStockDiario&gt; result as
        /// brStockDiario.ListarStockDiario, though the operation name is spelled ListaStockDiaro.
        /// </summary>
        [OperationContract]
        Task<beStockDiario> ListaStockDiaro(string emisorId, string sede, string fecha);

        [OperationContract]
        Task<List<beProveedores>> ListaProveedoresxId(string emisorId, string idproveedor);

        [OperationContract]
        List<BeEntrada> Entradas_Productos_Listar(string Ruc, string Sucursal, string Anio, string Mes);

        [OperationContract]
        Task<List<beTransferencia>> ListaGestionTransferenciaProductos(string emisorId, string sede, string anio, string mes);

        /// <summary>
        /// GetImagenObsTransferencia and GetPdfEmisionManual each take a single path string and
        /// return a Task&lt;string&gt;.
        /// </summary>
        [OperationContract]
        Task<string> GetImagenObsTransferencia(string rutaImagen);

        [OperationContract]
        Task<string> GetPdfEmisionManual(string rutaPdf);

        [OperationContract]
        List<beReporteGuiaTransportista> ListarReporteGuiasTransportista(string IdEmisor, string Desde, string Hasta);
    }
}
