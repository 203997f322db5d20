/*
 * Looks up an exchange rate for a date and a currency code and returns it as a list of
 * beTipoCambio entries. For any date other than today, the rate comes only from the stored
 * procedure dbo.uspTransaccion_TipoCambio_Obtener2. For today, the method downloads a source named
 * in the app settings: an XML feed for "USD" and an HTML table for any other code. It keeps the
 * web figures only when their published date is the day before the requested one, and otherwise
 * falls back to the database. Separately, ObtenerTriplete reads a day, a buy figure and a sell
 * figure from three adjacent cell strings, using ObtenerValorCelda and DateSerial.
 */
using Quarebex.BE;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
namespace Quarebex.DA
{
    public class daTipoCambioSunat
    {
        /// <summary>
        /// Returns null when Fecha is null or empty, and otherwise a list that may be empty. Fecha
        /// is read by position: characters 0–3 are the year, 5–6 the month and 8–9 the day, so a
        /// yyyy-MM-dd layout with any single-character separator works. Database rows fill only
        /// Venta and write Dia unpadded as day/month/year, so day 5 of month 3 gives "5/3/" plus
        /// the year. Web results fill both Compra and Venta and use dd/MM/yyyy.
        /// </summary>
        public List<beTipoCambio> fObtenerSunat(SqlConnection oConnection, string Fecha, string Moneda)
        {
            // The es-PE culture is set on the calling thread and not restored afterwards.
            // Convert.ToDateTime and Convert.ToDecimal below therefore parse downloaded text with
            // its separators, and the setting stays in effect for whatever that thread runs next.
            CultureInfo oci = CultureInfo.CreateSpecificCulture("es-PE");
            System.Threading.Thread.CurrentThread.CurrentCulture = oci;

            if (String.IsNullOrEmpty(Fecha)) { return null; }

            List<beTipoCambio> list = new List<beTipoCambio>();
            int ayo = int.Parse(Fecha.Substring(0, 4));
            // A Fecha that holds only a year leaves mes and dia at 0. The first new DateTime below
            // then throws ArgumentOutOfRangeException to the caller, because that check sits
            // outside any try.
            int mes = Fecha.Length > 4 ? int.Parse(Fecha.Substring(5, 2)) : 0;
            int dia = Fecha.Length > 7 ? int.Parse(Fecha.Substring(8, 2)) : 0;

            // Only the exact, case-sensitive code "USD" takes the XML feed. Every other code,
            // including null, goes to the HTML branch, which reads the Euro row.
            if (Moneda == "USD")
            {
                // Any date that is not today is answered from the database alone. The method
                // returns here even when the procedure yields no rows.
                if (new DateTime(ayo, mes, dia) != DateTime.Today)
                {
                    list = new List<beTipoCambio>();

                    // The connection must already be open. The procedure receives the date as a
                    // SQL date and the currency code unchanged, and each returned row becomes one
                    // entry.
                    using (SqlCommand command = new SqlCommand("dbo.uspTransaccion_TipoCambio_Obtener2", oConnection))
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add("@TCam_Fecha", System.Data.SqlDbType.Date).Value = new DateTime(ayo, mes, dia);
                        command.Parameters.Add("@Ca02_Id", System.Data.SqlDbType.VarChar).Value = Moneda;
                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    beTipoCambio item = new beTipoCambio();

                                    // A NULL TCam_MontoCambio becomes a rate of 0; the row is
                                    // still added.
                                    item.Venta = dr.IsDBNull(dr.GetOrdinal("TCam_MontoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TCam_MontoCambio"));
                                    item.Dia = String.Format("{0}/{1}/{2}", dia, mes, ayo);

                                    list.Add(item);
                                }   //End While
                            }//End If
                        }//Using
                    }//Using
                    return list;
                }


                // Any exception from the download, the parsing or the database read inside this
                // block is caught and discarded. Control then reaches the final return with
                // whatever the list holds at that point.
                try
                {
                    WebClient client = new WebClient();
                    // SecurityProtocol is a static setting on ServicePointManager. Setting it to
                    // TLS 1.2 here also governs other connections the process makes through that
                    // manager.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    byte[] dataBytes = client.DownloadData(ConfigurationManager.AppSettings["Url.TipoCambioXml"]);
                    string html = Encoding.UTF8.GetString(dataBytes);

                    // The first 39 characters of the decoded response are dropped before parsing.
                    // If what remains is not well-formed XML, LoadXml throws and the catch below
                    // absorbs it.
                    html = html.Remove(0, 39);
                    if (html != null)
                    {
                        list = new List<beTipoCambio>();
                        var xmlDocument = new XmlDocument();
                        // With XmlResolver set to null, the parser resolves no external entities
                        // or DTDs while loading the downloaded text.
                        xmlDocument.XmlResolver = null;
                        xmlDocument.LoadXml(html);
                        // Only the first fecha, compra and venta elements are read. If any of them
                        // is missing, Item(0) is null, the resulting exception is caught, and the
                        // freshly created list is returned empty.
                        string fecha_ = xmlDocument.GetElementsByTagName("fecha").Item(0).InnerText;
                        string compra_ = xmlDocument.GetElementsByTagName("compra").Item(0).InnerText;
                        string venta_ = xmlDocument.GetElementsByTagName("venta").Item(0).InnerText;

                        // The feed is used only when its date, parsed under the thread culture,
                        // equals the requested date minus one day. Otherwise the stored rate for
                        // the requested date is read instead.
                        if (new DateTime(ayo, mes, dia).AddDays(-1) == Convert.ToDateTime(fecha_))
                            list.Add(new beTipoCambio() { Compra = Convert.ToDecimal(compra_), Dia = new DateTime(ayo, mes, dia).ToString("dd/MM/yyyy"), Venta = Convert.ToDecimal(venta_) });
                        else
                        {
                            using (SqlCommand command = new SqlCommand("dbo.uspTransaccion_TipoCambio_Obtener2", oConnection))
                            {
                                command.CommandType = System.Data.CommandType.StoredProcedure;
                                command.Parameters.Add("@TCam_Fecha", System.Data.SqlDbType.Date).Value = new DateTime(ayo, mes, dia);
                                command.Parameters.Add("@Ca02_Id", System.Data.SqlDbType.VarChar).Value = Moneda;
                                using (SqlDataReader dr = command.ExecuteReader())
                                {
                                    if (dr.HasRows)
                                    {
                                        while (dr.Read())
                                        {
                                            beTipoCambio item = new beTipoCambio();

                                            item.Venta = dr.IsDBNull(dr.GetOrdinal("TCam_MontoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TCam_MontoCambio"));
                                            item.Dia = String.Format("{0}/{1}/{2}", dia, mes, ayo);

                                            list.Add(item);
                                        }   //End While
                                    }//End If
                                }//Using
                            }//Using



                        }

                        // Returning here skips the final return at the end of the method.
                        return list;
                    }

                }
                catch (System.Exception ex)
                {

                }

            }
            else
            {
                // Same database-only path as for USD whenever the date is not today.
                if (new DateTime(ayo, mes, dia) != DateTime.Today)
                {
                    list = new List<beTipoCambio>();

                    using (SqlCommand command = new SqlCommand("dbo.uspTransaccion_TipoCambio_Obtener2", oConnection))
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add("@TCam_Fecha", System.Data.SqlDbType.Date).Value = new DateTime(ayo, mes, dia);
                        command.Parameters.Add("@Ca02_Id", System.Data.SqlDbType.VarChar).Value = Moneda;
                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    beTipoCambio item = new beTipoCambio();

                                    item.Venta = dr.IsDBNull(dr.GetOrdinal("TCam_MontoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TCam_MontoCambio"));
                                    item.Dia = String.Format("{0}/{1}/{2}", dia, mes, ayo);

                                    list.Add(item);
                                }   //End While
                            }//End If
                        }//Using
                    }//Using

                    return list;
                }

                try
                {
                    WebClient client = new WebClient();
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // The page is located through the Url.TipoCambioHtml setting and parsed with
                    // HtmlAgilityPack. Both elements below are found by id; a missing table makes
                    // the XPath call throw, and the catch absorbs it.
                    byte[] dataBytes = client.DownloadData(ConfigurationManager.AppSettings["Url.TipoCambioHtml"]);
                    string html = Encoding.UTF8.GetString(dataBytes);

                    HtmlDocument htmlDocumentloadHTML = new HtmlDocument();
                    htmlDocumentloadHTML.LoadHtml(html);

                    var table = htmlDocumentloadHTML.GetElementbyId("ctl00_cphContent_rgTipoCambio_ctl00");
                    var tipo = htmlDocumentloadHTML.GetElementbyId("ctl00_cphContent_lblFecha");

                    // The XPath starts with //, so it searches the whole document, not only rows
                    // inside the table. It finds the first row that has a cell whose text is
                    // exactly Euro.
                    var rowIndex = table.SelectSingleNode("//tr[td[text()='Euro']]");
                    if (rowIndex != null && tipo != null)
                    {
                        // The date label's inner HTML is cut after its first 17 characters and
                        // trimmed. What remains must parse as a date under es-PE.
                        var fecha_ = tipo.InnerHtml.Substring(17).Trim();
                        // Within the Euro row, the first cell with class APLI_fila2 is taken as
                        // the buy figure and the second as the sell figure.
                        var compra_ = rowIndex.SelectSingleNode("td[@class='APLI_fila2'][1]").InnerText.Trim();
                        var venta_ = rowIndex.SelectSingleNode("td[@class='APLI_fila2'][2]").InnerText.Trim();

                        if (new DateTime(ayo, mes, dia).AddDays(-1) == Convert.ToDateTime(fecha_))
                            list.Add(new beTipoCambio() { Compra = Convert.ToDecimal(compra_), Dia = new DateTime(ayo, mes, dia).ToString("dd/MM/yyyy"), Venta = Convert.ToDecimal(venta_) });
                        else
                        {

                            using (SqlCommand command = new SqlCommand("dbo.uspTransaccion_TipoCambio_Obtener2", oConnection))
                            {
                                command.CommandType = System.Data.CommandType.StoredProcedure;
                                command.Parameters.Add("@TCam_Fecha", System.Data.SqlDbType.Date).Value = new DateTime(ayo, mes, dia);
                                command.Parameters.Add("@Ca02_Id", System.Data.SqlDbType.VarChar).Value = Moneda;
                                using (SqlDataReader dr = command.ExecuteReader())
                                {
                                    if (dr.HasRows)
                                    {
                                        while (dr.Read())
                                        {
                                            beTipoCambio item = new beTipoCambio();

                                            item.Venta = dr.IsDBNull(dr.GetOrdinal("TCam_MontoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TCam_MontoCambio"));
                                            item.Dia = String.Format("{0}/{1}/{2}", dia, mes, ayo);

                                            list.Add(item);
                                        }   //End While
                                    }//End If
                                }//Using
                            }//Using
                            // Unlike the USD branch, an empty database result does not leave the
                            // list empty here. The web figures are used anyway, stamped with the
                            // requested date.
                            if (list.Count() == 0)
                            {
                                list.Add(new beTipoCambio() { Compra = Convert.ToDecimal(compra_), Dia = new DateTime(ayo, mes, dia).ToString("dd/MM/yyyy"), Venta = Convert.ToDecimal(venta_) });
                            }
                        }


                    }

                }
                catch (System.Exception ex)
                {

                }
            }
            // Reached by a non-USD call that did not return early, and after any caught exception.
            // The list may be empty.
            return list;
        }
        /// <summary>
        /// Reads three consecutive cell strings starting at intIndice as day, buy and sell, and
        /// combines the day with the given year and month. It throws if intIndice + 2 is past the
        /// array end or the day is invalid for the month.
        /// </summary>
        private void ObtenerTriplete(string[] strCeldas, Int32 intIndice, Int32 intAño, Int32 intMes, ref DateTime dtFecha, ref decimal dblCompra, ref decimal dblVenta)
        {
            Int32 intDia = 0;
            intDia = Convert.ToInt32(ObtenerValorCelda(strCeldas[intIndice]));
            dtFecha = DateSerial(intAño, intMes, intDia);
            dblCompra = Convert.ToDecimal(ObtenerValorCelda(strCeldas[intIndice + 1]));
            dblVenta = Convert.ToDecimal(ObtenerValorCelda(strCeldas[intIndice + 2]));
        }
        /// <summary>
        /// When the cell has &lt;strong&gt; tags, returns the trimmed text between them, skipping
        /// the 8 characters of the opening tag. For "&lt;td&gt;&lt;strong&gt; 3.75
        /// &lt;/strong&gt;&lt;/td&gt;" the start is 4 + 8 = 12 and the end is 18, giving " 3.75 ",
        /// which trims to "3.75".
        /// </summary>
        private string ObtenerValorCelda(string strCelda)
        {
            Int32 intPosicionInicial = strCelda.IndexOf("<strong>");
            Int32 intPosicionFinal;
            if (intPosicionInicial >= 0)
            {
                intPosicionFinal = strCelda.IndexOf("</strong>");
                intPosicionInicial = intPosicionInicial + 8;
            }
            else
            {
                // Without <strong>, the value starts 8 characters after the start of the marker
                // tne10 and runs up to the next '<'.
                intPosicionInicial = strCelda.IndexOf("tne10");
                intPosicionInicial = intPosicionInicial + 8;
                intPosicionFinal = strCelda.IndexOf("<", intPosicionInicial);
            }

            return strCelda.Substring(intPosicionInicial, intPosicionFinal - intPosicionInicial).Trim();
        }
        /// <summary>
        /// Passes its arguments straight to the DateTime constructor, so a day outside the month
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private DateTime DateSerial(Int32 intYear, Int32 intMonth, Int32 intDay)
        {
            return new System.DateTime(intYear, intMonth, intDay);
        }

    }
}
