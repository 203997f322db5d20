/*
 * Loads one order note by issuer RUC, series and number over a single SQL connection, reading the
 * header first and then its detail lines.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
	public class brNotaPedido : brGenerico
	{
		public beNotaPedido NotaPedidoObtener(string Ruc, string Serie, string Numero)
		{
			beNotaPedido result = new beNotaPedido();
			daNotaPedido objDa = new daNotaPedido();
			// Assigns the inherited conn field, which the finally block checks and closes if it is
			// still open.
			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					result = objDa.fObtenerNotaPedido(conn, Ruc, Serie, Numero);
					// The detail list is replaced with a fresh list filled by the second query. If
					// the header lookup returns null, this assignment throws, the error is logged
					// and null is returned.
					result.lNotaPedidoDetalle = new System.Collections.Generic.List<beNotaPedidoDetalle>();
					result.lNotaPedidoDetalle.AddRange(objDa.ListarNotaPedidoDetalle(conn, Ruc, Serie, Numero));
				}
				catch (Exception ex)
				{
					using (StreamWriter log = new StreamWriter(RutaLog, append: true))
					{
						log.WriteLine(DateTime.Now.ToString());
						log.WriteLine(ex.Message);
						log.WriteLine(ex.StackTrace);
						log.WriteLine("-----------------------------------");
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
		}
	}
}
