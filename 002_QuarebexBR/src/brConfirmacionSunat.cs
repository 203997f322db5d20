/*
 * Works with SUNAT's CPE API in three steps. It reads an issuer's API credentials from the
 * database, exchanges them for an OAuth bearer token through a password-grant form post, and uses
 * that token to query receipts by state. Calls are expected in the order GetEmisorSunat, then
 * GetTokenSunat, then ConsultarComprobantesExtPorEstado with the returned token. Errors inside
 * their try blocks are logged to RutaLog and the method returns null.
 */
using Quarebex.BE;
using Quarebex.DA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Util;

namespace Quarebex.BR
{
	public class brConfirmacionSunat : brGenerico
	{
		/// <summary>
		/// Results are paged through numPag and numRegPag, and the literal ":Ventas" is appended to
		/// indTipoPedido inside the query string. The response body is deserialized as
		/// beRespuestaConsultaComprobantes of T, so T chooses the shape of each receipt.
		/// </summary>
		public beRespuestaConsultaComprobantes<T> ConsultarComprobantesExtPorEstado<T>(beParametrosConsultaComprobantes _o, beTokenSunat _beToken) where T : beComprobanteSunatBase
		{
			beRespuestaConsultaComprobantes<T> obj = null;
			string responseFromServer = string.Empty;
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(string.Format("https://api-cpe.sunat.gob.pe/v1/contribuyente/controlcpe/comprobantesext?codCpe={0}&fecInicio={1}&fecFin={2}&indTipoPedido={3}:Ventas&codEstado={4}&numPag={5}&numRegPag={6}", new object[]
			{
				_o.codCpe,
				_o.fecInicio,
				_o.fecFin,
				_o.indTipoPedido,
				_o.codEstado,
				_o.numPag,
				_o.numRegPag
			}));
			wr.Method = "GET";
			// A rejected or expired token shows up as an exception from GetResponse, so the method
			// returns null.
			wr.Headers.Add("Authorization", "Bearer " + _beToken.access_token);
			try
			{
				HttpWebResponse response = (HttpWebResponse)wr.GetResponse();
				Stream dataStream = response.GetResponseStream();
				StreamReader sr = new StreamReader(dataStream, Encoding.Default);
				obj = JsonConvert.DeserializeObject<beRespuestaConsultaComprobantes<T>>(sr.ReadToEnd());
				sr.Close();
				dataStream.Close();
				response.Close();
			}
			catch (Exception ex)
			{
				using (StreamWriter sw = new StreamWriter(RutaLog, true))
				{
					sw.WriteLine(DateTime.Now.ToString());
					sw.WriteLine(ex.Message);
					sw.WriteLine(ex.StackTrace);
					sw.WriteLine("-----------------------------------");
				}
			}
			return obj;
		}

		/// <summary>
		/// This method opens the inherited conn field as it stands instead of creating a new
		/// connection, then closes it in finally.
		/// </summary>
		public beEmisorSunat GetEmisorSunat(string ruc)
		{
			beEmisorSunat result = null;
			try
			{
				conn.Open();
				result = odaEmisor.GetEmisorSunat(ruc, conn);
			}
			catch (Exception ex)
			{
				using (StreamWriter sw = new StreamWriter(RutaLog, true))
				{
					sw.WriteLine(DateTime.Now.ToString());
					sw.WriteLine(ex.Message);
					sw.WriteLine(ex.StackTrace);
					sw.WriteLine("-----------------------------------");
				}
			}
			finally
			{
				if (conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return result;
		}

		public beTokenSunat GetTokenSunat(beEmisorSunat emisorSunat)
		{
			beTokenSunat token = null;
			try
			{
				// These six form fields make up the password-grant request body.
				Dictionary<string, string> postParameters = new Dictionary<string, string>
				{
					{
						"grant_type",
						"password"
					},
					{
						"scope",
						"https://api-cpe.sunat.gob.pe"
					},
					{
						"client_id",
						emisorSunat.ClientId
					},
					{
						"client_secret",
						emisorSunat.ClientSecret
					},
					{
						"username",
						emisorSunat.Username
					},
					{
						"password",
						emisorSunat.Password
					}
				};
				token = JsonConvert.DeserializeObject<beTokenSunat>(HttpPostRequestTokenSunat(GetUrlServicioTokenSunat(emisorSunat.ClientId), postParameters));
				// expires_in counts seconds from now, so a value of 3600 sets vencimiento one hour
				// ahead. A null deserialization result makes this line throw, and the method then
				// returns null.
				token.vencimiento = DateTime.Now.AddSeconds(Convert.ToDouble(token.expires_in));
			}
			catch (Exception ex)
			{
				using (StreamWriter sw = new StreamWriter(RutaLog, true))
				{
					sw.WriteLine(DateTime.Now.ToString());
					sw.WriteLine(ex.Message);
					sw.WriteLine(ex.StackTrace);
					sw.WriteLine("-----------------------------------");
				}
			}
			return token;
		}

		/// <summary>
		/// Exceptions are not caught here; they reach the catch block in GetTokenSunat.
		/// </summary>
		private string HttpPostRequestTokenSunat(string url, Dictionary<string, string> postParameters)
		{
			string postData = "";
			using (Dictionary<string, string>.KeyCollection.Enumerator enumerator = postParameters.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string key = enumerator.Current;
					// Each pair becomes URL-encoded key=value followed by &, so the body ends with
					// a trailing &. For example, grant_type with password gives
					// "grant_type=password&".
					postData = postData + System.Web.HttpUtility.UrlEncode(key) + "=" + System.Web.HttpUtility.UrlEncode(postParameters[key]) + "&";
				}
			}
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
			wr.Method = "POST";
			// URL-encoded text is plain ASCII, so each character maps to one byte and
			// ContentLength equals the character count.
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(postData);
			wr.ContentType = "application/x-www-form-urlencoded";
			wr.ContentLength = bytes.Length;
			Stream requestStream = wr.GetRequestStream();
			requestStream.Write(bytes, 0, bytes.Length);
			requestStream.Close();
			HttpWebResponse response = (HttpWebResponse)wr.GetResponse();
			Stream dataStream = response.GetResponseStream();
			StreamReader reader = new StreamReader(dataStream, System.Text.Encoding.Default);
			string responseFromServer = reader.ReadToEnd();
			reader.Close();
			dataStream.Close();
			response.Close();
			return responseFromServer;
		}

		/// <summary>
		/// This data-access object is shared by all calls on the same instance.
		/// </summary>
		private daEmisor odaEmisor = new daEmisor();
	}
}
