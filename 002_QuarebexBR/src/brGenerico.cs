/*
 * Supplies shared plumbing for the business classes built on it: folder and blob paths assembled
 * from configuration, an append-only text log, and access to Azure Blob, Table and Queue storage
 * and to Service Bus queues. Settings are read once from the application configuration into static
 * fields, while each instance holds two SQL connections and copies of some of those settings. One
 * group of methods builds container, table and queue references, and the upload, download, insert
 * and query methods take them as arguments. Many methods catch their own exceptions, pass them to
 * GuardarLog and report failure as null, false, 0 or an empty string. EnviarQueue_VFP chains the
 * pieces: it stores a payload as a blob, then enqueues that blob's path.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Sas;
using Quarebex.BE;
using Microsoft.ServiceBus.Messaging;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quarebex.BR
{
    /// <summary>
    /// Instances carry no per-call state besides the two connections and the copied settings. Most
    /// storage methods parse the connection string and build a fresh client on every call rather
    /// than caching one, so calls are independent of each other.
    /// </summary>
    public class brGenerico
    {
        /// <summary>
        /// Both strings are read when the type is first initialized. If either named connection
        /// string is absent from configuration, the indexer yields null and reading
        /// ConnectionString throws during type initialization, so no instance of this class or of
        /// any derived class can be created.
        /// </summary>
        protected static readonly string Cadena = ConfigurationManager.ConnectionStrings["dbBase"].ConnectionString;
        protected static readonly string Cadena2 = ConfigurationManager.ConnectionStrings["dbBase2"].ConnectionString;

        /// <summary>
        /// Each instance gets its own pair of connections built from the static strings; neither is
        /// opened here, so callers open and close them.
        /// </summary>
        protected internal SqlConnection conn = new SqlConnection(Cadena);
        protected internal SqlConnection conn2 = new SqlConnection(Cadena2);


        /// <summary>
        /// Static initializers run before any instance field initializer, so RutaCadena is already
        /// loaded here even though it is declared near the end of the class.
        /// </summary>
        protected internal string RutaLog = RutaCadena;
        protected internal string ApiKey = ApiSendInBlue;

        /// <summary>
        /// The connection string used for blobs, most tables and the queues. TablaCompras is the
        /// only member here that uses the separate ConexionStorageCompras account.
        /// </summary>
        protected string ConexionStorage = ConfigurationManager.AppSettings["ConnStorage"];

        /// <summary>
        /// Returns null when client_id is null or empty; otherwise every "{client_id}" placeholder
        /// in the configured template is replaced. For example, a template "a/{client_id}/b" with
        /// "abc" gives "a/abc/b".
        /// </summary>
        protected internal string GetUrlServicioTokenSunat(string client_id)
        {
            string valor = null;

            if (!string.IsNullOrEmpty(client_id))
            {
                valor = UrlServicioTokenSunat.Replace("{client_id}", client_id) ?? "";
            }

            return valor;
        }

        /// <summary>
        /// Builds a backslash-separated local path under RutaCompras and adds segments only as far
        /// as the arguments allow. With Pais "P", Ruc "R", Año "Y", Mes "M", Dia "D": no
        /// TipoDocumento gives ...\P\R\Y\M\D, and then NombreArchivo is ignored; TipoDocumento "T"
        /// alone adds \T; adding NombreArchivo "f" gives ...\D\T\f.
        /// </summary>
        protected internal string GetRutaCompras(string Pais, string Ruc, string Año, string Mes, string Dia, string TipoDocumento, string NombreArchivo)
        {
            string valor = null;

            if (string.IsNullOrEmpty(TipoDocumento))
            {
                valor = RutaCompras + "\\" + Pais + "\\" + Ruc + "\\" + Año + "\\" + Mes + "\\" + Dia;
            }
            else
            {
                if (string.IsNullOrEmpty(NombreArchivo))
                {
                    valor = RutaCompras + "\\" + Pais + "\\" + Ruc + "\\" + Año + "\\" + Mes + "\\" + Dia + "\\" + TipoDocumento;
                }
                else
                {
                    valor = RutaCompras + "\\" + Pais + "\\" + Ruc + "\\" + Año + "\\" + Mes + "\\" + Dia + "\\" + TipoDocumento + "\\" + NombreArchivo;
                }
            }

            return valor;
        }

        /// <summary>
        /// The summary tree puts a fixed RESUMEN segment between the country and the Ruc and stops
        /// at the month, so it uses backslashes under the local base RutaCompras.
        /// </summary>
        protected internal string GetRutaResumenCompras(string Pais, string Ruc, string Año, string Mes)
        {
            return RutaCompras + "\\" + Pais + "\\RESUMEN\\" + Ruc + "\\" + Año + "\\" + Mes;
        }

        /// <summary>
        /// This helper and the storage-based helpers below use RutaComprasStorage with forward
        /// slashes, because these are blob-style prefixes, not local folders.
        /// </summary>
        protected internal string GetRutaDataCompras(string Pais, string Ruc, string Año, string Mes)
        {
            return RutaComprasStorage + "/" + Pais + "/DATA/" + Ruc + "/" + Año + "/" + Mes;
        }

        /// <summary>
        /// This one-argument overload returns a local backslash path under RutaCompras, whereas the
        /// two-argument overload returns a forward-slash storage prefix under RutaComprasStorage;
        /// the two overloads therefore point to different places.
        /// </summary>
        protected internal string GetRutaProcesoCompras(string Pais)
        {
            return RutaCompras + "\\" + Pais + "\\PROCESO";
        }

        protected internal string GetRutaProcesoCompras(string Pais, string Ruc)
        {
            return RutaComprasStorage + "/" + Pais + "/PROCESO/" + Ruc;
        }

        /// <summary>
        /// The VALIDADOS and TRASH helpers follow the same pattern as the storage PROCESO path, and
        /// they differ only in the fixed middle segment, e.g. base/P/VALIDADOS/R versus
        /// base/P/TRASH/R.
        /// </summary>
        protected internal string GetRutaValidadosCompras(string Pais, string Ruc)
        {
            return RutaComprasStorage + "/" + Pais + "/VALIDADOS/" + Ruc;
        }

        protected internal string GetRutaTrashCompras(string Pais, string Ruc)
        {
            return RutaComprasStorage + "/" + Pais + "/TRASH/" + Ruc;
        }

        /// <summary>
        /// Fills the configured template by replacing each of the seven placeholders. Passing null
        /// for an argument makes string.Replace remove that placeholder. If the template setting
        /// itself is null, the first Replace throws, the error is logged with all arguments, and ""
        /// is returned.
        /// </summary>
        public string GetRutaGenerado(string Pais, string Ruc, string Año, string Mes, string Dia, string TipoDocumento, string NombreArchivo)
        {
            var valor = "";
            try
            {
                valor = RutaGeneradoQuarebexDoc.Replace("{PAIS}", Pais)
                              .Replace("{RUC}", Ruc)
                              .Replace("{AÑO}", Año)
                              .Replace("{MES}", Mes)
                              .Replace("{DIA}", Dia)
                              .Replace("{TIPODOCUMENTO}", TipoDocumento)
                              .Replace("{ARCHIVO}", NombreArchivo);
            }
            catch (Exception ex)
            {
                // Null arguments are shown as empty text so the concatenation does not fail while
                // the original error is being recorded.
                var Parametros = "string Pais = " + (Pais ?? "") + ", string Ruc = " + (Ruc ?? "") + ", string Año = " + (Año ?? "") + ", string Mes = " + (Mes ?? "") + ", string Dia = " + (Dia ?? "") + ", string TipoDocumento = " + (TipoDocumento ?? "") + ", string " + (NombreArchivo ?? "");

                GuardarLog(ex, Parametros);
            }
            return valor;
        }

        /// <summary>
        /// Appends one line to the file named by the RutaLog setting, first creating its folder if
        /// needed. The only content taken from the exception is its message; the stack trace is not
        /// written.
        /// </summary>
        public async Task GuardarLog(Exception ex, string Parametros = "")
        {
            FileInfo f = new FileInfo(RutaCadena);
            if (!f.Directory.Exists)
            {
                f.Directory.Create();
            }

            using (var sw = new StreamWriter(RutaCadena, true))
            {
                // Each line has three pipe-separated parts: the local date and time, the caller's
                // parameter text, and the exception message, e.g. "date
                // time|DescargaBlob|message".
                await sw.WriteLineAsync(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "|" + Parametros + "|" + ex.Message);
                sw.Close();
                sw.Dispose();
            }
        }

        /// <summary>
        /// Parses ConexionStorage and resolves the container named by the ContenedorStorage
        /// setting; a malformed connection string makes Parse throw before any storage call.
        /// </summary>
        public CloudBlobContainer ObtenerContenedor()
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);

            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(ContenedorStorage);
            // Blocks the caller, polling every 500 ms, until the create-if-missing call ends,
            // whether it succeeded or failed. Only then is the container returned.
            var retorno = container.CreateIfNotExistsAsync();
            while (!retorno.IsCompleted)
            {
                Thread.Sleep(500);
            }

            return container;
        }

        /// <summary>
        /// Same blocking create-if-missing wait as ObtenerContenedor, but for the container named
        /// by ContenedorStorageCompras.
        /// </summary>
        public CloudBlobContainer ObtenerContenedorCompras()
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);

            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(ContenedorStorageCompras);
            var retorno = container.CreateIfNotExistsAsync();
            while (!retorno.IsCompleted)
            {
                Thread.Sleep(500);
            }

            return container;
        }

        /// <summary>
        /// Uploads the whole stream from its current position and returns the blob's Uri once the
        /// awaited upload has finished. The caller hands over the stream, which is disposed after a
        /// successful upload.
        /// </summary>
        public async Task<Uri> SubirBlobFromStream(CloudBlobContainer container, string RutaStorage, string carpeta, string nombre, Stream data)
        {
            try
            {
                // A directory reference adds a trailing "/" to its prefix when none is present.
                // With RutaStorage "fe" and carpeta "BUSJSON/", the blob name becomes
                // "fe/BUSJSON/" plus nombre, which is the path EnviarQueue_VFP later enqueues.
                CloudBlobDirectory directorio = container.GetDirectoryReference(RutaStorage + "/" + carpeta);
                CloudBlockBlob blockBlob = directorio.GetBlockBlobReference(nombre);

                var upload = blockBlob.UploadFromStreamAsync(data);
                await upload;
                // Disposal follows the await so the stream stays open until the upload has read
                // all of it.
                data.Dispose();
                return upload.Status == TaskStatus.RanToCompletion ? blockBlob.Uri : null;

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "SubirContainer");
                // On failure there is no blob address, so null is returned.
                return null;
            }
        }

        /// <summary>
        /// Lists block blobs directly under carpeta (null means the container root) and returns
        /// their names relative to that folder. For carpeta "a/b", the blob "a/b/x.xml" is returned
        /// as "x.xml".
        /// </summary>
        public List<string> ListCloudBlockBlob(CloudBlobContainer container, string carpeta)
        {
            CloudBlobDirectory blobDirectory = container.GetDirectoryReference(carpeta ?? "");

            // The listing is hierarchical, so subfolders come back as CloudBlobDirectory items and
            // OfType drops them. Only one segment is requested, with no continuation token, so the
            // result holds only what the first page returns.
            List<string> lResult = blobDirectory.ListBlobsSegmented(null)
                .Results
                .OfType<CloudBlockBlob>()
                .Select(x => x.Name.Replace(blobDirectory.Prefix ?? "", "")).ToList();

            return lResult;
        }

        /// <summary>
        /// Returns the immediate subfolders of carpeta as paths relative to it. For container path
        /// "/c/a/" and subfolder "/c/a/sub/", the result is "sub/", with the trailing slash kept.
        /// </summary>
        public List<string> ListCloudDirectoryBlob(CloudBlobContainer container, string carpeta)
        {
            CloudBlobDirectory blobDirectory = container.GetDirectoryReference(carpeta ?? "");

            List<string> lResult = blobDirectory.ListBlobsSegmented(null)
                .Results
                .OfType<CloudBlobDirectory>()
                .Select(x => x.Uri.AbsolutePath.Replace(blobDirectory.Uri.AbsolutePath ?? "", "")).ToList();

            return lResult;
        }

        #region NUEVO STORAGE CLOUD

        /// <summary>
        /// Resolves the container named by ContenedorStorageQuarebexDoc, with the same polling wait
        /// as the other container getters. GetBlob, ListarBlobsEnRuta and EnviarQueue_VFP work
        /// against this container.
        /// </summary>
        public CloudBlobContainer ObtenerContenedorQuarebexDoc()
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);

            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(ContenedorStorageQuarebexDoc);
            var retorno = container.CreateIfNotExistsAsync();
            while (!retorno.IsCompleted)
            {
                Thread.Sleep(500);
            }

            return container;
        }

        /// <summary>
        /// Downloads one blob into outPutStream in 1 MB ranges fetched in parallel. The output
        /// stream must be seekable and writable because each range is written at its own offset.
        /// The container attribute fetch sits outside the try, so a missing container throws to the
        /// caller.
        /// </summary>
        public void DescargaBlob(CloudBlobContainer container, Stream outPutStream, string RutaStorage, string carpeta, string archivo)
        {
            container.FetchAttributes();
            // An empty RutaStorage argument leaves carpeta as given; otherwise the two are joined
            // with "/". A null RutaStorage is not equal to "" and would take the join branch, so
            // it becomes "/carpeta".
            carpeta = RutaStorage != "" ? RutaStorage + "/" + carpeta : carpeta;
            CloudBlobDirectory directorio = container.GetDirectoryReference(carpeta);
            CloudBlockBlob blockBlob = directorio.GetBlockBlobReference(archivo);
            try
            {
                blockBlob.FetchAttributes();

                // Splits the length into (offset, length) pairs. A 2,621,440-byte blob yields (0,
                // 1048576), (1048576, 1048576) and (2097152, 524288). A zero-length blob yields no
                // pairs, and nothing is written.
                int blockSize = 1024 * 1024; // 1 MB
                long blobRemainingLength = blockBlob.Properties.Length;
                Queue<KeyValuePair<long, long>> queues = new Queue<KeyValuePair<long, long>>();
                long offset = 0;
                while (blobRemainingLength > 0)
                {
                    long chunkLength = Math.Min(blockSize, blobRemainingLength);
                    queues.Enqueue(new KeyValuePair<long, long>(offset, chunkLength));
                    offset += chunkLength;
                    blobRemainingLength -= chunkLength;
                }

                // At most ten ranges download at the same time. Each range downloads into its own
                // MemoryStream, so only the final write to the shared output is serialized.
                Parallel.ForEach(
                        queues,
                        new ParallelOptions { MaxDegreeOfParallelism = 10 },
                        queue =>
                        {
                            using (var ms = new MemoryStream())
                            {
                                blockBlob.DownloadRangeToStream(target: ms, offset: queue.Key, length: queue.Value);  //don't set accessCondition, options and context here
                                // Ranges finish in any order, so the lock makes setting Position
                                // and writing a single step. Without it, two threads could
                                // interleave and write data at the wrong offset.
                                lock (outPutStream)
                                {
                                    outPutStream.Position = queue.Key;
                                    var data = ms.ToArray();
                                    outPutStream.Write(data, 0, data.Length);
                                }
                            }
                        });


            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Unlike the overload taking RutaStorage as an argument, this overload always prefixes the
        /// static BaseStorage setting. It skips the download entirely when the blob does not exist,
        /// leaving the stream untouched, and it logs failures through GuardarLog.
        /// </summary>
        public void DescargaBlob(CloudBlobContainer container, Stream outPutStream, string carpeta, string archivo)
        {
            container.FetchAttributes();
            // The folder becomes BaseStorage + "/" + carpeta; a missing BaseStorage setting is
            // null and concatenates as empty, giving "/carpeta".
            CloudBlobDirectory directorio = container.GetDirectoryReference(RutaStorage + "/" + carpeta);
            CloudBlockBlob blockBlob = directorio.GetBlockBlobReference(archivo);
            try
            {
                // Exists costs one extra request, but a missing blob then simply leaves
                // outPutStream unchanged and is not treated as an error.
                if (blockBlob.Exists())
                {
                    blockBlob.FetchAttributes();

                    int blockSize = 1024 * 1024; // 1 MB
                    long blobRemainingLength = blockBlob.Properties.Length;
                    Queue<KeyValuePair<long, long>> queues = new Queue<KeyValuePair<long, long>>();
                    long offset = 0;
                    while (blobRemainingLength > 0)
                    {
                        long chunkLength = Math.Min(blockSize, blobRemainingLength);
                        queues.Enqueue(new KeyValuePair<long, long>(offset, chunkLength));
                        offset += chunkLength;
                        blobRemainingLength -= chunkLength;
                    }

                    Parallel.ForEach(
                            queues,
                            new ParallelOptions { MaxDegreeOfParallelism = 10 },
                            queue =>
                            {
                                using (var ms = new MemoryStream())
                                {
                                    blockBlob.DownloadRangeToStream(target: ms, offset: queue.Key, length: queue.Value);  //don't set accessCondition, options and context here
                                    lock (outPutStream)
                                    {
                                        outPutStream.Position = queue.Key;
                                        var data = ms.ToArray();
                                        outPutStream.Write(data, 0, data.Length);
                                    }
                                }
                            });
                }

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "DescargaBlob");
            }
        }

        /// <summary>
        /// Asynchronous form of the four-argument DescargaBlob with the same base-path, existence
        /// and chunking rules. It has no concurrency cap: every range request starts at once.
        /// </summary>
        public async Task DescargaBlobAsync(CloudBlobContainer container, Stream outPutStream, string carpeta, string archivo)
        {
            await container.FetchAttributesAsync();
            CloudBlobDirectory directorio = container.GetDirectoryReference(RutaStorage + "/" + carpeta);
            CloudBlockBlob blockBlob = directorio.GetBlockBlobReference(archivo);
            try
            {
                if (await blockBlob.ExistsAsync())
                {
                    await blockBlob.FetchAttributesAsync();

                    int blockSize = 1024 * 1024; // 1 MB
                    long blobRemainingLength = blockBlob.Properties.Length;
                    Queue<KeyValuePair<long, long>> queues = new Queue<KeyValuePair<long, long>>();
                    long offset = 0;
                    while (blobRemainingLength > 0)
                    {
                        long chunkLength = Math.Min(blockSize, blobRemainingLength);
                        queues.Enqueue(new KeyValuePair<long, long>(offset, chunkLength));
                        offset += chunkLength;
                        blobRemainingLength -= chunkLength;
                    }

                    // Select starts one task per range and ToList forces them all to start before
                    // WhenAll waits, so the number of requests in flight equals the number of 1 MB
                    // chunks.
                    await Task.WhenAll(
                        queues
                        .Select(async queue =>
                        {
                            using (var ms = new MemoryStream())
                            {
                                await blockBlob.DownloadRangeToStreamAsync(ms, queue.Key, queue.Value);  // don't set accessCondition, options and context here

                                // A lock block cannot contain an await, so the download is awaited
                                // first and only the synchronous seek-and-write happens under the
                                // lock.
                                lock (outPutStream)
                                {
                                    outPutStream.Position = queue.Key;
                                    var data = ms.ToArray();
                                    outPutStream.Write(data, 0, data.Length);
                                }
                            }
                        }
                        ).ToList());

                }

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "DescargaBlobAsync");
            }
        }

        /// <summary>
        /// Returns a reference only. The table is neither checked nor created here; the insert and
        /// list methods that receive it create it when they need to.
        /// </summary>
        public CloudTable TablaQuarebexDoc(string tabla)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);

            CloudTableClient tableClient = storageAccount.CreateCloudTableClient();

            return tableClient.GetTableReference(tabla);
        }

        /// <summary>
        /// Same as TablaQuarebexDoc, except the account comes from the ConnStorageCompras setting,
        /// so tables with the same name in the two accounts are distinct.
        /// </summary>
        public CloudTable TablaCompras(string tabla)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorageCompras);

            CloudTableClient tableClient = storageAccount.CreateCloudTableClient();

            return tableClient.GetTableReference(tabla);
        }

        /// <summary>
        /// InsertOrReplace writes the entity's full property set and drops any stored property the
        /// new object lacks. The method returns true only after Execute completes without an
        /// exception.
        /// </summary>
        public bool InsertarTablaResumen(CloudTable table, beResumen dato)
        {
            bool resp = false;
            try
            {
                //Creacio de la tabla en caso de que no exista
                table.CreateIfNotExists();

                //Ingresar o reemplazar datos
                TableOperation insertOperation = TableOperation.InsertOrReplace(dato);

                // Execute the insert operation.
                table.Execute(insertOperation);
                resp = true;
            }
            catch (Exception ex)
            {
                // Failures here go straight to the log file as a five-line block with the stack
                // trace, rather than through GuardarLog's one-line format.
                using (StreamWriter log = new StreamWriter(RutaLog, true))
                {
                    log.WriteLine("TablaStorage - Insertar");
                    log.WriteLine(DateTime.Now.ToString());
                    log.WriteLine(ex.Message);
                    log.WriteLine(ex.StackTrace);
                    log.WriteLine("-----------------------------------");
                }
            }
            return resp;
        }

        /// <summary>
        /// Same create-then-InsertOrReplace sequence as InsertarTablaResumen, taking a
        /// DynamicTableEntity so callers can supply any set of properties.
        /// </summary>
        public bool InsertarTabla(CloudTable table, DynamicTableEntity dato)
        {
            bool resp = false;
            try
            {
                //Creacio de la tabla en caso de que no exista
                table.CreateIfNotExists();

                //Ingresar o reemplazar datos
                TableOperation insertOperation = TableOperation.InsertOrReplace(dato);

                // Execute the insert operation.
                table.Execute(insertOperation);
                resp = true;
            }
            catch (Exception ex)
            {
                using (StreamWriter log = new StreamWriter(RutaLog, true))
                {
                    log.WriteLine("TablaStorage - Insertar");
                    log.WriteLine(DateTime.Now.ToString());
                    log.WriteLine(ex.Message);
                    log.WriteLine(ex.StackTrace);
                    log.WriteLine("-----------------------------------");
                }

            }
            return resp;
        }

        /// <summary>
        /// Uses InsertOrMerge, so stored properties missing from dato are kept and the properties
        /// that are present overwrite their stored values. Wait() wraps storage errors in
        /// AggregateException, which the general catch still handles.
        /// </summary>
        public bool InsertarOActualizarTabla(CloudTable table, DynamicTableEntity dato)
        {
            bool resp = false;
            try
            {
                //Creacio de la tabla en caso de que no exista
                table.CreateIfNotExistsAsync().Wait();

                TableOperation insertOperation = TableOperation.InsertOrMerge(dato);

                // Execute the insert operation.
                table.ExecuteAsync(insertOperation).Wait();

                resp = true;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "InsertarOActualizarTabla");
            }
            return resp;
        }

        /// <summary>
        /// Queries by equality on one column, or on two columns joined with "and" when columna2 is
        /// given. Table creation happens before the try, so its errors reach the caller. The result
        /// is an empty list when nothing matches and null when the query fails.
        /// </summary>
        public List<DynamicTableEntity> ListarTabla(CloudTable table, string columna, string key, string columna2 = null, string key2 = null)
        {
            //Instancia para determinar la tabla y crearla en caso de que no exista
            table.CreateIfNotExists();

            //Lista a devolver
            var colEnts = new List<DynamicTableEntity>();

            try
            {
                //Creacion de la condicion
                string Filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);

                //Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);

                // The second filter rebuilds the query from scratch, e.g. "(PartitionKey eq 'a')
                // and (RowKey eq 'b')". key2 is used as given even when it is null.
                if (columna2 != null)
                {
                    //Creacion de la condicion
                    string Filter2 = TableQuery.GenerateFilterCondition(columna2, QueryComparisons.Equal, key2);
                    query = new TableQuery<DynamicTableEntity>().Where(TableQuery.CombineFilters(Filter, "and", Filter2));
                }

                // The service may return results in several segments. The loop feeds each
                // continuation token back until none is returned, so every matching entity is
                // collected.
                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = table.ExecuteQuerySegmented(query, token);
                    token = seg.ContinuationToken;
                    colEnts.AddRange(seg.Results);
                } while (token != null);

                return colEnts;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Behaves like the single-column ListarTabla: table creation, equality filter and full
        /// paging, with null returned on failure.
        /// </summary>
        public List<DynamicTableEntity> ListarTablaJson(CloudTable table, string columna, string key)
        {
            //Instancia para determinar la tabla y crearla en caso de que no exista
            table.CreateIfNotExists();

            //Lista a devolver
            var colEnts = new List<DynamicTableEntity>();

            try
            {
                //Creacion de la condicion
                string Filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);

                //Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = table.ExecuteQuerySegmented(query, token);
                    token = seg.ContinuationToken;
                    colEnts.AddRange(seg.Results);
                } while (token != null);

                return colEnts;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// The conditions are applied in list order. The first condition's Operator is never read;
        /// each later Operator joins that condition to everything accumulated so far.
        /// </summary>
        public List<DynamicTableEntity> ListarTablaRPProveedores(CloudTable table, List<beFilterConditionTableNoFiscal> conditions)
        {
            try
            {
                var colEnts = new List<DynamicTableEntity>();
                string Filter = null;
                string Filter2 = null;

                // Conditions a, b (Operator "or"), c (Operator "and") fold into "((a) or (b)) and
                // (c)". Grouping is therefore always left to right, whatever operators are used.
                for (int i = 0; i < conditions.Count; i++)
                {
                    if (i == 0)
                    {
                        Filter = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                    }
                    else
                    {
                        Filter2 = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        Filter = TableQuery.CombineFilters(Filter, conditions[i].Operator, Filter2);
                    }
                }

                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = table.ExecuteQuerySegmented(query, token);

                    colEnts.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                return colEnts;
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTabla");
                return null;
            }

        }

        /// <summary>
        /// Combines prebuilt filter strings, pages through the results, and optionally sorts by one
        /// property and limits the count. cantidad ≤ 0 means no limit. orderType must be exactly
        /// "ASC" or "DESC"; any other value keeps the service's order.
        /// </summary>
        public List<DynamicTableEntity> ListarTabla(CloudTable table, List<beFilterConditionTable> conditions, int cantidad = -1, string orderType = "", string orderProperty = "")
        {
            var colEnts = new List<DynamicTableEntity>();

            // cambiar a formato EN-US
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // The invariant culture set above remains on the calling thread after this method
            // returns, so later formatting on that thread is affected as well.
            try
            {
                string Filter = null;
                string Filter2 = null;

                // Same left-to-right fold as ListarTablaRPProveedores, but it uses each
                // condition's FilterString and OOperator as given instead of generating them.
                for (int i = 0; i < conditions.Count; i++)
                {
                    if (i == 0)
                    {
                        Filter = conditions[i].FilterString;
                    }
                    else
                    {
                        Filter2 = conditions[i].FilterString;
                        Filter = TableQuery.CombineFilters(Filter, conditions[i].OOperator, Filter2);
                    }
                }

                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);
                TableContinuationToken token = new TableContinuationToken();

                Boolean continueQuerying = true;

                do
                {
                    var seg = table.ExecuteQuerySegmented(query, token);

                    var list = new List<DynamicTableEntity>();

                    // With a limit, each segment is sorted and cut to cantidad before being added.
                    // Entities that lack orderProperty get a null key, which OrderBy places first
                    // and OrderByDescending places last.
                    if (cantidad > 0)
                    {
                        switch (orderType)
                        {
                            case "ASC":
                                list = seg.Results.OrderBy(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).Take(cantidad).ToList();
                                break;
                            case "DESC":
                                list = seg.Results.OrderByDescending(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).Take(cantidad).ToList();
                                break;
                            default:
                                list = seg.Results.Take(cantidad).ToList();
                                break;
                        }
                    }
                    else
                    {

                        switch (orderType)
                        {
                            case "ASC":
                                list = seg.Results.OrderBy(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).ToList();
                                break;
                            case "DESC":
                                list = seg.Results.OrderByDescending(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).ToList();
                                break;
                            default:
                                list = seg.Results;
                                break;
                        }

                    }

                    colEnts.AddRange(list);

                    // Paging stops as soon as enough rows have been collected. With cantidad 5 and
                    // segments of 3 and 4 rows, the total after the first is 3, so querying
                    // continues; after the second it is 7, so the loop stops.
                    if (colEnts.Count >= cantidad && cantidad > 0)
                    {
                        continueQuerying = false;
                    }

                    token = seg.ContinuationToken;

                } while (token != null && continueQuerying);

                // A final sort and Take across everything collected trims the example's 7 rows to
                // 5. With the default order, the rows are not trimmed here, so up to the
                // accumulated count is returned.
                if (cantidad > 0)
                {
                    switch (orderType)
                    {
                        case "ASC":
                            colEnts = colEnts.OrderBy(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).Take(cantidad).ToList();
                            break;
                        case "DESC":
                            colEnts = colEnts.OrderByDescending(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).Take(cantidad).ToList();
                            break;
                        default:
                            break;
                    }
                }
                else
                {

                    switch (orderType)
                    {
                        case "ASC":
                            colEnts = colEnts.OrderBy(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).ToList();
                            break;
                        case "DESC":
                            colEnts = colEnts.OrderByDescending(x => x.Properties.TryGetValue(orderProperty, out var orderValue) ? orderValue.PropertyAsObject : null).ToList();
                            break;
                        default:
                            break;
                    }
                }


            }
            catch (Exception)
            {

            }
            return colEnts;

        }

        /// <summary>
        /// Generic typed query on the ConexionStorage account. It builds string-equality-style
        /// filters from each condition, returns an empty list without creating the table when the
        /// table does not exist, and returns null after logging on any error.
        /// </summary>
        public async Task<List<T>> ListarTablaAsync<T>(string tabla, List<beFilterConditionTableNoFiscal> conditions) where T : ITableEntity, new()
        {
            try
            {

                List<T> lEntities = new List<T>();

                string conditionComplex = null;
                string condition = null;

                for (int c = 0; c < conditions.Count; c++)
                {
                    if (c == 0)
                    {
                        conditionComplex = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                    }
                    else
                    {
                        condition = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                        conditionComplex = TableQuery.CombineFilters(conditionComplex, conditions[c].Operator, condition);
                    }
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                // The existence check separates a missing table, which gives an empty list, from a
                // failed query, which gives null. Unlike ListarTabla, no table is created.
                var exists = await table.ExistsAsync();

                if (!exists)
                    return lEntities;

                TableQuery<T> query = new TableQuery<T>().Where(conditionComplex);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);

                    lEntities.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                return lEntities;
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTablaAsync");

                return null;
            }

        }

        /// <summary>
        /// Same flow as the generic ListarTablaAsync, but entities come back as DynamicTableEntity,
        /// so callers read properties by name.
        /// </summary>
        public async Task<List<DynamicTableEntity>> ListarTablaAsync(string tabla, List<beFilterConditionTableNoFiscal> conditions)
        {
            try
            {

                List<DynamicTableEntity> lEntities = new List<DynamicTableEntity>();

                string conditionComplex = null;
                string condition = null;

                for (int c = 0; c < conditions.Count; c++)
                {
                    if (c == 0)
                    {
                        conditionComplex = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                    }
                    else
                    {
                        condition = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                        conditionComplex = TableQuery.CombineFilters(conditionComplex, conditions[c].Operator, condition);
                    }
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                var exists = await table.ExistsAsync();

                if (!exists)
                    return lEntities;

                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(conditionComplex);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);

                    lEntities.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                return lEntities;
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTablaAsync");

                return null;
            }

        }

        /// <summary>
        /// Despite its name, this method connects with ConexionStorage, the same account as
        /// ListarTablaAsync. It differs only in turning each condition Value into text first.
        /// </summary>
        public async Task<List<T>> ListarTablaComprasAsync<T>(string tabla, List<beFilterConditionTableNoFiscal> conditions) where T : ITableEntity, new()
        {
            try
            {

                List<T> lEntities = new List<T>();

                string conditionComplex = null;
                string condition = null;

                for (int c = 0; c < conditions.Count; c++)
                {
                    // A null Value becomes "" instead of failing, so the condition compares
                    // against an empty string.
                    var valueStr = conditions[c].Value?.ToString() ?? string.Empty;

                    if (c == 0)
                    {
                        conditionComplex = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, valueStr);
                    }
                    else
                    {
                        condition = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, valueStr);
                        conditionComplex = TableQuery.CombineFilters(conditionComplex, conditions[c].Operator, condition);
                    }

                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                var exists = await table.ExistsAsync();

                if (!exists )
                    return lEntities;

                TableQuery<T> query = new TableQuery<T>().Where(conditionComplex);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);

                    lEntities.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                return lEntities;
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTablaAsync");

                return null;
            }
        }

        /// <summary>
        /// An empty or null condition list returns an empty list without contacting storage. Every
        /// condition is joined with "and", and each condition's Operator is never read.
        /// </summary>
        public async Task<List<T>> ListarTablaComprasAsync_<T>(string tabla, List<beFilterConditionTableNoFiscal> conditions) where T : ITableEntity, new()
        {
            try
            {
                List<T> lEntities = new List<T>();

                if (conditions == null || !conditions.Any())
                    return lEntities;

                // Aggregate folds left, so three conditions become "((a) and (b)) and (c)"; it is
                // never called with an empty sequence because of the check above.
                string conditionComplex = conditions
                    .Select(c =>
                    {
                        var valueStr = c.Value?.ToString() ?? string.Empty;
                        return TableQuery.GenerateFilterCondition(c.Columna, c.OComparation, valueStr);
                    })
                    .Aggregate((current, next) => TableQuery.CombineFilters(current, "and", next));

                var storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                var tableClient = storageAccount.CreateCloudTableClient();
                var table = tableClient.GetTableReference(tabla);

                if (!await table.ExistsAsync())
                    return lEntities;

                var query = new TableQuery<T>().Where(conditionComplex);
                TableContinuationToken token = null;

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);
                    lEntities.AddRange(seg.Results);
                    token = seg.ContinuationToken;
                } while (token != null);

                return lEntities;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarTablaComprasAsync");
                return null;
            }
        }



        /// <summary>
        /// Differs from ListarTablaAsync only in typing one column: a "Numero" condition whose
        /// Value is an int produces a numeric filter, so it matches properties stored as Int32.
        /// </summary>
        public async Task<List<T>> ListarTablaAsync_2<T>(string tabla, List<beFilterConditionTableNoFiscal> conditions) where T : ITableEntity, new()
        {
            try
            {
                List<T> lEntities = new List<T>();

                string conditionComplex = null;
                string condition = null;

                for (int c = 0; c < conditions.Count; c++)
                {
                    var valueStr = conditions[c].Value is int ? conditions[c].Value.ToString() : conditions[c].Value.ToString();

                    // For Value 7 this gives "Numero eq 7" instead of "Numero eq '7'". A
                    // string-typed filter would not match an integer property. A null Value makes
                    // the ToString above throw, so the method logs and returns null.
                    if (conditions[c].Columna == "Numero" && conditions[c].Value is int)
                    {
                        condition = TableQuery.GenerateFilterConditionForInt(conditions[c].Columna, conditions[c].OComparation, Convert.ToInt32(valueStr));
                    }
                    else
                    {
                        condition = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, valueStr);
                    }

                    if (c == 0)
                    {
                        conditionComplex = condition;
                    }
                    else
                    {
                        conditionComplex = TableQuery.CombineFilters(conditionComplex, conditions[c].Operator, condition);
                    }
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                var exists = await table.ExistsAsync();

                if (!exists)
                    return lEntities;

                TableQuery<T> query = new TableQuery<T>().Where(conditionComplex);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);

                    lEntities.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                return lEntities;
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTablaAsync");

                return null;
            }
        }

        /// <summary>
        /// Collects every matching entity through all pages, then keeps only the ten newest by
        /// service Timestamp.
        /// </summary>
        public async Task<List<T>> ListarUltimosRegistrosAsync<T>(string tabla, List<beFilterConditionTableNoFiscal> conditions) where T : ITableEntity, new()
        {
            try
            {

                List<T> lEntities = new List<T>();

                string conditionComplex = null;
                string condition = null;

                for (int c = 0; c < conditions.Count; c++)
                {
                    if (c == 0)
                    {
                        conditionComplex = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                    }
                    else
                    {
                        condition = TableQuery.GenerateFilterCondition(conditions[c].Columna, conditions[c].OComparation, conditions[c].Value);
                        conditionComplex = TableQuery.CombineFilters(conditionComplex, conditions[c].Operator, condition);
                    }
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                var exists = await table.ExistsAsync();

                if (!exists)
                    return lEntities;

                TableQuery<T> query = new TableQuery<T>().Where(conditionComplex);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);

                    lEntities.AddRange(seg.Results);

                    token = seg.ContinuationToken;
                } while (token != null);

                // With 25 matches, the result is the 10 most recent in descending Timestamp order;
                // with fewer than ten, all of them are returned.
                return lEntities.OrderByDescending(e => e.Timestamp).Take(10).ToList();
            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarUltimosRegistrosAsync");

                return null;
            }

        }

        /// <summary>
        /// Synchronous counterpart of ListarTablaAsync for DynamicTableEntity that takes a table
        /// name. It performs no existence check, so any storage error surfaces as null after
        /// logging under "ListarTabla".
        /// </summary>
        public List<DynamicTableEntity> ListarTablaTurno(string tabla, List<beFilterConditionTableNoFiscal> conditions)
        {
            try
            {

                var colEnts = new List<DynamicTableEntity>();
                string Filter = null;
                string Filter2 = null;

                for (int i = 0; i < conditions.Count; i++)
                {
                    if (i == 0)
                    {

                        Filter = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation,
                            conditions[i].Value);
                    }
                    else
                    {
                        Filter2 = TableQuery.GenerateFilterCondition(conditions[i].Columna,
                            conditions[i].OComparation, conditions[i].Value);

                        Filter = TableQuery.CombineFilters(Filter, conditions[i].Operator, Filter2);
                    }
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);

                CloudTableClient tableClient = storageAccount.CreateCloudTableClient();
                CloudTable table = tableClient.GetTableReference(tabla);

                //Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = table.ExecuteQuerySegmented(query, token);
                    token = seg.ContinuationToken;
                    colEnts.AddRange(seg.Results);
                } while (token != null);

                return colEnts;

            }
            catch (Exception ex)
            {

                GuardarLog(ex, "ListarTabla");

                return null;
            }

        }

        /// <summary>
        /// Deletes the entity whose partition key is Lista.codigo and row key is Lista.Ruc. The "*"
        /// ETag makes the delete unconditional, whatever version is currently stored.
        /// </summary>
        public bool EliminarRegistroTablaResumen(beResumen Lista, CloudTable table)
        {
            bool resp = false;
            try
            {
                //Creacion del objeto que se eliminara
                var deleteoperation = TableOperation.Delete(new TableEntity(Lista.codigo, Lista.Ruc) { ETag = "*" });
                //Eliminaccion del dato
                table.Execute(deleteoperation);
                resp = true;
                return resp;
            }
            catch (Microsoft.WindowsAzure.Storage.StorageException ex)
            {
                //Caso de que el servidor no haya encontrado el servidor
                if (ex.RequestInformation.HttpStatusCode == 404)
                {
                    // Every StorageException, including 404, returns false. Exceptions of other
                    // types are not caught and reach the caller.
                    resp = false;
                }

                return resp;
            }
        }
        #endregion

        /// <summary>
        /// Masks the part before the first "@" in place: it keeps the first character and, for long
        /// enough names, the last three, and replaces the rest with '*'.
        /// </summary>
        public void Enmascarar(ref string correo)
        {
            string valor = correo;
            string[] partes = valor.Split('@');
            int desde = 1;
            int hasta = 3;
            int longitud;
            // For "abcdefgh@d", the length 8 exceeds 4, so longitud is 4 and the result is
            // "a****fgh@d". For "abc@d", longitud falls back to 1 and the result is "a*c@d".
            if (partes[0].Length > desde + hasta)
            {
                longitud = partes[0].Length - hasta - desde;
            }
            else
            {
                longitud = 1;
            }

            // Remove and Insert use the same start and count, so the local part keeps its original
            // length.
            partes[0] = partes[0].Remove(desde, longitud).Insert(desde, new String('*', longitud));

            valor = string.Join("@", partes);

            correo = valor;
        }

        /// <summary>
        /// Starts a process, blocks until it exits, and returns true only for exit code 0. Any
        /// failure to start it, or while waiting, is logged and gives false.
        /// </summary>
        public bool EjecutarPrograma(string rutaPrograma, string arguments = null)
        {
            Boolean valor = false;
            Process proceso = new Process();



            try
            {

                // GuardarLog accepts only an Exception, so progress messages are wrapped in new
                // Exception objects just to carry their text into the log.
                GuardarLog(new Exception("entro a " + rutaPrograma + " " + arguments), "EjecutarPrograma");
                proceso = Process.Start(rutaPrograma, arguments);
                GuardarLog(new Exception(String.Format("se ejecutó {0} {1} -> {2}", rutaPrograma, arguments, proceso)), "EjecutarPrograma");
                // Polling every 500 ms blocks the calling thread for as long as the child process
                // runs.
                while (!proceso.HasExited)
                {
                    Thread.Sleep(500);
                }
                valor = proceso.ExitCode == 0;

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "EjecutarPrograma " + rutaPrograma + " " + arguments);
            }
            finally
            {
                proceso?.Close();
                proceso?.Dispose();
            }

            return valor;
        }


        /// <summary>
        /// Sends a UTF-8 message body to a Service Bus queue named from the type and queue name.
        /// The method contains no await, so the send finishes before the returned task completes.
        /// </summary>
        public async Task EnviarBus(string ColaNombre, string ColaMensaje, string tipoCola = "XML")
        {
            try
            {
                // The queue name is lowercased and built as type-web-name: ("Facturas", msg) with
                // the default type gives "xml-web-facturas".
                var queueClient = QueueClient.CreateFromConnectionString(CadenaBus, tipoCola.ToLower() + "-web-" + ColaNombre.ToLower());

                BrokeredMessage enviar = new BrokeredMessage(new MemoryStream(Encoding.UTF8.GetBytes(ColaMensaje)));

                queueClient.Send(enviar);
                queueClient.Close();
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "EnviarCola");
            }
        }
        /// <summary>
        /// Takes a Base64 payload, decodes it as code page 1252 text, and sends it re-encoded as
        /// UTF-8 to the queue named type-api-name. It returns 1 once the send finishes and 0 on any
        /// error, including invalid Base64.
        /// </summary>
        public int EnviarBus_VFP(string ColaNombre, string ColaMensaje, string tipoCola = "XML")
        {
            int Retorno = 0;
            try
            {
                // FromBase64String throws on malformed input, which the catch turns into the 0
                // result.
                byte[] data = System.Convert.FromBase64String(ColaMensaje);

                string texto = Encoding.GetEncoding(1252).GetString(data);

                var queueClient = QueueClient.CreateFromConnectionString(CadenaBus, tipoCola.ToLower() + "-api-" + ColaNombre.ToLower());

                BrokeredMessage enviar = new BrokeredMessage(new MemoryStream(Encoding.UTF8.GetBytes(texto)));

                queueClient.Send(enviar);
                queueClient.Close();
                Retorno = 1; //EXITO

            }
            catch (Exception ex)
            {
                Retorno = 0; //ERROR
                GuardarLog(ex, "EnviarCola");
            }

            return Retorno;
        }
        /// <summary>
        /// Instead of sending the payload itself, this method stores it as a blob and enqueues its
        /// path on the "api-bus" storage queue.
        /// </summary>
        public int EnviarQueue_VFP(string NombreJson, string ColaMensaje, string tipoCola = "XML")
        {
            int Retorno = 0;
            try
            {
                byte[] data = System.Convert.FromBase64String(ColaMensaje);

                string texto = Encoding.GetEncoding(1252).GetString(data);

                // The bytes are re-encoded with the same code page they were decoded with, so the
                // blob receives the payload in code page 1252 rather than UTF-8.
                MemoryStream enviar = new MemoryStream(Encoding.GetEncoding(1252).GetBytes(texto));

                // Result blocks until the upload finishes; a null Uri means the upload failed and
                // is turned into an exception so the method returns 0.
                if (SubirBlobFromStream(ObtenerContenedorQuarebexDoc(), "fe", "BUSJSON/", NombreJson, enviar).Result == null) //Subir el archivo
                {
                    throw new Exception("No se pudo subir fe/BUSJSON/" + NombreJson);
                }

                // If QueueEsavdoc returns null, AddMessage throws on the null queue, and the
                // method also returns 0.
                AddMessage(QueueEsavdoc("api-bus"), "fe/BUSJSON/" + NombreJson);

                // Returns 1 once the upload has finished and the queue message added, and 0 if
                // decoding, uploading or queueing fails. Consumers read the blob path from the
                // message text, not the content.
                Retorno = 1;

            }
            catch (Exception ex)
            {
                Retorno = 0;
                GuardarLog(ex, "EnviarColaQueue");
            }

            return Retorno;
        }

        #region Queue

        /// <summary>
        /// Builds a client from ConexionStorage on every call.
        /// </summary>
        public CloudQueue QueueEsavdoc(string QueueName)
        {
            // Retrieve storage account from connection string.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConexionStorage);
            // Create the queue client.
            CloudQueueClient queueClient = storageAccount.CreateCloudQueueClient();
            CloudQueue queue = queueClient.GetQueueReference(QueueName);

            // Create the queue if it does not exist
            var retorno = queue.CreateIfNotExistsAsync();
            // Waits, polling every 500 ms, for the create-if-missing call to end before checking
            // existence. The queue is returned only when it is confirmed to exist, otherwise null.
            while (!retorno.IsCompleted)
            {
                System.Threading.Thread.Sleep(500);
            }
            if (queue.Exists())
            {
                return queue;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a message only when the queue exists and does nothing otherwise, so a missing queue
        /// is not reported to the caller. Passing a null queue throws.
        /// </summary>
        public void AddMessage(CloudQueue Queue, string contenido, TimeSpan? timeToLive = null)
        {
            if (Queue.Exists())
            {
                CloudQueueMessage message = new CloudQueueMessage(contenido);

                // Without a time-to-live, the service's default lifetime applies; otherwise the
                // given TimeSpan is sent with the message.
                if (timeToLive == null)
                {
                    Queue.AddMessage(message, null, null);
                }
                else
                {
                    Queue.AddMessage(message, (TimeSpan)timeToLive, null);

                }
            }
        }
        #endregion

        #region Blob

        /// <summary>
        /// Exposes the ConnStorage setting to callers that build their own storage clients.
        /// </summary>
        public string ConexionPublic()
        {
            return ConexionStorage;
        }

        /// <summary>
        /// The client is built from a connection string, so it can generate SAS URIs when that
        /// string includes the account key.
        /// </summary>
        public BlobClient GetBlob(string BlobName)
        {
            return new BlobClient(ConexionStorage, ContenedorStorageQuarebexDoc, BlobName);
        }

        /// <summary>
        /// Generates a SAS for a single blob ("b" resource) from the shared key. It returns null,
        /// after writing a console message, when the client lacks shared-key credentials.
        /// </summary>
        public static Uri GetServiceSasUriForBlob(BlobClient blobClient,
                                          string storedPolicyName = null)
        {
            // Check whether this BlobClient object has been authorized with Shared Key.
            if (blobClient.CanGenerateSasUri)
            {
                BlobSasBuilder sasBuilder = new BlobSasBuilder()
                {
                    BlobContainerName = blobClient.GetParentBlobContainerClient().Name,
                    BlobName = blobClient.Name,
                    Resource = "b"
                };

                // Without a stored policy, the token grants read access only and expires one year
                // from now in UTC; with a stored policy, permissions and expiry come from that
                // policy.
                if (storedPolicyName == null)
                {
                    sasBuilder.ExpiresOn = DateTimeOffset.UtcNow.AddYears(1);
                    sasBuilder.SetPermissions(BlobSasPermissions.Read);
                }
                else
                {
                    sasBuilder.Identifier = storedPolicyName;
                }

                Uri sasURI = blobClient.GenerateSasUri(sasBuilder);
                return sasURI;
            }
            else
            {
                Console.WriteLine(@"BlobClient must be authorized with Shared Key 
                          credentials to create a service SAS.");
                return null;
            }
        }

        /// <summary>
        /// Lists all blobs under rutaBase, including nested ones, in the ContenedorStorageCompras
        /// container on the ConexionStorage account. It returns full names that end with tipo,
        /// compared case-insensitively, so ".xml" matches "a/b/F.XML".
        /// </summary>
        public List<string> ObtenerListaArchivos(string rutaBase, string tipo)
        {
            List<string> archivos = new List<string>();

            var blobContainerClient = new BlobContainerClient(ConexionStorage, ContenedorStorageCompras);

            var blobs = blobContainerClient.GetBlobs(BlobTraits.None, BlobStates.None, rutaBase);

            foreach (var item in blobs)
            {
                if (item.Name.EndsWith(tipo, StringComparison.OrdinalIgnoreCase))
                {
                    archivos.Add(item.Name);
                }
            }

            return archivos;
        }

        /// <summary>
        /// Returns the blob's creation time as a DateTime with UTC kind. A missing blob makes
        /// GetProperties throw to the caller.
        /// </summary>
        public DateTime ObtenerFechaArchivo( string nombreArchivo)
        {
            var xmlClient = new BlobContainerClient(ConexionStorage, ContenedorStorageCompras);

            BlobClient blobClient = xmlClient.GetBlobClient(nombreArchivo);
            DateTimeOffset createdDateTimeOffset = blobClient.GetProperties().Value.CreatedOn;

            DateTime createdDateTimeUTC = createdDateTimeOffset.UtcDateTime;

            return createdDateTimeUTC; 
        }




        #endregion

        /// <summary>
        /// Reads every entity in the table with no filter, after creating the table if needed.
        /// Errors are rethrown wrapped in a new exception instead of returning null.
        /// </summary>
        public async Task<List<DynamicTableEntity>> ListarTablaAllAsync(CloudTable table)
        {
            table.CreateIfNotExists();

            //Lista a devolver
            var resp = new List<DynamicTableEntity>();

            try
            {
                //Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>();

                TableContinuationToken token = null;

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);
                    token = seg.ContinuationToken;
                    resp.AddRange(seg.Results);

                } while (token != null);

                return resp;
            }
            catch (Exception ex)
            {
                throw new Exception("Error al listar la tabla", ex);

            }
        }

        /// <summary>
        /// Asynchronous version of the two-column ListarTabla: same filters, paging and
        /// null-on-failure result, with table creation done synchronously before the try.
        /// </summary>
        public async Task<List<DynamicTableEntity>> ListarTablaProveedor(CloudTable table, string columna, string key, string columna2 = null, string key2 = null)
        {
            //Instancia para determinar la tabla y crearla en caso de que no exista
            table.CreateIfNotExists();

            //Lista a devolver
            var resp = new List<DynamicTableEntity>();

            try
            {
                //Creacion de la condicion
                string Filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);

                //Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(Filter);

                if (columna2 != null)
                {
                    //Creacion de la condicion
                    string Filter2 = TableQuery.GenerateFilterCondition(columna2, QueryComparisons.Equal, key2);
                    query = new TableQuery<DynamicTableEntity>().Where(TableQuery.CombineFilters(Filter, "and", Filter2));
                }

                TableContinuationToken token = new TableContinuationToken();

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);
                    token = seg.ContinuationToken;
                    resp.AddRange(seg.Results);
                } while (token != null);

                return resp;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Overload resolution picks this method when dato's static type is Autenticacion. It runs
        /// the same merge as the DynamicTableEntity overload, but synchronously.
        /// </summary>
        public bool InsertarOActualizarTabla(CloudTable table, Autenticacion dato)
        {
            bool resp = false;
            try
            {
                //Creacio de la tabla en caso de que no exista
                table.CreateIfNotExists();

                //Ingresar o combinar datos
                TableOperation insertOperation = TableOperation.InsertOrMerge(dato);

                // Execute the insert operation.
                table.Execute(insertOperation);

                resp = true;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "InsertarOActualizarTabla");
            }
            return resp;
        }
        /// <summary>
        /// Builds up to three equality filters joined with "and". The second is added only when
        /// both its column and key are non-null, and the third is compared as an integer.
        /// </summary>
        public async Task<List<DynamicTableEntity>> ListarTablaItemsProveedor(CloudTable table, string columna, string key, string columna2 = null, string key2 = null, string columna3 = null, string key3 = null)
        {
            //Instancia para determinar la tabla y crearla en caso de que no exista
            await table.CreateIfNotExistsAsync();

            // Lista a devolver
            var resp = new List<DynamicTableEntity>();

            try
            {
                // Creacion de la condicion
                string filter = TableQuery.GenerateFilterCondition(columna, QueryComparisons.Equal, key);

                if (columna2 != null && key2 != null)
                {
                    // Creacion de la condicion
                    string filter2 = TableQuery.GenerateFilterCondition(columna2, QueryComparisons.Equal, key2);
                    filter = TableQuery.CombineFilters(filter, "and", filter2);

                }

                // key3 goes through int.Parse: "3" gives "col3 eq 3", and a non-numeric key
                // throws, which the catch turns into a logged null result.
                if (columna3 != null && key3 != null)
                {
                    string Filter3 = TableQuery.GenerateFilterConditionForInt(columna3, QueryComparisons.Equal, int.Parse(key3));
                    filter = TableQuery.CombineFilters(filter, "and", Filter3);
                }

                // Creacion de la tabla temporal
                TableQuery<DynamicTableEntity> query = new TableQuery<DynamicTableEntity>().Where(filter);

                TableContinuationToken token = null;

                do
                {
                    var seg = await table.ExecuteQuerySegmentedAsync(query, token);
                    token = seg.ContinuationToken;
                    resp.AddRange(seg.Results);
                } while (token != null);

                return resp;
            }
            catch (Exception e)
            {
                GuardarLog(e, "ListarTablaItemsProveedor");
                return null;
            }
        }

        /// <summary>
        /// Only the Name of the container argument is used, to open it through the newer Blob SDK
        /// on ConexionStorage. The listing is flat, so nested blobs keep their sub-path.
        /// </summary>
        public List<string> ListarBlobs(CloudBlobContainer containerName, string prefix)
        {
            BlobServiceClient blobServiceClient = new BlobServiceClient(ConexionStorage);
            BlobContainerClient blobContainerClient = blobServiceClient.GetBlobContainerClient(containerName.Name ?? "");

            var resp = blobContainerClient.GetBlobs(prefix: prefix);
            var result = new List<string>();

            foreach (var blobItem in resp)
            {
                // Strips prefix by length: with prefix "a/", blob "a/b/c" becomes "b/c". This
                // relies on every returned name starting with prefix, which the prefix filter
                // provides.
                result.Add(blobItem.Name.Substring(prefix.Length));
            }

            return result;
        }

        /// <summary>
        /// Lists blobs under rutaBlob + "/" in the ContenedorStorageQuarebexDoc container, page by
        /// page, and returns only the last path segment of each name.
        /// </summary>
        public async Task<List<string>> ListarBlobsEnRuta(string rutaBlob)
        {
            var client = new BlobServiceClient(ConexionStorage);
            var containerClient = client.GetBlobContainerClient(ContenedorStorageQuarebexDoc);

            var archivos = new List<string>();
            try
            {
                var resultSegment = containerClient.GetBlobsAsync(BlobTraits.None, BlobStates.None,prefix: rutaBlob+"/").AsPages();
                await foreach (Azure.Page<BlobItem> blobPage in resultSegment)
                {
                    foreach (BlobItem blobItem in blobPage.Values)
                    {
                        // For "fe/x/y.xml", this keeps "y.xml". Blobs in different subfolders that
                        // share a file name therefore produce repeated entries.
                        var nombreArchivo = blobItem.Name.Split('/').Last();
                        if (!string.IsNullOrWhiteSpace(nombreArchivo))
                        {
                            archivos.Add(nombreArchivo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the class and failing method names, and the list
                // collected so far is still returned.
                using var log = new StreamWriter(RutaLog, true);
                {
                    await log.WriteLineAsync(DateTime.Now.ToString());
                    await log.WriteLineAsync(GetType().ToString() + "-" + ex.TargetSite.Name);
                    await log.WriteLineAsync(ex.Message);
                    await log.WriteLineAsync(ex.StackTrace);
                    await log.WriteLineAsync("-----------------------------------");
                }
            }

            return archivos;
        }

        /// <summary>
        /// Public instance copies of three URL settings; each is null when its key is missing from
        /// configuration.
        /// </summary>
        public string url = ConfigurationManager.AppSettings["Url.RecuperarContrasena"];
        public string Urltoken = ConfigurationManager.AppSettings["Url.TokenProveedor"];
        public string urlCorreoBienvenida = ConfigurationManager.AppSettings["Url.CorreoBienvenida"];

        #region  Property

        /// <summary>
        /// Private settings used by the path, storage and bus methods above. A missing AppSettings
        /// key yields null, which string concatenation treats as empty but which Replace or Parse
        /// calls will reject.
        /// </summary>
        private static string RutaCadena =  ConfigurationManager.AppSettings["RutaLog"];
        private static string UrlServicioTokenSunat = ConfigurationManager.AppSettings["UrlServicioTokenSunat"];

        private static string RutaCompras = ConfigurationManager.AppSettings["RutaCompras"];
        private static string RutaComprasStorage  = ConfigurationManager.AppSettings["RutaComprasStorage"];
        private static string ApiSendInBlue = ConfigurationManager.AppSettings["ApiSendInBlue"];
        private static string RutaGeneradoQuarebexDoc = ConfigurationManager.AppSettings["RutaGeneradoQuarebexDoc"];

        private static string ConexionStorageCompras = ConfigurationManager.AppSettings["ConnStorageCompras"];
        private static string ContenedorStorage = ConfigurationManager.AppSettings["ContenedorStorage"];
        private static string ContenedorStorageQuarebexDoc = ConfigurationManager.AppSettings["ContenedorStorageQuarebexDoc"];
        private static string ContenedorStorageCompras = ConfigurationManager.AppSettings["ContenedorStorageCompras"];


        /// <summary>
        /// Base folder prefixed by the four-argument DescargaBlob and by DescargaBlobAsync. It is
        /// kept separate from the RutaStorage argument that other methods take.
        /// </summary>
        private static string RutaStorage = ConfigurationManager.AppSettings["BaseStorage"];

        public static string rutaAgregarBusquedaDNI = ConfigurationManager.AppSettings["RutaAgregarBusquedaDNI"];
        public static string rutaDNIProcesados = ConfigurationManager.AppSettings["RutaDNIProcesados"];

        /// <summary>
        /// Service Bus connection string used by both EnviarBus methods to create their queue
        /// clients.
        /// </summary>
        private static string  CadenaBus = ConfigurationManager.AppSettings["ConnBus"];

        #endregion

    }
}
