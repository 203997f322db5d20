/*
 * Fetches the result for an action code through daCodigosAccion on the shared conn, returning ""
 * on any error and closing the connection in finally if it is still open.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quarebex.BR
{
	public class brCodigosAccionObtener : brGenerico
	{
		public async Task<string> CodigosAccionObtener(string CodigoAccion)
		{
			var result = "";
			try
			{
				daCodigosAccion dao = new daCodigosAccion();
				conn.Open();
				result = await dao.CodigosAccionObtener(CodigoAccion, conn);
				conn.Close();

			}
			catch (Exception)
			{
				result = "";
			}
			finally
			{
				if (conn.State == System.Data.ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return result;
		}
	}
}
