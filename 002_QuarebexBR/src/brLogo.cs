/*
 * Lists and fetches the logo images kept in an issuer's LOGOS folder in blob storage, returning
 * either the blob names or one logo's content in Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quarebex.BR
{
    public class brLogo : brGenerico
    {
        /// <summary>
        /// Returns the blob names under fe/PE/{IdEmisor}/LOGOS. On failure it logs and returns null
        /// rather than an empty list, so callers must check for null.
        /// </summary>
        public List<string> Listar(string IdEmisor)
        {
            List<string> entidad = null;
            try
            {
                entidad = ListCloudBlockBlob(ObtenerContenedorQuarebexDoc(), "fe/PE/" + IdEmisor + "/LOGOS");
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "brLogo.Listar(" + IdEmisor + ")");
            }
            return entidad;
        }

        public string Obtener(string IdEmisor, string NombreArchivo)
        {
            string logo = null;
            try
            {
                MemoryStream ms = new MemoryStream
                {
                    Position = 0
                };
                // The fe prefix and the issuer folder are passed as separate arguments. An empty
                // or failed download leaves the result null.
                DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, "fe", "PE/" + IdEmisor + "/LOGOS", NombreArchivo);
                if (ms.Length > 0)
                {
                    ms.Position = 0;
                    logo = Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "brLogo.Obtener(" + IdEmisor + ")");
            }
            return logo;
        }
    }
}
