using Quarebex.Servicio.Core;
using System.Linq;
using Xunit;

namespace Quarebex.Tests
{
    public class CatalogoTests
    {
        private static void Catalogo(string catalogo, string id, string descripcion)
        {
            Datos.Sql("insert into dbo.catalogo (cata_idcatalogo, cata_id, cata_descripcion) values (@p0, @p1, @p2) on conflict (cata_idcatalogo, cata_id) do update set cata_descripcion = excluded.cata_descripcion", catalogo, id, descripcion);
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
    }
}
