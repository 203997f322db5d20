/*
 * Reads storage data for the business layer: it opens Azure tables and pages through filtered
 * queries, downloads document blobs in parallel ranges, and maps document-type, identity-type and
 * status strings to short codes. The table path runs GetCloudTable first and passes its result
 * into ListarTabla. The blob path takes its container from ObtenerContenedorQuarebexDoc and builds
 * the folder from a static app setting. The three static mappers share no state and return an
 * empty string for any input they do not match.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.Azure.Cosmos.Table;
using Microsoft.ServiceBus.Messaging;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace Quarebex.BR
{
    public class brHelper : brGenerico
    {       
        /// <summary>
        /// Creates the table when it is missing, so the caller can query or insert into the
        /// returned reference right away.
        /// </summary>
        public CloudTable GetCloudTable( string tableName)
        {
            // Retrieve storage account information from connection string.
            Microsoft.Azure.Cosmos.Table.CloudStorageAccount cuenta = Microsoft.Azure.Cosmos.Table.CloudStorageAccount.Parse(ConexionStorage);

            CloudTableClient tableClient = cuenta.CreateCloudTableClient(new Microsoft.Azure.Cosmos.Table.TableClientConfiguration());

            // Retrieve a reference to the table.
            CloudTable table = tableClient.GetTableReference(tableName);

            // Create the table if it doesn't exist.
            table.CreateIfNotExists();

            return table;
        }

        public List<DynamicTableEntity>ListarTabla(CloudTable table, List<beFilterConditionTableComanda> conditions)
        {
            try
            {
                List<DynamicTableEntity> lst = new List<DynamicTableEntity>();
                string filter = null;
                string aux = null;
                int iCondiciones = conditions.Count;
                // Folds the conditions left to right: each later condition's Operator joins it to
                // everything combined so far, so the first condition's Operator is never read. For
                // example, A, B (and), C (or) yields ((A and B) or C).
                for (int i = 0; i < iCondiciones; i++)
                {
                    if (i == 0)
                    {
                        filter = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                    }
                    else
                    {
                        aux = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        filter = TableQuery.CombineFilters(filter, conditions[i].Operator, aux);
                    }
                }
                
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(filter);
                TableContinuationToken tk = new TableContinuationToken();
                // Storage returns results in segments, so the loop keeps requesting until the
                // continuation token comes back null and collects every page.
                do
                {
                    var querySegment = table.ExecuteQuerySegmented(query, tk);
                    lst.AddRange(querySegment.Results);
                    tk = querySegment.ContinuationToken;

                } while (tk != null);
                

                return lst;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarTabla");
                return null;
            }
        }

        /// <summary>
        /// Read once when the type is initialised, and prefixed to every folder passed to
        /// DescargaBlob.
        /// </summary>
        static string RutaStorage = ConfigurationManager.AppSettings["BaseStorage"];
        public void DescargaBlob(Stream outPutStream, string carpeta, string archivo)
        {
            CloudBlobContainer container = ObtenerContenedorQuarebexDoc();

            //Toma la referencia del blob 
            container.FetchAttributes();
            CloudBlobDirectory dir = container.GetDirectoryReference(RutaStorage + "/" + carpeta);
            CloudBlockBlob blockBlob = dir.GetBlockBlobReference(archivo);
            blockBlob.FetchAttributes();

            // Splits the blob into 1 MB ranges of (offset, length). A 2.5 MB blob gives (0, 1 MB),
            // (1 MB, 1 MB) and (2 MB, 0.5 MB). A zero-length blob gives no ranges and writes
            // nothing.
            int bufferLength = 1024 * 1024; //1MB
            long blobRemainingLength = blockBlob.Properties.Length;
            Queue<KeyValuePair<long, long>> queues = new Queue<KeyValuePair<long, long>>();
            long offset = 0;
            while (blobRemainingLength > 0)
            {
                long chunkLength = Math.Min(bufferLength, blobRemainingLength);
                queues.Enqueue(new KeyValuePair<long, long>(offset, chunkLength));
                offset += chunkLength;
                blobRemainingLength -= chunkLength;
            }

            // Up to ten ranges download at once and finish in any order. Each range is written at
            // its own offset, so the output stream must support setting Position.
            Parallel.ForEach(queues, new ParallelOptions { MaxDegreeOfParallelism = 10 }, queue =>
            {
                using (MemoryStream destinationStream = new MemoryStream())
                {
                    blockBlob.DownloadRangeToStream(destinationStream, queue.Key, queue.Value);
                    // The lock keeps the position set and the write together, so a concurrent
                    // range cannot move the position between them.
                    lock (outPutStream)
                    {
                        outPutStream.Position = queue.Key;
                        byte[] content = destinationStream.ToArray();
                        outPutStream.Write(content, 0, content.Length);
                    }
                }
            });

        }

        /// <summary>
        /// Exact, case-sensitive match on the code. Any other code returns an empty string.
        /// </summary>
        public static  string  AbrevTipoDocEmision(string codigoTipoDoc)
        {
            string abreviatura=string.Empty;
            switch (codigoTipoDoc)
            {
                case "01":
                    abreviatura = "FT";
                    break;
                case "03":
                    abreviatura = "BV";
                    break;
                case "05":
                    abreviatura = "BA";
                    break;
                case "07":
                    abreviatura = "NC";
                    break;
                case "08":
                    abreviatura = "ND";
                    break;
            }
            return abreviatura;
        }

        public static string AbrevTipoDocIdentidad(string tipoDocIdentidad)
        {
            string abreviatura = string.Empty;
            // Several identity types share the code "0". An unlisted or differently cased value
            // returns an empty string.
            switch (tipoDocIdentidad)
            {
                case "RUC":
                    abreviatura = "6";
                    break;
                case "DNI":
                    abreviatura = "1";
                    break;
                case "C. EXT.":
                    abreviatura = "4";
                    break;
                case "DT. NO DOM. S-RUCDT. NO DOM. S-RUCDT. NO DOM. S-RUCEfectivo":
                    abreviatura = "0";
                    break;
                case "DT. NO DOM. S-RUC":
                    abreviatura = "0";
                    break;
                case "PASAPORTE":
                    abreviatura = "0";
                    break;

            }
            return abreviatura;
        }


        public static string EstadoComprobante(string estado)
        {
            // The match is case-sensitive, and "aceptada" is tested first, so a status containing
            // both words returns "1". A null status throws.
            string retorno= "";
           
            if (estado.Contains("aceptada"))
            {
                retorno = "1";
            }
            else if(estado.Contains("Proceso"))
            {
                retorno = "2";
            }
            return retorno;
        }



    }
}
