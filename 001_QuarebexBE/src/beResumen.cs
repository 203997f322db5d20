/*
 * Azure Table entity: inheriting TableEntity adds PartitionKey, RowKey, Timestamp and ETag
 * alongside codigo, Ruc and Usuario.
 */
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BE
{
    public class beResumen : TableEntity
    {
        public string codigo { get; set; }

        public string Ruc { get; set; }

        public string Usuario { get; set; }
    }
}
