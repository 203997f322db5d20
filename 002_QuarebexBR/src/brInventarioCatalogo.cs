/*
 * Reads an issuer's inventory data from cloud storage. The sources are a product catalog JSON
 * blob, table rows for transfer history, stock entries, stock exits and transfer management,
 * monthly transfer JSON blobs, and the image or PDF attached to a transfer. Each method builds a
 * blob path or a list of filter conditions and hands it to a storage helper inherited from
 * brGenerico. It then maps the raw JSON or DynamicTableEntity properties into business entities,
 * putting defaults in place of missing properties. Failures inside the try blocks are logged, not
 * thrown, so callers get an empty or partial list, or null, instead of an exception.
 */
using Quarebex.BE;
using Microsoft.WindowsAzure.Storage.Queue;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Quarebex.BR
{
	public class brInventarioCatalogo : brGenerico
	{
		/// <summary>
		/// Loads the catalog for one issuer and site from the blob
		/// PRODUCTOS-{emisor_id}-{sede_id}.json under PE/{emisor_id}/PRODUCTO/. The text is decoded
		/// as Windows-1252 and the products are returned sorted by Id. A failed download or parse
		/// is logged and the empty list from the start is returned.
		/// </summary>
		public List<beProductoStorage> ObtenerCatalogo(string emisor_id, string sede_id)
		{
			List<beProductoStorage> entidad = new List<beProductoStorage>();
			string carpeta = "PRODUCTO";
			// Only the folder is upper-cased before the download, not the file name: emisor "ab1"
			// and sede "s1" give folder "PE/AB1/PRODUCTO/" and file "PRODUCTOS-ab1-s1.json".
			string rutaBlob = "PE/" + emisor_id + "/" + carpeta + "/";
			try
			{
				MemoryStream ms = new MemoryStream();
				DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, rutaBlob.ToUpper(), "PRODUCTOS-" + emisor_id + "-" + sede_id + ".json");
				// Rewinds the stream the download helper wrote into, so the reader starts at its
				// first byte.
				ms.Position = 0;
				string json = new StreamReader(ms, Encoding.GetEncoding(1252)).ReadToEnd();
				// A JSON literal null deserializes to null, which the else branch turns into an
				// empty list so callers never get null.
				entidad = JsonConvert.DeserializeObject<List<beProductoStorage>>(json);
				if (entidad != null)
				{
					// AsParallel runs the sort through PLINQ; orderby still yields the items in Id
					// order once ToList collects them.
					entidad = (from x in entidad.AsParallel()
							   orderby x.Id
							   select x).ToList();
				}
				else
				{
					entidad = new List<beProductoStorage>();
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "InventarioCatalogo_Obtener");
			}
			return entidad;
		}

		/// <summary>
		/// Queries table HISTORIALPS{emisorId} for rows whose PartitionKey lies between fechaInicio
		/// and fechaFin inclusive and whose SedeOrigen equals sedeOrigen. The rows are grouped by
		/// their Transaccion value into one HistorialGroup per transaction, each holding its item
		/// lines.
		/// </summary>
		public List<HistorialGroup> ListarHistorial(string emisorId, string fechaInicio, string fechaFin, string sedeOrigen)
		{
			List<HistorialGroup> lista = new List<HistorialGroup>();
			try
			{
				// PartitionKey is a string, so ge and le compare text. The range covers the
				// intended period only when the keys and both bounds share a format that sorts
				// chronologically, with the largest unit first and fixed-width fields.
				List<beFilterConditionTableNoFiscal> filterCondition1 = new List<beFilterConditionTableNoFiscal>
				{
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaInicio,
						OComparation = "ge",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaFin,
						OComparation = "le",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "SedeOrigen",
						Value = sedeOrigen,
						OComparation = "eq",
						Operator = "and"
					}
				};
				List<DynamicTableEntity> resultado = ListarTablaTurno("HISTORIALPS" + emisorId, filterCondition1);
				if (resultado == null || !resultado.Any())
				{
					return lista;
				}
				// GroupBy reads the Transaccion property of every row before it yields the first
				// group. A single row without that property therefore throws KeyNotFoundException,
				// and the catch returns an empty list. Groups come out in the order of their first
				// row.
				foreach (IGrouping<string, DynamicTableEntity> item in from fila in resultado
																	   group fila by fila.Properties["Transaccion"].StringValue)
				{
					HistorialGroup transaccion = new HistorialGroup
					{
						CodigoTransaccion = item.Key,
						Historiales = new List<beHistorial>()
					};
					// Transaction-level fields come only from the first row of the group; the
					// values other rows hold for these fields are ignored, and absent properties
					// become empty strings.
					DynamicTableEntity linea = item.First();
					transaccion.usuario = (linea.Properties.ContainsKey("Usuario") ? linea.Properties["Usuario"].StringValue : "");
					transaccion.fechaTransferido = (linea.Properties.ContainsKey("FechaTransferencia") ? linea.Properties["FechaTransferencia"].StringValue : "");
					transaccion.sedeOrigen = (linea.Properties.ContainsKey("SedeOrigen") ? linea.Properties["SedeOrigen"].StringValue : "");
					transaccion.sedeDestino = (linea.Properties.ContainsKey("SedeDestino") ? linea.Properties["SedeDestino"].StringValue : "");
					transaccion.nombreDestino = (linea.Properties.ContainsKey("NombreSedeDestino") ? linea.Properties["NombreSedeDestino"].StringValue : "");
					transaccion.nombreOrigen = (linea.Properties.ContainsKey("NombreSedeOrigen") ? linea.Properties["NombreSedeOrigen"].StringValue : "");
					transaccion.estado = (linea.Properties.ContainsKey("Estado") ? linea.Properties["Estado"].StringValue : "");
					transaccion.observacion = (linea.Properties.ContainsKey("Observacion") ? linea.Properties["Observacion"].StringValue : "");
					transaccion.imagen = (linea.Properties.ContainsKey("ImagenRuta") ? linea.Properties["ImagenRuta"].StringValue : "");
					transaccion.rutaEmisionManual = (linea.Properties.ContainsKey("RutaPdfManual") ? linea.Properties["RutaPdfManual"].StringValue : "");
					transaccion.guiaRuta = (linea.Properties.ContainsKey("GuiaRuta") ? linea.Properties["GuiaRuta"].StringValue : "");
					transaccion.fechaGuia = (linea.Properties.ContainsKey("FechaGuia") ? linea.Properties["FechaGuia"].StringValue : "");
					foreach (DynamicTableEntity fila2 in item)
					{
						// StockTranferido is read as a double and turned into text with the
						// current culture, so 2.5 may come out as "2,5". A value stored under
						// another type leaves DoubleValue null, and .Value throws.
						beHistorial productoHistorial = new beHistorial
						{
							stockTranferido = (fila2.Properties.ContainsKey("StockTranferido") ? Convert.ToString(fila2.Properties["StockTranferido"].DoubleValue.Value) : ""),
							codigoItem = (fila2.Properties.ContainsKey("CodigoItem") ? fila2.Properties["CodigoItem"].StringValue : ""),
							nombreItem = (fila2.Properties.ContainsKey("Descripcion") ? fila2.Properties["Descripcion"].StringValue : "")
						};
						transaccion.Historiales.Add(productoHistorial);
					}
					// Groups completed before an exception stay in the list and are returned by
					// the final statement.
					lista.Add(transaccion);
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ListarHistorial");
			}
			return lista;
		}

		/// <summary>
		/// Reads stock-entry rows from table INGRESOS{emisorId} for one site between two
		/// PartitionKey bounds. Each row is mapped to a beIngresos whose id is the RowKey, kept in
		/// the order the query yields them.
		/// </summary>
		public async Task<List<beIngresos>> ListaIngresos(string emisorId, string sede, string fechaInicio, string fechaFin)
		{
			List<beIngresos> response = new List<beIngresos>();
			try
			{
				// The first two conditions bound PartitionKey as in ListarHistorial; the third
				// keeps only rows whose Sede equals the sede argument exactly.
				List<beFilterConditionTableNoFiscal> filterCondition = new List<beFilterConditionTableNoFiscal>
				{
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaInicio,
						OComparation = "ge",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaFin,
						OComparation = "le",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "Sede",
						Value = sede,
						OComparation = "eq",
						Operator = "and"
					}
				};
				// A null result makes the Count check throw, and the catch then returns the empty
				// list.
				List<DynamicTableEntity> resultado = await ListarTablaAsync<DynamicTableEntity>("INGRESOS" + emisorId, filterCondition);
				if (resultado.Count > 0)
				{
					foreach (DynamicTableEntity linea in resultado)
					{
						// Text fields default to an empty string. CantidadCompra is read as text
						// and parsed with Convert.ToInt32: a null string gives 0 and non-numeric
						// text throws FormatException. Numero and CantidadProducto need Int32
						// storage, because .Value fails on a null Int32Value. cantidadReferencial
						// defaults to the text "0".
						beIngresos ingreso = new beIngresos
						{
							id = linea.RowKey,
							codigo = (linea.Properties.ContainsKey("Codigo") ? linea.Properties["Codigo"].StringValue : string.Empty),
							fecha = (linea.Properties.ContainsKey("Fecha") ? linea.Properties["Fecha"].StringValue : string.Empty),
							descripcion = (linea.Properties.ContainsKey("Descripcion") ? linea.Properties["Descripcion"].StringValue : string.Empty),
							stock = (linea.Properties.ContainsKey("Stock") ? linea.Properties["Stock"].StringValue : string.Empty),
							precio = (linea.Properties.ContainsKey("Precio") ? linea.Properties["Precio"].StringValue : string.Empty),
							cantidad = (linea.Properties.ContainsKey("CantidadCompra") ? Convert.ToInt32(linea.Properties["CantidadCompra"].StringValue) : 0),
							proveedor = (linea.Properties.ContainsKey("Proveedor") ? linea.Properties["Proveedor"].StringValue : string.Empty),
							sede = (linea.Properties.ContainsKey("Sede") ? linea.Properties["Sede"].StringValue : string.Empty),
							serie = (linea.Properties.ContainsKey("Serie") ? linea.Properties["Serie"].StringValue : string.Empty),
							numero = (linea.Properties.ContainsKey("Numero") ? linea.Properties["Numero"].Int32Value.Value : 0),
							cantidadReferencial = (linea.Properties.ContainsKey("CantidadReferencial") ? linea.Properties["CantidadReferencial"].StringValue : "0"),
							cantidadProducto = (linea.Properties.ContainsKey("CantidadProducto") ? linea.Properties["CantidadProducto"].Int32Value.Value : 0),
							itemSugerencia = (linea.Properties.ContainsKey("ItemSugerencia") ? linea.Properties["ItemSugerencia"].StringValue : string.Empty),
							proviene = (linea.Properties.ContainsKey("Proviene") ? linea.Properties["Proviene"].StringValue : string.Empty)
						};
						response.Add(ingreso);
					}
					// This return and the final one hand back the same list; any rows mapped
					// before an exception are kept in it.
					return response;
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ListaIngresos");
			}
			return response;
		}

		/// <summary>
		/// Same query shape as ListaIngresos, but on table SALIDAS{emisorId} and with a fourth
		/// condition that keeps only rows whose Proviene equals indicador.
		/// </summary>
		public async Task<List<beSalidas>> ListaSalidas(string emisorId, string sede, string fechaInicio, string fechaFin, string indicador)
		{
			List<beSalidas> response = new List<beSalidas>();
			try
			{
				List<beFilterConditionTableNoFiscal> filterCondition = new List<beFilterConditionTableNoFiscal>
				{
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaInicio,
						OComparation = "ge",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaFin,
						OComparation = "le",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "Sede",
						Value = sede,
						OComparation = "eq",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "Proviene",
						Value = indicador,
						OComparation = "eq",
						Operator = "and"
					}
				};
				List<DynamicTableEntity> resultado = await ListarTablaAsync<DynamicTableEntity>("SALIDAS" + emisorId, filterCondition);
				if (resultado.Count > 0)
				{
					foreach (DynamicTableEntity linea in resultado)
					{
						// Reads fewer properties than the entry mapping: no Stock, CantidadCompra,
						// Proveedor, CantidadReferencial or ItemSugerencia. Numero and
						// CantidadProducto go through Int32Value.Value, so a row storing them
						// under another type throws, and the rows mapped so far are returned.
						beSalidas salida = new beSalidas
						{
							id = linea.RowKey,
							codigo = (linea.Properties.ContainsKey("Codigo") ? linea.Properties["Codigo"].StringValue : string.Empty),
							fecha = (linea.Properties.ContainsKey("Fecha") ? linea.Properties["Fecha"].StringValue : string.Empty),
							descripcion = (linea.Properties.ContainsKey("Descripcion") ? linea.Properties["Descripcion"].StringValue : string.Empty),
							precio = (linea.Properties.ContainsKey("Precio") ? linea.Properties["Precio"].StringValue : string.Empty),
							sede = (linea.Properties.ContainsKey("Sede") ? linea.Properties["Sede"].StringValue : string.Empty),
							serie = (linea.Properties.ContainsKey("Serie") ? linea.Properties["Serie"].StringValue : string.Empty),
							numero = (linea.Properties.ContainsKey("Numero") ? linea.Properties["Numero"].Int32Value.Value : 0),
							cantidadProducto = (linea.Properties.ContainsKey("CantidadProducto") ? linea.Properties["CantidadProducto"].Int32Value.Value : 0),
							proviene = (linea.Properties.ContainsKey("Proviene") ? linea.Properties["Proviene"].StringValue : string.Empty)
						};
						response.Add(salida);
					}
					return response;
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ListaSalidas");
			}
			return response;
		}

		/// <summary>
		/// Lists rows of table TRANSFERENCIA{emisorId} whose PartitionKey lies between fechaInicio
		/// and fechaFin, with no site filter. Each row is mapped to a
		/// beGestionTransferenciaProducto whose Codigo is the RowKey.
		/// </summary>
		public async Task<List<beGestionTransferenciaProducto>> ListarGestionTransferencia(string emisorId, string fechaInicio, string fechaFin)
		{
			List<beGestionTransferenciaProducto> Lista = new List<beGestionTransferenciaProducto>();
			TimeZoneInfo Tiempo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
			try
			{
				List<beFilterConditionTableNoFiscal> filterCondition = new List<beFilterConditionTableNoFiscal>
				{
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaInicio,
						OComparation = "ge",
						Operator = "and"
					},
					new beFilterConditionTableNoFiscal
					{
						Columna = "PartitionKey",
						Value = fechaFin,
						OComparation = "le",
						Operator = "and"
					}
				};
				List<DynamicTableEntity> resultado = await ListarTablaAsync("TRANSFERENCIA" + emisorId, filterCondition);
				foreach (DynamicTableEntity linea in resultado)
				{
					// Stock and Precio are read as doubles, with 0.0 when absent. A missing Estado
					// is reported as "PENDIENTE", so rows never given a state show as pending.
					beGestionTransferenciaProducto productoTransferencia = new beGestionTransferenciaProducto
					{
						Codigo = linea.RowKey,
						CodigoProducto = (linea.Properties.ContainsKey("CodigoProducto") ? linea.Properties["CodigoProducto"].StringValue : ""),
						Descripcion = (linea.Properties.ContainsKey("Descripcion") ? linea.Properties["Descripcion"].StringValue : ""),
						Stock = (linea.Properties.ContainsKey("Stock") ? linea.Properties["Stock"].DoubleValue.Value : 0.0),
						SedeOrigen = (linea.Properties.ContainsKey("SedeOrigen") ? linea.Properties["SedeOrigen"].StringValue : ""),
						SedeDestino = (linea.Properties.ContainsKey("SedeDestino") ? linea.Properties["SedeDestino"].StringValue : ""),
						UnidadMedida = (linea.Properties.ContainsKey("UnidadMedida") ? linea.Properties["UnidadMedida"].StringValue : ""),
						Precio = (linea.Properties.ContainsKey("Precio") ? linea.Properties["Precio"].DoubleValue.Value : 0.0),
						Estado = (linea.Properties.ContainsKey("Estado") ? linea.Properties["Estado"].StringValue : "PENDIENTE")
					};
					Lista.Add(productoTransferencia);
				}
			}
			catch (Exception ex)
			{
				GuardarLog(ex, "ListarGestionTransferencia");
			}
			return Lista;
		}

		/// <summary>
		/// Collects every transfer stored for one issuer, site, year and month. It lists the blobs
		/// in that folder, downloads each JSON file in turn and appends its transfers to a single
		/// list in listing order.
		/// </summary>
		public async Task<List<beTransferencia>> ListarTransferenciasPorFechaAsync(string IdEmisor, string sede, string anio, string mes)
		{
			List<beTransferencia> resultado = new List<beTransferencia>();
			try
			{
				// With IdEmisor "E1", sede "S1", anio "Y" and mes "M", the listed folder is
				// fe/PE/E1/TRANSFERENCIA/S1/Y/M.
				string rutaBlob = "fe/PE/" + IdEmisor + "/TRANSFERENCIA/" + sede + "/" + anio + "/" + mes;
				Encoding latinEncoding = Encoding.GetEncoding(1252);
				List<string> listaArchivos = await ListarBlobsEnRuta(rutaBlob);
				if (listaArchivos == null || listaArchivos.Count == 0)
				{
					return resultado;
				}
				// MissingMemberHandling.Ignore lets files carrying JSON properties that
				// beTransferencia lacks load without an error.
				JsonSerializerSettings settings = new JsonSerializerSettings
				{
					NullValueHandling = NullValueHandling.Ignore,
					DefaultValueHandling = DefaultValueHandling.Ignore,
					MissingMemberHandling = MissingMemberHandling.Ignore
				};
				foreach (string archivo in listaArchivos)
				{
					MemoryStream stream = new MemoryStream();
					// The listing uses the fe/-prefixed path, while each download gets that path
					// with fe/ removed, PE/E1/TRANSFERENCIA/S1/Y/M in the example above. Replace
					// removes every occurrence of "fe/", not only the leading one.
					await DescargaBlobAsync(ObtenerContenedorQuarebexDoc(), stream, rutaBlob.Replace("fe/", ""), archivo);
					stream.Position = 0;
					string json = "";
					using (StreamReader reader = new StreamReader(stream, latinEncoding))
					{
						json = await reader.ReadToEndAsync();
					}
					stream.Dispose();
					// Empty or whitespace-only files are skipped without error.
					if (!string.IsNullOrWhiteSpace(json))
					{
						List<beTransferencia> lista = JsonConvert.DeserializeObject<List<beTransferencia>>(json, settings);
						if (lista != null)
						{
							// Copies each transfer and rewrites fechaActual. Convert.ToDateTime
							// parses it with the current culture, and the result is written back
							// as dd/MM/yyyy HH:mm:ss; a null value becomes DateTime.MinValue.
							// Unparseable text throws FormatException, which stops work on the
							// remaining files.
							List<beTransferencia> listaConvertida = (from r in lista
																	 select new beTransferencia
																	 {
																		 IdEmisor = r.IdEmisor,
																		 emitirGuia = r.emitirGuia,
																		 estado = r.estado,
																		 observacion = r.observacion,
																		 imagen = r.imagen,
																		 key = r.key,
																		 objGuia = r.objGuia,
																		 proveedor = r.proveedor,
																		 producto = r.producto,
																		 sede = r.sede,
																		 rutaEmisionManual = r.rutaEmisionManual,
																		 fechaActual = Convert.ToDateTime(r.fechaActual).ToString("dd/MM/yyyy HH:mm:ss")
																	 }).ToList();
							resultado.AddRange(listaConvertida);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors go straight to the RutaLog file as a timestamp, the class and failing
				// method names, the message, the stack trace and a separator. Transfers gathered
				// from earlier files are still returned.
				using (StreamWriter log = new StreamWriter(RutaLog, append: true))
				{
					await log.WriteLineAsync(DateTime.Now.ToString());
					await log.WriteLineAsync(GetType() + "-" + ex.TargetSite.Name);
					await log.WriteLineAsync(ex.Message);
					await log.WriteLineAsync(ex.StackTrace);
					await log.WriteLineAsync("-----------------------------------");
				}
			}
			return resultado;
		}

		/// <summary>
		/// Returns a transfer image as a Base64 string, or null when nothing is found or reading
		/// fails. A value naming an existing local file is read from disk; any other value is
		/// treated as a pipe-separated blob reference.
		/// </summary>
		public async Task<string> ImagenObtenerTransferencia(string rutaImagen)
		{
			string[] datosImagen = rutaImagen.Split('|');
			string rutaImagenOriginal = rutaImagen ?? "";
			string data = null;
			try
			{
				byte[] contenido;
				if (!File.Exists(rutaImagenOriginal))
				{
					MemoryStream stream = new MemoryStream();
					// Segments 0 to 6 form the folder and segment 7 the blob name, so
					// "a|b|c|d|e|f|g|h.jpg" downloads h.jpg from a/b/c/d/e/f/g. With fewer than
					// eight segments the indexing throws, and the catch returns null.
					await DescargaBlobAsync(ObtenerContenedorQuarebexDoc(), stream, datosImagen[0] + "/" + datosImagen[1] + "/" + datosImagen[2] + "/" + datosImagen[3] + "/" + datosImagen[4] + "/" + datosImagen[5] + "/" + datosImagen[6], datosImagen[7] ?? "");
					stream.Position = 0;
					contenido = stream.ToArray();
					// An empty download yields null rather than an empty Base64 string.
					if ((contenido ?? new byte[0]).Length == 0)
					{
						return data;
					}
					data = Convert.ToBase64String(contenido);
					return data;
				}
				byte[] imageArray = File.ReadAllBytes(rutaImagenOriginal ?? "");
				if (imageArray != null)
				{
					data = Convert.ToBase64String(imageArray);
				}
			}
			catch (Exception ex)
			{
				// data is assigned only after the last call that can throw, so the return inside
				// this catch gives callers null.
				using (StreamWriter log = new StreamWriter(RutaLog, append: true))
				{
					log.WriteLine("ImagenObtenerTransferencia - Obtener");
					log.WriteLine(DateTime.Now.ToString());
					log.WriteLine(ex.Message);
					log.WriteLine(ex.StackTrace);
					log.WriteLine("-----------------------------------");
					return data;
				}
			}
			return data;
		}

		/// <summary>
		/// Same lookup as ImagenObtenerTransferencia, but for the manually issued PDF, and it also
		/// returns Base64 or null. Here the blob reference has six segments: "a|b|c|d|e|f.pdf"
		/// downloads f.pdf from a/b/c/d/e.
		/// </summary>
		public async Task<string> PdfManualObtener(string rutaPdf)
		{
			string[] datosImagen = rutaPdf.Split('|');
			string rutaPdfOriginal = rutaPdf ?? "";
			string data = null;
			try
			{
				byte[] contenido;
				if (!File.Exists(rutaPdfOriginal))
				{
					MemoryStream stream = new MemoryStream();
					await DescargaBlobAsync(ObtenerContenedorQuarebexDoc(), stream, datosImagen[0] + "/" + datosImagen[1] + "/" + datosImagen[2] + "/" + datosImagen[3] + "/" + datosImagen[4], datosImagen[5] ?? "");
					stream.Position = 0;
					contenido = stream.ToArray();
					if ((contenido ?? new byte[0]).Length == 0)
					{
						return data;
					}
					data = Convert.ToBase64String(contenido);
					return data;
				}
				// In the local-file branch the whole value, unsplit, is used as the file path.
				byte[] imageArray = File.ReadAllBytes(rutaPdfOriginal ?? "");
				if (imageArray != null)
				{
					data = Convert.ToBase64String(imageArray);
				}
			}
			catch (Exception ex)
			{
				using (StreamWriter log = new StreamWriter(RutaLog, append: true))
				{
					log.WriteLine("PdfManualObtener - Obtener");
					log.WriteLine(DateTime.Now.ToString());
					log.WriteLine(ex.Message);
					log.WriteLine(ex.StackTrace);
					log.WriteLine("-----------------------------------");
					return data;
				}
			}
			return data;
		}
	}
}
