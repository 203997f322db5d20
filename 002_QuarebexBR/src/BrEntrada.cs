/*
 * Reads stock-entry records for one issuer and branch from cloud storage. A single entry comes
 * from a JSON blob downloaded into memory. A month's summary rows come from a table queried by
 * partition key. A month's full entries come from listing the blobs under a prefix and downloading
 * them in parallel. Every method catches exceptions, logs them through GuardarLog and returns an
 * empty object, an empty list or whatever was collected before the failure, instead of throwing.
 */
using Azure.Storage.Blobs;
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Quarebex.BR
{

    public class BrEntrada : brGenerico
    {
        public BeEntrada ObtenerEntrada(string IdEmisor, string Sucursal, DateTime Fecha, string IdEntrada)
        {

            // Returned unchanged when the blob is missing, too short or fails, so callers cannot
            // tell "not found" from "error".
            BeEntrada entrada = new BeEntrada();
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };


                MemoryStream ms = new MemoryStream();
                // The month is not zero-padded, so March gives folder ".../3" rather than
                // ".../03"; the file name is "Entrada-" plus the id plus ".json".
                DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, $"PE/{IdEmisor}/ENTRADAS/{Sucursal}/{Fecha.Year}/{Fecha.Month}", "Entrada-" + IdEntrada + ".json");
                // The download leaves the stream at its end; without rewinding, ReadToEnd would
                // return an empty string.
                ms.Position = 0;

                // Decodes with the platform default encoding, unlike ListarEntradasProductos,
                // which forces code page 1252.
                string json = new StreamReader(ms, System.Text.Encoding.Default).ReadToEnd();
                ms.Dispose();

                // Content of three characters or fewer, such as "{}" or an empty blob, is treated
                // as no entry and the blank BeEntrada is kept.
                if (json.Length > 3)
                {
                    entrada = JsonConvert.DeserializeObject<BeEntrada>(json, settings);
                    if (entrada == null)
                    {
                        entrada = new BeEntrada();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the label "ObtenerStock"; the blank entity built at the start is
                // still returned.
                GuardarLog(ex, "ObtenerStock");
            }


            return entrada;
        }

        public List<BeReporteEntrada> ListarEntradas(string IdEmisor, string Sucursal, string Año, string Mes)
        {
            List<BeReporteEntrada> lstEntrada = new List<BeReporteEntrada>();
            try
            {
                List<DynamicTableEntity> listatablas = new List<DynamicTableEntity>();
                // The partition key joins the raw strings, so IdEmisor "X", Sucursal "S", Año "A",
                // Mes "M" gives "X|S|A-M"; Mes must be passed in the same padding used when the
                // rows were stored.
                listatablas = ListarTabla(TablaQuarebexDoc("Entradas"), "PartitionKey", $"{IdEmisor}|{Sucursal}|{Año}-{Mes}", null, null);

                if (listatablas.Count > 0)
                {
                    foreach (DynamicTableEntity item in listatablas)
                    {
                        // The RowKey becomes IdEntrada, and any property missing from the row is
                        // left null rather than failing.
                        lstEntrada.Add(new BeReporteEntrada()
                        {
                            IdEntrada = item.RowKey,
                            IdProveedor = item.Properties.TryGetValue("IdProveedor", out var idProveedor) ? idProveedor.StringValue : null,
                            Ca06_IdProveedor = item.Properties.TryGetValue("Ca06_IdProveedor", out var cIdProveedor) ? cIdProveedor.StringValue : null,
                            Nombres = item.Properties.TryGetValue("Nombres", out var Nombres) ? Nombres.StringValue : null,
                            Direccion = item.Properties.TryGetValue("Direccion", out var Direccion) ? Direccion.StringValue : null,
                            Correo = item.Properties.TryGetValue("Correo", out var Correo) ? Correo.StringValue : null,
                            Fecha = item.Properties.TryGetValue("Fecha", out var Fecha) ? Fecha.DateTime : null,
                            FechaCreacion = item.Properties.TryGetValue("FechaCreacion", out var FechaCreacion) ? FechaCreacion.StringValue : null,
                        });
                    }

                    // FechaCreacion is a string, so this is a string sort, not a date sort, and
                    // null values end up last.
                    lstEntrada = lstEntrada.OrderByDescending(x => x.FechaCreacion).ToList();
                }

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarEntradas");
            }
            return lstEntrada;
        }

        public List<BeEntrada> ListarEntradasProductos(string IdEmisor, string Sucursal, string Año, string Mes)
        {
            // A ConcurrentBag is used because Parallel.ForEach adds from several threads at once;
            // the returned list therefore has no defined order.
            ConcurrentBag<BeEntrada> entradas = new ConcurrentBag<BeEntrada>();

            try
            {
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    DateTimeZoneHandling = DateTimeZoneHandling.Local,
                    DateFormatString = "dd-MM-yyyy"
                };

                // Listing uses a "fe/"-prefixed path, while the download below removes "fe/" to
                // form the folder argument.
                var prefix = $"fe/PE/{IdEmisor}/ENTRADAS/{Sucursal}/{Año}/{Mes}/";
                var blobs = ListarBlobs(ObtenerContenedorQuarebexDoc(), prefix);

                // Each blob is processed independently; a failure in one is logged with its name
                // and that entry is skipped while the others continue.
                Parallel.ForEach(blobs, (blobName) =>
                {
                    try
                    {
                        using (var ms = new MemoryStream())
                        {
                            // Replace removes every "fe/" in the prefix, not only the leading one.
                            DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, prefix.Replace("fe/", ""), blobName);
                            ms.Position = 0;

                            using (var reader = new StreamReader(ms, System.Text.Encoding.GetEncoding(1252)))
                            {
                                var json = reader.ReadToEnd();
                                var entrada = JsonConvert.DeserializeObject<BeEntrada>(json, settings);
                                if (entrada != null)
                                {
                                    // Fecha is re-parsed with the current culture and rewritten as
                                    // "dd-MM-yyyy"; a null value becomes "01-01-0001", and an
                                    // unparseable one throws, so that entry is dropped by the
                                    // catch below.
                                    entrada.Fecha = Convert.ToDateTime(entrada.Fecha).ToString("dd-MM-yyyy");
                                    entradas.Add(entrada);
                                }
                            }
                        }
                    }
                    catch (Exception innerEx)
                    {
                        GuardarLog(innerEx, $"Error al procesar blob: {blobName}");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches failures in listing the blobs; entries already added are still returned.
                GuardarLog(ex, "ListarEntradasProductos");
            }

            return entradas.ToList();
        }


    }
}
