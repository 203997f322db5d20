using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Configuration;
using System.Data.SqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quarebex.Tests
{
    /// <summary>
    /// Test data, put in through the program's own settings: SQL through SqlClient (the SQL Server
    /// stand-in hands a batch to PostgreSQL), blobs and table rows in Azurite.
    /// </summary>
    public static class Datos
    {
        /// <summary>
        /// Runs one SQL batch; the values are bound in order as @p0, @p1, ...
        /// </summary>
        public static void Sql(string sql, params object[] valores)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["dbBase"].ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < valores.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
                }
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public static CloudStorageAccount Cuenta => CloudStorageAccount.Parse(ConfigurationManager.AppSettings["ConnStorage"]);

        public static void Blob(string contenedor, string nombre, string contenido)
        {
            var container = Cuenta.CreateCloudBlobClient().GetContainerReference(contenedor);
            container.CreateIfNotExists();
            container.GetBlockBlobReference(nombre).UploadText(contenido);
        }

        public static void Fila(string tabla, ITableEntity entidad)
        {
            var table = Cuenta.CreateCloudTableClient().GetTableReference(tabla);
            table.CreateIfNotExists();
            table.Execute(TableOperation.InsertOrReplace(entidad));
        }

        /// <summary>
        /// A key no other test run uses, e.g. for an issuer's RUC.
        /// </summary>
        public static string Nuevo(string prefijo, int largo)
        {
            string sufijo = DateTime.UtcNow.Ticks.ToString() + new Random().Next(1000, 9999).ToString();
            return (prefijo + sufijo.Substring(sufijo.Length - (largo - prefijo.Length)));
        }
    }
}
