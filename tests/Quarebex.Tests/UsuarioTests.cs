/*
 * Tests of ServicioCore's user, role, menu and image queries. Each test builds its data under a
 * fresh issuer RUC from Datos.Nuevo, so rows from different tests stay apart. Roles builds the
 * shared setup: two roles, three menus linked to the issuer, links from menus to roles, and three
 * users. Menu ids are not tied to one issuer, so menu rows are upserted and old role links are
 * deleted before new ones are added. The image tests write JSON blobs into the storage container
 * named in app settings and then read them back through the service.
 */
using Quarebex.Servicio.Core;
using System;
using System.Configuration;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    public class UsuarioTests
    {
        private static void Usuario(string ruc, string usuario, short rol, string plataforma = "WEB", short estado = 1)
        {
            Datos.Sql(@"insert into dbo.usuario (emis_idemisor, usua_idusuario, usua_nombres, usua_paterno, usua_correo, usua_estado, rol_id, usua_plataforma)
                values (@p0, @p1, upper(@p1), 'PEREZ', @p1 || '@example.com', @p2, @p3, @p4)", ruc, usuario, estado, rol, plataforma);
        }

        /// <summary>
        /// An issuer with roles 1 (ventas: menus A and B) and 2 (caja: menu B), menu C for no role,
        /// and users ana, luis (role 1) and rosa (role 2). Returns the RUC and the three issuer-menu ids (each menu's own id is 500 less).
        /// </summary>
        private static (string Ruc, short[] Menus) Roles()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The generator is seeded from a new Guid so parallel tests pick different ids. The
            // range 1000 to 31999 keeps id + 2 within short and id - 500 positive, e.g. 1500 gives
            // issuer menus 1500 to 1502 and menus 1000 to 1002.
            int id = new Random(Guid.NewGuid().GetHashCode()).Next(1000, 32000);
            var menus = new[] { (short)id, (short)(id + 1), (short)(id + 2) };
            // Role 1 has a description and role 2 has null, which shows up later as an empty
            // description.
            Datos.Sql("insert into dbo.rol values (@p0, 1, 'VENTAS', 'Vende'), (@p0, 2, 'CAJA', null)", ruc);
            for (int i = 0; i < 3; i++)
            {
                // "ABC"[i] names the menus MENU A, B and C. Upserts are needed because a random id
                // can repeat from an earlier run.
                Datos.Sql("insert into dbo.menu values (@p0, @p1) on conflict (menu_id) do update set menu_nombre = excluded.menu_nombre", (short)(menus[i] - 500), "MENU " + "ABC"[i]);
                Datos.Sql("insert into dbo.menu_emisor values (@p0, @p1, @p2) on conflict (memi_id) do update set emis_idemisor = excluded.emis_idemisor, menu_id = excluded.menu_id", menus[i], ruc, (short)(menus[i] - 500));
                // Clears role links an earlier issuer left on a reused id, so each role gets only
                // the links added below.
                Datos.Sql("delete from dbo.menu_emisor_rol where memi_id = @p0", menus[i]);
            }
            // Menu A goes to role 1 and menu B to roles 1 and 2. Menu C belongs to no role.
            Datos.Sql("insert into dbo.menu_emisor_rol values (@p0, 1), (@p1, 1), (@p1, 2)", menus[0], menus[1]);
            Usuario(ruc, "ana", 1);
            Usuario(ruc, "luis", 1);
            Usuario(ruc, "rosa", 2);
            return (ruc, menus);
        }

        /// <summary>
        /// Joins menu names with commas, keeping the order the service returned.
        /// </summary>
        private static string Nombres(System.Collections.Generic.IEnumerable<Quarebex.BE.beMenu> menus) => string.Join(",", menus.Select(m => m.Nombre));

        [Fact]
        public void ListarUsuario_ReturnsTheIssuersUsers()
        {
            var (ruc, _) = Roles();

            var usuarios = new ServicioCore().ListarUsuario(ruc, "false");

            Assert.Equal("ana,luis,rosa", string.Join(",", usuarios.Select(u => u.Usua_IdUsuario)));
            var ana = usuarios[0];
            // The mother's surname was never inserted, yet an empty string is expected rather than
            // null.
            Assert.Equal((ruc, "ANA", "PEREZ", "", "ana@example.com", (short)1), (ana.Emis_IdEmisor, ana.Usua_Nombres, ana.Usua_Paterno, ana.Usua_Materno, ana.Usua_Correo, ana.Usua_Estado));
        }

        [Fact]
        public void ObtenerCantidadUsuarios_CountsTheActiveWebUsers()
        {
            string ruc = Datos.Nuevo("20", 11);
            Usuario(ruc, "web1", 1);
            Usuario(ruc, "web2", 1);
            // Only web1 and web2 should count: baja has state 0 and integracion is on the API
            // platform.
            Usuario(ruc, "baja", 1, "WEB", 0);
            Usuario(ruc, "integracion", 1, "API");

            Assert.Equal(2, new ServicioCore().ObtenerCantidadUsuarios(ruc));
            // An issuer with no users counts 0.
            Assert.Equal(0, new ServicioCore().ObtenerCantidadUsuarios(Datos.Nuevo("20", 11)));
        }

        [Theory]
        [InlineData("01", "", "F001", "ana,luis")]
        [InlineData("07", "01", "FC01", "ana")]
        [InlineData("07", "03", "FC01", "")]
        public void ListarUsuario_x_SerieId_ReturnsTheUsersOfOneSeries(string tipo, string referencia, string serie, string esperados)
        {
            string ruc = Datos.Nuevo("20", 11);
            // FC01 is a type 07 series that refers to type 01. F002 belongs only to rosa.
            Datos.Sql("insert into dbo.serie values (@p0, '01', 'F001', null, '1', 'E'), (@p0, '01', 'F002', null, '1', 'E'), (@p0, '07', 'FC01', '01', '1', 'E')", ruc);
            Datos.Sql("insert into dbo.usuario_serie values (@p0, 'ana', '01', 'F001'), (@p0, 'luis', '01', 'F001'), (@p0, 'rosa', '01', 'F002'), (@p0, 'ana', '07', 'FC01')", ruc);

            var usuarios = new ServicioCore().ListarUsuario_x_SerieId(ruc, tipo, referencia, serie);

            // Type 07 with reference 03 finds nothing because FC01 refers to 01. Type 01 on F001
            // gives ana and luis but not rosa.
            Assert.Equal(esperados, string.Join(",", usuarios));
        }

        [Fact]
        public void ListarUsuario_x_RolId_ReturnsTheUsersOfTheRole()
        {
            var (ruc, _) = Roles();

            Assert.Equal(new[] { "ana", "luis" }, new ServicioCore().ListarUsuario_x_RolId(ruc, "1"));
            Assert.Equal(new[] { "rosa" }, new ServicioCore().ListarUsuario_x_RolId(ruc, "2"));
        }

        [Fact]
        public void RolEmisor_Listar_ReturnsTheIssuersRoles()
        {
            var (ruc, _) = Roles();

            var roles = new ServicioCore().RolEmisor_Listar(ruc);

            // Role 2's null description comes back empty, giving the trailing colon in "2:CAJA:".
            Assert.Equal("1:VENTAS:Vende,2:CAJA:", string.Join(",", roles.Select(r => $"{r.Id}:{r.Nombre}:{r.Descripcion}")));
        }

        [Fact]
        public void ListarRolMenu_GivesEachRoleItsOwnMenus()
        {
            var (ruc, _) = Roles();

            var roles = new ServicioCore().ListarRolMenu(ruc);

            Assert.Equal("VENTAS=MENU A,MENU B;CAJA=MENU B", string.Join(";", roles.Select(r => r.Nombre + "=" + Nombres(r.Menu))));
        }

        [Fact]
        public void ObtenerRolMenu_ReturnsTheRoleWithItsMenus()
        {
            var (ruc, menus) = Roles();

            var rol = new ServicioCore().ObtenerRolMenu(ruc, "2");
            // Role 9 does not exist. The service still returns an object, with Id 0, a null name
            // and an empty menu list.
            var ninguno = new ServicioCore().ObtenerRolMenu(ruc, "9");

            Assert.Equal(((short)2, "CAJA", "MENU B"), (rol.Id, rol.Nombre, Nombres(rol.Menu)));
            // A role's menu entries carry the issuer-menu id, not the menu's own id.
            Assert.Equal(menus[1], rol.Menu[0].Id);
            Assert.Equal(((short)0, (string)null), (ninguno.Id, ninguno.Nombre));
            Assert.Empty(ninguno.Menu);
        }

        [Fact]
        public void Menu_Listar_ReturnsEveryMenuOfTheIssuer()
        {
            var (ruc, _) = Roles();

            var lista = new ServicioCore().Menu_Listar(ruc);

            // Menu C is listed even though no role has it.
            Assert.Equal("MENU A,MENU B,MENU C", Nombres(lista));
            Assert.All(lista, m => Assert.Equal(m.Id - 500, m.IdMenu));
        }

        [Fact]
        public void ListarMenuEmisorRol_ReturnsOnlyTheMenusOfTheRole()
        {
            var (ruc, _) = Roles();

            Assert.Equal("MENU B", Nombres(new ServicioCore().ListarMenuEmisorRol(ruc, 2)));
            // A role with no links, here the nonexistent role 3, gives an empty list.
            Assert.Empty(new ServicioCore().ListarMenuEmisorRol(ruc, 3));
        }

        private static Microsoft.WindowsAzure.Storage.Blob.CloudBlockBlob Imagenes()
        {
            var contenedor = Datos.Cuenta.CreateCloudBlobClient().GetContainerReference(ConfigurationManager.AppSettings["ContenedorStorageQuarebexDoc"]);
            // Both the container and the BaseStorage prefix come from app settings, so the tests
            // follow whatever storage the configuration names.
            return contenedor.GetBlockBlobReference(ConfigurationManager.AppSettings["BaseStorage"] + "/IMAGENES/IMAGENES.json");
        }

        [Fact]
        public void ListarImagen_ReadsTheImageList()
        {
            string nombre = "avatar-" + Guid.NewGuid();
            // Every test uses the same image-list blob, so this overwrites it with a one-element
            // array under a unique name.
            Datos.Blob(ConfigurationManager.AppSettings["ContenedorStorageQuarebexDoc"], Imagenes().Name, "[{\"Nombre\":\"" + nombre + "\",\"Data\":\"iVBORw0=\"}]");

            var imagen = Assert.Single(new ServicioCore().ListarImagen());

            Assert.Equal((nombre, "iVBORw0="), (imagen.Nombre, imagen.Data));
        }

        [Fact]
        public void ListarImagen_WithoutTheBlob_ReturnsNull()
        {
            // Removing the shared list blob must make ListarImagen return null rather than an
            // empty list.
            Imagenes().DeleteIfExists();

            Assert.Null(new ServicioCore().ListarImagen());
        }

        [Fact]
        public void ObtenerImagenUsuario_ReadsTheUsersBlobUnderAnUpperCaseFolder_OrGivesAnEmptyImage()
        {
            string ruc = Datos.Nuevo("20", 11);
            // The folder holds the user name in upper case and the file name holds it in lower
            // case. The lookup passes lower-case "jperez" and must still find the blob.
            Datos.Blob(ConfigurationManager.AppSettings["ContenedorStorageQuarebexDoc"], $"fe/IMAGENES/{ruc}/JPEREZ/{ruc}-jperez.json", "{\"Nombre\":\"jperez.png\",\"Data\":\"AQID\"}");

            var imagen = new ServicioCore().ObtenerImagenUsuario(ruc, "jperez");
            var ninguna = new ServicioCore().ObtenerImagenUsuario(ruc, "mlopez");

            Assert.Equal(("jperez.png", "AQID"), (imagen.Nombre, imagen.Data));
            // A user with no blob gets an image object whose Nombre is null, not a null image.
            Assert.Null(ninguna.Nombre);
        }
    }
}
