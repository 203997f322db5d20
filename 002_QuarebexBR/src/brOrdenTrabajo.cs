/*
 * Loads one work order by RUC, series and number, reading the header and then its detail lines
 * over the same open SQL connection.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
	public class brOrdenTrabajo : brGenerico
	{
		public beOrdenTrabajo OrdenTrabajoObtener(string Ruc, string Serie, string Numero)
		{
			beOrdenTrabajo result = new beOrdenTrabajo();
			daOrdenTrabajo objDa = new daOrdenTrabajo();
			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					// A null header makes the next assignment throw, and the method then logs the
					// error and returns null. An error raised before this call leaves the empty
					// beOrdenTrabajo created above as the result.
					result = objDa.fObtenerOrdenTrabajo(conn, Ruc, Serie, Numero);
					result.lOrdenTrabajoDetalle = new System.Collections.Generic.List<beOrdenTrabajoDetalle>();
					result.lOrdenTrabajoDetalle.AddRange(objDa.ListarOrdenTrabajoDetalle(conn, Ruc, Serie, Numero));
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
