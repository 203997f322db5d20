/*
 * Loads an issuer's driver list from a JSON blob named after its Ruc in the QuarebexDoc container
 * and deserializes it into beConductorStorage objects. When the blob cannot be read or parsed, the
 * error is logged and an empty list is returned.
 */
using Quarebex.BE;
using Quarebex.DA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quarebex.BR
{
    public class brConductor : brGenerico
    {
        public List<beConductorStorage> ListarConductor(string Ruc)
        {
            List<beConductorStorage> conductores = new List<beConductorStorage>();
            try
            {
                // Null values, default values and JSON members with no matching property are
                // skipped instead of raising errors.
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                Stream stream = new MemoryStream();
                stream.Position = 0;
                DescargaBlob(ObtenerContenedorQuarebexDoc(),stream, "PE/" + Ruc + "/CONDUCTOR", "CONDUCTORES-" + Ruc + ".json");
                // Rewinds the stream so the reader starts at byte 0, whatever position the
                // download left it at.
                stream.Position = 0;
                string json = new StreamReader(stream, Encoding.Default).ReadToEnd();
                stream.Dispose();
                // A null result, as from the JSON literal null, is replaced with an empty list.
                conductores = JsonConvert.DeserializeObject<List<beConductorStorage>>(json, settings) ?? new List<beConductorStorage>();
            }
            catch (Exception ex)
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                {
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
            return conductores;
        }
    }
}
