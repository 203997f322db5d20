using Quarebex.Servicio.Core;
using System;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using Xunit;

namespace Quarebex.Tests
{
    public class ServicioHostTests
    {
        /// <summary>
        /// Posts one SOAP 1.1 request to the hosted service and returns the response text.
        /// </summary>
        public static string Soap(string operacion, string cuerpo)
        {
            using (var http = new HttpClient())
            {
                var contenido = new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operacion + " xmlns=\"http://tempuri.org/\">" + cuerpo + "</" + operacion + "></s:Body></s:Envelope>", Encoding.UTF8, "text/xml");
                contenido.Headers.Add("SOAPAction", "\"http://tempuri.org/IServicioCore/" + operacion + "\"");
                return http.PostAsync("http://127.0.0.1:8090/ServicioCore.svc", contenido).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void ServerDate_OverSoap_ReturnsTheServersDate()
        {
            using (var host = new ServiceHost(typeof(ServicioCore)))
            {
                host.Open();
                string respuesta = Soap("ServerDate", "");
                host.Close();

                string fecha = respuesta.Substring(respuesta.IndexOf("<ServerDateResult>") + "<ServerDateResult>".Length, 10);
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), fecha);
            }
        }
    }
}
