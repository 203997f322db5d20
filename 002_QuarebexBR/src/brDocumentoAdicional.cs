/*
 * Loads supplementary document data for an issuer from SQL Server through daDocumentoAdicional,
 * and for the sales report also merges rows read from Azure Tables. Each public method opens a
 * connection from Cadena into the inherited conn field, makes one data-access call, appends any
 * exception to the RutaLog file and returns whatever result was built. A failure therefore yields
 * the freshly constructed empty object rather than an exception. Ventas also matches nonconformity
 * rows against the loaded sales page and attaches their details and correction notes to the
 * matching documents.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Azure.Storage.Queues;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quarebex.BR
{
    public class brDocumentoAdicional : brGenerico
    {
        /// <summary>
        /// Returns the data-access result for the given issuer and document key. If opening or
        /// querying fails, the key is logged and the empty beDocumentoAdicional created below is
        /// returned.
        /// </summary>
        public BE.beDocumentoAdicional ComunicacionBaja(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            DA.daDocumentoAdicional oDaDocumento = new DA.daDocumentoAdicional();
            BE.beDocumentoAdicional oDocumento = new BE.beDocumentoAdicional();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oDocumento = oDaDocumento.fComunicacionBaja(conn, Ruc, TipoDocumento, Serie, Numero);
                }
                catch (Exception ex)
                {
                    // The log is opened in append mode on every failure, so entries from all
                    // methods pile up in one file, each ending with a dashed separator.
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoAdicional - ComunicacionBaja " + Ruc + "-" + TipoDocumento + "-" + Serie + "-" + Numero);
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    // Closes only a connection that actually reached the Open state; disposal at
                    // the end of the using block still follows.
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return oDocumento;
        }

        /// <summary>
        /// Follows the same flow as ComunicacionBaja but goes through fPercepcion; its log entry
        /// carries no document key.
        /// </summary>
        public BE.beDocumentoAdicional Percepcion(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            DA.daDocumentoAdicional oDaDocumento = new DA.daDocumentoAdicional();
            BE.beDocumentoAdicional oDocumento = new BE.beDocumentoAdicional();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oDocumento = oDaDocumento.fPercepcion(conn, Ruc, TipoDocumento, Serie, Numero);
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoAdicional - Percepcion");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return oDocumento;
        }

        /// <summary>
        /// Builds one page of the sales report from SQL, passing IndicePagina and CantidadRegistro
        /// through to fVentas. It then decorates each document on that page that has a
        /// nonconformity row; all other documents are left untouched.
        /// </summary>
        public BE.beReporteVenta Ventas(string Ruc, string TipoDocumento, string Serie, string Numero, string FechaInicio, string FechaFin, string RazonSocial, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro)
        {
            DA.daDocumentoAdicional oDaDocumento = new DA.daDocumentoAdicional();
            BE.beReporteVenta oDocumentos = new BE.beReporteVenta();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    oDocumentos = oDaDocumento.fVentas(conn, Ruc, TipoDocumento, Serie, Numero, FechaInicio, FechaFin, RazonSocial, Estado, EstadoCDR, IndicePagina, CantidadRegistro);
                    // The table's partition keys are compared as YYYY-MM-DD text, so each bound is
                    // rebuilt from a DDMMYYYY input: Remove(0, 4) keeps YYYY, Substring(2, 2)
                    // takes MM and Remove(2) keeps DD. Any input shorter than four characters
                    // throws and is logged.
                    var lFCons = new List<BE.beFilterConditionTable> {
                        new BE.beFilterConditionTable("PartitionKey", "ge", $"{FechaInicio.Remove(0, 4)}-{FechaInicio.Substring(2, 2)}-{FechaInicio.Remove(2)}"),
                        new BE.beFilterConditionTable("PartitionKey", "le", $"{FechaFin.Remove(0, 4)}-{FechaFin.Substring(2, 2)}-{FechaFin.Remove(2)}", "and"),
                        new BE.beFilterConditionTable("DisconformidadSunat", "ge", "", "and")
                    };
                    // Each row returned from this issuer's RP…C table within the date range names
                    // one document through its RowKey.
                    var lRegDisconf = ListarTabla(TablaQuarebexDoc("RP" + Ruc + "C"), lFCons);
                    foreach (var oRegDisconf in lRegDisconf)
                    {
                        // The RowKey is split as type-serie-number, so AA-B1-25 becomes [AA, B1,
                        // 25]. A non-numeric third part makes int.Parse throw, which ends the loop
                        // and leaves the documents decorated so far in place.
                        var lRowKey = oRegDisconf.RowKey.Split('-');
                        // When oDocumentos is null, getIndexDoc is null and null > -1 is false.
                        // Such rows are then skipped, exactly like documents that are not on this
                        // page.
                        var getIndexDoc = oDocumentos?.Documento_Ventas.FindIndex(x => x.CodigoTipoDocumento == lRowKey[0] && x.Serie == lRowKey[1] && x.Numero == int.Parse(lRowKey[2]));
                        var DocVenta = getIndexDoc > -1 ? oDocumentos.Documento_Ventas[(int)getIndexDoc] : null;
                        if (DocVenta != null)
                        {
                            var lFDisconformidad = new List<BE.beFilterConditionTable> {
                                new BE.beFilterConditionTable($"PartitionKey", "eq", $"{oRegDisconf.PartitionKey ?? ""}"),
                                new BE.beFilterConditionTable($"RowKey", "eq", $"{oRegDisconf.RowKey ?? ""}","and")
                            };
                            // Fetches the single nonconformity row with the same keys. If none
                            // exists, the ?. operators leave every field of DisconfSunat null. A
                            // row lacking FecDisconformidad, Motivos or Sustento throws and is
                            // logged.
                            var oRegDisconformidad = ListarTabla(TablaQuarebexDoc("ConformidadSunatDisconformes" + Ruc), lFDisconformidad).FirstOrDefault();
                            var DisconfSunat = new BE.BeDisconformidadSunat()
                            {
                                FecDisconformidad = oRegDisconformidad?.Properties["FecDisconformidad"].DateTime,
                                Motivos = oRegDisconformidad?.Properties["Motivos"].StringValue.Split(',').ToList(),
                                Sustento = oRegDisconformidad?.Properties["Sustento"].StringValue
                            };
                            // Correction notes are loaded only when the nonconformity row carries
                            // EstadoGARTEVO.
                            if (oRegDisconformidad?.Properties.Keys.Contains("EstadoGARTEVO") == true)
                            {
                                // The RowKey bounds select every row whose key begins with this
                                // document's RowKey followed by '|'. Convert.ToInt32("ffff", 16)
                                // is 65535, so the upper bound ends in U+FFFF, the highest UTF-16
                                // code unit, and key|anything sorts between the two bounds.
                                lFCons = new List<BE.beFilterConditionTable> {
                                    new BE.beFilterConditionTable("PartitionKey", "ge", $"{FechaInicio.Remove(0, 4)}-{FechaInicio.Substring(2, 2)}-{FechaInicio.Remove(2)}"),
                                    new BE.beFilterConditionTable("PartitionKey", "le", $"{FechaFin.Remove(0, 4)}-{FechaFin.Substring(2, 2)}-{FechaFin.Remove(2)}", "and"),
                                    new BE.beFilterConditionTable($"RowKey", "ge", $"{oRegDisconf.RowKey}|","and"),
                                    new BE.beFilterConditionTable($"RowKey", "le", string.Format("{0}|{1}",oRegDisconf.RowKey, char.ConvertFromUtf32(Convert.ToInt32("ffff", 16))), "and")
                                };
                                var lSubsanacion = ListarTabla(TablaQuarebexDoc("RespuestaEnvioSubsanacionSunat" + Ruc), lFCons);
                                // A note's Estado is 0 when EstadoProcesoSunat is 01 or 02.
                                // Otherwise it is 1 when CRegEnviados equals CRegCorrectos and 2
                                // when they differ. Optional properties become null when absent.
                                List<BE.BeNotasSubsanacion> Notas = lSubsanacion.Select(e => new BE.BeNotasSubsanacion
                                {
                                    Estado = !(new string[] { "01", "02" }.Contains(e.Properties["EstadoProcesoSunat"].StringValue)) ? ((e.Properties["CRegEnviados"].Int32Value == e.Properties["CRegCorrectos"].Int32Value) ? 1 : 2) : 0,
                                    Error = e.Properties.Keys.Contains("ErroresEnvioConformidadSunat") ? e.Properties["ErroresEnvioConformidadSunat"].StringValue : null,
                                    TipoDoc = e.Properties.Keys.Contains("TipoDocumentoSustento") ? e.Properties["TipoDocumentoSustento"].StringValue : null,
                                    Serie = e.Properties.Keys.Contains("SerieSustento") ? e.Properties["SerieSustento"].StringValue : null,
                                    Numero = !(e.Properties.Keys.Contains("NumeroSustento")) ? (int?)null : e.Properties["NumeroSustento"].Int32Value,
                                    Motivos = e.Properties.Keys.Contains("Motivos") ? e.Properties["Motivos"].StringValue.Split(',').ToList() : null,
                                    Sustento = e.Properties.Keys.Contains("Comentario") ? e.Properties["Comentario"].StringValue : null,
                                    Tiket = e.Properties.Keys.Contains("Tiket") ? e.Properties["Tiket"].StringValue : null
                                }).ToList();

                                // The overall state starts at 1 when notes exist and at 0 when
                                // none do; Indicador is 1 either way.
                                BE.BeSubsanacion Subsanacion = lSubsanacion.Count > 0 ? new BE.BeSubsanacion { Indicador = 1, Notas = Notas, Estado = 1 } : new BE.BeSubsanacion { Indicador = 1, Estado = 0 };

                                // A note in state 2 wins and stops the scan. A 0 lowers the total,
                                // but the scan continues so a later 2 can still win. Notes 1,0,1
                                // give 0; notes 1,0,2 give 2; notes 1,1 give 1.
                                foreach (var Nota in Notas)
                                {
                                    if (Nota.Estado == 2) { Subsanacion.Estado = 2; break; }
                                    if (Nota.Estado == 0) { Subsanacion.Estado = 0; continue; };
                                }

                                DisconfSunat.Subsanacion = Subsanacion;
                            }

                            // getIndexDoc cannot be null here, because DocVenta was found through
                            // it, so the cast holds.
                            oDocumentos.Documento_Ventas[(int)getIndexDoc].DisconformidadSunat = DisconfSunat;
                        }
                    }
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("brDocumentoAdicional - Ventas(" + Ruc + ", " + TipoDocumento + ", " + Serie + ", " + Numero + ", " + FechaInicio + ", " + FechaFin + ", " + RazonSocial + ", " + Estado + ", " + EstadoCDR + ", " + IndicePagina + ", " + CantidadRegistro + ")");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return oDocumentos;
        }

        /// <summary>
        /// Returns the detail lines for the given document, or an empty list after logging when the
        /// query fails.
        /// </summary>
        public List<BE.ProductoList> ObtenerDetalleBaja(string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            DA.daDocumentoAdicional oDaDocumento = new DA.daDocumentoAdicional();
            List<BE.ProductoList> lstDetalle = new List<BE.ProductoList>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    lstDetalle = oDaDocumento.ObtenerDetalleBaja(conn, Ruc, TipoDocumento, Serie, Numero);
                }
                catch (Exception ex)
                {
                    StreamWriter sw = new StreamWriter(RutaLog, true);
                    sw.WriteLine("ObtenerDetalleBaja " + Ruc + "-" + TipoDocumento + "-" + Serie + "-" + Numero);
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                    sw.Close();
                }
                finally
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
            return lstDetalle;
        }

    }
}
