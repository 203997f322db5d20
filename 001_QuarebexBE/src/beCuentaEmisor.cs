/*
 * Holds one issuer account's plan and feature settings as auto-properties with no behavior. They
 * cover billing plan figures, guide and collection-document plans, web and API channel usage,
 * report-button toggles and two stock snapshots. Booleans default to false, and strings and the
 * stock objects default to null until a caller fills them.
 */
namespace Quarebex.BE
{
    public class beCuentaEmisor
    {
        public string RazonSocial { get; set; }
        public bool EsEmisionFacil { get; set; }
        public bool EsMassiveFile { get; set; }

        public int Cant_Usuario { get; set; }
        public bool ServicioInventario { get; set; }
        /// <summary>
        /// Counts, quotas and plan costs here are strings, while CostoGuia and CostoPlanDocCobranza
        /// are decimals, so any arithmetic across them needs parsing first.
        /// </summary>
        public string CantidadDocumento { get; set; }
        public string CuotaDocumento { get; set; }
        public string CantidadDocumentoEmitido { get; set; }
        public string TipoPlan { get; set; }
        public string MonedaDocumento { get; set; }
        public string FechaFacturacion { get; set; }
        public bool IndicadorGuia { get; set; }
        public decimal CostoGuia { get; set; }
        public string FechaFacturacionGuia { get; set; }
        public string MonedaGuia { get; set; }
        public bool IndicadorDocCobranza { get; set; }
        public decimal CostoPlanDocCobranza { get; set; }
        public string MonedaDocCobranza { get; set; }
        public string FechaFacturacionDocCobranza { get; set; }
        public bool IndicadorPlanOse { get; set; }
        public string TipoPlanOse { get; set; }
        public bool FacturacionEspecial { get; set; }
        public bool IndicadorEmisionEscala { get; set; }
        public bool Emis_LinkAnalitica { get; set; }
        public bool EsWeb { get; set; }
        public bool EsApi { get; set; }
        public string TipoDocumentoWeb { get; set; }
        public string TipoDocumentoApi { get; set; }
        /// <summary>
        /// Each ReporteVentaBtn flag is an independent bool, and the class enforces no relation
        /// among them, so any combination can be stored.
        /// </summary>
        public bool ReporteCierreTurno { get; set; }
        public bool ReporteVentaBtnVenta { get; set; }
        public bool ReporteVentaBtnStarSoft { get; set; }
        public bool ReporteVentaBtnConcar { get; set; }
        public bool ReporteVentaBtnContasis { get; set; }
        public bool ReporteVentaBtnContaSisDetallado { get; set; }
        public bool ReporteVentaBtnStarSoftVentas { get; set; }
        public bool ReporteVentaBtnStarSoftActualizado { get; set; }
        public bool ReporteVentaBtnDetalladoPlacaFono { get; set; }
        public bool ReporteNofiscal { get; set; }
        public bool ReporteGuias { get; set; }

        public bool Emis_EmisionMasiva { get; set; }


        public string FechaSuscripcion { get; set; }
        public string FechaPago { get; set; }

        /// <summary>
        /// Active and available user counts for web and API are kept as text, and this class does
        /// not relate them to Cant_Usuario.
        /// </summary>
        public string UsuariosActivosWeb { get; set; }
        public string UsuariosDisponiblesWeb { get; set; }
        public string UsuariosActivosApi { get; set; }
        public string UsuariosDisponiblesApi { get; set; }
        public string CostoPlan { get; set; }
        public string CostoAdicionales { get; set; }
        public string Emis_CuotaxDocumento { get; set; }


        /// <summary>
        /// Web and API emissions have separate stock objects, and both are null until set.
        /// </summary>
        public beStockDocumentos EmisionesWeb { get; set; }
        public beStockDocumentos EmisionesApi { get; set; }
    }
}
