/*
 * Report row for a carrier's shipping guide. It holds the issuer identity and issue date, the
 * sender, serie and number, the transfer start date, a related document, and departure and arrival
 * points. It also holds main and secondary vehicles and drivers. Every field is a string, so dates
 * and numbers keep whatever text form they were set with, and absent secondary vehicle or driver
 * data is simply null.
 */
namespace Quarebex.BE
{
    public class beReporteGuiaTransportista
    {

        public string TipoDocIdentidad { get; set; }

        public string NroDocIdentidad { get; set; }

        public string RazonSocial { get; set; }

        public string FEmision { get; set; }

        public string TipoDocIdentidadRemitente { get; set; }

        public string NroDocIdentidadRemitente { get; set; }

        public string RazonSocialRemitente { get; set; }

        public string Serie { get; set; }

        public string Numero { get; set; }

        public string FechaInicioTraslado { get; set; }

        public string DocumentoRelacionado { get; set; }

        public string PuntoPartida { get; set; }

        public string PuntoLlegada { get; set; }

        public string VehiculoPrincipal { get; set; }

        public string VehiculoSecundario { get; set; }

        public string TipoDocIdentidadConductorPrincipal { get; set; }

        public string TipoDocIdentidadConductorSecundario { get; set; }

        public string NroDocIdentidadConductorPrincipal { get; set; }

        public string NroDocIdentidadConductorSecundario { get; set; }

        public string RazonSocialConductorPrincipal { get; set; }

        public string RazonSocialConductorSecundario { get; set; }

        /// <summary>
        /// Factura is a separate string, and nothing links it to DocumentoRelacionado.
        /// </summary>
        public string Factura { get ; set; }
    }
}
