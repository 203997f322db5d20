/*
 * Loads an issuer's vehicle list from a JSON blob named VEHICULOS-{Ruc}.json under
 * PE/{Ruc}/VEHICULO, in the container from ObtenerContenedorQuarebexDoc. The blob is downloaded
 * into memory, read as text and deserialized into beVehiculoStorage objects. Any failure is logged
 * to RutaLog and an empty list is returned.
 */
using Quarebex.BE;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quarebex.BR
{
    public class brVehiculo : brGenerico
    {
        public List<beVehiculoStorage> ListarVehiculo(string Ruc)
        {
            List<beVehiculoStorage> lst = new List<beVehiculoStorage>();

            try
            {
                JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
                jsonSetting.NullValueHandling = NullValueHandling.Ignore;
                jsonSetting.DefaultValueHandling = DefaultValueHandling.Ignore;
                // Null values, default values and JSON members with no matching property are all
                // ignored, so extra fields in the blob do not raise errors.
                jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;

                Stream myBlob = new MemoryStream();
                myBlob.Position = 0;
               
                DescargaBlob(ObtenerContenedorQuarebexDoc(), myBlob, $"PE/{Ruc}/VEHICULO", $"VEHICULOS-{Ruc}.json");
                myBlob.Position = 0; // pones el cursor al princpio del stream para que lo leas.
                // Encoding.Default depends on the runtime and platform, but StreamReader still
                // follows a byte order mark at the start of the blob.
                string data = new StreamReader(myBlob, Encoding.Default).ReadToEnd();
                myBlob.Dispose();
                var JsonSetting = jsonSetting;
                // Empty text or a JSON null makes DeserializeObject return null, which is replaced
                // with an empty list.
                lst = JsonConvert.DeserializeObject<List<beVehiculoStorage>>(data, JsonSetting) ?? new List<beVehiculoStorage>();
            }
            catch (Exception ex)
            {
                
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
           
            return lst;

        }
    }
}
