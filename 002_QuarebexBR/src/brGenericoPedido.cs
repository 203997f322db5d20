/*
 * Reads rows from Azure Table storage as untyped entities whose columns equal given values. Each
 * method parses the inherited ConexionStorage connection string again, opens the named table and
 * returns all matching rows as a list.
 */
using System.Collections.Generic;
using System.Linq;
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.Azure.Cosmos.Table;

namespace Quarebex.BR
{
    public class brGenericoPedido : brGenerico
    {


        public List<DynamicTableEntity> ListarTabla(string tabla, string columna, string key, string columna2, int key2)
        {
            var filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);
            // This condition is typed as a 32-bit integer, so it matches only properties stored as
            // Int32. A value stored as the string "5" does not match key2 = 5.
            var filter2 = TableQuery.GenerateFilterConditionForInt(columna2, QueryComparisons.Equal, key2);
            var filter3 = TableQuery.CombineFilters(filter, TableOperators.And, filter2);
            var query = new TableQuery<DynamicTableEntity>().Where(filter3);
            // ExecuteQuery follows the continuation tokens, so rows beyond one segment are read
            // too.
            return CloudStorageAccount.Parse(ConexionStorage).CreateCloudTableClient().GetTableReference(tabla).ExecuteQuery(query).ToList();
        }

        /// <summary>
        /// When no row matches, ToList returns an empty list rather than null.
        /// </summary>
        public List<DynamicTableEntity> ListarTabla(string tabla, string columna, string key)
        {
            var filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);
            var query3 = new TableQuery<DynamicTableEntity>().Where(filter);
            return CloudStorageAccount.Parse(ConexionStorage).CreateCloudTableClient().GetTableReference(tabla).ExecuteQuery(query3).ToList();
        }

        public List<DynamicTableEntity> PedidosListarRUC(string tabla, string columna, string key, string columna2, string key2)
        {
            var filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);
            var filter2 = TableQuery.GenerateFilterCondition(columna2, QueryComparisons.Equal, key2);
            // Unlike the first overload, both values compare as strings. Because the two
            // conditions are joined with And, a row must match both columns.
            var filter3 = TableQuery.CombineFilters(filter, TableOperators.And, filter2);
            var query = new TableQuery<DynamicTableEntity>().Where(filter3);
            return CloudStorageAccount.Parse(ConexionStorage).CreateCloudTableClient().GetTableReference(tabla).ExecuteQuery(query).ToList();
        }
    }
}
