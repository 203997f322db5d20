/*
 * Resolves client names from storage, with identity documents of type "1" falling back to a lookup
 * done outside this class. Names for those documents live in JSON buckets under "fe/DNI", one per
 * first four characters of the number. A miss is resolved either through a folder exchange
 * (Obtener) or a storage queue plus polling (ObtenerCliente via ConsultarDNIConsola), and a name
 * found by the folder exchange is written back into its bucket. Client lists come from per-issuer
 * JSON blobs or from SQL through daCliente. ListarStorage records a "ClienteActualizado" table row
 * for each user that ClientesActualizados later checks. Most failures are appended to RutaLog or
 * GuardarLog rather than thrown.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Quarebex.BR
{
    public class brCliente : brGenerico
    {
        /// <summary>
        /// Only type "1" goes through the name lookup; any other type returns with just Codigo and
        /// TipoDocumento set. The bucket file is named from the first four characters, so
        /// "45678912" is looked up in "4567.json". A number shorter than four characters makes
        /// Substring throw in both stages, so it ends with a null name and a log entry.
        /// </summary>
        public beCliente Obtener(string IdEmisor, string Cliente, string Tipo)
        {
            daCliente daCliente = new daCliente();
            beCliente clientes = new beCliente();
            try
            {
                List<beDNI> listaDNI = new List<beDNI>();
                clientes.Codigo = Cliente;
                clientes.TipoDocumento = Tipo;
                if (string.IsNullOrEmpty(clientes.Nombre) && Tipo == "1")
                {
                    try
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, "fe", "DNI", Cliente.Substring(0, 4) + ".json");
                        memoryStream.Position = 0;
                        string nombres = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd(); memoryStream.Dispose();
                        // The whole bucket is kept, so a number added below joins the others.
                        listaDNI = JsonConvert.DeserializeObject<List<beDNI>>(nombres) ?? listaDNI;
                        // A plain substring test skips the lookup when the number cannot be
                        // present; a real match is still confirmed by the exact DNI comparison.
                        if (nombres.Contains(Cliente))
                        {
                            // First throws when the substring test hit but no entry matches
                            // exactly, and the catch below turns that into a null name.
                            var lista = listaDNI.Where(x => x.DNI == Cliente).ToList().First();
                            clientes.Nombre = lista.Nombre;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure here, whether the blob is missing, has bad JSON or has no
                        // exact match, leaves the name null so the folder exchange below runs.
                        clientes.Nombre = null;
                    }
                    if (clientes.Nombre == null)
                    {
                        try
                        {
                            string rutaDNIProcesado = Path.Combine(brGenerico.rutaDNIProcesados, Cliente + ".txt");
                            string rutaAgregarBusquedaDNI = Path.Combine(brGenerico.rutaAgregarBusquedaDNI, Cliente + ".txt");
                            // Throws when either combined path resolves outside its folder, for
                            // example a number holding "..\" segments. The outer catch logs this
                            // and the name stays null.
                            if (!EstaDentroDeCarpeta(brGenerico.rutaDNIProcesados, rutaDNIProcesado) || !EstaDentroDeCarpeta(brGenerico.rutaAgregarBusquedaDNI, rutaAgregarBusquedaDNI))
                            {
                                throw new ArgumentException("Número de documento no válido.", nameof(Cliente));
                            }
                            // The empty file in the request folder is the signal for the outside
                            // process. The answer is expected back as a same-named file in the
                            // processed folder.
                            if (!File.Exists(rutaAgregarBusquedaDNI))
                            {
                                File.Create(rutaAgregarBusquedaDNI).Close();
                            }
                            var llego = false;
                            int cont = 0;
                            // Polls once a second for at most 15 tries, about fifteen seconds, and
                            // stops as soon as the processed file exists.
                            do
                            {
                                cont++;
                                Thread.Sleep(1 * 1000);
                                llego = File.Exists(rutaDNIProcesado);
                                if (llego == true)
                                {
                                    try
                                    {
                                        // The first line of the answer is the name. The file is
                                        // deleted afterwards, so a later call for the same number
                                        // waits for a fresh answer.
                                        clientes.Nombre = File.ReadAllLines(rutaDNIProcesado).First();
                                        if (File.Exists(rutaDNIProcesado))
                                        {
                                            File.Delete(rutaDNIProcesado);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed read still ends the loop because llego is true,
                                        // and the empty name skips the upload below.
                                        clientes.Nombre = "";
                                    }
                                }
                            } while (!(llego == true) && cont < 15);
                            // A null name means the answer never arrived within the 15 tries, and
                            // an empty one means it could not be read. Neither is stored.
                            if (!string.IsNullOrEmpty(clientes.Nombre))
                            {
                                // listaDNI holds the bucket's entries read above, so the upload
                                // keeps them and adds this one.
                                listaDNI.Add(new beDNI() { DNI = Cliente, Nombre = clientes.Nombre });
                                MemoryStream streamJson = new MemoryStream();
                                // Written as UTF-8, as the bucket is read back.
                                StreamWriter Output = new StreamWriter(streamJson, new UTF8Encoding(false));
                                Output.Write(JsonConvert.SerializeObject(listaDNI));
                                Output.Flush(); streamJson.Position = 0;
                                // The whole bucket is replaced by the serialized list, under the
                                // same four-character name it was read from.
                                SubirBlobFromStream(ObtenerContenedorQuarebexDoc(), "fe", "DNI", Cliente.Substring(0, 4) + ".json", streamJson);
                            }
                        }
                        catch (Exception ex)
                        {
                            using (StreamWriter w = new StreamWriter(RutaLog, true))
                            {
                                w.WriteLine(System.DateTime.Now.ToString());
                                w.WriteLine(ex.Message);
                                w.WriteLine(ex.StackTrace);
                                w.WriteLine("-----------------------------------");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(System.DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
            }
            return clientes;
        }

        /// <summary>
        /// Client data is looked up in "CLIENTES/{IdEmisor}/{Tipo}/{IdEmisor}-{Tipo}-{first
        /// four}.json". For example, issuer "X", type "6" and number "20123456789" read
        /// "X-6-2012.json". Failures split two ways: one in the name fallback only nulls the name,
        /// while one in the blob read makes the whole result null.
        /// </summary>
        public beCliente ObtenerCliente(string IdEmisor, string RucCliente, string TipoDocumentoCliente)
		{
            daCliente daCliente = new daCliente();
            beCliente clientes = new beCliente();
            try
            {
                List<beClienteStorage> listaCliente = new List<beClienteStorage>();
                clientes.Codigo = RucCliente;
                clientes.TipoDocumento = TipoDocumentoCliente;
                {
                    try
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, "fe", "CLIENTES/" + IdEmisor + "/" + TipoDocumentoCliente, IdEmisor + "-" + TipoDocumentoCliente+"-"+ RucCliente.Substring(0, 4)+".json");
                        memoryStream.Position = 0;
                        string nombres = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd(); memoryStream.Dispose();
                        // The substring test skips deserializing the bucket when the number cannot
                        // be in it. The exact ID filter then rules out partial matches.
                        if (nombres.Contains(RucCliente))
                        {
                            listaCliente = JsonConvert.DeserializeObject<List<beClienteStorage>>(nombres);
                            listaCliente = listaCliente.Where(x => x.ID == RucCliente).ToList();
                            if (listaCliente.Count > 0)
                            {
                                var lista = listaCliente.First();                                
                                // Storage fields map as RS to Nombre, Em to Correo, Di to
                                // Direccion, UU to UsuarioModifico and UD to FechaModifico.
                                clientes.Nombre = lista.RS; clientes.Correo = lista.Em; clientes.Direccion = lista.Di; clientes.UsuarioModifico = lista.UU; clientes.FechaModifico = lista.UD;
                            }
                        }
                        // Type "1" numbers without a stored name fall back to the shared name
                        // buckets, and then to the queue.
                        if (string.IsNullOrEmpty(clientes.Nombre) && TipoDocumentoCliente == "1")
                        {
                            try
                            {
                                var lista = ConsultarDNIBlob(RucCliente);
                                if (lista.Count <= 0)
                                {
                                    try
                                    {
                                        // The number is queued before polling. ConsultarDNIConsola
                                        // queues it again unless it is listed in TRASH.txt.
                                        ColocarEnCola(RucCliente);
                                        string Nombre = ConsultarDNIConsola(RucCliente);
                                        clientes.Nombre = Nombre;
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter w = new StreamWriter(RutaLog, true))
                                        {
                                            w.WriteLine(System.DateTime.Now.ToString());
                                            w.WriteLine(ex.Message);
                                            w.WriteLine(ex.StackTrace);
                                            w.WriteLine("-----------------------------------");
                                        }
                                    }
                                }
                                else
                                {
                                    var ob = lista.First();
                                    clientes.Nombre = ob.Nombre;
                                }
                            }
                            catch (Exception ex)
                            {
                                clientes.Nombre = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The caller gets null rather than a partly filled object, so it must
                        // check for null.
                        clientes.Nombre = null;
                        clientes = null;
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(System.DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }
            }
            return clientes;
        }

        /// <summary>
        /// Checks that ruta resolves to a location below carpeta. A null or empty carpeta means the
        /// current directory. Exactly one trailing separator is kept on the base, so "C:\a" accepts
        /// "C:\a\x.txt" but not "C:\ab\x.txt". The comparison ignores case.
        /// </summary>
        private static bool EstaDentroDeCarpeta(string carpeta, string ruta)
        {
            string baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(carpeta) ? "." : carpeta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(ruta).StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the entries whose DNI equals the number exactly, or an empty list. Download and
        /// parse errors are not caught here, so the callers' try blocks handle them.
        /// </summary>
        public List<beDNI> ConsultarDNIBlob(string DNI)
        {
            List<beDNI> listaDNI = new List<beDNI>();
            MemoryStream memoryStream = new MemoryStream();
            DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, "fe", "DNI", DNI.Substring(0, 4) + ".json");
            memoryStream.Position = 0;
            string nombres = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd(); memoryStream.Dispose();
            if (nombres.Contains(DNI))
            {
                listaDNI = nombres != "" ? JsonConvert.DeserializeObject<List<beDNI>>(nombres) : listaDNI;
                var resultado = listaDNI.Where(x => x.DNI == DNI).ToList();
                return resultado;
            }
            return listaDNI;
        }
        /// <summary>
        /// Sends the number to the "dni" queue, creating the queue first if needed. The message
        /// body is the Base64 of the number's UTF-8 bytes.
        /// </summary>
        private void ColocarEnCola(string DNI)
        {
            var cloudQueueClient = new Azure.Storage.Queues.QueueClient(@ConexionStorage, "dni");
            cloudQueueClient.CreateIfNotExists();
            cloudQueueClient.SendMessage(Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(DNI)));
        }
        /// <summary>
        /// Records the number in the "DNI" table, keyed by the current local date as partition and
        /// the number as row. It returns false and logs on any exception.
        /// </summary>
        private bool InsertarDNI(string DNI)
        {
            bool result = false;
            try
            {
                var po = new DynamicTableEntity();
                po.PartitionKey = System.DateTime.Now.ToString("yyyy-MM-dd");
                po.RowKey = DNI;
                po.Properties.Add("DNI", new EntityProperty(DNI));
                result= InsertarTabla(TablaQuarebexDoc("DNI"), po);
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "InsertarTableDNI");
            }
            return result;
        }
        /// <summary>
        /// Any row returned for the number as RowKey, in any partition, counts as existing.
        /// </summary>
        private bool ExisteDNI(string DNI)
        {
            var resultado = ListarTabla(TablaQuarebexDoc("DNI"), "RowKey", DNI, null, null);
            if (resultado.Count <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the name once it appears in the number's bucket, or null. Numbers listed in
        /// TRASH.txt (read as ASCII) are never queued or polled and return null at once. Otherwise
        /// the bucket is re-read once a second for at most 15 tries. Exceptions from
        /// ConsultarDNIBlob inside the loop are not caught here.
        /// </summary>
        private string ConsultarDNIConsola(string DNI)
        {
            string Nombre= null;
            MemoryStream memoryStream = new MemoryStream();
            DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, "fe", "DNI", "TRASH.txt");
            memoryStream.Position = 0;
            string nombres = new StreamReader(memoryStream, Encoding.ASCII).ReadToEnd(); memoryStream.Dispose();
            if (!nombres.Contains(DNI))
            {
                ColocarEnCola(DNI);
                bool Impresion = false;
                int cont = 0;
                do
                {
                    cont++;
                    Thread.Sleep(1000);
                    var ListaDNIs = ConsultarDNIBlob(DNI);
                    if (ListaDNIs.Count > 0)
                    {
                        try
                        {
                            Nombre = ListaDNIs.First().Nombre;
                        }
                        catch (Exception w)
                        {
                        }
                        Impresion = true;
                    }
                } while (!(Impresion == true) && cont < 15);
            }
            
            return Nombre;
        }

        /// <summary>
        /// Walks every subfolder under "fe/CLIENTES/{IdEmisor}" and every blob in each, and merges
        /// all their clients into one list. TipoDocumento is left empty on every entry. Any
        /// exception returns null instead of a partial list, which tells a failure apart from an
        /// issuer with no clients.
        /// </summary>
        public List<beCliente> ListarCliente(string IdEmisor, string TipoDocumentoCliente)
        {
            List<beCliente> listaClienteFinal = new List<beCliente>();
            try
            {
                List<beClienteStorage> listaCliente = new List<beClienteStorage>();
                string container = "fe";
                string folderIdEmisor = container + "/CLIENTES/" + IdEmisor;
                List<string> folders = ListCloudDirectoryBlob(ObtenerContenedorQuarebexDoc(), folderIdEmisor);                
                foreach (string f in folders)
                {                    
                    var ruta = container + "/CLIENTES/" + IdEmisor + "/" + f;
                    List<string> ficheros = ListCloudBlockBlob(ObtenerContenedorQuarebexDoc(), ruta);
                    foreach (string fichero in ficheros)
                    {
                        
                        MemoryStream memoryStream = new MemoryStream();
                        // Listing uses paths prefixed with the container name "fe", while the
                        // download passes the container separately and the folder without it.
                        DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, container, "CLIENTES/" + IdEmisor + "/" + f, fichero);
                        memoryStream.Position = 0;
                        string files = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd(); memoryStream.Dispose();
                        // An empty file adds no clients.
                        listaCliente = files != "" ? JsonConvert.DeserializeObject<List<beClienteStorage>>(files) : new List<beClienteStorage>();
                        listaClienteFinal.AddRange(listaCliente.Select(x => new beCliente { Codigo = x.ID, TipoDocumento = "", Nombre = x.RS, Correo = x.Em, Direccion = x.Di, UsuarioModifico = x.UU, FechaModifico = x.UD }).ToList());

                    }
                    
                }
            }
            catch (Exception)
            {
                listaClienteFinal = null;
            }
            return listaClienteFinal;
        }
        /// <summary>
        /// Reads "CLIENTES/{IdEmisor}/{IdEmisor}-{Tipo}.json" as a list of T. The settings skip
        /// JSON members T lacks and null values, so differing shapes still load. Only after the
        /// read succeeds is the user's marker row written. Errors are swallowed, so a failed
        /// download returns an empty list and writes no row.
        /// </summary>
        public List<T> ListarStorage<T>(string IdEmisor, string usuario, string Tipo)
        {
            List<T> listaClienteFinal = new List<T>();
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            try
            {
               
                MemoryStream memoryStream = new MemoryStream();
                DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, "fe", "CLIENTES/"+IdEmisor,IdEmisor+"-"+Tipo+".json");
                memoryStream.Position = 0;
                string files = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd(); memoryStream.Dispose();                
                listaClienteFinal = JsonConvert.DeserializeObject<List<T>>(files, settings);
                DynamicTableEntity ent = new DynamicTableEntity
                {
                    // Keyed as ClientesActualizados looks it up: Ruc + "-" + TipoDoc, then the user.
                    PartitionKey = IdEmisor + "-" + Tipo,
                    RowKey = usuario
                };

                InsertarTabla(TablaQuarebexDoc("ClienteActualizado"), ent);

            }
            catch (Exception)
            {
            }
            return listaClienteFinal;
        }
        public List<beCliente2> Listar(string DocEmisor, string TipoDocEmisor, string DbName)
        {
            List<beCliente2> listaCliente = new List<beCliente2>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    // The query, including the DbName parameter, is handled entirely by
                    // daCliente.fListar. On error the exception is logged and the empty list is
                    // returned.
                    listaCliente = new daCliente().fListar(conn, DocEmisor, TipoDocEmisor, DbName);
                }
                catch (Exception ex)
                {
                    using (StreamWriter w = new StreamWriter(RutaLog, true))
                    {
                        w.WriteLine(System.DateTime.Now.ToString());
                        w.WriteLine(ex.Message);
                        w.WriteLine(ex.StackTrace);
                        w.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return listaCliente;
        }

        /// <summary>
        /// Returns false when the lookup fails, returns null, or finds nothing. Errors are logged
        /// through GuardarLog.
        /// </summary>
        public bool ClientesActualizados(string Ruc, string TipoDoc, string Usuario)
        {
            bool result = false;
            try
            {
                // True only when the row Cliente_ListarJson recorded for this user is there.
                result = ListarTabla(TablaQuarebexDoc("ClienteActualizado"), "PartitionKey", Ruc + "-" + TipoDoc, "RowKey", Usuario)?.Count > 0;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ClientesActualizados");
            }
            return result;
        }
    }
}
