using Quarebex.BE;
using System;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daEnvioSunat
    {
        /// <summary>
        /// Returns a new, empty report whatever the arguments are; no query runs and the connection
        /// is left untouched.
        /// </summary>
        public beReporteEnvioSunat fEnvioSunat(SqlConnection oConnection, string Ruc, String TipoDocumento, String Serie, String Numero,String FechaInicio, String FechaFin,
                                                String Estado,String EstadoCDR,String IndicePagina,String CantidadRegistro
            )
        {
            beDocumentoAdicional oAdicional = new beDocumentoAdicional();
            beReporteEnvioSunat oReporteEnvioSunat = new beReporteEnvioSunat();
            return oReporteEnvioSunat;
        }
    }
}
