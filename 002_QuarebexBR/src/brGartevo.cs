using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Quarebex.BR
{
	/// <summary>
	/// Representa la capa de lógica de negocios para el módulo GARTEVO.
	/// </summary>
	public class brGartevo : brGenerico
	{
		/// <summary>
		/// Obtiene el reporte de cobranza desde la base de datos
		/// </summary>
		/// <param name="RucEmpresa">RUC de la empresa emisora</param>
		/// <param name="RucCliente">RUC del cliente</param>
		/// <returns>Lista de registros de cobranza</returns>
		public List<beReporteCobranza> ReporteCobranza(string RucEmpresa, string RucCliente)
		{
			List<beReporteCobranza> entidad = new List<beReporteCobranza>();
			try
			{
				using (conn = new SqlConnection(Cadena))
				{
					conn.Open();
					entidad = new daGartevo().Listar(conn, RucEmpresa, RucCliente.Trim());
					conn.Dispose();
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ReporteCobranza");
			}
			finally
			{
				if (conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return entidad;
		}

		/// <summary>
		/// Obtiene los datos de aerolíneas desde la base de datos
		/// </summary>
		/// <param name="RucEmpresa">RUC de la empresa emisora</param>
		/// <returns>Lista de aerolíneas</returns>
		public List<beAerolineas> ReporteAerolineas(string RucEmpresa)
		{
			List<beAerolineas> entidad = new List<beAerolineas>();
			try
			{
				using (conn = new SqlConnection(Cadena))
				{
					conn.Open();
					entidad = new daGartevo().Listar(conn, RucEmpresa);
					conn.Dispose();
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ReporteAerolineas");
			}
			finally
			{
				if (conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return entidad;
		}

		/// <summary>
		/// Obtiene el registro de estados de cobranza desde el almacenamiento de blobs
		/// </summary>
		/// <returns>Lista de estados de cobranza</returns>
		public List<beEstadoCobranza> LogEstados()
		{
			MemoryStream logData = new MemoryStream();
			List<beEstadoCobranza> lstEstados = new List<beEstadoCobranza>();
			string year = DateTime.Today.Year.ToString();
			string archivo = "registrocobranza.json";
			string carpeta = "registro";
			try
			{
				DescargaBlob(ObtenerContenedor(), logData, carpeta, year, archivo);
				if (logData.Length > 0)
				{
					logData.Position = 0;
					byte[] byteInformation = logData.ToArray();
					string jsonTexto = Encoding.GetEncoding(1252).GetString(byteInformation);
					lstEstados = Newtonsoft.Json.JsonConvert.DeserializeObject<List<beEstadoCobranza>>(jsonTexto);
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "LogEstados");
			}
			return (from x in lstEstados
				orderby x.Fecha descending, x.Hora descending
				select x).ToList();
		}
	}
}
