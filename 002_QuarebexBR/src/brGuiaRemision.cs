/*
 * Loads a remission guide (document type 09) for a taxpayer, identified by Ruc, series and number.
 * The data layer is first asked for the guide's issue date and whether it exists. An existing
 * guide is read from a JSON blob whose path is built from that date, and the database copy is read
 * only when the download yields no bytes. The shared conn from brGenerico is opened and closed
 * around each data-layer call. Exceptions are appended to the RutaLog file and the method returns
 * null.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.Azure.Cosmos.Table;
using Microsoft.WindowsAzure.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace Quarebex.BR
{
    public class brGuiaRemision : brGenerico
    {
        /// <summary>
        /// Outcomes: null when the date record reports the guide as missing or when any exception
        /// occurs. An empty beGuiaRemision comes back when the date lookup itself returns null,
        /// since ent starts as a new instance.
        /// </summary>
        public beGuiaRemision GuiaRemision_Obtener(string Ruc, string Serie, string Numero)
        {
            beGuiaRemision ent = new beGuiaRemision();

            try
            {
                conn.Open();

                var beGuiaFecha = new daGuiaRemision().GuiaRemision_ObtenerFecha(conn, Ruc, Serie, Numero);

                // The connection is closed before GuiaRemisionObtenerJson runs because that step
                // uses blob storage, not SQL. It is reopened only for the database fallback.
                conn.Close();

                if (beGuiaFecha != null)
                {                    
                    if (beGuiaFecha.Existe)
                    {
                        ent = GuiaRemisionObtenerJson(beGuiaFecha, Ruc, Serie, Numero);
                        // A null here means the blob download produced no bytes, so the database
                        // becomes the source.
                        if (ent == null)
                        {
                            conn.Open();

                            ent = new daGuiaRemision().GuiaRemision_Obtener(conn, Ruc, Serie, Numero);

                            conn.Close();
                        }                        
                    }
                    else {
                        ent = null;
                        return ent;
                    }
                }               
            }
            catch (Exception ex)
            {
                ent = null;

                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }

            }
            finally
            {
                // Reached on success or failure alike. It closes the connection when an exception
                // skipped the explicit Close calls.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return ent;
        }

        /// <summary>
        /// Returns only the transporter guide's issue date, formatted by Convert.ToString with the
        /// current culture. Returns null when the date is null or any exception occurs.
        /// </summary>
        public string GuiaRemisionTransportista_Obtener(string Ruc, string Serie, string Numero)
        {
            string entFecha = null;

            try
            {
                conn.Open();

                var beGuiaFecha = new daGuiaRemision().GuiaRemisionTransportista_ObtenerFecha(conn, Ruc, Serie, Numero);

                entFecha = (beGuiaFecha.FechaEmision == null ? null : Convert.ToString(beGuiaFecha.FechaEmision));

                conn.Close();
            }
            catch (Exception ex)
            {
                entFecha = null;

                using (StreamWriter w = new StreamWriter(RutaLog, true))
                {
                    w.WriteLine(DateTime.Now.ToString());
                    w.WriteLine(ex.Message);
                    w.WriteLine(ex.StackTrace);
                    w.WriteLine("-----------------------------------");
                }

            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return entFecha;
        }

        public beGuiaRemision GuiaRemisionObtenerJson(beGuiaRemisionFecha beGuiaFecha, string Ruc, string Serie, string Numero)
        {            
            Quarebex.BE.beGuiaRemision ent = null;

            // Example: Ruc "123", Serie "T001", Numero "45" gives "123-09-T001-45". Month and day
            // are plain integers, so month 3 appears as "3", not "03".
            string rutaArchivo = Ruc + "-09-" + Serie + "-" + Numero;
            // FechaEmision.Value throws when the date is null. That exception surfaces to the
            // caller's catch.
            string blobDirectory = $"PE/{Ruc}/{beGuiaFecha.FechaEmision.Value.Year}/{beGuiaFecha.FechaEmision.Value.Month}/{beGuiaFecha.FechaEmision.Value.Day}/09/{rutaArchivo}";

            MemoryStream oMemoryStream = new MemoryStream();
            // Only the directory is upper-cased. The file name keeps the series' original casing.
            DescargaBlob(ObtenerContenedorQuarebexDoc(), oMemoryStream, blobDirectory.ToUpper(), rutaArchivo + ".json");

            oMemoryStream.Position = 0;
            byte[] bytes = oMemoryStream.ToArray();

            // An empty download leaves ent null, which is the signal GuiaRemision_Obtener uses to
            // query the database instead.
            if ((bytes ?? new byte[0]).Length > 0)
            {
                // The blob bytes are decoded as Windows-1252 text, not UTF-8.
                var jsonString = Encoding.GetEncoding(1252).GetString(bytes);              
               
                ent = new beGuiaRemision();

                // Deserializing to dynamic means the property names below must match the JSON
                // exactly. eRemitente supplies the header and lDetalleBien the lines.
                var guiaRemisionJson = JsonConvert.DeserializeObject<dynamic>(jsonString);

                ent.Serie = guiaRemisionJson.eRemitente.serie;
                ent.Numero = guiaRemisionJson.eRemitente.numero;
                ent.Observacion = guiaRemisionJson.eRemitente.observacion;
                ent.TipoMoneda = "";
                // The issue date comes from the database record, not from the JSON.
                ent.FechaEmisionComprobante = Convert.ToString(beGuiaFecha.FechaEmision);

                ent.Detalle = new List<beGuiaRemisionDetalle>();
                foreach (var item in guiaRemisionJson.lDetalleBien)
                {
                    // Every line is fixed as goods ("1", "Bien") whatever the JSON says. The unit
                    // text is left empty.
                    ent.Detalle.Add(new beGuiaRemisionDetalle()
                    {
                        UnidadMedida = item.unidadMedida,
                        BienServicio = "1",
                        BienServicioText = "Bien",
                        UnidadMedidaText = "",
                        Cantidad = item.cantidadBien,
                        CodigoSunat = item.codigoSUNAT,
                        PrecioUnitario = item.precioUnitario,
                        Codigo = item.codigoBien,
                        Descripcion = item.descripcionBien,
                        NroItem = item.itemBien,
                        ValorVenta = item.valorVenta,
                        CodigoGravExoIna = item.afectacionIgv
                    });
                }
            }
            
            return ent;
        }
    }
}
