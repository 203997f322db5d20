using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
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

        /// <summary>
        /// Starts the program itself (under Mono, as the README does) and calls it over SOAP; the
        /// host runs in its own process, so its threads leave nothing behind in this one.
        /// </summary>
        [Fact]
        public void ServerDate_OverSoap_ReturnsTheServersDate()
        {
            string programa = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "004_QuarebexServicioCore", "bin", "Debug", "net48", "Quarebex.Servicio.Core.exe"));
            using (Process servicio = Process.Start(new ProcessStartInfo("mono", "\"" + programa + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    servicio.StandardOutput.ReadLine();
                    string respuesta = Soap("ServerDate", "");

                    string fecha = respuesta.Substring(respuesta.IndexOf("<ServerDateResult>") + "<ServerDateResult>".Length, 10);
                    Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), fecha);
                }
                finally
                {
                    servicio.Kill();
                }
            }
        }
    }
}
