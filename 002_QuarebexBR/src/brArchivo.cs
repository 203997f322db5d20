/*
 * Builds file downloads for an issuer through storage and logging helpers inherited from brHelper.
 * PdfComandaObtener finds one order row in the PEDIDOS table for the issuer, derives the PDF name
 * and dated path from its SerieNumero, downloads the file and returns it as Base64.
 * DescargaMasivaCompra lists purchase files month folder by month folder, keeps those dated inside
 * the range and packs them into one in-memory zip. Both log exceptions and return a default result
 * rather than rethrowing.
 */
using Quarebex.BE;
using System;
using Microsoft.Azure.Cosmos.Table;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.Globalization;
using System.Dynamic;
using System.Reflection.Emit;
using System.Diagnostics;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Newtonsoft.Json;
using System.Security.Policy;
using System.Data.Odbc;

namespace Quarebex.BR
{
    public class brArchivo : brHelper
    {
        /// <summary>
        /// Returns an empty string if no row matches, if SerieNumero is missing or shorter than
        /// four characters, or if its remainder is not a number, because each case throws inside
        /// the try and is logged by GuardarLog.
        /// </summary>
        public string PdfComandaObtener(string ticket, string emisorId, string Anio, string Mes, string Dia, string tipoDoc)
        {
            string retorno = string.Empty;
            DynamicTableEntity entity = null;
            string SerieNumero = string.Empty;
            string SedeId = string.Empty;
            string vNombreArchivo = string.Empty;

            try
            {
                CloudTable tableComanda = GetCloudTable("PEDIDOS" + emisorId);
                List<DynamicTableEntity> oEntities = ListarTabla(
                    tableComanda,
                    new List<beFilterConditionTableComanda>
                    {
                        new beFilterConditionTableComanda
                        {
                            Columna = "RUC",
                            Value = emisorId,
                            OComparation = "eq"
                        },
                        new beFilterConditionTableComanda
                        {
                            Columna = "RowKey",
                            Value = ticket,
                            OComparation = "eq",
                            Operator = "and"
                        }
                    }
                );

                if (oEntities != null)
                {
                    // If several rows match, the last one listed wins; if none does, entity stays
                    // null and the property check below throws.
                    foreach (var item in oEntities)
                    {
                        entity = item;
                    }
                }

                if (entity.Properties.ContainsKey("SerieNumero"))
                {
                    SerieNumero = entity.Properties["SerieNumero"].StringValue;
                }

                if (entity.Properties.ContainsKey("SedeId"))
                {
                    SedeId = entity.Properties["SedeId"].StringValue;
                }

                // The first four characters are kept and the rest is parsed as an integer,
                // dropping leading zeros: SerieNumero F00100000123 with tipoDoc 01 gives
                // emisorId-01-F001-123.pdf.
                vNombreArchivo = (emisorId + "-" + tipoDoc + "-" + SerieNumero.Substring(0, 4) + "-" + Convert.ToInt32(SerieNumero.Substring(4)) + ".pdf");
                string vFilename = emisorId + "-" + tipoDoc + "-" + SerieNumero.Substring(0, 4) + "-" + Convert.ToInt32(SerieNumero.Substring(4));

                        
                // The path joins a fixed PE segment, the issuer, the caller's Anio, Mes and Dia
                // strings as given, the document type and the name without its extension.
                string ruta = "PE/" + emisorId + "/" + Anio + "/" + Mes + "/" + Dia + "/" + tipoDoc + "/" + vFilename;
                MemoryStream archivo = new MemoryStream();
                DescargaBlob(archivo, ruta, vNombreArchivo);
                archivo.Position = 0;
                retorno = Convert.ToBase64String(archivo.ToArray());
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "PdfComanda_Obtener");

            }

            return retorno;
        }


        /// <summary>
        /// NombreArchivo and ArchivoZip are set only after the whole range has been zipped; any
        /// exception leaves the result as constructed.
        /// </summary>
        public ArchivoRespuesta DescargaMasivaCompra(string IdCliente, string tipo, string fechaInicio, string fechaFin)
        {
            var resultado = new ArchivoRespuesta();
            try
            {
                var fechaInicioBase = DateTime.ParseExact(fechaInicio, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE"));
                // The end date is moved one day forward here and back one second below, so the
                // range ends at 23:59:59 on fechaFin and both ends are inclusive.
                var fechaFinBase = DateTime.ParseExact(fechaFin, "ddMMyyyy", CultureInfo.GetCultureInfo("es-PE")).AddDays(1);
                // Example: 15012024 to 10032024 gives a month count of 0*12 + 3 - 1 + 1 = 3,
                // listing January, February and March; an earlier end month makes Range throw.
                var fechaFinBaseSoli = fechaFinBase.AddSeconds(-1);
                // Every year and month folder from the start date's to the end date's is listed.
                var carpetasBase = Enumerable.Range(0, (fechaFinBaseSoli.Year - fechaInicioBase.Year) * 12 + fechaFinBaseSoli.Month - fechaInicioBase.Month + 1)
                    .Select(i => fechaInicioBase.AddMonths(i)).Select(mes => GetRutaDataCompras("PE", IdCliente, mes.Year.ToString(), mes.Month.ToString()) + "/");
                var streamZip = new MemoryStream();
                // leaveOpen is true so streamZip survives the archive's dispose, which writes the
                // zip directory; ToArray therefore runs only after this block ends.
                using (var zip = new ZipArchive(streamZip, ZipArchiveMode.Create, true))
                {
                    foreach (var nombreArchivo in carpetasBase.SelectMany(carpetaBase => ObtenerListaArchivos(carpetaBase, tipo)))
                    {
                        var fechaArchivo = ObtenerFechaArchivo(nombreArchivo);
                        // The first and last month folders can hold files outside the day range,
                        // and this date check drops them.
                        if (fechaArchivo >= fechaInicioBase && fechaArchivo <= fechaFinBaseSoli)
                        {
                            var archivo = new MemoryStream();
                            // nombreArchivo is the blob's full name as listed, already under
                            // carpetaBase and without BaseStorage, so it is read as it stands.
                            DescargaBlob(ObtenerContenedorCompras(), archivo, "", "", nombreArchivo);
                            archivo.Position = 0;
                            // Each entry takes the full listed blob name, so the zip keeps the
                            // storage folder layout.
                            using (var entrada = zip.CreateEntry(nombreArchivo).Open())
                            {
                                archivo.CopyTo(entrada);
                            }
                        }

                    }
                }

                streamZip.Position = 0;



                resultado.NombreArchivo = "Compras_" + IdCliente + "_" + fechaInicio + "_" + fechaFin + ".zip";
                resultado.ArchivoZip = streamZip.ToArray();


            }
            catch (Exception ex)
            {
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine("Error en DescargaMasivaCompra:");
                    writer.WriteLine(DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            return resultado;
        }
    }
}
