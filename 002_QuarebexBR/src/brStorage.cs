/*
 * Reads stored documents and keeps table records for callers, using storage helpers inherited from
 * brGenerico. PdfObtener, XmlObtener and CdrObtener first check the path pieces. Each one then
 * prefers a file in the local generated folder and otherwise downloads the blob, and returns the
 * bytes as base64 text or null. Other methods write and read two Azure tables: password-change
 * requests keyed by a new GUID, and provider tokens whose code is AES-encrypted with a configured
 * key. The static report methods turn lists of filter conditions into one OData filter string,
 * page through a table with continuation tokens and copy each entity into a DataTable. Most
 * failures are caught and logged, either appended to RutaLog or sent through GuardarLog, and the
 * caller receives null, false, an empty string or an unfilled object.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Queues;
using Azure.Storage.Sas;
using Quarebex.BE;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Microsoft.Azure.Cosmos.Table;
using Microsoft.Azure.Cosmos.Table.Protocol;

using Azure.Storage;
using Azure.Storage.Blobs.Specialized;
using Microsoft.Azure.Cosmos.Table.Queryable;

using System.Threading.Tasks;

namespace Quarebex.BR
{
    /// <summary>
    /// Instance methods use members inherited from brGenerico (RutaLog, TablaQuarebexDoc,
    /// ListarTabla, DescargaBlob and the insert and delete helpers). The static report methods
    /// create their own brGenerico only to read the connection string.
    /// </summary>
    public class brStorage : brGenerico
    {
        /// <summary>
        /// Returns the PDF as base64, or null when validation fails, the blob is empty or an
        /// exception is caught. The same seven path pieces build both the local folder path and the
        /// blob path, so they must match how the document was first stored.
        /// </summary>
        public string PdfObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            // Validation runs before any path is built, so a piece such as ".." or one containing
            // a separator can never reach the file system or the blob name.
            if (!SegmentosRutaValidos(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc))
            {
                return null;
            }

            //Obtener la ruta de la carpeta NOCR
            string rutaBlob = Pais + "/" + emisorId + "/" + Anio + "/" + Mes + "/" + Dia + "/" + tipoDoc + "/" + nombreArchivo;

            // GetRutaGenerado decides the local folder. A file found there wins over the blob, so
            // a locally generated copy is served even if the stored blob differs.
            string PathGenerado = GetRutaGenerado(Pais, emisorId, Anio, Mes, Dia, tipoDoc, nombreArchivo);

            //Declarar
            string arch = null;

            try
            {
                // Only a file that already exists locally is read from disk. In every other case
                // the blob is downloaded into memory, and nothing is written back to disk.
                if (File.Exists(Path.Combine(PathGenerado, nombreArchivo + ".pdf")) == false)
                {
                    MemoryStream stream = new MemoryStream();

                    // Only the folder path is upper-cased, so Pais "pe" becomes "PE/..." while
                    // nombreArchivo + ".pdf" keeps its case. The folder path also ends with
                    // nombreArchivo as its last segment.
                    DescargaBlob(ObtenerContenedorQuarebexDoc(), stream, rutaBlob.ToUpper(), nombreArchivo + ".pdf");

                    stream.Position = 0;
                    // ToArray copies the whole buffer whatever Position holds. A download that
                    // wrote nothing gives an empty array, and the method then returns null.
                    byte[] bytes = stream.ToArray();

                    //Obtenemos el base64 string en base al parametro enviado
                    if ((bytes ?? new byte[0]).Length > 0)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
                else
                {
                    // File.ReadAllBytes never returns null, so a zero-byte local file yields an
                    // empty string here, while an empty blob yields null.
                    byte[] bytes = File.ReadAllBytes(PathGenerado + "/" + nombreArchivo + ".pdf");

                    //Obtenemos el base64 string en base al parametro enviado
                    if (bytes != null)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log file is opened in append mode for each failure. If RutaLog itself cannot
                // be written, that exception leaves this method uncaught.
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("PdfStorage - Obtener");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return arch;
        }

        /// <summary>
        /// Works like PdfObtener, with the ".xml" extension. It returns the XML bytes as base64 and
        /// does not parse or check them.
        /// </summary>
        public string XmlObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            if (!SegmentosRutaValidos(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc))
            {
                return null;
            }
            //Obtener la ruta de la carpeta NOCR
            string rutaBlob = Pais + "/" + emisorId + "/" + Anio + "/" + Mes + "/" + Dia + "/" + tipoDoc + "/" + nombreArchivo;

            string PathGenerado = GetRutaGenerado(Pais, emisorId, Anio, Mes, Dia, tipoDoc, nombreArchivo);

            //Declarar
            string arch = null;

            try
            {
                if (File.Exists(Path.Combine(PathGenerado, nombreArchivo + ".xml")) == false)
                {
                    MemoryStream stream = new MemoryStream();

                    DescargaBlob(ObtenerContenedorQuarebexDoc(), stream, rutaBlob.ToUpper(), nombreArchivo + ".xml");

                    stream.Position = 0;
                    byte[] bytes = stream.ToArray();

                    //Obtenemos el base64 string en base al parametro enviado
                    if ((bytes ?? new byte[0]).Length > 0)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(PathGenerado + "/" + nombreArchivo + ".xml");

                    //Obtenemos el base64 string en base al parametro enviado
                    if (bytes != null)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("XmlStorage - Obtener");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return arch;
        }

        /// <summary>
        /// Returns the ".zip" whose name is nombreArchivo with an "R-" prefix, for example
        /// "R-F001.zip" for "F001". The archive bytes are encoded unchanged, with no unzipping.
        /// </summary>
        public string CdrObtener(string nombreArchivo, string emisorId, string Pais, string Anio, string Mes, string Dia, string tipoDoc)
        {
            if (!SegmentosRutaValidos(nombreArchivo, emisorId, Pais, Anio, Mes, Dia, tipoDoc))
            {
                return null;
            }
            //Obtener la ruta de la carpeta NOCR
            string rutaBlob = Pais + "/" + emisorId + "/" + Anio + "/" + Mes + "/" + Dia + "/" + tipoDoc + "/" + nombreArchivo;

            string PathGenerado = GetRutaGenerado(Pais, emisorId, Anio, Mes, Dia, tipoDoc, nombreArchivo);

            //Declarar
            string arch = null;

            try
            {
                if (File.Exists(Path.Combine(PathGenerado, "R-" + nombreArchivo + ".zip")) == false)
                {
                    MemoryStream stream = new MemoryStream();
                    DescargaBlob(ObtenerContenedorQuarebexDoc(), stream, rutaBlob.ToUpper(), "R-" + nombreArchivo + ".zip");

                    stream.Position = 0;
                    byte[] bytes = stream.ToArray();

                    //Obtenemos el base64 string en base al parametro enviado
                    if ((bytes ?? new byte[0]).Length > 0)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(PathGenerado + "/R-" + nombreArchivo + ".zip");

                    //Obtenemos el base64 string en base al parametro enviado
                    if (bytes != null)
                    {
                        arch = Convert.ToBase64String(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("CdrStorage - Obtener");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }


            return arch;
        }

        /// <summary>
        /// Returns false as soon as one piece is exactly "." or "..", or contains any character
        /// from Path.GetInvalidFileNameChars. That set includes '/' (and '\' on Windows), so a
        /// piece can never add extra folder levels.
        /// </summary>
        private static bool SegmentosRutaValidos(params string[] segmentos)
        {
            foreach (string segmento in segmentos)
            {
                // A null piece is accepted. In the blob path it then concatenates as empty text,
                // so the path gets an empty segment between two slashes.
                if (segmento == null)
                {
                    continue;
                }
                // Example: Mes "05" passes, Dia ".." fails, and nombreArchivo "a/b" fails because
                // of the '/'.
                if (segmento == "." || segmento == ".." || segmento.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stores a new request row in the "SolicitudesCambioContrasena" table and returns it. It
        /// returns null if InsertarTablaResumen reports false or anything throws.
        /// </summary>
        public beResumen ResumenGuardarTabla(string ruc, string usuario)
        {
            //Respuesta
            beResumen respuesta = null;
            // A new GUID is both codigo and PartitionKey. Each call therefore makes a separate
            // row, even for the same ruc, and the code given to the caller is the key used to look
            // it up later.
            string codigo = Guid.NewGuid().ToString();
            try
            {
                //Inicializamos el objeto
                beResumen objResumen = new beResumen()
                {
                    codigo = codigo,
                    PartitionKey = codigo,
                    Ruc = ruc,
                    RowKey = ruc,
                    Usuario = usuario
                };

                //Insertamos el objeto
                if (InsertarTablaResumen(TablaQuarebexDoc("SolicitudesCambioContrasena"), objResumen))
                {
                    //Respuesta
                    respuesta = objResumen;
                }


            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("ResumenTabla - Guardar");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return respuesta;
        }

        /// <summary>
        /// Looks up request rows whose "codigo" column equals the given code. When none match, or
        /// the lookup throws before a match, the result is the empty beResumen created at the
        /// start, not null.
        /// </summary>
        public beResumen SolicitudListarCodigo(string codigo)
        {
            /*Respuesta*/
            List<beResumen> lstResumen = new List<beResumen>();
            beResumen respuesta = new beResumen();
            try
            {
                //Consultamos
                var consulta = ListarTabla(TablaQuarebexDoc("SolicitudesCambioContrasena"), "codigo", codigo, null, null);
                /*Respuesta*/
                foreach (var lista in consulta)
                {
                    // Each match overwrites respuesta, so with several matches the last one
                    // enumerated is returned. A row without a "Usuario" property throws
                    // KeyNotFoundException, which the catch logs.
                    lstResumen.Add(respuesta = new beResumen()
                    {
                        codigo = lista.PartitionKey,
                        Ruc = lista.RowKey,
                        Usuario = lista.Properties["Usuario"].StringValue
                    });
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("SolicitudCodigo - CambioContraseña");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return respuesta;
        }

        /// <summary>
        /// Finds request rows by "codigo" and passes the last one found to
        /// EliminarRegistroTablaResumen. It returns that method's result, or false when anything
        /// throws.
        /// </summary>
        public bool EliminarRegistroTabla(string codigo)
        {
            //Respuesta
            bool respuesta = false;

            /*Respuesta*/
            List<beResumen> lstResumen = new List<beResumen>();
            // Starts as an empty object, with keys only after a match fills it. So with no match,
            // the delete helper receives an object whose PartitionKey and RowKey were never set
            // here.
            beResumen respuestabeResumen = new beResumen();

            try
            {
                //Consultamos
                var consulta = ListarTabla(TablaQuarebexDoc("SolicitudesCambioContrasena"), "codigo", codigo, null, null);
                /*Respuesta*/
                foreach (var lista in consulta)
                {
                    lstResumen.Add(respuestabeResumen = new beResumen()
                    {
                        codigo = lista.PartitionKey,
                        Ruc = lista.RowKey,
                        Usuario = lista.Properties["Usuario"].StringValue
                    });
                }
                //Eliminamos
                respuesta = EliminarRegistroTablaResumen(respuestabeResumen, TablaQuarebexDoc("SolicitudesCambioContrasena"));

            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("EliminarRegistro - CambioContraseña");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return respuesta;
        }

        /// <summary>
        /// Returns every entity in tableName that matches the conditions, one DataTable row per
        /// entity. It returns null after logging any failure.
        /// </summary>
        public static DataTable ListarTablaReporte(string tableName, List<beFilterConditionTableNoFiscal> conditions)
        {
            //Primero creamos la tabla
            DataTable datos = new DataTable();

            try
            {
                //Traemos la conexion
                string resp = new brGenerico().ConexionPublic();

                //Inicializamos la tabla Cloud
                var cuenta = CloudStorageAccount.Parse(resp);

                //Create the table client.
                CloudTableClient tableClient = cuenta.CreateCloudTableClient();

                // Create a table client for interacting with the table service
                CloudTable tabla = tableClient.GetTableReference(tableName);

                //Tomas las condiciones;
                string where = null;
                string condicion = null;

                // Conditions chain from left to right, and each later condition joins with its own
                // Operator. The first condition's Operator is ignored. Example: [A eq 1, and B eq
                // 2, or C eq 3] becomes ((A eq 1) and (B eq 2)) or (C eq 3).
                for (int i = 0; i < conditions.Count; i++)
                {
                    if (i == 0)
                    {
                        // The runtime type of Value picks the generator: bool and DateTime get
                        // typed literals, and anything else goes to the string overload. A null
                        // Value throws at GetType and the method returns null.
                        if (conditions[i].Value.GetType() == typeof(bool))
                        {
                            condicion = TableQuery.GenerateFilterConditionForBool(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else if (conditions[i].Value.GetType() == typeof(DateTime))
                        {
                            condicion = TableQuery.GenerateFilterConditionForDate(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else
                        {
                            condicion = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        where = condicion;
                    }
                    else
                    {
                        if (conditions[i].Value.GetType() == typeof(bool))
                        {
                            condicion = TableQuery.GenerateFilterConditionForBool(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else if (conditions[i].Value.GetType() == typeof(DateTime))
                        {
                            condicion = TableQuery.GenerateFilterConditionForDate(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else
                        {
                            condicion = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        string condition = condicion;
                        where = TableQuery.CombineFilters(where, conditions[i].Operator, condition);
                    }
                }

                // With an empty condition list, where stays null and the query has no filter, so
                // the whole table is read.
                TableQuery<DynamicTableEntity> tQuery = new TableQuery<DynamicTableEntity>().Where(where);

                // An empty token fetches the first page. The service returns a null token on the
                // last page, which ends the loop.
                TableContinuationToken Token = new TableContinuationToken(); //Non-null only if more results are available
                do
                {
                    TableQuerySegment<DynamicTableEntity> Respuesta = tabla.ExecuteQuerySegmented(tQuery, Token);
                    Token = Respuesta.ContinuationToken;
                    foreach (DynamicTableEntity Entidad in Respuesta)
                    {
                        DataRow registros = datos.NewRow();

                        // Properties holds only custom columns; PartitionKey, RowKey and Timestamp
                        // are separate members and never become columns. A column is created the
                        // first time any entity shows that name.
                        foreach (KeyValuePair<string, EntityProperty> Propiedad in Entidad.Properties.ToList())
                        {
                            if (!datos.Columns.Contains(Propiedad.Key))
                            {
                                datos.Columns.Add(Propiedad.Key);
                            }
                            // Columns added this way have DataTable's default string type. A row
                            // whose entity lacks a column that another entity introduced is left
                            // DBNull in that cell.
                            registros[Propiedad.Key] = Propiedad.Value.PropertyAsObject;
                        }
                        datos.Rows.Add(registros);
                    }
                } while (Token != null);



                return datos;
            }
            catch (Exception ex)
            {
                // Failures go through GuardarLog with the tag "ListarReporte" instead of RutaLog,
                // and the caller cannot tell them apart from a failed connection.
                new brGenerico().GuardarLog(ex, "ListarReporte");
                return null;
            }
        }

        /// <summary>
        /// Builds the filter as (all "and" conditions joined with and) and (all "or" conditions
        /// joined with or), whatever order the list has. It returns null after logging any failure.
        /// </summary>
        public static DataTable ListarTablaReportePorOperador(string tableName, List<beFilterConditionTableNoFiscal> conditions)
        {
            //Primero creamos la tabla
            DataTable datos = new DataTable();

            try
            {
                //Traemos la conexion
                string resp = new brGenerico().ConexionPublic();

                //Inicializamos la tabla Cloud
                var cuenta = CloudStorageAccount.Parse(resp);

                //Create the table client.
                CloudTableClient tableClient = cuenta.CreateCloudTableClient();

                // Create a table client for interacting with the table service
                CloudTable tabla = tableClient.GetTableReference(tableName);

                // Operator is compared case-sensitively against "and" and "or". A condition
                // carrying any other value, such as "And" or null, is dropped from the filter.
                List<beFilterConditionTableNoFiscal> conditionsy = conditions.Where(c => c.Operator == "and").ToList();
                List<beFilterConditionTableNoFiscal> conditionso = conditions.Where(c => c.Operator == "or").ToList();

                string wheretwo = null;
                string whereone = null;

                // The or-group builds up in wheretwo. Its first condition starts the chain, and
                // each later one joins with its own Operator, which is "or" by the split above.
                foreach (beFilterConditionTableNoFiscal conditiono in conditionso)
                {
                    string condicion;

                    if (conditiono.Value.GetType() == typeof(bool))
                    {
                        condicion = TableQuery.GenerateFilterConditionForBool(conditiono.Columna, conditiono.OComparation, conditiono.Value);
                    }
                    else if (conditiono.Value.GetType() == typeof(DateTime))
                    {
                        condicion = TableQuery.GenerateFilterConditionForDate(conditiono.Columna, conditiono.OComparation, conditiono.Value);
                    }
                    else
                    {
                        condicion = TableQuery.GenerateFilterCondition(conditiono.Columna, conditiono.OComparation, conditiono.Value);
                    }
                    string condition = condicion;

                    if (wheretwo == null)
                    {
                        wheretwo = condition;
                    }
                    else
                    {
                        whereone = "";

                        whereone = wheretwo;

                        wheretwo = "";

                        // whereone only holds the previous chain for a moment here. It is cleared
                        // again before the and-group is built.
                        wheretwo = TableQuery.CombineFilters(whereone, conditiono.Operator, condition);
                    }
                }

                // Clearing is needed: otherwise the and-group would start from the last or-chain
                // left in whereone.
                whereone = null;

                foreach (beFilterConditionTableNoFiscal conditiony in conditionsy)
                {
                    string condicion;

                    if (conditiony.Value.GetType() == typeof(bool))
                    {
                        condicion = TableQuery.GenerateFilterConditionForBool(conditiony.Columna, conditiony.OComparation, conditiony.Value);
                    }
                    else if (conditiony.Value.GetType() == typeof(DateTime))
                    {
                        condicion = TableQuery.GenerateFilterConditionForDate(conditiony.Columna, conditiony.OComparation, conditiony.Value);
                    }
                    else
                    {
                        condicion = TableQuery.GenerateFilterCondition(conditiony.Columna, conditiony.OComparation, conditiony.Value);
                    }
                    string condition = condicion;

                    if (whereone == null)
                    {
                        whereone = condition;
                    }
                    else
                    {
                        whereone = TableQuery.CombineFilters(whereone, conditiony.Operator, condition);
                    }
                }

                string where;

                where = whereone;

                // Example: [A and, B or, C and, D or] gives whereone = (A) and (C) and wheretwo =
                // (B) or (D), so the final filter is ((A) and (C)) and ((B) or (D)).
                if (wheretwo != null)
                {
                    if (whereone == null)
                    {
                        where = wheretwo;
                    }
                    else
                    {
                        where = TableQuery.CombineFilters(whereone, "and", wheretwo);
                    }
                }

                // If neither group has conditions, where is null and the whole table is read.
                TableQuery<DynamicTableEntity> tQuery = new TableQuery<DynamicTableEntity>().Where(where);

                TableContinuationToken Token = new TableContinuationToken(); //Non-null only if more results are available
                do
                {
                    TableQuerySegment<DynamicTableEntity> Respuesta = tabla.ExecuteQuerySegmented(tQuery, Token);
                    Token = Respuesta.ContinuationToken;
                    foreach (DynamicTableEntity Entidad in Respuesta)
                    {
                        DataRow registros = datos.NewRow();

                        foreach (KeyValuePair<string, EntityProperty> Propiedad in Entidad.Properties.ToList())
                        {
                            if (!datos.Columns.Contains(Propiedad.Key))
                            {
                                datos.Columns.Add(Propiedad.Key);
                            }
                            registros[Propiedad.Key] = Propiedad.Value.PropertyAsObject;
                        }
                        datos.Rows.Add(registros);
                    }
                } while (Token != null);

                return datos;
            }
            catch (Exception ex)
            {
                new brGenerico().GuardarLog(ex, "ListarTablaReportePorOperador");
                return null;
            }
        }

        /// <summary>
        /// dColumnas is an n x 2 array: [i,0] is the column name and [i,1] a format tag that fixes
        /// the column type. Only those columns are read from each entity, in that order. Filters
        /// chain as in ListarTablaReporte. Any failure returns null without logging.
        /// </summary>
        public static DataTable ListarTablaReporteColumnas(string tableName, List<beFilterConditionTableNoFiscal> conditions, dynamic[,] dColumnas, int obj)
        {
            //Primero creamos la tabla
            DataTable dt = new DataTable();

            try
            {
                //Crear las columnas

                for (int i = 0; i < dColumnas.GetLength(0); i++)
                {
                    // Both date tags give DateTime columns, "MontoTC" gives double and "NumWith0"
                    // gives int. A tag that is not a string, or is unknown, falls to the default.
                    switch (dColumnas[i, 1] as string)
                    {
                        case "FechaConHoraC":
                            {
                                dt.Columns.Add(dColumnas[i, 0], typeof(DateTime));
                                break;
                            }
                        case "FechaC":
                            {
                                dt.Columns.Add(dColumnas[i, 0], typeof(DateTime));
                                break;
                            }
                        case "MontoTC":
                            {
                                dt.Columns.Add(dColumnas[i, 0], typeof(double));
                                break;
                            }
                        case "NumWith0":
                            {
                                dt.Columns.Add(dColumnas[i, 0], typeof(int));
                                break;
                            }
                        default:
                            {
                                // The default is a string column, so any value stored there is
                                // kept as text.
                                dt.Columns.Add(dColumnas[i, 0]);
                                break;
                            }
                    }
                }

                //Traemos la conexion
                string resp = new brGenerico().ConexionPublic();

                //Inicializamos la tabla Cloud
                var cuenta = CloudStorageAccount.Parse(resp);

                //Create the table client.
                CloudTableClient tableClient = cuenta.CreateCloudTableClient();

                // Create a table client for interacting with the table service
                CloudTable tabla = tableClient.GetTableReference(tableName);

                //Tomas las condiciones;
                string where = null;
                string condicion = null;

                for (int i = 0; i < conditions.Count; i++)
                {
                    if (i == 0)
                    {
                        if (conditions[i].Value.GetType() == typeof(bool))
                        {
                            condicion = TableQuery.GenerateFilterConditionForBool(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else if (conditions[i].Value.GetType() == typeof(DateTime))
                        {
                            condicion = TableQuery.GenerateFilterConditionForDate(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else
                        {
                            condicion = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        where = condicion;
                    }
                    else
                    {
                        if (conditions[i].Value.GetType() == typeof(bool))
                        {
                            condicion = TableQuery.GenerateFilterConditionForBool(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else if (conditions[i].Value.GetType() == typeof(DateTime))
                        {
                            condicion = TableQuery.GenerateFilterConditionForDate(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        else
                        {
                            condicion = TableQuery.GenerateFilterCondition(conditions[i].Columna, conditions[i].OComparation, conditions[i].Value);
                        }
                        string condition = condicion;
                        where = TableQuery.CombineFilters(where, conditions[i].Operator, condition);
                    }
                }

                /*SEGUNDA PARTE*/
                TableQuery<TableEntity> tQuery = new TableQuery<TableEntity>().Where(where);

                // This overload takes a resolver instead of materialising entities. Rows are added
                // inside the resolver, and only the continuation token of each page is kept.
                TableContinuationToken Token = new TableContinuationToken(); //Non-null only if more results are available
                do
                {
                    // The resolver runs once per entity and copies props into a new row. Its true
                    // result is thrown away with the segment.
                    Token = tabla.ExecuteQuerySegmented(tQuery, (pk, rk, ts, props, etag) =>
                    {
                        //Obtenemos las columnas del datatable and la data correspondiente con un mejor rendimiento
                        ParallelOptions parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 4 };
                        // values[i] matches dt column i because both follow dColumnas order. A
                        // property missing from the entity leaves its slot null, and the row
                        // stores it as empty.
                        var values = new object[dColumnas.GetLength(0)];
                        obj++;
                        // Up to four threads fill the array, and each index i is written by only
                        // one iteration, so the slots do not collide.
                        Parallel.For(0, dColumnas.GetLength(0), parallelOptions, (i, state) =>
                        {
                            EntityProperty propiedad;
                            if (props.TryGetValue(dColumnas[i, 0], out propiedad))
                            {
                                
                                if(propiedad.PropertyType == EdmType.DateTime)
                                {
                                    // Table storage returns DateTime values in UTC. They are
                                    // shifted to the server's local zone, so the same entity shows
                                    // different times on servers set to other zones.
                                    values[i] = TimeZoneInfo.ConvertTimeFromUtc(propiedad.DateTime.Value, TimeZoneInfo.Local);
                                }
                                else
                                {
                                    values[i] = propiedad.PropertyAsObject;
                                }
                            }
                        });

                        // Rows.Add runs after Parallel.For has finished, on one thread, since
                        // DataTable does not accept concurrent writes. A value that cannot convert
                        // to its column type, such as text into a double column, throws and the
                        // method returns null.
                        dt.Rows.Add(values);
                        values = null;
                        props = null;

                        return true;
                    }, Token).ContinuationToken;

                } while (Token != null);

                return dt;
            }
            catch (Exception)
            {
                // No log is written here, so a conversion error and a connection error both reach
                // the caller only as null.
                return null;
            }
        }

        /// <summary>
        /// overwrite: true replaces any existing blob with the same name. Upload reads from the
        /// stream's current position, so the caller must rewind a stream it has just written to.
        /// </summary>
        public static void SubirBlob(BlobClient blob, Stream stream)
        {
            blob.Upload(stream, overwrite: true);
        }

        /// <summary>
        /// Returns a blob-level SAS URI, or null when the client was not built with a shared key.
        /// Without a stored policy name it is read-only and expires 24.5 hours from now. With a
        /// name, the policy on the container supplies expiry and permissions.
        /// </summary>
        public static Uri GetServiceSasUriForBlob(BlobClient blobClient, string storedPolicyName = null)
        {
            // Check whether this BlobClient object has been authorized with Shared Key.
            if (blobClient.CanGenerateSasUri)
            {
                // Create a SAS token that's valid for 24.5 hours.
                BlobSasBuilder sasBuilder = new BlobSasBuilder()
                {
                    BlobContainerName = blobClient.GetParentBlobContainerClient().Name,
                    BlobName = blobClient.Name,
                    Resource = "b"
                };

                // For an ad-hoc SAS, ExpiresOn and permissions must be set here. A policy-based
                // SAS must leave them unset so the stored access policy controls them.
                if (storedPolicyName == null)
                {
                    sasBuilder.ExpiresOn = DateTimeOffset.UtcNow.AddHours(24.5);
                    sasBuilder.SetPermissions(BlobSasPermissions.Read);
                }
                else
                {
                    sasBuilder.Identifier = storedPolicyName;
                }

                Uri sasUri = blobClient.GenerateSasUri(sasBuilder);

                return sasUri;
            }
            else
            {
                // Only a console message is written. Callers must check for null, since nothing is
                // logged to RutaLog.
                Console.WriteLine(@"BlobClient must be authorized with Shared Key 
                          credentials to create a service SAS.");

                return null;
            }
        }

        /*AUTENTICACION*/
        /*AUTENTICACION*/
        /*AUTENTICACION*/
        /*AUTENTICACION*/
        public Autenticacion GenerarToken(string rucCliente, string idProveedor, string usuario, string razonSocialCliente)
        { /*Respuesta*/
            // Returns the stored Autenticacion, or null when InsertarOActualizarTabla reports
            // false or the insert throws. Encryption and time-zone lookup run before the try, so a
            // key of invalid length or a missing time zone throws straight to the caller.
            Autenticacion respuesta = null;

            //Declaramos la llave para la encriptación (setting LlaveEncriptacion)
            string llaveEncriptacion = System.Configuration.ConfigurationManager.AppSettings["LlaveEncriptacion"];

            //Encriptar
            string codigoCifrado = GenerarCodigoCifrado(rucCliente + "|" + idProveedor, llaveEncriptacion);
            // "SA Pacific Standard Time" is a Windows time-zone id. On hosts that know only IANA
            // ids, FindSystemTimeZoneById can throw TimeZoneNotFoundException.
            TimeZoneInfo peruTZ = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            DateTime peruTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, peruTZ);

            try
            {   //Inicializamos el objeto
                // PartitionKey is the server's local timestamp to the second, so the upsert
                // replaces a row only when the same client-provider RowKey is written again within
                // the same second. Otherwise a new row is added. Expiracion is that zone's time
                // plus 5 hours as text, e.g. 09:30:00 becomes 14:30:00.
                Autenticacion objAutenticacion = new Autenticacion()
                {
                    codigo = codigoCifrado,
                    PartitionKey = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Ruc = idProveedor,
                    RowKey = rucCliente + "-" + idProveedor,
                    Usuario = usuario,
                    razonSocial = razonSocialCliente,
                    Expiracion = peruTime.AddHours(5).ToString("yyyy-MM-dd HH:mm:ss")
                };

                //Insertamos el objeto
                if (InsertarOActualizarTabla(TablaQuarebexDoc("TokenProveedores"), objAutenticacion))
                {
                    //Respuesta
                    respuesta = objAutenticacion;
                }

            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("GenerarToken - Guardar");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            return respuesta;
        }

        /// <summary>
        /// AES-encrypts the text with a key made of clave's UTF-8 bytes. The key must therefore be
        /// exactly 16, 24 or 32 bytes, or setting Key throws. Aes.Create defaults to CBC mode with
        /// PKCS7 padding.
        /// </summary>
        private static string GenerarCodigoCifrado(string valoresConcatenados, string clave)
        {
            using (Aes aesAlg = Aes.Create())
            {
                // Generar automáticamente un nuevo IV
                aesAlg.Key = Encoding.UTF8.GetBytes(clave);
                // A fresh random IV on each call makes the same input encrypt to different text
                // each time, so codes cannot be matched by re-encrypting.
                aesAlg.GenerateIV();

                // Crear el objeto para cifrar
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Crear un flujo de memoria para almacenar el texto cifrado
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // Crear un flujo de cifrado para escribir en la memoria
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        // Escribir el texto sin formato en el flujo de cifrado
                        swEncrypt.Write(valoresConcatenados);
                    }

                    // Obtener el IV generado
                    byte[] iv = aesAlg.IV;

                    // Obtener los bytes del texto cifrado
                    byte[] encryptedBytes = msEncrypt.ToArray();

                    // Concatenar los bytes del IV y el texto cifrado para obtener el texto codificado en base64
                    byte[] combinedBytes = new byte[iv.Length + encryptedBytes.Length];
                    Array.Copy(iv, combinedBytes, iv.Length);
                    Array.Copy(encryptedBytes, 0, combinedBytes, iv.Length, encryptedBytes.Length);
                    // The output is the 16-byte IV followed by the ciphertext, base64-encoded.
                    // Example: "A|B" (3 bytes) pads to one 16-byte block, so 16 + 16 = 32 bytes
                    // become 44 base64 characters. Decryption must split off the first 16 bytes as
                    // the IV.
                    return Convert.ToBase64String(combinedBytes);
                }
            }
        }

        /// <summary>
        /// Returns the razonSocial of a token row whose "Ruc" column matches. GenerarToken fills
        /// that column with idProveedor. The result is an empty string when nothing matches or
        /// anything throws.
        /// </summary>
        public string GetProveedor(string ruc)
        {
            string respuesta = "";
            Microsoft.WindowsAzure.Storage.Table.DynamicTableEntity sObj = null;
            TimeZoneInfo peruTZ = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            DateTime peruTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, peruTZ);
            try
            {
                //Consultamos
                var consulta = ListarTabla(TablaQuarebexDoc("TokenProveedores"), "Ruc", ruc ?? "", null, null);
                // A null ruc has already become "" above, so it is queried as an empty value and
                // not passed as null.
                if(consulta.Count > 0 && consulta != null)
                {
                    //Recorremos Para Obtener Los Proveedores
                    foreach (var consultaFor in consulta)
                    {
                        // Only the last row enumerated is kept. With several tokens for the same
                        // provider, the result follows the table's key order, not the newest
                        // token.
                        sObj = consultaFor;
                    }
                    /*Razon Social*/
                    respuesta = sObj.Properties["razonSocial"].StringValue;
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("EliminarRegistro - TokenProveedor");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }

            // A row without a "razonSocial" property throws KeyNotFoundException inside the try,
            // so the caller still gets the empty string.
            return respuesta;
        }
    }
}
