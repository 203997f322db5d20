/*
 * Integration tests for the accounting and collections reports. Each test writes rows for a new
 * issuer, either into SQL tables through Datos.Sql or into the issuer's storage table "RP" +
 * issuer + "C" through Datos.Fila. It then calls one ServicioCore report and compares chosen
 * fields joined into strings. Documento and Cuenta fill the sales documents and account plan read
 * by ListarReporteContaSis and ReporteCobranzas. The Concar, CIRE and guide tests seed table rows
 * built by E. The agency and airline tax lists are read with no data written by the tests.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Quarebex.Servicio.Core;
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Quarebex.Tests
{
    public class ReporteContableTests
    {
        /// <summary>
        /// Builds a table row from a partition key, a row key and alternating property names and
        /// values, as every call here passes them. These rows use the issue date as partition key
        /// and type-series-number as row key.
        /// </summary>
        private static DynamicTableEntity E(string pk, string rk, params object[] p) => CompraDatos.Entidad(pk, rk, p);
        /// <summary>
        /// Every test calls this once to get the issuer it writes under and queries, which also
        /// names its storage tables.
        /// </summary>
        private static string Ruc() => Datos.Nuevo("20", 11);
        /// <summary>
        /// Evaluated once, when the class is first used, in yyyy-MM-dd form.
        /// </summary>
        private static readonly string Hoy = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>A sales document; referencia "01-F001-1" is the document a note modifies.</summary>
        private static void Documento(string ruc, string tipo, string serie, int numero, DateTime fecha, string cliente, decimal total, int estado = 1, string referencia = null)
        {
            // A reference such as "01-F001-1" splits into type "01", series "F001" and number 1
            // for the three reference columns. With no reference, all three are null.
            var r = referencia?.Split('-');
            // The taxable base is the total divided by 1.18, rounded to two places: 118 gives
            // 100.00, 59 gives 50.00 and 236 gives 200.00. Issue and due date are the same, and
            // every row belongs to user u1, the user the collections test registers with platform
            // WEB.
            Datos.Sql(@"insert into dbo.documento_electronico (emis_idemisor, usua_idusuario, doce_tipodocumento, doce_serie, doce_numero, doce_fechaemision,
                doce_fechavencimiento, doce_moneda, doce_clientetipodocumento, doce_clientedocumento, doce_clienterazonsocial, doce_baseimponible, doce_importetotal,
                doce_estado, cpag_idcondicionpago, doce_tipodocumentoreferencia, doce_seriereferencia, doce_numeroreferencia)
                values (@p0, 'u1', @p1, @p2, @p3, @p4, @p4, 'PEN', '6', @p5, @p6, @p7, @p8, @p9, 1, @p10, @p11, @p12)",
                ruc, tipo, serie, numero, fecha, cliente, "CLIENTE " + cliente, Math.Round(total / 1.18m, 2), total, estado, r?[0], r?[1], r == null ? (object)null : int.Parse(r[2]));
        }

        private static void Cuenta(string ruc, int id, string ca01, string anexo, string cuenta)
        {
            // "on conflict do nothing" lets the second call for the same issuer, type and id (one
            // call per annex) pass without a duplicate header.
            Datos.Sql("insert into dbo.emisor_cuenta_contable (emis_idemisor, ca01_id, ecco_idcuentacontable, ecco_descripcion) values (@p0, @p1, @p2, 'Ventas') on conflict do nothing", ruc, ca01, id);
            Datos.Sql(@"insert into dbo.emisor_cuenta_contable_detalle (emis_idemisor, ca01_id, ecco_idcuentacontable, eccd_iddetalle, eccd_tipoanexo, eccd_codigocuentacontable)
                values (@p0, @p1, @p2, (select count(*) + 1 from dbo.emisor_cuenta_contable_detalle where emis_idemisor = @p0), @p3, @p4)", ruc, ca01, id, anexo, cuenta);
        }

        [Fact]
        public void ListarReporteConcarv2_GivesTheAccountingLinesOfTheRange()
        {
            string ruc = Ruc(), tabla = "RP" + ruc + "C";
            Datos.Fila(tabla, E("2024-03-05", "01-F001-1", "CodigoTipoDocumentoEmision", "01", "TipoDocumentoEmision", "FACTURA", "Serie", "F001", "Numero", "00000001",
                "FechaEmision", "2024-03-05", "FechaVencimiento", "2024-04-04", "Moneda", "PEN", "TipoDocumentoIdentidad", "RUC", "NroDocumentoIdentidad", "20600000001",
                "RazonSocial", "CLIENTE SAC", "BaseGravado", "100.00", "IGV", "18.00", "ImporteTotalCobrar", "118.00", "TipoCambio", "3.750"));
            // The note stores negative amounts and a due date before its issue date. It is
            // expected back with positive 50.00, 9.00 and 59.00, and with due date 06/03/2024, its
            // issue date.
            Datos.Fila(tabla, E("2024-03-06", "07-FC01-2", "CodigoTipoDocumentoEmision", "07", "TipoDocumentoEmision", "NOTA DE CREDITO", "Serie", "FC01", "Numero", "2",
                "FechaEmision", "2024-03-06", "FechaVencimiento", "2024-03-01", "BaseGravado", "-50.00", "IGV", "-9.00", "ImporteTotalCobrar", "-59.00",
                "FechaDocumentoRelacionado", "2024-03-05", "TipoDocumentoRelacionado", "01", "SerieDocumentoRelacionado", "F001", "NumeroDocumentoRelacionado", "1"));
            // The guide (type 09) is left out of the expected result by its type, and the April
            // invoice by its date.
            Datos.Fila(tabla, E("2024-03-07", "09-T001-5", "CodigoTipoDocumentoEmision", "09", "Serie", "T001", "Numero", "5", "FechaEmision", "2024-03-07", "FechaVencimiento", "2024-03-07"));
            Datos.Fila(tabla, E("2024-04-01", "01-F001-2", "CodigoTipoDocumentoEmision", "01", "Serie", "F001", "Numero", "2", "FechaEmision", "2024-04-01", "FechaVencimiento", "2024-04-01"));
            // Id 1 serves type "01" and id 2 serves type "07".
            Cuenta(ruc, 1, "01", "V", "121201");
            Cuenta(ruc, 1, "01", "I", "701101");
            Cuenta(ruc, 2, "07", "V", "121202");
            Cuenta(ruc, 2, "07", "I", "709101");

            var r = new ServicioCore().ListarReporteConcarv2(ruc, "2024-03-01", "2024-03-31");

            // Voucher numbers are expected as 030001 and 030002 in issue order. Type 01 is shown
            // as FT, type 07 as NC, and number "00000001" as 1.
            Assert.Equal(new[] { "030001 FT F001 1 121201 701101", "030002 NC FC01 2 121202 709101" },
                r.Select(x => $"{x.Comprobante} {x.TipoDocumento} {x.Serie} {x.Numero} {x.CuentaContableCobrar} {x.CuentaContableIngresos}"));
            // Identity type "RUC" is expected as code 6, and dates as dd/MM/yyyy.
            Assert.Equal("6 04/04/2024 100.00 18.00 118.00", $"{r[0].TipoDocumentoIdentidad} {r[0].FechaVencimiento} {r[0].BaseImponible} {r[0].IGV} {r[0].ImporteTotal}");
            Assert.Equal("06/03/2024 50.00 9.00 59.00 FT", $"{r[1].FechaVencimiento} {r[1].BaseImponible} {r[1].IGV} {r[1].ImporteTotal} {r[1].ReferenciaModificaTipo}");
        }

        /// <summary>
        /// Dias 0 queries today and -400 queries a day more than a year back. The row just written
        /// is expected only in today's range, so the day queried must be the day the row was
        /// written.
        /// </summary>
        [Theory]
        [InlineData(0, 1)]
        [InlineData(-400, 0)]
        public void ListarReporteUsuariosConcar_ListsThePeopleSavedInTheRange(int dias, int cantidad)
        {
            string ruc = Ruc();
            Datos.Fila("RP" + ruc + "P", E("20600000001", "1", "Documento", "20600000001", "TipoDocumento", "6", "RazonSocial", "CLIENTE SAC", "Email", "", "Direccion", "AV. LIMA 1"));
            string dia = DateTime.Today.AddDays(dias).ToString("yyyy-MM-dd");

            var r = new ServicioCore().ListarReporteUsuariosConcar(ruc, dia, dia);

            Assert.Equal(cantidad, r.Count);
            // An empty Email is expected to stay empty rather than null.
            Assert.All(r, u => Assert.Equal("CLIENTE SAC|AV. LIMA 1|", u.RazonSocial + "|" + u.Direccion + "|" + u.Email));
        }

        [Fact]
        public void ObtenerReporteCIRE_KeepsOnlyInvoicesReceiptsAndNotes()
        {
            string ruc = Ruc(), tabla = "RP" + ruc + "C";
            // Four document types are written under one issuer; only 01 and 03 are expected back.
            foreach (var (tipo, serie, numero, moneda) in new[] { ("01", "F001", "123", "SOLES"), ("03", "B001", "7", "DOLARES"), ("09", "T001", "5", "SOLES"), ("31", "V001", "6", "SOLES") })
            {
                // Row keys are type plus series, so the four rows stay distinct within one
                // partition.
                Datos.Fila(tabla, E("2024-03-05", tipo + serie, "IdEmisor", ruc, "CodigoTipoDocumentoEmision", tipo, "Serie", serie, "Numero", numero, "FechaEmision", "2024-03-05",
                    "Moneda", moneda, "TipoDocumentoIdentidad", "RUC", "BaseGravado", "100.00", "IGV", "18.00", "CdrMessage", "La Factura " + serie + " ha sido aceptada"));
            }

            // The range is today, yet both the invoice and the receipt dated 2024-03-05 are
            // expected back, so the range is not applied to those dates.
            var r = new ServicioCore().ObtenerReporteCIRE(ruc, Hoy, Hoy).Result;

            // CarSunat is issuer + type + series + number padded to eight digits ("123" becomes
            // "00000123"). SOLES maps to PEN and DOLARES to USD. The order of the results is not
            // assumed, hence the OrderBy.
            Assert.Equal(new[] { ruc + "01F00100000123 PEN", ruc + "03B00100000007 USD" }, r.Select(x => x.CarSunat + " " + x.Moneda).OrderBy(x => x));
            // Periodo is the year and month of the issue date, so 2024-03 becomes 202403.
            Assert.All(r, x => Assert.Equal("202403 6 1 100.00", $"{x.Periodo} {x.TipoDocIdentidad} {x.EstComprobante} {x.BIGravada}"));
        }

        /// <summary>
        /// With no type and esBaja "false", the active invoice and the note are returned. Type 07
        /// returns only the note, and esBaja "true" returns only the voided F001-2. F001-3 from
        /// April falls outside the range in every case.
        /// </summary>
        [Theory]
        [InlineData("", "false", "01-F001-1 07-FC01-1")]
        [InlineData("07", "false", "07-FC01-1")]
        [InlineData("", "true", "01-F001-2")]
        public void ListarReporteContaSis_FiltersByTypeAndVoidedState(string tipo, string esBaja, string esperado)
        {
            string ruc = Ruc(), c1 = Datos.Nuevo("10", 11);
            Documento(ruc, "01", "F001", 1, new DateTime(2024, 3, 5), c1, 118m);
            Documento(ruc, "07", "FC01", 1, new DateTime(2024, 3, 20), c1, 59m, referencia: "01-F001-1");
            // Estado 0 is the state that esBaja "true" selects.
            Documento(ruc, "01", "F001", 2, new DateTime(2024, 3, 21), c1, 236m, estado: 0);
            Documento(ruc, "01", "F001", 3, new DateTime(2024, 4, 2), c1, 118m);

            var r = new ServicioCore().ListarReporteContaSis(ruc, "2024-03-01", "2024-03-31", tipo, "", "", "", "-1", esBaja);

            Assert.Equal(esperado, string.Join(" ", r.Select(x => $"{x.TipoDocumentoEmision}-{x.SerieEmision}-{x.NumeroEmision}")));
        }

        [Fact]
        public void ListarReporteContaSis_GivesTotalsAccountsAndTheModifiedDocument()
        {
            string ruc = Ruc(), c1 = Datos.Nuevo("10", 11);
            Documento(ruc, "01", "F001", 1, new DateTime(2024, 3, 5), c1, 118m);
            Documento(ruc, "07", "FC01", 1, new DateTime(2024, 3, 20), c1, 59m, referencia: "01-F001-1");
            // The values list joins each F001 document with two total rows: type T, code 1001,
            // amount 100, and type I, code 1000, amount 18. The note's series FC01 gets no totals.
            Datos.Sql(@"insert into dbo.documento_electronico_total (doce_id, doto_tipo, doto_codigo, doto_monto)
                select doce_id, t, c, m from dbo.documento_electronico, (values ('T', '1001', @p1), ('I', '1000', @p2)) v(t, c, m)
                where emis_idemisor = @p0 and doce_serie = 'F001'", ruc, 100m, 18m);
            // Payment condition 1, which every Documento row references, is named CONTADO here.
            Datos.Sql("insert into dbo.condicion_pago values (@p0, 1, 'CONTADO')", ruc);
            Cuenta(ruc, 1, "01", "I", "701101");
            Cuenta(ruc, 1, "01", "V", "121201");

            var r = new ServicioCore().ListarReporteContaSis(ruc, "2024-03-01", "2024-03-31", "", "", "", "", "-1", "false");

            // The invoice has correlative 1. Its 100 and 18 come from the total rows, 118 from the
            // document itself, and both accounts from type 01.
            Assert.Equal("1 100 18 118 CONTADO 701101 121201", $"{r[0].CorrelativoMes} {r[0].TotalGravado} {r[0].TotalIGV} {r[0].ImporteTotal} {r[0].CondicionPago} {r[0].CuentaContableBaseImponible} {r[0].CuentaContableTotal}");
            // The note has correlative 2. Its modified-document fields come from the reference
            // columns, together with the referenced invoice's issue date.
            Assert.Equal("2 01 F001 1 05/03/2024", $"{r[1].CorrelativoMes} {r[1].TipoDocumentoEmisionModifica} {r[1].SerieEmisionModifica} {r[1].NumeroEmisionModifica} {r[1].FechaEmisionModifica:dd/MM/yyyy}");
            // No account exists for type 07, so the note's total account is null.
            Assert.Null(r[1].CuentaContableTotal);
        }

        [Fact]
        public void ListarReporteGuiasTransportista_MatchesEachGuideToItsInvoice()
        {
            string ruc = Ruc(), tabla = "RP" + ruc + "C";
            // NroGuiaRT names guides T001-5 and T001-6. T001-6 has no row and so does not appear.
            Datos.Fila(tabla, E("2024-03-05", "01-F001-10", "CodigoTipoDocumentoEmision", "01", "Serie", "F001", "Numero", "10", "FechaEmision", "2024-03-05", "NroGuiaRT", "T001-5, T001-6"));
            // Number "00000005" is expected back as 5.
            Datos.Fila(tabla, E("2024-03-05", "31-T001-5", "CodigoTipoDocumentoEmision", "31", "Serie", "T001", "Numero", "00000005", "FechaEmision", "2024-03-05",
                "RemitenteNumero", "20600000001", "RemitenteRazon", "REMITENTE SAC", "Partida", "LIMA", "Llegada", "AREQUIPA", "Vehiculo", "ABC-123", "ConductorNumero", "40000001"));
            // No invoice names T001-7, so its Factura is expected to be empty.
            Datos.Fila(tabla, E("2024-03-06", "31-T001-7", "CodigoTipoDocumentoEmision", "31", "Serie", "T001", "Numero", "7", "FechaEmision", "2024-03-06"));

            var r = new ServicioCore().ListarReporteGuiasTransportista(ruc, "2024-03-01", "2024-03-31");

            // Only type 31 rows are listed; the invoice itself is not.
            Assert.Equal(new[] { "T001-5:F001-10", "T001-7:" }, r.Select(g => $"{g.Serie}-{g.Numero}:{g.Factura}"));
            Assert.Equal("05/03/2024 REMITENTE SAC LIMA AREQUIPA ABC-123 40000001", $"{r[0].FEmision} {r[0].RazonSocialRemitente} {r[0].PuntoPartida} {r[0].PuntoLlegada} {r[0].VehiculoPrincipal} {r[0].NroDocIdentidadConductorPrincipal}");
        }

        [Theory]
        [InlineData(" C1 ", "F001-1")]
        [InlineData("", "F001-1 F001-2")]
        [InlineData(null, "")]
        public void ReporteCobranzas_ListsTheActiveInvoicesOfOneClientOrAll(string cliente, string esperado)
        {
            string ruc = Ruc(), c1 = Datos.Nuevo("10", 11), c2 = Datos.Nuevo("10", 11);
            Documento(ruc, "01", "F001", 1, new DateTime(2024, 3, 5), c1, 118m);
            Documento(ruc, "01", "F001", 2, new DateTime(2024, 3, 6), c2, 200m);
            // A voided invoice, expected in no case.
            Documento(ruc, "01", "F001", 3, new DateTime(2024, 3, 8), c1, 50m, estado: 0);
            Documento(ruc, "07", "FC01", 1, new DateTime(2024, 3, 10), c1, 118m, referencia: "01-F001-1");
            Datos.Sql("insert into dbo.usuario (emis_idemisor, usua_idusuario, usua_plataforma) values (@p0, 'u1', 'WEB')", ruc);
            // The value 2 and the text PAGADO are attached only to invoice 1 and are expected back
            // as its Estado and Observaciones.
            Datos.Sql("insert into dbo.gartevo_cobranza select doce_id, 'VENTA', @p1, 'PAGADO' from dbo.documento_electronico where emis_idemisor = @p0 and doce_tipodocumento = '01' and doce_numero = 1", ruc, (short)2);

            // Replace keeps the padding of " C1 ", so the first case expects the client to be
            // matched after trimming. A null client stays null through ?. and returns nothing.
            var r = new ServicioCore().ReporteCobranzas(ruc, cliente?.Replace("C1", c1));

            // An empty client means every active invoice. The voided F001-3 and the note are never
            // listed.
            Assert.Equal(esperado, string.Join(" ", r.Select(x => x.Serie + "-" + x.Numero)));
            // Invoice 1 is expected with the series and number of the note that references it, the
            // platform of user u1, and its total.
            Assert.All(r.Where(x => x.Numero == "1"), x => Assert.Equal(c1 + " FC01-1 2 PAGADO WEB 118", $"{x.Ruc} {x.SerieNC}-{x.NumeroNC} {x.Estado} {x.Observaciones} {x.Plataforma} {x.Importe}"));
            // Invoice 2 has no note and no collection row, so its note fields are empty and its
            // state is 1.
            Assert.All(r.Where(x => x.Numero == "2"), x => Assert.Equal("- 1", $"{x.SerieNC}-{x.NumeroNC} {x.Estado}"));
        }

        [Fact]
        public void ReporteCobranzasAerolineas_ListsTheAirlinesOfTheIssuer()
        {
            string ruc = Ruc();
            Datos.Sql("insert into dbo.gartevo_aerolinea values (@p0, 'P9', 'AEROLINEA DEL PACIFICO SAC', 'INACTIVO'), (@p0, 'LA', 'AEROLINEA ANDINA SA', 'ACTIVO')", ruc);

            var r = new ServicioCore().ReporteCobranzasAerolineas(ruc);

            // Airlines are expected sorted by code, LA before P9, regardless of insert order or
            // status.
            Assert.Equal(new[] { "LA AEROLINEA ANDINA SA ACTIVO", "P9 AEROLINEA DEL PACIFICO SAC INACTIVO" }, r.Select(a => $"{a.Codigo} {a.RazónSocial} {a.Estado}"));
        }

        [Fact]
        public void LogEstadoCobranza_ReadsTheYearLogNewestFirst()
        {
            var contenedor = Datos.Cuenta.CreateCloudBlobClient().GetContainerReference("quarebex");
            contenedor.CreateIfNotExists();
            // The log is encoded as Windows-1252, and two of its entries have no Estado.
            byte[] json = Encoding.GetEncoding(1252).GetBytes("[{\"Fecha\":\"2024-03-01\",\"Hora\":\"09:00:00\",\"Estado\":\"Envío\"},{\"Fecha\":\"2024-03-02\",\"Hora\":\"08:00:00\"},{\"Fecha\":\"2024-03-01\",\"Hora\":\"18:30:00\"}]");
            // The blob path uses the current year.
            contenedor.GetBlockBlobReference("registro/" + DateTime.Today.Year + "/registrocobranza.json").UploadFromByteArray(json, 0, json.Length);

            var r = new ServicioCore().LogEstadoCobranza();

            // Newest first by date, then by time: 03-02 08:00, then 03-01 18:30, then 03-01 09:00.
            Assert.Equal(new[] { "2024-03-02 08:00:00", "2024-03-01 18:30:00", "2024-03-01 09:00:00" }, r.Select(e => e.Fecha + " " + e.Hora));
        }

        [Fact]
        public void Agencia_Listar_GivesTheAirlineAgenciesWithTheirCheckDigit()
        {
            // Nothing is written first; these two agencies are expected for airline LA.
            var r = new ServicioCore().Agencia_Listar("LA");

            Assert.Equal(new[] { "LA 75012346 VIAJES DEL SUR SAC 20500000017", "LA 75203450 TURISMO ANDINO EIRL 20500000025" },
                r.Select(a => $"{a.CodigoAerolinea} {a.CodigoIATA} {a.RazónSocial} {a.Ruc}"));
        }

        [Theory]
        [InlineData("ZZ")]
        [InlineData(null)]
        public void Agencia_Listar_GivesNoneForAnUnknownAirline(string aerolinea)
        {
            // An unknown code and a null code both give an empty list, not null.
            Assert.Empty(new ServicioCore().Agencia_Listar(aerolinea));
        }

        [Fact]
        public void ImpuestoAerolinea_Listar_SkipsTheHeaderAndCodeZero()
        {
            var r = new ServicioCore().ImpuestoAerolinea_Listar();

            // Three codes are expected in this order, and r[1] is HW.
            Assert.Equal(new[] { "PE", "HW", "YQ" }, r.Select(i => i.Codigo));
            Assert.Equal("TARIFA UNIFICADA DE USO DE AEROPUERTO", r[1].Descripcion);
        }
    }
}
