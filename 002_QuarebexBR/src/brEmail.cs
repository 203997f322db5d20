/*
 * Sends templated HTML emails through an HTTP service whose base address comes from urlServicio,
 * and reads delivery events and statistics through brSendInBlue using ApiKey. For sending, the
 * Enviar methods fill an HTML template and serialize a beEmail; that text then passes through
 * post_email and post_request into auth_call. auth_call makes the Basic-authenticated request and
 * returns the response body as text. The reporting methods set the thread culture to es-PE, parse
 * the dates, query the reports and deserialize the JSON into lists, logging failures to RutaLog
 * and returning whatever was gathered.
 */
using Azure.Storage.Queues;
using Quarebex.BE;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Quarebex.BR
{
    public class brEmail : brGenerico
    {
        /// <summary>
        /// Read from application settings when the instance is created; every request URL is this
        /// base followed by a resource path.
        /// </summary>
        public string base_url = ConfigurationManager.AppSettings["urlServicio"];
        public string usuario = "";
        public string password = "";
        /// <summary>
        /// Held in milliseconds; the constructor sets 30000, and auth_call rejects values outside 1
        /// to 60000.
        /// </summary>
        public int timeout;

        public brEmail(string usuario, string password)
        {
            this.usuario = usuario;
            this.password = password;
            this.timeout = 30000;
        }

        /// <summary>
        /// data is sent as its ToString text, so callers pass an already serialized JSON string.
        /// Parametro is concatenated after /Email/Enviar/, so any slashes in it become further path
        /// segments.
        /// </summary>
        public object post_email(string Parametro, object data)
        {
            return post_request("/Email/Enviar/" + Parametro, data.ToString());
        }

        private object post_request(string resource, string content)
        {
            return auth_call(resource, "POST", content);
        }

        private object auth_call(string resource, string method, string content)
        {
            Stream stream = new MemoryStream();
            string url = base_url + resource;
            string content_type = "application/json";

            // For GET the content is appended to the URL as is, so it must already begin with its
            // query string, for example ?a=1.
            if (method == "GET")
            {
                url += content;
            }

            var http_request = WebRequest.Create(url) as HttpWebRequest;

            try
            {
                // A timeout outside 1 to 60000 ms raises an exception that leaves auth_call before
                // anything is sent.
                if (this.timeout <= 0 || this.timeout > 60000)
                {
                    throw new Exception("value not allowed for timeout");
                }
            }
            catch (WebException e)
            {
                stream = e.Response.GetResponseStream();
            }

            http_request.Method = method;
            http_request.ContentType = content_type;
            http_request.Timeout = this.timeout;

            // Basic authentication encodes usuario:password as ISO-8859-1 bytes, then Base64; for
            // example, user a and password b give YTpi.
            string credentials = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(usuario + ":" + password));
            http_request.Headers.Add("Authorization", "Basic " + credentials);

            // Only POST and PUT carry a body. Disposing the writer flushes the content before the
            // response is requested.
            if (method == "POST" || method == "PUT")
            {
                using (Stream request_stream = http_request.GetRequestStream())
                {
                    using (StreamWriter writer = new StreamWriter(request_stream))
                    {
                        writer.Write(content);
                    }
                }
            }

            try
            {
                var http_response = http_request.GetResponse() as HttpWebResponse;
                stream = http_response.GetResponseStream();
            }
            catch (WebException e)
            {
                // An HTTP error status still carries a response, and its body is read and returned
                // just like a success. Only failures with no response at all, such as a refused
                // connection, throw Request failed.
                if (e.Response == null)
                {
                    throw new Exception("Request failed");
                }
                else
                {
                    stream = e.Response.GetResponseStream();
                }
            }

            // Copies the whole body into memory in 32 KB chunks until Read returns 0.
            var buffer = new Byte[32768];
            int returnValue = 0;
            var memoryStream = new MemoryStream();
            do
            {
                returnValue = stream.Read(buffer, 0, buffer.Length);
                memoryStream.Write(buffer, 0, returnValue);

            } while (returnValue > 0);
            // Closing the response frees its connection; only two per host are open at a time.
            stream.Close();

            // An empty body counts as a failure, so even a successful call must return some text.
            var message_to_return = new ASCIIEncoding().GetString(memoryStream.ToArray());
            if (message_to_return == "")
            {
                throw new Exception("Unable to read response");
            }

            return message_to_return;
        }

        #region Sendinblue
        /// <summary>
        /// Gathers events tagged with Ruc between FechaI and FechaF, 100 per request, starting at
        /// Offset.
        /// </summary>
        public List<beEmail> Listar(string Ruc, string FechaI, string FechaF, string Offset, string Evento, string Cantidad)
        {
            // es-PE makes Convert.ToDateTime read FechaI and FechaF in day-month order, and this
            // culture stays set on the thread after the call returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
            // Applies TLS 1.2 to every later request in the application domain, not only to this
            // one.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            List<beEmail> lst = new List<beEmail>();
            List<beEmail> lst2 = new List<beEmail>();


            DateTime fi = Convert.ToDateTime(FechaI);
            DateTime fe = Convert.ToDateTime(FechaF);
            try
            {
                brSendInBlue response = new brSendInBlue(ApiKey);
                do
                {
                    lst2 = new List<beEmail>();
                    string parameters = "?limit=100&startDate=" + fi.ToString("yyyy-MM-dd") + "&endDate=" + fe.ToString("yyyy-MM-dd") + "&offset=" + Offset + "&event=" + Evento + "&tags=" + Ruc;
                    // The plain text replacement renames the events key to eventos, which is where
                    // the array is read from below. It also alters any other text in the response
                    // that contains event.
                    JObject json = JObject.Parse(response.get_report(parameters).ToString().Replace("event", "evento").Replace("??", "ó"));

                    if (json.Count > 0)
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Culture = new System.Globalization.CultureInfo("es-PE");

                        lst2 = serializer.Deserialize<List<beEmail>>(json["eventos"].CreateReader());
                        lst.AddRange(lst2);
                        // When a page comes back full with 100 entries, Offset rises by 100 and
                        // the loop repeats; a shorter page or an empty JSON object ends it. Offset
                        // is parsed as Int16, so once it reaches 32800 the next parse overflows,
                        // and the pages gathered so far are returned after the error is logged.
                        Offset = (Convert.ToInt16(Offset) + 100).ToString();
                    }
                }
                while (lst2.Count > 99);
            }
            catch (Exception ex)
            {
                StreamWriter sw = new StreamWriter(RutaLog, true);
                sw.WriteLine(DateTime.Now.ToString());
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine("-----------------------------------");
                sw.Close();
            }

            return lst;
        }

        /// <summary>
        /// Fetches up to 30 report entries for the tag Ruc in a single request; any failure is
        /// logged and an empty list is returned.
        /// </summary>
        public List<beEmailEstadistica> ListarEstadistica(string Ruc, string FechaI, string FechaF)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("es-PE");
            List<beEmailEstadistica> lstEstadistica = new List<beEmailEstadistica>();
            DateTime fi = Convert.ToDateTime(FechaI);
            DateTime fe = Convert.ToDateTime(FechaF);

            try
            {
                brSendInBlue response = new brSendInBlue(ApiKey);
                string parameters = "?limit=30&startDate=" + fi.ToString("yyyy-MM-dd") + "&endDate=" + fe.ToString("yyyy-MM-dd") + "&tag=" + Ruc;
                JObject oJson = JObject.Parse(response.get_statistics(parameters).ToString());

                JsonSerializer serializer = new JsonSerializer();
                lstEstadistica = serializer.Deserialize<List<beEmailEstadistica>>(oJson["reports"].CreateReader());
            }
            catch (Exception ex)
            {
                StreamWriter sw = new StreamWriter(RutaLog, true);
                sw.WriteLine(DateTime.Now.ToString());
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine("-----------------------------------");
                sw.Close();
            }
            return lstEstadistica;
        }

        #endregion Sendinblue

        /// <summary>
        /// Sends to one recipient using email.html: [Usuario] becomes nombres, [Codigo] is blanked
        /// and [link] becomes url plus Codigo= and the code. The method returns true whatever the
        /// service replies, and template or request errors propagate to the caller.
        /// </summary>
        public bool EnviarEmailCliente(string nombres, Quarebex.BE.beResumen oResumen, string correoDestinatario)
        {
            var ResultadEnvioEmail = true;
            brEmail oEmail = new brEmail("<USUARIO_SERVICIO_EMAIL>", "<PASSWORD_SERVICIO_EMAIL>");

            string sBody = "";
            string Template = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template", "email.html"));
            Template = Template.Replace("[Usuario]", nombres ?? "" ).Replace("[Codigo]", sBody).Replace("[link]", url + "Codigo=" + oResumen.codigo);

            beEmail oEmail2 = new beEmail();
            oEmail2.Adjunto = null;

            oEmail2.html = Template;
            oEmail2.mensaje = "";
            oEmail2.saludo = "";
            oEmail2.Destinatarios = new List<beDestinatario>();
            oEmail2.Destinatarios.Add(new beDestinatario { email = correoDestinatario, nombre = nombres ?? "" });

            // The four slash-separated segments are appended after /Email/Enviar/; the service's
            // reply is discarded.
            oEmail.post_email("ESAVDOC - Cambio de Contraseña" + "/" + "info@remitente.example" + "/" + "Info GARTEVO" + "/" + "Automatizacion-Solicitudes", JsonConvert.SerializeObject(oEmail2));


            return ResultadEnvioEmail;
        }


        //Proceso para enviar email cuando se crea un usuario
        public bool EnviarEmailBienvenida(string Ruc, string Usuario, string correoDestinatario)
        {
            var ResultadEnvioEmail = true;
            brEmail oEmail = new brEmail("<USUARIO_SERVICIO_EMAIL>", "<PASSWORD_SERVICIO_EMAIL>");

            string sBody = "";
            string Template = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template", "emailBienvenida.html"));
            // [link] receives urlCorreoBienvenida as it stands, with no code appended, and
            // [Codigo] is blanked as in EnviarEmailCliente.
            Template = Template.Replace("[Usuario]", Usuario ?? "").Replace("[Codigo]", sBody).Replace("[link]", this.urlCorreoBienvenida ?? "");

            beEmail oEmail2 = new beEmail();
            oEmail2.Adjunto = null;

            oEmail2.html = Template;
            oEmail2.mensaje = "";
            oEmail2.saludo = "";
            oEmail2.Destinatarios = new List<beDestinatario>();
            oEmail2.Destinatarios.Add(new beDestinatario { email = correoDestinatario, nombre = Usuario ?? "" });

            oEmail.post_email("ESAVDOC - Correo de Bienvenida" + "/" + "info@remitente.example" + "/" + "Info GARTEVO" + "/" + "Automatizacion-Solicitudes", JsonConvert.SerializeObject(oEmail2));


            return ResultadEnvioEmail;
        }



        /// <summary>
        /// Works like EnviarEmailCliente with emailToken.html: [Correo] becomes nombres, and
        /// oResumen.codigo goes both into [Codigo] and after Urltoken in [link]. The method returns
        /// true regardless of the reply.
        /// </summary>
        public bool EnviarEmailProveedor(string nombres, Quarebex.BE.Autenticacion oResumen, string correoDestinatario)
        {
            var ResultadEnvioEmail = true;
            brEmail oEmail = new brEmail("<USUARIO_SERVICIO_EMAIL>", "<PASSWORD_SERVICIO_EMAIL>");

            string Template = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template", "emailToken.html"));
            Template = Template.Replace("[Correo]", nombres ?? "").Replace("[Codigo]", oResumen.codigo).Replace("[link]", this.Urltoken + "Codigo=" + oResumen.codigo);

            beEmail oEmail2 = new beEmail();
            oEmail2.Adjunto = null;

            oEmail2.html = Template;
            oEmail2.mensaje = "";
            oEmail2.saludo = "";
            oEmail2.Destinatarios = new List<beDestinatario>();
            oEmail2.Destinatarios.Add(new beDestinatario { email = correoDestinatario, nombre = nombres ?? "" });

            oEmail.post_email("ESAVDOC - TOKEN PROVEEDOR" + "/" + "info@remitente.example" + "/" + "Info GARTEVO" + "/" + "Automatizacion-Solicitudes", JsonConvert.SerializeObject(oEmail2));


            return ResultadEnvioEmail;
        }

    }


}
