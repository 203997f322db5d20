/*
 * Reads issuer documents from Azure storage in two ways. Listar collects the five most recent
 * documents by scanning table partitions one day at a time. DocumentoObtenerJson returns a
 * document's JSON text from a local folder or, if no local copy exists, from blob storage.
 * EsNombreSimple checks every path segment before any file or blob is accessed.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Quarebex.BR
{
    public class brDocumento : brGenerico
    {

        public List<beDocumento> Listar(string Ruc)
		{
			List<beDocumento> oResultado = new List<beDocumento>();

			try
			{
				DateTime fechaActual = DateTime.Today;
				int cantRegistrar = 5;

				// The loop walks back 31 days, today included (i runs from 0 to -30), and stops as
				// soon as five documents are found. For example, 2 documents today and 4 yesterday
				// give today's 2 plus the newest 3 of yesterday.
				for (int i = 0; i > -31; i--)
				{
					DateTime fecha = fechaActual.AddDays(i);

					// Partitions are keyed by the day in yyyy-MM-dd form, so each query reads a
					// single day.
					var condiciones = new List<beFilterConditionTable>
					{
						new beFilterConditionTable("PartitionKey", "eq", $"{fecha:yyyy-MM-dd}", null)
					};

					// Within a day, entities are sorted newest FechaEmision first and only the
					// remaining quota is taken. A missing FechaEmision falls back to the partition
					// day, converted to local time and shown as dd/MM/yyyy HH:mm. A missing Numero
					// gives 0.
					var resultados = ListarTabla(
							TablaQuarebexDoc("RP" + Ruc + "C"),
							conditions: condiciones
						)
						.OrderByDescending(x => x.Properties.TryGetValue("FechaEmision", out var fe) ? fe?.PropertyAsObject : null)
						.Take(cantRegistrar)
						.ToList()
						.Select(x => new beDocumento
						{
							Fecha = (x.Properties.TryGetValue("FechaEmision", out var @do) ? (@do != null ? @do.DateTime.Value : fecha) : fecha).ToLocalTime().ToString("dd/MM/yyyy HH:mm"),
							Numero = x.Properties.TryGetValue("Numero", out var dt) ? (dt != null ? dt.Int32Value.Value : 0) : 0,
							Sede = x.Properties.TryGetValue("Sucursal", out var @if) ? @if.StringValue : "",
							Serie = x.Properties.TryGetValue("Serie", out var @in) ? @in.StringValue : "",
							TipoDocumento = x.Properties.TryGetValue("CodigoTipoDocumentoEmision", out var @is) ? @is.StringValue : ""
						})
						.ToList();

					oResultado.AddRange(resultados);

					// Take caps each day's count at the quota, so subtracting it never pushes
					// cantRegistrar below zero.
					cantRegistrar -= resultados.Count();
					if (cantRegistrar <= 0) break;
				}
			}
			catch (Exception ex)
			{
				// Documents already added stay in oResultado, so a failure part-way through the
				// loop returns a partial list.
				using (StreamWriter sw = new StreamWriter(RutaLog, true))
				{
					sw.WriteLine("brDocumento - Listar");
					sw.WriteLine(DateTime.Now.ToString());
					sw.WriteLine(ex.Message);
					sw.WriteLine(ex.StackTrace);
					sw.WriteLine("-----------------------------------");
				}
			}
			return oResultado;
		}

		public string DocumentoObtenerJson(string nombreArchivo,string emisorId,string Pais, string Anio, string Mes, string Dia,string tipoDoc)
        {
            // This is the blob folder path. It is upper-cased as a whole further down, while the
            // file name keeps its case.
            string fileRuta = Path.Combine(Pais + "/" + emisorId + "/" + Anio + "/" + Mes + "/" + Dia + "/"+ tipoDoc +"/" + nombreArchivo);
			string rutaOriginal = GetRutaGenerado(Pais,emisorId,Anio, Mes, Dia,tipoDoc, nombreArchivo);
			string result=null;
            try
			{
				// This check runs before any file or blob is accessed. A rejected segment throws
				// into the catch, so the method returns null.
				if (!EsNombreSimple(nombreArchivo) || !EsNombreSimple(emisorId) || !EsNombreSimple(Pais) || !EsNombreSimple(Anio)
					|| !EsNombreSimple(Mes) || !EsNombreSimple(Dia) || !EsNombreSimple(tipoDoc))
				{
					throw new ArgumentException("Nombre de archivo o carpeta no válido.");
				}
				// A local copy under GetRutaGenerado takes precedence, and the blob is downloaded
				// only when that copy is absent.
				if (!File.Exists(Path.Combine(rutaOriginal, nombreArchivo + ".json")))
				{
					MemoryStream stream = new MemoryStream();
					DescargaBlob(ObtenerContenedorQuarebexDoc(), stream, fileRuta.ToUpper(), nombreArchivo + ".json");
					stream.Position = 0;
					byte[] buffer = stream.ToArray();
					// An empty download leaves result null.
					if ((buffer ?? new byte[0]).Length != 0)
					{
						result = System.Text.Encoding.UTF8.GetString(buffer);
					}
				}
				else
				{
					byte[] bytes = File.ReadAllBytes(rutaOriginal + "/" + nombreArchivo + ".json");
					if (bytes != null)
					{
						result = System.Text.Encoding.UTF8.GetString(bytes);
					}
				}
			}
            catch (Exception ex)
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(RutaLog, true))
                {
                    sw.WriteLine("JsonStorage - Obtener");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);
                    sw.WriteLine("-----------------------------------");
                }
            }
			return result;
        }

		/// <summary>
		/// A null or empty segment counts as valid and leaves an empty step such as // in the path.
		/// A segment containing any character from Path.GetInvalidFileNameChars, which includes
		/// '/', is rejected, as is a segment equal to "." or "..".
		/// </summary>
		private static bool EsNombreSimple(string segmento)
		{
			if (string.IsNullOrEmpty(segmento))
			{
				return true;
			}
			return segmento.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && segmento != "." && segmento != "..";
		}

    }
}
