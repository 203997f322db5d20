/*
 * Checks the issuer and taxpayer lookups of ServicioCore against rows inserted with Datos.Sql. The
 * rows cover issuers, business lines, accounts, extra fields, branch settings and formats,
 * advisers, payment conditions, branches with place names, series and the taxpayer register.
 * Emisor creates the issuer row that most other rows hang off, and Sucursales and Series build on
 * it with branches and series assigned to a user. Ubigeo and Ruc fill the place-name tables and
 * the taxpayer register. Each test calls one lookup and compares the mapped fields, often as a
 * tuple.
 */
using Quarebex.Servicio.Core;
using System;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    public class EmisorTests
    {
        /// <summary>
        /// Sets only ruc and razón social, so any other field a test reads is either updated
        /// afterwards or expected at its empty default.
        /// </summary>
        private static string Emisor(string razonSocial = "EMPRESA DE PRUEBA SAC")
        {
            string ruc = Datos.Nuevo("20", 11);
            Datos.Sql("insert into dbo.emisor (emis_idemisor, emis_razonsocial) values (@p0, @p1)", ruc, razonSocial);
            return ruc;
        }

        /// <summary>
        /// A fresh district (with its province and department) whose names say where they come from.
        /// </summary>
        private static string Ubigeo()
        {
            string dist = Datos.Nuevo("9", 6);
            // The department is the first two digits and the province the first four. on conflict
            // do nothing lets two districts share an existing department or province row.
            Datos.Sql("insert into dbo.departamento values (@p0, 'DEP ' || @p0) on conflict do nothing", dist.Substring(0, 2));
            Datos.Sql("insert into dbo.provincia values (@p0, 'PROV ' || @p0, @p1) on conflict do nothing", dist.Substring(0, 4), dist.Substring(0, 2));
            Datos.Sql("insert into dbo.distrito values (@p0, 'DIST ' || @p0, @p1) on conflict do nothing", dist, dist.Substring(0, 4));
            return dist;
        }

        /// <summary>
        /// Adds a register row with fixed status ACTIVO and condition HABIDO and a fixed street.
        /// The ubigeo defaults to 150101, which the address test treats as the fiscal address.
        /// </summary>
        private static string Ruc(string ruc, string razonSocial, string ubigeo = "150101")
        {
            Datos.Sql(@"insert into dbo.ruc (rsun_ruc, rsun_razonsocial, rsun_estado, rsun_condicion, rsun_ubigeo, rsun_tipovia, rsun_nombrevia, rsun_numero)
                values (@p0, @p1, 'ACTIVO', 'HABIDO', @p2, 'AV.', 'LARCO', '101')", ruc, razonSocial, ubigeo);
            return ruc;
        }

        [Fact]
        public void Emisor_Listar_ReturnsTheIssuerWithItsBusinessLine()
        {
            // Random rubro id. The upsert keeps the description RESTAURANTES even if the id
            // already exists.
            int rubro = new Random().Next(100000, 999999);
            Datos.Sql("insert into dbo.rubro values (@p0, 'RESTAURANTES') on conflict (rubr_idrubro) do update set rubr_descripcion = excluded.rubr_descripcion", rubro);
            string ruc = Emisor();
            Datos.Sql("update dbo.emisor set emis_enproduccion = 1, emis_usuariosunat = 'MODDATOS', rubr_idrubro = @p1 where emis_idemisor = @p0", ruc, rubro);

            var emisor = new ServicioCore().Emisor_Listar().Single(e => e.RUC == ruc);

            // Correo is expected as an empty string, not null, when the issuer has none.
            Assert.Equal(("EMPRESA DE PRUEBA SAC", (short)1, "MODDATOS", rubro, "RESTAURANTES", ""),
                (emisor.RazonSocial, emisor.EstadoProduccion, emisor.UsuarioSunat, emisor.RubroId, emisor.RubroDescripcion, emisor.Correo));
        }

        [Fact]
        public void Emisor_ObtenerLogo_ReturnsTheImagesAsBase64()
        {
            string ruc = Emisor();
            // Bytes 1, 2, 3 are expected back as their Base64 text, and the unset
            // printed-representation image as an empty string.
            Datos.Sql("update dbo.emisor set emis_logo = @p1 where emis_idemisor = @p0", ruc, new byte[] { 1, 2, 3 });

            var logo = new ServicioCore().Emisor_ObtenerLogo(ruc);

            Assert.Equal("AQID", logo.Estandar);
            Assert.Equal("", logo.RepresentacionImpresa);
            // The business-layer brEmisor is also called directly, with Listar first, and must
            // give the same Base64.
            var emisor = new Quarebex.BR.brEmisor();
            emisor.Listar();
            Assert.Equal("AQID", emisor.ObtenerLogo(ruc).Estandar);
        }

        [Fact]
        public void EmisorTipoOperacion_Listar_ReturnsTheAccountsOfOneDocumentType()
        {
            string ruc = Emisor();
            // Two accounts, of types 01 and 03; only the 01 row is expected.
            Datos.Sql(@"insert into dbo.emisor_cuenta_contable values (@p0, '01', 7, 'VENTAS FACTURA', '1'), (@p0, '03', 8, 'VENTAS BOLETA', '1')", ruc);

            var cuentas = new ServicioCore().EmisorTipoOperacion_Listar(ruc, "01");

            var cuenta = Assert.Single(cuentas);
            Assert.Equal((ruc, "01", 7, "VENTAS FACTURA", "1"), (cuenta.IdEmisor, cuenta.Ca01_Id, cuenta.IdTipoOperacion, cuenta.Descripcion, cuenta.Estado));
        }

        [Fact]
        public void CampoAdicional_Listar_SeparatesHeaderFromLineFields()
        {
            string ruc = Emisor();
            // The fourth value marks line-level fields: OC is a header field and PLACA a line
            // field, both under 5 and 01. GUIA belongs to 6 and must not appear.
            Datos.Sql(@"insert into dbo.campo_adicional values (@p0, 5, '01', false, 'OC', 'ORDEN DE COMPRA'), (@p0, 5, '01', true, 'PLACA', 'PLACA'),
                (@p0, 6, '01', false, 'GUIA', 'GUIA')", ruc);

            var cabecera = new ServicioCore().CampoAdicional_Listar(ruc, "5", "01", "false");
            var detalle = new ServicioCore().CampoAdicional_Listar(ruc, "5", "01", "true");

            Assert.Equal("OC:ORDEN DE COMPRA", string.Join(",", cabecera.Select(c => c.Codigo + ":" + c.Nombre)));
            Assert.Equal("PLACA", Assert.Single(detalle).Codigo);
            // A flag that is neither true nor false is expected to raise a FaultException whose
            // message holds no stack-trace frames.
            var falla = Assert.Throws<System.ServiceModel.FaultException>(() => new ServicioCore().CampoAdicional_Listar(ruc, "5", "01", "quizas"));
            Assert.DoesNotContain(" at ", falla.Message);
        }

        private static string Configuracion(string estilo)
        {
            string ruc = Emisor();
            // One configuration for branch 0001 with the given css style, so that Listar results
            // can be told apart by style.
            Datos.Sql(@"insert into dbo.configuracion_sucursal (emis_idemisor, sucu_idsucursal, csuc_personalizado, csuc_estilocss, csuc_colorcss, csuc_vistapdf,
                csuc_vistacorreo, csuc_nombrefunciondll, csuc_cantidaddecimal, csuc_asignarcuentacontable, ca02_iddefault)
                values (@p0, '0001', true, @p1, 'azul', 'pdf-a4', 'correo-a4', 'FormatoA4', 2, true, 'PEN')", ruc, estilo);
            return ruc;
        }

        [Fact]
        public void Listar_GivesTheFormatsOfOneIssuer_OrOfAllWithRucZero()
        {
            // Guid-based styles let the test find its own two rows among those of other issuers
            // when ruc 0 lists every issuer.
            string estilo1 = "estilo-" + Guid.NewGuid(), estilo2 = "estilo-" + Guid.NewGuid();
            string ruc1 = Configuracion(estilo1);
            Configuracion(estilo2);

            var deUno = new ServicioCore().Listar(ruc1);
            var todos = new ServicioCore().Listar("0").Select(f => f.Estilo).ToList();

            var formato = Assert.Single(deUno);
            Assert.Equal((estilo1, "azul", "pdf-a4", "correo-a4", "FormatoA4"), (formato.Estilo, formato.Color, formato.Vista, formato.VistaName, formato.NombreDll));
            Assert.Contains(estilo1, todos);
            Assert.Contains(estilo2, todos);
        }

        [Fact]
        public void ConfiguracionSucursalObtener_ReturnsTheBranchSettings_OrAnEmptyObject()
        {
            string ruc = Configuracion("clasico");

            // An unknown branch gives an object with null IdEmisor rather than null.
            // ComentarioLegal is null because it is never inserted.
            var config = new ServicioCore().ConfiguracionSucursalObtener(ruc, "0001");
            var ninguna = new ServicioCore().ConfiguracionSucursalObtener(ruc, "9999");

            Assert.Equal((true, ruc, "0001", "clasico", 2, true, "PEN"),
                (config.Personalizado, config.IdEmisor, config.IdSucursal, config.EstiloCss, config.CantidadDecimal, config.AsignarCuentaContable, config.Ca02_IdDefault));
            Assert.Null(config.ComentarioLegal);
            Assert.Null(ninguna.IdEmisor);
        }

        [Fact]
        public void FormatosEmisor_Obtener_ListsTheFormatOfEachBranchAndSeries()
        {
            string ruc = Emisor(), formato = "F-" + Guid.NewGuid();
            // A format row and its assignment to branch 0001, type 01 and series F001, expected
            // back joined into one result.
            Datos.Sql("insert into dbo.formato values (@p0, 'a4.css', 'cabecera', 'FormatoA4', 'pdf.png')", formato);
            Datos.Sql("insert into dbo.formato_sucursal_serie values (@p0, '0001', '01', 'F001', @p1)", ruc, formato);

            var f = Assert.Single(new ServicioCore().FormatosEmisor_Obtener(ruc));

            Assert.Equal((ruc, formato, "0001", "01", "F001", "a4.css", "cabecera", "FormatoA4", "pdf.png"),
                (f.IdEmisor, f.IdFormato, f.IdSucursal, f.IdCa01, f.IdSerie, f.NombreCss, f.ClasesEstilo, f.NombreFuncionDll, f.IconoPDF));
        }

        [Fact]
        public void AsesorEmisor_Obtener_ReturnsTheAdvisor_OrNullWhenNoneIsAssigned()
        {
            string ruc = Emisor(), sinAsesor = Emisor();
            // Random adviser id; the upsert resets the names if the id already exists.
            int asesor = new Random().Next(100000, 999999);
            Datos.Sql(@"insert into dbo.asesor_comercial values (@p0, 'ANA', 'TORRES', 'ana@example.com', '014445555', '999888777')
                on conflict (ases_idasesor) do update set ases_firstname = excluded.ases_firstname, ases_lastname = excluded.ases_lastname", asesor);
            Datos.Sql("update dbo.emisor set ases_idasesor = @p1 where emis_idemisor = @p0", ruc, asesor);

            var a = new ServicioCore().AsesorEmisor_Obtener(ruc);

            Assert.Equal(("ANA", "TORRES"), (a.FirstName, a.LastName));
            // Unlike the other lookups, an issuer without an adviser gives null.
            Assert.Null(new ServicioCore().AsesorEmisor_Obtener(sinAsesor));
        }

        /// <summary>
        /// An empty description returns every condition. Lowercase credito matches CREDITO 30 DIAS,
        /// so the match is case-insensitive and on part of the text.
        /// </summary>
        [Theory]
        [InlineData("", "CONTADO,CREDITO 30 DIAS")]
        [InlineData("credito", "CREDITO 30 DIAS")]
        public void CondicionPago_Listar_FiltersByDescriptionOnlyWhenGiven(string descripcion, string esperadas)
        {
            string ruc = Emisor();
            Datos.Sql("insert into dbo.condicion_pago values (@p0, 1, 'CONTADO'), (@p0, 2, 'CREDITO 30 DIAS')", ruc);

            var condiciones = new ServicioCore().CondicionPago_Listar(ruc, descripcion);

            Assert.Equal(esperadas, string.Join(",", condiciones.Select(c => c.Descripcion)));
            Assert.All(condiciones, c => Assert.Equal(ruc, c.IdEmisor));
        }

        private static string Sucursales(string ubigeo)
        {
            string ruc = Emisor();
            // Branch 0001 has a name with trailing spaces and a null status, and 0002 has status
            // false. The user row assigns only 0001.
            Datos.Sql(@"insert into dbo.sucursal (emis_idemisor, sucu_idsucursal, sucu_nombre, sucu_codigolocalsunat, sucu_ubigeo, sucu_pais, sucu_idrubro, sucu_estado)
                values (@p0, '0001', 'PRINCIPAL  ', '0000', @p1, 'PE', 3, null), (@p0, '0002', 'ANEXO', '0001', @p1, 'PE', 3, false)", ruc, ubigeo);
            Datos.Sql("insert into dbo.usuario_sucursal values (@p0, 'jperez', '0001')", ruc);
            return ruc;
        }

        [Fact]
        public void SucursalUsuario_Listar_ReturnsOnlyTheUsersBranches()
        {
            string ubigeo = Ubigeo();
            string ruc = Sucursales(ubigeo);

            var s = Assert.Single(new ServicioCore().SucursalUsuario_Listar(ruc, "jperez"));

            // The name is expected trimmed, the district and department names come from the Ubigeo
            // rows, and Telefono is an empty string when unset.
            Assert.Equal(("PRINCIPAL", "0001", "0000", ubigeo, "PE", 3, "DIST " + ubigeo, "DEP " + ubigeo.Substring(0, 2), ""),
                (s.Nombre, s.Codigo, s.CodigoLocalSunat, s.Ubigeo, s.Pais, s.IdRubro, s.Distrito, s.Departamento, s.Telefono));
        }

        [Fact]
        public void SucursalEmisor_Listar_ReturnsEveryBranch_NullStatusMeaningActive()
        {
            string ruc = Sucursales(Ubigeo());

            var sucursales = new ServicioCore().SucursalEmisor_Listar(ruc);

            // A null sucu_estado is expected as True, and false as False.
            Assert.Equal("0001:True,0002:False", string.Join(",", sucursales.Select(s => s.Codigo + ":" + s.Estado)));
        }

        [Theory]
        [InlineData("fiscal", "AV.", "LARCO")]
        [InlineData("anexo", "JR.", "UNION")]
        [InlineData("otro", "", "")]
        public void ObtenenerSucursalDir_ReadsTheFiscalAddressOrTheAnnexAtThatUbigeo(string donde, string tipoVia, string nombreVia)
        {
            // The fiscal address is at 150101 in the ruc table and one annex is at 040101 in
            // ruc_anexo. 080101 matches neither and gives empty or null street fields.
            string ruc = Ruc(Datos.Nuevo("20", 11), "EMPRESA DIRECCION", "150101");
            Datos.Sql("insert into dbo.ruc_anexo (rsan_ruc, rsan_ubigeo, rsan_tipovia, rsan_nombrevia) values (@p0, '040101', 'JR.', 'UNION')", ruc);
            string ubigeo = donde == "fiscal" ? "150101" : donde == "anexo" ? "040101" : "080101";

            var d = new ServicioCore().ObtenenerSucursalDir(ruc, ubigeo);

            Assert.Equal((tipoVia, nombreVia), (d.TipoVia ?? "", d.NombreVia ?? ""));
        }

        [Fact]
        public void ObtenerlsUbigeos_ListsTheAnnexesWithTheirPlaceNames()
        {
            string ruc = Datos.Nuevo("20", 11), ubigeo = Ubigeo();
            Datos.Sql("insert into dbo.ruc_anexo (rsan_ruc, rsan_ubigeo, rsan_direccion) values (@p0, @p1, 'JR. UNION 200')", ruc, ubigeo);

            var u = Assert.Single(new ServicioCore().ObtenerlsUbigeos(ruc));

            // Correo is expected to carry the place name built as DEP - PROV - DIST from the
            // Ubigeo rows.
            Assert.Equal((ubigeo, "JR. UNION 200", $"DEP {ubigeo.Substring(0, 2)} - PROV {ubigeo.Substring(0, 4)} - DIST {ubigeo}"), (u.Ubigeo, u.Direccion, u.Correo));
        }

        private static string Series()
        {
            string ruc = Emisor();
            // Series F001 and F002 of type 01, FC01 of type 07 referencing 01 at level 2, B001 of
            // type 03, C001 of type 102 with tipo I, and T001 of type 09. One user holds all but
            // F002, and a second user holds only F002.
            Datos.Sql(@"insert into dbo.serie values (@p0, '01', 'F001', null, '1', 'E'), (@p0, '01', 'F002', null, '1', 'E'),
                (@p0, '07', 'FC01', '01', '2', 'E'), (@p0, '03', 'B001', null, '1', 'E'), (@p0, '102', 'C001', null, '1', 'I'), (@p0, '09', 'T001', null, '1', 'E')", ruc);
            Datos.Sql(@"insert into dbo.usuario_serie values (@p0, 'jperez', '01', 'F001'), (@p0, 'jperez', '07', 'FC01'), (@p0, 'jperez', '03', 'B001'),
                (@p0, 'jperez', '102', 'C001'), (@p0, 'jperez', '09', 'T001'), (@p0, 'mlopez', '01', 'F002')", ruc);
            return ruc;
        }

        [Fact]
        public void SerieUsuario_Listar_GivesTheUsersSeries_SerieEmisor_ListarAllOfTheIssuer()
        {
            string ruc = Series();

            // The per-user list for 01 holds only F001, and the issuer list holds both 01 series
            // with their tipo. The 07 series carries its reference type and level.
            var delUsuario = new ServicioCore().SerieUsuario_Listar(ruc, "jperez", "01");
            var delEmisor = new ServicioCore().SerieEmisor_Listar(ruc, "01");
            var nota = Assert.Single(new ServicioCore().SerieUsuario_Listar(ruc, "jperez", "07"));

            Assert.Equal("F001", Assert.Single(delUsuario).Serie);
            Assert.Equal("F001:E,F002:E", string.Join(",", delEmisor.Select(s => s.Serie + ":" + s.Tipo)));
            Assert.Equal(("FC01", "07", "01", "2"), (nota.Serie, nota.TipoDocumento, nota.TipoReferencia, nota.Nivel));
        }

        [Fact]
        public void SerieUsuario_List_GroupsTheUsersSeriesIntoFacturaBoletaAndComanda()
        {
            string ruc = Series();

            // Series are grouped by types 01, 03 and 102 into Factura, Boleta and Comanda, and the
            // 07 and 09 series fall in none of them. A user with no series gets groups whose
            // Series is null, not empty.
            var series = new ServicioCore().SerieUsuario_List(ruc, "jperez");
            var ninguna = new ServicioCore().SerieUsuario_List(ruc, "nadie");

            Assert.Equal(("F001", "B001", "C001"), (Assert.Single(series.Factura.Series), Assert.Single(series.Boleta.Series), Assert.Single(series.Comanda.Series)));
            Assert.Null(ninguna.Factura.Series);
        }

        [Fact]
        public void Ruc_Obtener_ReturnsTheTaxpayer_OrABlankOneForAnUnknownRuc()
        {
            string ruc = Ruc(Datos.Nuevo("20", 11), "COMERCIAL ANDINA SAC");

            // The second argument is another unregistered ruc, yet the first ruc's row is
            // expected, with Manzana empty. An unknown ruc gives an object whose Ruc is null.
            var r = new ServicioCore().Ruc_Obtener(ruc, Datos.Nuevo("20", 11));
            var desconocido = new ServicioCore().Ruc_Obtener(Datos.Nuevo("10", 11), "");

            Assert.Equal((ruc, "COMERCIAL ANDINA SAC", "ACTIVO", "HABIDO", "150101", "AV.", "LARCO", "101", ""),
                (r.Ruc, r.RazonSocial, r.Estado, r.Condicion, r.Ubigeo, r.TipoVia, r.NombreVia, r.Numero, r.Manzana));
            Assert.Null(desconocido.Ruc);
        }

        [Fact]
        public void Ruc_Listar_ReturnsTheTaxpayersWhoseRucStartsWithTheDigits()
        {
            // Ten-digit prefix: two eleven-digit rucs start with it and a third with another
            // prefix must not appear. Results are expected in ascending ruc order.
            string prefijo = Datos.Nuevo("20", 10);
            Ruc(prefijo + "1", "UNO SAC");
            Ruc(prefijo + "2", "DOS SAC");
            Ruc(Datos.Nuevo("10", 11), "OTRO SAC");

            var lista = new ServicioCore().Ruc_Listar(prefijo);

            Assert.Equal(prefijo + "1," + prefijo + "2", string.Join(",", lista.Select(r => r.Ruc)));
        }

        [Fact]
        public void ListarRazonsocial_FindsTheTaxpayersByPartOfTheName()
        {
            // A Guid makes the shared name part unique. Lowercase search text still finds both
            // rucs, expected in insertion order, which is also their name order.
            string nombre = "ANDES " + Guid.NewGuid().ToString("N");
            string ruc1 = Ruc(Datos.Nuevo("20", 11), "INVERSIONES " + nombre + " SAC");
            string ruc2 = Ruc(Datos.Nuevo("20", 11), "TRANSPORTES " + nombre + " EIRL");

            var lista = new ServicioCore().ListarRazonsocial(nombre.ToLower());

            Assert.Equal(new[] { ruc1, ruc2 }, lista.Select(r => r.Ruc));
        }
    }
}
