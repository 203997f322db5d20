/*
 * Tests of how ServicioCore looks up exchange rates, from the dbo.tipo_cambio table for past days
 * and from the published-rates file for today. Each test picks a random past day and a random
 * rate, so rows left by other tests or earlier runs rarely clash. Guardar upserts, so a repeated
 * day and currency simply gets the new rate. The expected results pin down formats: zero when
 * there is no match, a purchase rate of zero for stored days, and different date text for past
 * days and for today.
 */
using Quarebex.Servicio.Core;
using System;
using System.IO;
using Xunit;

namespace Quarebex.Tests
{
    public class TipoCambioTests
    {
        // Rates the HTTP stand-in publishes (stubs/Http): "yyyy-MM-dd;CURRENCY;compra;venta", latest date published.
        private const string Publicadas = "/tmp/quarebex/tipocambio.txt";

        private static readonly Random Azar = new Random();

        /// <summary>
        /// Gives 3 plus one to 999998 millionths, e.g. Next returning 12345 yields 3.012345, so the
        /// rate has six decimals and is never exactly 3.
        /// </summary>
        private static decimal Tasa() => 3m + Azar.Next(1, 999999) / 1000000m;

        // A past day no other test uses.
        private static DateTime DiaPasado() => DateTime.Today.AddDays(-Azar.Next(400, 30000));

        private static void Guardar(DateTime dia, string moneda, decimal monto)
        {
            // The day is sent as yyyy-MM-dd text and cast to date, so the time of day plays no
            // part in the key (tcam_fecha, ca02_id).
            Datos.Sql("insert into dbo.tipo_cambio (tcam_fecha, ca02_id, tcam_montocambio) values (cast(@p0 as date), @p1, @p2) on conflict (tcam_fecha, ca02_id) do update set tcam_montocambio = excluded.tcam_montocambio", dia.ToString("yyyy-MM-dd"), moneda, monto);
        }

        [Theory]
        [InlineData("USD", "yyyy-MM-dd", true)]
        [InlineData("EUR", "yyyy-MM-dd", false)]
        [InlineData("USD", "dd/MM/yyyy", false)]
        public void TipoCambio_Obtener_ReturnsTheStoredRateOfTheDayElseZero(string moneda, string formato, bool hay)
        {
            DateTime dia = DiaPasado();
            decimal venta = Tasa();
            // The rate is always stored under USD, so the EUR case finds nothing and must get 0m;
            // the dd/MM/yyyy case must also get 0m even though the USD row exists.
            Guardar(dia, "USD", venta);

            decimal monto = new ServicioCore().TipoCambio_Obtener(dia.ToString(formato), moneda);

            Assert.Equal(hay ? venta : 0m, monto);
        }

        [Theory]
        [InlineData("USD", true)]
        [InlineData("EUR", true)]
        [InlineData("XYZ", false)]
        public void TipoCambioSunat_Obtener_PastDayComesFromTheDatabase(string moneda, bool hay)
        {
            DateTime dia = DiaPasado();
            decimal venta = Tasa();
            // XYZ gets no row, so an empty list is expected rather than a zero rate.
            if (hay) Guardar(dia, moneda, venta);

            var lista = new ServicioCore().TipoCambioSunat_Obtener(dia.ToString("yyyy-MM-dd"), moneda);

            if (!hay) { Assert.Empty(lista); return; }
            var tc = Assert.Single(lista);
            Assert.Equal(venta, tc.Venta);
            Assert.Equal(0m, tc.Compra);
            // A stored day's text has no zero padding, e.g. 5 March 2001 gives "5/3/2001".
            Assert.Equal($"{dia.Day}/{dia.Month}/{dia.Year}", tc.Dia);
        }

        [Theory]
        [InlineData("USD")] // the XML file
        [InlineData("EUR")] // the HTML page
        public void TipoCambioSunat_Obtener_TodayTakesYesterdaysPublishedRate(string moneda)
        {
            decimal compra = Tasa(), venta = compra + 0.012m;
            // Today's row is stored as venta + 1, so the Venta assertion fails if today's rate is
            // read from the database instead of yesterday's published line.
            Guardar(DateTime.Today, moneda, venta + 1);
            // Invariant formatting writes decimals with a dot whatever the machine culture, and
            // the line is dated yesterday, not today.
            File.AppendAllText(Publicadas, FormattableString.Invariant($"{DateTime.Today.AddDays(-1):yyyy-MM-dd};{moneda};{compra};{venta}\n"));

            var tc = Assert.Single(new ServicioCore().TipoCambioSunat_Obtener(DateTime.Today.ToString("yyyy-MM-dd"), moneda));

            Assert.Equal(compra, tc.Compra);
            Assert.Equal(venta, tc.Venta);
            // Today's text is zero-padded dd/MM/yyyy, unlike the past-day format.
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), tc.Dia);
        }
    }
}
