using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Quarebex.BR
{
    public class brStockDiario : brGenerico
    {
        /// <summary>
        /// One row per stock reduction of the branch on that day, with the initial quantity of the
        /// input (entrada) it was taken from. The day is matched as text against the reduction's
        /// PartitionKey, as ListaIngresos matches its dates, so fecha comes in that key's format
        /// (e.g. "2024-03-01"). Failures are logged and give the rows built so far.
        /// </summary>
        public async Task<beStockDiario> ListarStockDiario(string emisorId, string sede, string fecha)
        {
            beStockDiario stockDiario = new beStockDiario { lProductoStockDiario = new List<beProductoStock>() };
            try
            {
                brProducto producto = new brProducto();
                Dictionary<string, List<InputStock>> entradas = new Dictionary<string, List<InputStock>>();
                foreach (ReduccionStock reduccion in producto.ObtenerStockReducido(emisorId, sede, null).Where(r => r.fecha == fecha))
                {
                    if (!entradas.ContainsKey(reduccion.idProducto))
                    {
                        entradas[reduccion.idProducto] = producto.ObtenerStock(emisorId, sede, reduccion.idProducto).Inputs;
                    }
                    InputStock entrada = entradas[reduccion.idProducto].FirstOrDefault(i => i.IdEntrada == reduccion.idEntrada);
                    stockDiario.lProductoStockDiario.Add(new beProductoStock
                    {
                        Codigo = reduccion.idProducto,
                        Descripcion = reduccion.producto,
                        Usuario = reduccion.Usuario,
                        Precio = Convert.ToString(reduccion.precio),
                        IdEntrada = reduccion.idEntrada,
                        CantidadInicial = Convert.ToString(entrada?.Cantidad),
                        CantidadReducida = Convert.ToString(reduccion.Stock),
                        Tipo = reduccion.Motivo
                    });
                }
            }
            catch (Exception ex)
            {
                await GuardarLog(ex, "ListarStockDiario");
            }
            return stockDiario;
        }
    }
}
