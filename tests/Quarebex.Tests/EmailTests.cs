/*
 * Checks password recovery, the welcome mail, reset requests in table storage, and mail statistics
 * through ServicioCore and brEmail. Sent mails land as JSON files in the Buzon folder, and Correo
 * searches them by recipient. Reset requests live in the SolicitudesCambioContrasena table; they
 * are written by Solicitud or by the service and read back by code. Addresses and keys are built
 * from Datos.Nuevo, so a test finds only its own message among files left by earlier runs.
 */
using Newtonsoft.Json.Linq;
using Quarebex.BE;
using Quarebex.BR;
using Quarebex.Servicio.Core;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Quarebex.Tests
{
    public class EmailTests
    {
        // Where the HTTP stand-in (stubs/Http) keeps each message the mail API receives.
        private const string Buzon = "/tmp/quarebex/mail";

        /// <summary>
        /// Registers a new issuer whose name is EMPRESA followed by its RUC.
        /// </summary>
        private static string Emisor()
        {
            string ruc = Datos.Nuevo("20", 11);
            Datos.Sql("insert into dbo.emisor (emis_idemisor, emis_razonsocial) values (@p0, @p1)", ruc, "EMPRESA " + ruc);
            return ruc;
        }

        /// <summary>
        /// Inserts an active user named Juan Perez. A null address is stored as SQL null through
        /// Datos.Sql.
        /// </summary>
        private static void Usuario(string ruc, string id, string correo)
        {
            Datos.Sql("insert into dbo.usuario (emis_idemisor, usua_idusuario, usua_nombres, usua_paterno, usua_correo, usua_estado) values (@p0, @p1, 'Juan', 'Perez', @p2, 1)", ruc, id, correo);
        }

        // The one message sent to this address.
        private static JObject Correo(string email)
        {
            // Reads every file, keeps those containing the address and parses them. Single throws
            // if no message holds the address or more than one does, so each test needs an address
            // of its own.
            return Directory.GetFiles(Buzon, "*.json").Where(f => File.ReadAllText(f).Contains(email))
                .Select(f => JObject.Parse(File.ReadAllText(f))).Single();
        }

        private static void Solicitud(string codigo, string ruc, string usuario)
        {
            // PartitionKey is the code and RowKey is the RUC; the lookup and delete methods are
            // given only the code.
            Datos.Fila("SolicitudesCambioContrasena", new beResumen { PartitionKey = codigo, RowKey = ruc, codigo = codigo, Ruc = ruc, Usuario = usuario });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RecuperarContrasena_MailsTheLinkAndStoresTheRequest(bool porUsuario)
        {
            string ruc = Emisor(), usuario = "u" + Datos.Nuevo("", 8), local = "juan" + Datos.Nuevo("", 8), correo = local + "@correo.pe";
            Usuario(ruc, usuario, correo);

            // When looking up by user, the id is sent upper-cased with an empty mail. When looking
            // up by mail, the user argument is the literal text null.
            string mensaje = new ServicioCore().RecuperarContrasena(ruc, porUsuario ? usuario.ToUpper() : "null", porUsuario ? "" : correo, out bool enviado);

            Assert.True(enviado);
            // The address is masked as its first letter, then stars for the length minus 4, then
            // the last three characters. A 12-character local part becomes j, 8 stars and its last
            // 3 characters.
            Assert.Equal("El link para el cambio de contraseña ha sido enviado a j" + new string('*', local.Length - 4) + local.Substring(local.Length - 3) + "@correo.pe", mensaje);
            var mail = Correo(correo);
            Assert.Equal("ESAVDOC - Cambio de Contraseña", (string)mail["subject"]);
            string html = (string)mail["mensaje"]["html"];
            Assert.Contains("Juan Perez", html);
            // The 36-character code in the link is the key of the stored request. That request
            // must carry the RUC, and either the user id as registered or the mail address.
            string codigo = Regex.Match(html, @"CambiarContrasena\?Codigo=([0-9a-f-]{36})").Groups[1].Value;
            var solicitud = new ServicioCore().SolicitudListarCodigo(codigo);
            Assert.Equal(ruc, solicitud.Ruc);
            Assert.Equal(porUsuario ? usuario : correo, solicitud.Usuario);
        }

        /// <summary>
        /// Unknown RUC, unknown user, a user with no mail, and an unknown mail each give their own
        /// message with enviado false. {0} is filled with the RUC.
        /// </summary>
        [Theory]
        [InlineData(false, "conmail", "", "El ruc {0} no se encuentra registrado.")]
        [InlineData(true, "nadie", "", "El usuario nadie no se encuentra registrado.")]
        [InlineData(true, "sincorreo", "", "El correo no se encuentra registrado, favor de comunicarse con su administrador")]
        [InlineData(true, "null", "nadie@correo.pe", "El correo nadie@correo.pe no se encuentra registrado, favor de comunicarse con su administrador.")]
        public void RecuperarContrasena_SaysWhatIsMissing(bool rucRegistrado, string usuario, string correo, string esperado)
        {
            string ruc = rucRegistrado ? Emisor() : Datos.Nuevo("20", 11);
            if (rucRegistrado)
            {
                Usuario(ruc, "conmail", "conmail" + ruc + "@correo.pe");
                Usuario(ruc, "sincorreo", null);
            }

            string mensaje = new ServicioCore().RecuperarContrasena(ruc, usuario, correo, out bool enviado);

            Assert.False(enviado);
            Assert.Equal(string.Format(esperado, ruc), mensaje);
        }

        [Fact]
        public void SolicitudListarCodigo_FindsTheRequestByItsCode()
        {
            string codigo = Guid.NewGuid().ToString(), ruc = Datos.Nuevo("20", 11);
            Solicitud(codigo, ruc, "maria");

            var solicitud = new ServicioCore().SolicitudListarCodigo(codigo);

            Assert.Equal(codigo, solicitud.codigo);
            Assert.Equal(ruc, solicitud.Ruc);
            Assert.Equal("maria", solicitud.Usuario);
            // An unknown code gives an object with a null codigo, not null.
            Assert.Null(new ServicioCore().SolicitudListarCodigo(Guid.NewGuid().ToString()).codigo);
        }

        [Fact]
        public void EliminarRegistroTabla_DeletesTheRequestOnce()
        {
            string codigo = Guid.NewGuid().ToString();
            Solicitud(codigo, Datos.Nuevo("20", 11), "maria");
            var servicio = new ServicioCore();

            Assert.True(servicio.EliminarRegistroTabla(codigo));

            Assert.Null(servicio.SolicitudListarCodigo(codigo).codigo);
            // A second delete of the same code returns false.
            Assert.False(servicio.EliminarRegistroTabla(codigo));
        }

        [Fact]
        public void CrearContrasenaBienvenida_MailsTheLoginLink()
        {
            string correo = "maria" + Datos.Nuevo("", 8) + "@correo.pe";

            Assert.True(new ServicioCore().CrearContrasenaBienvenida(Datos.Nuevo("20", 11), "Maria", correo));

            var mail = Correo(correo);
            Assert.Equal("ESAVDOC - Correo de Bienvenida", (string)mail["subject"]);
            Assert.Contains("Hola Maria", (string)mail["mensaje"]["html"]);
            Assert.Contains("http://127.0.0.1:8091/Login", (string)mail["mensaje"]["html"]);
        }

        // Mails tagged with the issuer's RUC, sent through the mail API as the issuer's documents are.
        private static string Enviados()
        {
            // Two messages carry this RUC in the path, with three recipients in total, one of them
            // without an @. The third message goes under another RUC and must not be counted.
            string ruc = Datos.Nuevo("20", 11);
            var mail = new brEmail("u", "p");
            mail.post_email("Factura/ventas@empresa.pe/Empresa/" + ruc, "{\"html\":\"F001-1\",\"Destinatarios\":[{\"nombre\":\"A\",\"email\":\"a" + ruc + "@correo.pe\"},{\"nombre\":\"B\",\"email\":\"sin-arroba\"}]}");
            mail.post_email("Factura/ventas@empresa.pe/Empresa/" + ruc, "{\"html\":\"F001-2\",\"Destinatarios\":[{\"nombre\":\"C\",\"email\":\"c" + ruc + "@correo.pe\"}]}");
            mail.post_email("Factura/ventas@empresa.pe/Empresa/" + Datos.Nuevo("20", 11), "{\"html\":\"F001-3\",\"Destinatarios\":[{\"nombre\":\"D\",\"email\":\"d" + ruc + "@correo.pe\"}]}");
            return ruc;
        }

        /// <summary>
        /// For today, the tag has 3 requests, 2 delivered and 1 invalid. Ending the range yesterday
        /// gives no events.
        /// </summary>
        [Theory]
        [InlineData("delivered", 0, 2)]
        [InlineData("invalid", 0, 1)]
        [InlineData("requests", 0, 3)]
        [InlineData("delivered", 1, 0)]
        public void Email_Listar_GivesTheEventsOfTheTagInTheDates(string evento, int diasAtras, int cantidad)
        {
            string ruc = Enviados(), hasta = DateTime.Today.AddDays(-diasAtras).ToString("dd/MM/yyyy");

            var lista = new ServicioCore().Email_Listar(ruc, DateTime.Today.AddDays(-5).ToString("dd/MM/yyyy"), hasta, "0", evento, "100");

            Assert.Equal(cantidad, lista.Count);
            Assert.All(lista, e => Assert.Equal(ruc, e.tag));
            Assert.All(lista, e => Assert.Equal(evento, e.evento));
        }

        [Fact]
        public void Email_EstadisticaListar_CountsTheDaysOfTheTag()
        {
            string ruc = Enviados();

            var reportes = new ServicioCore().Email_EstadisticaListar(ruc, DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy"), DateTime.Today.ToString("dd/MM/yyyy"));

            // A range from two days ago through today gives three rows. Only today's row has the
            // sends; the other two report 0 requests.
            Assert.Equal(3, reportes.Count);
            var hoy = Assert.Single(reportes, r => r.date == DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.Equal(new[] { "3", "2", "1" }, new[] { hoy.requests, hoy.delivered, hoy.invalid });
            Assert.All(reportes.Where(r => r != hoy), r => Assert.Equal("0", r.requests));
        }
    }
}
