/*
 * Order summary stored as a table entity through Microsoft.Azure.Cosmos.Table's TableEntity, which
 * adds PartitionKey, RowKey, Timestamp and ETag. The start and end times are kept as strings.
 */
using Microsoft.Azure.Cosmos.Table;

namespace Quarebex.BE
{
    public class beResumenPedido : TableEntity
    {
        public string Ticket { get; set; }
        public string RUC { get; set; }
        public int NumeroMesa { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public string NombreIdentificador { get; set; }
        public string FechaInicio { get; set; }
        public string FechaFin { get; set; }
        public int Correlativo { get; set; }
    }
}
