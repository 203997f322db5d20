/*
 * Integration tests for the catalogue read operations of ServicioCore, run against a database
 * seeded through Datos.Sql. Each test first writes its own rows, either with fixed SUNAT codes
 * upserted by Catalogo or with ids from Datos.Nuevo. It then calls the operation and checks that
 * those rows come back mapped onto beCatalogo or a grouped type. Most assertions use Contains and
 * DoesNotContain rather than exact counts, so other rows in the tables do not break them. The
 * product-code test is the exception: it depends on rows already present.
 */
using Quarebex.BE;
using Quarebex.Servicio.Core;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    public class CatalogoTests
    {
        private static void Catalogo(string catalogo, string id, string descripcion)
        {
            // PostgreSQL-style upsert on the pair (catalogue, id). Running a test again with the
            // same fixed code overwrites the description instead of failing on a duplicate key.
            Datos.Sql("insert into dbo.catalogo (cata_idcatalogo, cata_id, cata_descripcion) values (@p0, @p1, @p2) on conflict (cata_idcatalogo, cata_id) do update set cata_descripcion = excluded.cata_descripcion", catalogo, id, descripcion);
        }

        private static void Columna(string catalogo, string id, string columna, object valor)
        {
            // The column name is concatenated into the statement and only the value is a
            // parameter. So columna must be an existing column of dbo.catalogo, and the row must
            // already exist for the update to change anything.
            Datos.Sql("update dbo.catalogo set " + columna + " = @p2 where cata_idcatalogo = @p0 and cata_id = @p1", catalogo, id, valor);
        }

        private static List<beCatalogo> Listar(string operacion)
        {
            // Calls the named parameterless ServicioCore method by reflection. A misspelled name
            // makes GetMethod return null and Invoke throw, and a result that is not an
            // IEnumerable<beCatalogo> fails the cast.
            return ((IEnumerable<beCatalogo>)typeof(ServicioCore).GetMethod(operacion).Invoke(new ServicioCore(), null)).ToList();
        }

        [Fact]
        public void Catalogo01_Listar_ReturnsTheDocumentTypes()
        {
            Catalogo("01", "01", "FACTURA");
            Catalogo("01", "07", "NOTA DE CREDITO");

            var lista = new ServicioCore().Catalogo01_Listar();

            Assert.Contains(lista, c => c.Codigo == "01" && c.Descripcion == "FACTURA");
            Assert.Contains(lista, c => c.Codigo == "07" && c.Descripcion == "NOTA DE CREDITO");
        }

        [Fact]
        public void Catalogo01_ListarReferenciaNota_KeepsOnlyTypesANoteMayReference()
        {
            // 07 is itself a note and 20 is a retention receipt, so both must be filtered out of
            // the types a note may reference.
            Catalogo("01", "01", "FACTURA");
            Catalogo("01", "03", "BOLETA DE VENTA");
            Catalogo("01", "07", "NOTA DE CREDITO");
            Catalogo("01", "20", "COMPROBANTE DE RETENCION");

            var codigos = new ServicioCore().Catalogo01_ListarReferenciaNota().Select(c => c.Codigo).ToList();

            Assert.Contains("01", codigos);
            Assert.Contains("03", codigos);
            Assert.DoesNotContain("07", codigos);
            Assert.DoesNotContain("20", codigos);
        }

        [Fact]
        public void Catalogo01_ListarReferenciaRetencion_KeepsInvoicesReceiptsAndNotesOnly()
        {
            Catalogo("01", "05", "BOLETO DE COMPAÑIA DE AVIACION");
            Catalogo("01", "07", "NOTA DE CREDITO");
            Catalogo("01", "08", "NOTA DE DEBITO");
            Catalogo("01", "20", "COMPROBANTE DE RETENCION");

            // Credit and debit notes must be kept, while 05 and 20 must be dropped.
            var codigos = new ServicioCore().Catalogo01_ListarReferenciaRetencion().Select(c => c.Codigo).ToList();

            Assert.Contains("07", codigos);
            Assert.Contains("08", codigos);
            Assert.DoesNotContain("05", codigos);
            Assert.DoesNotContain("20", codigos);
        }

        [Theory]
        [InlineData("02", "Catalogo02_Listar")]
        [InlineData("03", "Catalogo03_Listar")]
        [InlineData("04", "Catalogo04_Listar")]
        [InlineData("05", "Catalogo05_Listar")]
        [InlineData("08", "Catalogo08_Listar")]
        [InlineData("09", "Catalogo09_Listar")]
        [InlineData("10", "Catalogo10_Listar")]
        [InlineData("12", "Catalogo12_Listar")]
        [InlineData("14", "Catalogo14_Listar")]
        [InlineData("16", "Catalogo16_Listar")]
        [InlineData("17", "Catalogo17_Listar")]
        [InlineData("18", "Catalogo18_Listar")]
        [InlineData("20", "Catalogo20_Listar")]
        [InlineData("52", "Catalogo52_Listar")]
        [InlineData("53", "Catalogo53_Listar")]
        [InlineData("55", "Catalogo55_Listar")]
        [InlineData("59", "Catalogo59_Listar")]
        [InlineData("61", "Catalogo61_Listar")]
        [InlineData("62", "Catalogo62_Listar")]
        [InlineData("63", "Catalogo63_Listar")]
        [InlineData("64", "Catalogo64_Listar")]
        [InlineData("D37", "CatalogoD37_Listar")]
        public void CatalogoNN_Listar_ReturnsOnlyItsOwnCatalogue(string catalogo, string operacion)
        {
            string id = Datos.Nuevo("T", 8), otro = Datos.Nuevo("U", 8);
            Catalogo(catalogo, id, "PRUEBA " + id);
            // A row in an unrelated catalogue "ZZ" checks that each operation filters on its own
            // catalogue id instead of returning everything.
            Catalogo("ZZ", otro, "OTRO " + otro);

            var lista = Listar(operacion);

            Assert.Contains(lista, c => c.Codigo == id && c.Descripcion == "PRUEBA " + id);
            Assert.DoesNotContain(lista, c => c.Codigo == otro);
        }

        [Theory]
        [InlineData("Catalogo_Banco", "banco (banc_idbanco, banc_descripcion)", false)]
        [InlineData("Catalogo_Estado", "estado (esta_idestado, esta_descripcion)", true)]
        [InlineData("Rubro_Listar", "rubro (rubr_idrubro, rubr_descripcion)", true)]
        public void ReferenceTables_ListTheirRowsWithTheIdAsText(string operacion, string tabla, bool idEntero)
        {
            string id = Datos.Nuevo("9", 9);
            // idEntero marks tables whose id column is an integer. The id is parsed for the
            // insert, but the assertion still expects Codigo as the original text: 912345678
            // inserted as an int must list as "912345678". Nine digits always fit in an int, whose
            // maximum is 2147483647.
            Datos.Sql("insert into dbo." + tabla + " values (@p0, @p1)", idEntero ? (object)int.Parse(id) : id, "PRUEBA " + id);

            Assert.Contains(Listar(operacion), c => c.Codigo == id && c.Descripcion == "PRUEBA " + id);
        }

        [Fact]
        public void CatalogosWithExtraColumns_MapThemOntoTheirProperties()
        {
            string id = Datos.Nuevo("T", 8);
            // Each catalogue gets the same id with a description that names the catalogue. The
            // Descripcion checks for 06 and 65 then show that each row came from the right
            // catalogue.
            foreach (var n in new[] { "06", "21", "22", "23", "51", "54", "65" }) Catalogo(n, id, "PRUEBA " + n);
            Columna("06", id, "cata_abreviatura", "DNI");
            Columna("21", id, "cata_formato", "[0-9]{8}");
            Columna("22", id, "cata_tasa", 2.5m);
            Columna("22", id, "cata_codigo", "P1");
            Columna("23", id, "cata_tasa", 3m);
            Columna("51", id, "cata_typeassoc", "01,03");
            Columna("54", id, "cata_bienservicio", "B");
            Columna("54", id, "cata_tasa", 12.5m);
            Columna("65", id, "cata_cat03id", "NIU");
            var servicio = new ServicioCore();

            // The checks cover these mappings: abreviatura to Abreviatura, formato to Formato,
            // tasa to Tasa, codigo of 22 and typeassoc of 51 to Extra, bienservicio of 54 to
            // Formato and its tasa to Extra, and cat03id to Cat03_id.
            Assert.Contains(servicio.Catalogo06_Listar(), c => c.Codigo == id && c.Descripcion == "PRUEBA 06" && c.Abreviatura == "DNI");
            Assert.Contains(servicio.Catalogo21_Listar(), c => c.Codigo == id && c.Formato == "[0-9]{8}");
            Assert.Contains(servicio.Catalogo22_Listar(), c => c.Codigo == id && c.Tasa == 2.5m && c.Extra == "P1");
            Assert.Contains(servicio.Catalogo23_Listar(), c => c.Codigo == id && c.Tasa == 3m);
            Assert.Contains(servicio.Catalogo51_Listar(), c => c.Codigo == id && c.Extra == "01,03");
            // Extra holds the rate as text, so it is parsed before comparing; "12.5" and "12.50"
            // both equal 12.5m.
            Assert.Contains(servicio.Catalogo54_Listar(), c => c.Codigo == id && c.Formato == "B" && decimal.Parse(c.Extra) == 12.5m);
            Assert.Contains(servicio.Catalogo65_Listar(), c => c.Codigo == id && c.Descripcion == "PRUEBA 65" && c.Cat03_id == "NIU");
        }

        [Fact]
        public void Catalogo07_Listar_GroupsEachDetailUnderEveryHeaderItsDescriptionStartsWith()
        {
            string exonerado = Datos.Nuevo("E", 8), ivap = Datos.Nuevo("G", 8);
            Catalogo("07", exonerado, "Exonerado - Prueba " + exonerado);
            // The upper-case "GRAVADO – IVAP ..." must still fall under "Gravado", so the header
            // match ignores case. It also starts with "Gravado – IVAP" (with an en dash), so this
            // one detail lands under both headers. "Exonerado - Prueba" lands only under
            // Exonerado.
            Catalogo("07", ivap, "GRAVADO – IVAP PRUEBA " + ivap);

            var grupos = new ServicioCore().Catalogo07_Listar();
            // Single throws if a header description appears more than once or not at all.
            System.Func<string, List<string>> codigos = d => grupos.Single(g => g.Descripcion == d).Lista.Select(c => c.Codigo).ToList();

            // Only the order of the first five groups is fixed; any later groups are not checked.
            Assert.Equal(new[] { "Gravado", "Gravado – IVAP", "Exonerado", "Inafecto", "Exportación" }, grupos.Take(5).Select(g => g.Descripcion));
            Assert.Contains(exonerado, codigos("Exonerado"));
            Assert.Contains(ivap, codigos("Gravado"));
            Assert.Contains(ivap, codigos("Gravado – IVAP"));
            Assert.DoesNotContain(exonerado, codigos("Gravado"));
            Assert.DoesNotContain(ivap, codigos("Exonerado"));
        }

        [Fact]
        public void Ubigeo_Listar_NestsDistrictsInProvincesInDepartmentsAndDropsOrphans()
        {
            string d = Datos.Nuevo("D", 8), p = Datos.Nuevo("P", 8), x1 = Datos.Nuevo("X", 8), x2 = Datos.Nuevo("Y", 8), x3 = Datos.Nuevo("Z", 8);
            // Ids are padded with two spaces here and in the foreign keys, and so is district
            // two's description. The assertions use the unpadded values, so the operation must
            // trim codes and descriptions and still match parents despite the padding. The third
            // district points to province p+"Z", which this test never inserts, and must be
            // dropped.
            Datos.Sql("insert into dbo.departamento (depa_iddepartamento, depa_descripcion) values (@p0 || '  ', 'DEPARTAMENTO PRUEBA')", d);
            Datos.Sql("insert into dbo.provincia (prov_idprovincia, prov_descripcion, depa_iddepartamento) values (@p0, 'PROVINCIA PRUEBA', @p1 || '  ')", p, d);
            Datos.Sql("insert into dbo.distrito (dist_iddistrito, dist_descripcion, prov_idprovincia) values (@p0, 'DISTRITO UNO', @p3), (@p1, 'DISTRITO DOS  ', @p3 || '  '), (@p2, 'HUERFANO', @p3 || 'Z')", x1, x2, x3, p);

            var departamentos = new ServicioCore().Ubigeo_Listar();

            var provincia = Assert.Single(Assert.Single(departamentos, x => x.Codigo == d).Provincias);
            Assert.Equal(p, provincia.Codigo);
            Assert.Equal(new[] { x1 + " DISTRITO UNO", x2 + " DISTRITO DOS" }, provincia.Distritos.Select(x => x.Codigo + " " + x.Descripcion).OrderBy(x => x));
            Assert.DoesNotContain(departamentos.SelectMany(x => x.Provincias).SelectMany(x => x.Distritos), x => x.Codigo == x3);
        }

        [Fact]
        public void Puerto_Listar_ReturnsAirportsThenSeaports()
        {
            string aeropuerto = Datos.Nuevo("A", 8), puerto = Datos.Nuevo("M", 8);
            // Airports come from catalogue 64 and seaports from catalogue 63. The result must be
            // exactly these two groups, in this order.
            Catalogo("64", aeropuerto, "AEROPUERTO PRUEBA");
            Catalogo("63", puerto, "PUERTO PRUEBA");

            var grupos = new ServicioCore().Puerto_Listar();

            Assert.Equal(new[] { "AEROPUERTO", "MARITIMO" }, grupos.Select(g => g.Descripcion));
            Assert.Contains(grupos[0].Puertos, x => x.Codigo == aeropuerto && x.Descripcion == "AEROPUERTO PRUEBA");
            Assert.DoesNotContain(grupos[0].Puertos, x => x.Codigo == puerto);
            Assert.Contains(grupos[1].Puertos, x => x.Codigo == puerto && x.Descripcion == "PUERTO PRUEBA");
        }

        [Theory]
        [InlineData("4321150", 10)]
        [InlineData("4321", 20)]
        [InlineData("99999999", 0)]
        public void CodigoProductoSunat_Listar_MatchesTheCodePrefixUpToTwentyRows(string codigo, int cantidad)
        {
            // No rows are seeded here. The cases expect the database to already hold 10 codes
            // under 4321150, including 43211503, and at least 20 under 4321 so that the twenty-row
            // cap shows.
            var lista = new ServicioCore().CodigoProductoSunat_Listar(codigo);

            Assert.Equal(cantidad, lista.Count);
            Assert.All(lista, c => Assert.StartsWith(codigo, c.Codigo));
            if (codigo == "4321150") Assert.Contains(lista, c => c.Codigo == "43211503" && c.Descripcion == "Computadores notebook");
        }
    }
}
