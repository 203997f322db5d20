/*
 * Reads order data from three stores: SQL through daComanda for a ticket and the issuer's
 * settings, blobs for a single order's JSON and a branch's QR table list, and table storage for
 * order summaries. The table queries filter by issuer and then by branch, table number or status.
 * Each one maps entity properties into beResumenPedido and converts FechaInicio from UTC to "SA
 * Pacific Standard Time". Failures are logged rather than thrown, so callers get an empty or
 * default object, or whatever was built before the error.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.Azure.Cosmos.Table;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quarebex.BR
{
    public class brComanda : brGenericoPedido
    {
        /// <summary>
        /// The detail list is always replaced with an empty one, so this method returns only the
        /// header from fObtenerComanda.
        /// </summary>
        public beComanda ComandaObtener(string Ruc, string Serie, string Numero)
        {
            beComanda comanda = new beComanda();
            daComanda daCom = new daComanda();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    comanda = daCom.fObtenerComanda(conn, Ruc, Serie, Numero);
                    comanda.lComandaDetalle = new List<beComandaDetalle>();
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
                    if (conn.State == System.Data.ConnectionState.Open){conn.Close();}
                }
            }
            return comanda;
        }
		/// <summary>
		/// Loads the issuer's settings for one branch (sede) through daComanda.ObtenerInfoConfig.
		/// It shares the inherited conn field with the other SQL methods, and errors are logged
		/// with the default object returned.
		/// </summary>
		public beComanda EmisorComanda(string Ruc,string sede)
		{
			beComanda comanda = new beComanda();
			daComanda daCom = new daComanda();
			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					comanda = daCom.ObtenerInfoConfig(conn,Ruc,sede);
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
					if (conn.State == System.Data.ConnectionState.Open) { conn.Close(); }
				}
			}
			return comanda;
		}
		#region STORAGE

		/// <summary>
		/// Only the folder path is upper-cased, not the file name. For example, issuer "r", table
		/// "4" and ticket "T9" read "r-4-T9.json" from "PE/R/COMANDA/...". A null lDetalle becomes
		/// an empty list, so callers can iterate it without checking. On failure the fresh default
		/// object is returned.
		/// </summary>
		public beComandaPedido Obtener(string emisorId, string anio, string mes, string dia, string numeroMesa, string ticket)
        {
            beComandaPedido comanda = new beComandaPedido();
            var ruta = "PE/" + emisorId + "/COMANDA/" + anio + "/" + mes + "/" + dia;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, ruta.ToUpper(), emisorId + "-" + numeroMesa + "-" + ticket + ".json");
                memoryStream.Position = 0;
                string files = new StreamReader(memoryStream, System.Text.Encoding.UTF8).ReadToEnd();
                comanda = JsonConvert.DeserializeObject<beComandaPedido>(files);
                comanda.lDetalle = comanda.lDetalle == null ? new List<beComandaDetalle>() : comanda.lDetalle;
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Comanda_Obtener");
            }
            return comanda;
        }

        public List<beResumenPedido> PedidosListarRUC(string emisorId, string sedeid)
        {
            List<beResumenPedido> listComanda = new List<beResumenPedido>();
            var cul = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
            TimeZoneInfo cstZone = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            try
            {
                // Passes the raw table name, while PedidosListarEstado wraps it with
                // TablaQuarebexDoc.
                var ListaComandas = PedidosListarRUC("PEDIDOS" + emisorId, "RUC", emisorId, "SedeId", sedeid);
                // Every listed property must exist and hold a value: a missing key or a null
                // nullable throws. The catch then returns the entries mapped so far, still in UTC.
                // Correlativo is stored as a 64-bit value and cast to int.
                foreach (var item in ListaComandas)
                {
                    listComanda.Add(new beResumenPedido
                    {
                        Ticket = item.Properties["Ticket"].StringValue,
                        RUC = item.Properties["RUC"].StringValue,
                        NumeroMesa = item.Properties["NumeroMesa"].Int32Value.Value,
                        Descripcion = item.Properties["Descripcion"].StringValue,
                        Estado = item.Properties["Estado"].StringValue,
                        NombreIdentificador = item.Properties["NombreIdentificador"].StringValue,
                        FechaInicio = item.Properties["FechaInicio"].DateTime.Value.ToString(),
                        Correlativo = (int)item.Properties["Correlativo"].Int64Value.Value
                    });
                }
                listComanda.ForEach(item =>
                {
                    // FechaInicio goes through a string and back: it is formatted with the current
                    // culture, parsed again, treated as UTC and shifted to the zone.
                    DateTime utcTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(item.FechaInicio), cstZone);
                    item.FechaInicio = utcTime.ToString();
                });
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Comanda_Listar");
            }
            return listComanda;
        }
        public List<beResumenPedido> PedidosListarMesa(string emisorId, string numeroMesa)
        {
            List<beResumenPedido> listComanda = new List<beResumenPedido>();
            var cul = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
            TimeZoneInfo cstZone = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            try
            {
                // A table number that is not an integer makes int.Parse throw, and the method
                // returns an empty list after logging.
                var ListaComandas = ListarTabla("PEDIDOS" + emisorId, "RUC", emisorId, "NumeroMesa", int.Parse(numeroMesa));
                foreach (var item in ListaComandas)
                {
                    // Only orders in status "ABIERTO" or "PENDIENTE" are kept for the table.
                    if (item.Properties["Estado"].StringValue == "ABIERTO" || item.Properties["Estado"].StringValue == "PENDIENTE")
                        listComanda.Add(new beResumenPedido
                        {
                            Ticket = item.Properties["Ticket"].StringValue,
                            RUC = item.Properties["RUC"].StringValue,
                            NumeroMesa = item.Properties["NumeroMesa"].Int32Value.Value,
                            Descripcion = item.Properties["Descripcion"].StringValue,
                            Estado = item.Properties["Estado"].StringValue,
                            NombreIdentificador = item.Properties["NombreIdentificador"].StringValue,
                            FechaInicio = item.Properties["FechaInicio"].DateTime.Value.ToString(),
                            Correlativo = (int)item.Properties["Correlativo"].Int64Value.Value
                        }) ;
                }
                foreach (var item in listComanda)
                {
                    
                    DateTime utcTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(item.FechaInicio), cstZone);
                    item.FechaInicio = utcTime.ToString();
                    
                }
                listComanda = listComanda.AsParallel().Where(l => l.Estado != "CERRADO").ToList();
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Comanda_Listar");
            }
            return listComanda;
        }

        public List<beResumenPedido> PedidosListarEstado(string emisorId, string estado)
        {
            List<beResumenPedido> listComanda = new List<beResumenPedido>();
            TimeZoneInfo cstZone = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            try
            {
                // The status is upper-cased, so "abierto" matches stored "ABIERTO". A null status
                // throws and the method returns an empty list after logging.
                var ListaComandas = ListarTabla(TablaQuarebexDoc("PEDIDOS" + emisorId), "RUC", emisorId, "Estado", estado.ToUpper());
                foreach (var item in ListaComandas)
                {
                    listComanda.Add(new beResumenPedido
                    {
                        Ticket = item.Properties["Ticket"].StringValue,
                        RUC = item.Properties["RUC"].StringValue,
                        NumeroMesa = item.Properties["NumeroMesa"].Int32Value.Value,
                        Descripcion = item.Properties["Descripcion"].StringValue,
                        Estado = item.Properties["Estado"].StringValue,
                        NombreIdentificador = item.Properties["NombreIdentificador"].StringValue,
                        FechaInicio = item.Properties["FechaInicio"].DateTime.Value.ToString(),
                        Correlativo = (int)item.Properties["Correlativo"].Int64Value.Value
                    });
                }
                foreach (var item in listComanda)
                {
                    DateTime utcTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(item.FechaInicio), cstZone);                       
                    item.FechaInicio = utcTime.ToString();
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Comanda_Listar");
            }
            return listComanda;
        }

        /// <summary>
        /// Reads the QR table list of one branch from "PE/{emisorId}/LISTA-MESAS-QR/{sede}"
        /// (upper-cased), file "{emisorId}.json". The cultura and zone values are not used on this
        /// path.
        /// </summary>
        public List<beRegistroQr> ListarMesa(string emisorId, string sede)
        {
            List<beRegistroQr> listMesa = new List<beRegistroQr>();
            var cul = System.Globalization.CultureInfo.CreateSpecificCulture("es-PE");
            TimeZoneInfo cstZone = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            var ruta = "PE/" + emisorId + "/LISTA-MESAS-QR/" + sede;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                DescargaBlob(ObtenerContenedorQuarebexDoc(), memoryStream, ruta.ToUpper(), emisorId + ".json");
                memoryStream.Position = 0;
                string files = new StreamReader(memoryStream, System.Text.Encoding.UTF8).ReadToEnd();
                listMesa = JsonConvert.DeserializeObject<List<beRegistroQr>>(files);
                // An empty or "null" JSON document becomes an empty list, so callers get a list
                // whenever the read itself succeeds.
                if (listMesa == null)
                {
                    listMesa = new List<beRegistroQr>();
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "Comanda_Listar");
            }
            return listMesa;
        }


        #endregion

    }
}
