/*
 * Integration tests for ServicioCore's client look-ups. These read JSON files in blob storage
 * under the "quarebexdoc" container, a local text file, and database tables. Each test builds its
 * data for a RUC made by Datos.Nuevo, writes it with Datos.Blob or Datos.Sql, and then checks what
 * the operation returns.
 */
using Quarebex.Servicio.Core;
using System.IO;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    public class ClienteTests
    {
        private const string C = "quarebexdoc";

        /// <summary>
        /// Builds one client object with the short keys the files use. Values are concatenated
        /// without escaping, so they must not contain quotes or backslashes.
        /// </summary>
        private static string Cliente(string id, string nombre) => "{\"ID\":\"" + id + "\",\"RS\":\"" + nombre + "\",\"Em\":\"c@x.pe\",\"Di\":\"Av. Lima 1\",\"UU\":\"jperez\",\"UD\":\"2024-03-05\"}";

        [Fact]
        public void Cliente_Obtener_FindsTheClientInTheIssuersFile()
        {
            string ruc = Datos.Nuevo("20", 11), cli = Datos.Nuevo("10", 11);
            // Clients of one type are split into files by the first four digits of their number;
            // for example, client 10123456789 lives in {ruc}-6-1012.json. The file also holds
            // cli+"9", which shares that prefix, so only an exact id match returns ACME SAC.
            Datos.Blob(C, $"fe/CLIENTES/{ruc}/6/{ruc}-6-{cli.Substring(0, 4)}.json", "[" + Cliente(cli + "9", "OTRO") + "," + Cliente(cli, "ACME SAC") + "]");

            var c = new ServicioCore().Cliente_Obtener(ruc, cli, "6");

            Assert.Equal(("ACME SAC", "c@x.pe", "Av. Lima 1", "jperez", "2024-03-05"), (c.Nombre, c.Correo, c.Direccion, c.UsuarioModifico, c.FechaModifico));
        }

        [Fact]
        public void Cliente_Obtener_TakesADniMissingFromTheIssuersFileFromTheSharedDniFile()
        {
            string ruc = Datos.Nuevo("20", 11), dni = Datos.Nuevo("4", 8);
            // No issuer file is written here. For type 1 the name must come from the shared fe/DNI
            // file, which is split by the same first four digits.
            Datos.Blob(C, $"fe/DNI/{dni.Substring(0, 4)}.json", "[{\"DNI\":\"" + dni + "\",\"Nombre\":\"ROSA QUISPE ÑAUPA\"}]");

            Assert.Equal("ROSA QUISPE ÑAUPA", new ServicioCore().Cliente_Obtener(ruc, dni, "1").Nombre);
        }

        [Fact]
        public void Cliente_Obtener_WaitsForTheWorkerToAnswerADniNotStoredYet()
        {
            string ruc = Datos.Nuevo("20", 11), dni = Datos.Nuevo("5", 8);
            // Neither blob holds this DNI. The test appends "dni|name" to this local file and
            // expects that name back. The directory must exist, or AppendAllText throws.
            File.AppendAllText("/tmp/quarebex/dni/registro.txt", dni + "|JUAN PEREZ\n");

            Assert.Equal("JUAN PEREZ", new ServicioCore().Cliente_Obtener(ruc, dni, "1").Nombre);
        }

        [Fact]
        public void Cliente_Obtener_UnknownRucHasNoName_AndAShortNumberGivesNull()
        {
            string ruc = Datos.Nuevo("20", 11), cli = Datos.Nuevo("10", 11);

            var c = new ServicioCore().Cliente_Obtener(ruc, cli, "6");

            // A RUC-type number found nowhere still returns an object that echoes the number and
            // type, with a null name. A two-digit number returns null instead.
            Assert.Equal((cli, "6", null), (c.Codigo, c.TipoDocumento, c.Nombre));
            Assert.Null(new ServicioCore().Cliente_Obtener(ruc, "12", "6"));
        }

        [Theory]
        [InlineData("", 2)]
        [InlineData("API", 1)]
        [InlineData("api", 2)]
        public void Cliente_Listar_CountsTheClientsDocumentsOfTheDatabaseNamed(string dbName, int cantidad)
        {
            string ruc = Datos.Nuevo("20", 11), cli = Datos.Nuevo("10", 11);
            Datos.Sql("insert into dbo.cliente (emis_idemisor, clie_tipo, clie_idcliente, clie_razonsocial, clie_correo) values (@p0, '6', @p1, 'ACME SAC', 'a@acme.pe'), (@p0, '1', '40000001', 'JUAN', null)", ruc, cli);
            // The three documents for the same client differ only in doce_bdnombre: null, empty
            // and "Api". The cases expect 2 for "", 1 for "API" and 2 for "api". The type-1 client
            // is excluded because type 6 is requested.
            Datos.Sql("insert into dbo.documento_electronico (emis_idemisor, doce_tipodocumento, doce_serie, doce_numero, doce_clientetipodocumento, doce_clientedocumento, doce_bdnombre)"
                + " values (@p0, '01', 'F001', 1, '6', @p1, null), (@p0, '01', 'F001', 2, '6', @p1, ''), (@p0, '01', 'F001', 3, '6', @p1, 'Api')", ruc, cli);

            var lista = new ServicioCore().Cliente_Listar(ruc, "6", dbName);

            var c = Assert.Single(lista);
            Assert.Equal((cli, "ACME SAC", "a@acme.pe", cantidad), (c.DocIdentidad, c.RazonSocial, c.Email, c.Cantidad));
        }

        [Fact]
        public void Cliente_ListarStorage_MergesTheFilesOfEveryTypeFolder()
        {
            string ruc = Datos.Nuevo("20", 11);
            Datos.Blob(C, $"fe/CLIENTES/{ruc}/6/{ruc}-6-2010.json", "[" + Cliente("20100066603", "ACME SAC") + "]");
            Datos.Blob(C, $"fe/CLIENTES/{ruc}/1/{ruc}-1-4000.json", "[" + Cliente("40000001", "JUAN") + "," + Cliente("40000002", "ANA MUÑOZ") + "]");
            // An empty file must be skipped without breaking the merge.
            Datos.Blob(C, $"fe/CLIENTES/{ruc}/1/{ruc}-1-4001.json", "");

            // Type "6" is passed, yet the result must include the clients in the type-1 folder.
            var lista = new ServicioCore().Cliente_ListarStorage(ruc, "6");

            Assert.Equal(new[] { "20100066603", "40000001", "40000002" }, lista.Select(c => c.Codigo).OrderBy(x => x));
            Assert.Contains(lista, c => c.Nombre == "ANA MUÑOZ");
        }

        [Fact]
        public void Cliente_ListarJson_ReadsTheWholeTypeFile_AndRecordsTheUserForClientesActualizados()
        {
            string ruc = Datos.Nuevo("20", 11);
            // Unlike Cliente_Obtener, this reads one unsplit file per type, {ruc}-{type}.json.
            Datos.Blob(C, $"fe/CLIENTES/{ruc}/{ruc}-6.json", "[" + Cliente("20100066603", "ACME SAC") + "," + Cliente("20100066604", "BETA SAC") + "]");
            var s = new ServicioCore();
            // The flag is false before the read. Afterwards it is true only for the same RUC, type
            // and user, checked on the same ServicioCore instance.
            Assert.False(s.ClientesActualizados(ruc, "6", "jperez"));

            var lista = s.Cliente_ListarJson(ruc, "jperez", "6");

            Assert.Equal(new[] { "ACME SAC", "BETA SAC" }, lista.Select(c => c.RS));
            Assert.True(s.ClientesActualizados(ruc, "6", "jperez"));
            Assert.False(s.ClientesActualizados(ruc, "1", "jperez"));
            Assert.False(s.ClientesActualizados(ruc, "6", "otro"));
        }

        [Fact]
        public void ListarVehiculo_And_ListarConductor_ReadTheIssuersBlobs()
        {
            string ruc = Datos.Nuevo("20", 11);
            Datos.Blob(C, $"fe/PE/{ruc}/VEHICULO/VEHICULOS-{ruc}.json", "[{\"ID\":\"1\",\"Placa\":\"ABC-123\",\"TUC\":\"T1\",\"NúmeroAutorización\":\"A9\",\"EntidadAutorizadora\":\"MTC\"}]");
            Datos.Blob(C, $"fe/PE/{ruc}/CONDUCTOR/CONDUCTORES-{ruc}.json", "[{\"ID\":\"1\",\"TipoDocIdentidad\":\"1\",\"NroDocIdentidad\":\"40000001\",\"NombreConductor\":\"JUAN\",\"ApellidoConductor\":\"PEREZ\",\"LicenciaConductor\":\"Q40000001\"}]");
            var s = new ServicioCore();

            var v = Assert.Single(s.ListarVehiculo(ruc));
            var c = Assert.Single(s.ListarConductor(ruc));

            Assert.Equal(("ABC-123", "A9", "MTC"), (v.Placa, v.NúmeroAutorización, v.EntidadAutorizadora));
            Assert.Equal(("40000001", "PEREZ", "Q40000001"), (c.NroDocIdentidad, c.ApellidoConductor, c.LicenciaConductor));
            // A RUC with no blobs gives empty lists, not null or an exception.
            Assert.Empty(s.ListarVehiculo(Datos.Nuevo("20", 11)));
            Assert.Empty(s.ListarConductor(Datos.Nuevo("20", 11)));
        }
    }
}
