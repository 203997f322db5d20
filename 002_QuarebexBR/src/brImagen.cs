/*
 * Reads image records stored as JSON blobs in the document container. Listar loads the whole list,
 * and Obtener loads one record from a folder named after the issuer and user. Both download into a
 * MemoryStream through the inherited DescargaBlob overload that takes a container, then rewind it
 * and deserialize it as UTF-8 text. Errors are appended to the RutaLog file instead of being
 * thrown, and the caller gets the default value.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Quarebex.BR
{
    public class brImagen:brGenerico
    {
        public List<beImagen> Listar()
        {
            List<beImagen> lst = new List<beImagen>();
            try
            {
                string carpetaEntidad = "IMAGENES";
                // carpetaEntidad is a literal and never null, so carpeta is always "IMAGENES".
                string carpeta = carpetaEntidad ?? "";

                Stream archivoGZIP = new MemoryStream();

                DescargaBlob(ObtenerContenedorQuarebexDoc(), archivoGZIP, carpeta.ToUpper(), carpetaEntidad + ".json");

                //Transformar en texto
                archivoGZIP.Position = 0;
                var sr = new StreamReader(archivoGZIP, System.Text.Encoding.UTF8);
                string xmlContenido = sr.ReadToEnd();
                // If the download or parsing fails, lst is still the empty list created above.
                lst = Newtonsoft.Json.JsonConvert.DeserializeObject<List<beImagen>>(xmlContenido);

            }
            catch (Exception ex)
            {
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
            }
            return lst;
        }

        public beImagen Obtener(string IdEMisor, string Usuario)
        {
            beImagen entidad = new beImagen();
            try
            {
                string carpetaEntidad = "IMAGENES";
                // Example: IdEMisor "a1" and Usuario "u" give the folder "IMAGENES/A1/U" after
                // ToUpper, while the file name "a1-u.json" keeps its case.
                string carpeta = carpetaEntidad + "/" + IdEMisor + "/" + Usuario;

                Stream archivoGZIP = new MemoryStream();
                
                DescargaBlob(ObtenerContenedorQuarebexDoc(), archivoGZIP, carpeta.ToUpper(), IdEMisor + "-" + Usuario + ".json");
                // An empty download skips deserialization, so the caller gets a blank beImagen
                // rather than null.
                if (archivoGZIP.Length > 0)
                {
                    //Transformar en texto
                    archivoGZIP.Position = 0;
                    var sr = new StreamReader(archivoGZIP, System.Text.Encoding.UTF8);
                    string xmlContenido = sr.ReadToEnd();
                    entidad = Newtonsoft.Json.JsonConvert.DeserializeObject<beImagen>(xmlContenido);
                }


            }
            catch (Exception ex)
            {
                // Each log entry holds the time, the message, the stack trace and a separator
                // line.
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
            }
            return entidad;
        }
    }
}
