/*
 * Lists catalogue entries: each Listar method opens a SQL Server connection from the inherited
 * connection string Cadena, hands it to the matching da class's fetch method and returns the list
 * that method builds. Every method repeats the same open, fetch, log, close sequence and shares
 * the inherited conn field and RutaLog path from brGenerico. Any exception during opening or
 * fetching is appended to the file at RutaLog and swallowed, so callers get an empty list instead
 * of an error. brCatalogoBanco offers two such methods over one data-access type, and brCatalogo23
 * returns beCatalogoTasa rather than beCatalogo.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Quarebex.BR
{
	/// <summary>
	/// Returns beCatalogoTasa items, the only class here whose result type differs from beCatalogo.
	/// </summary>
	public class brCatalogo23 : brGenerico
	{
		public List<beCatalogoTasa> Listar()
		{
			// A new data-access object is created on every call, and nothing is cached between
			// calls.
			daCatalogo23 catalogo = new daCatalogo23();
			// Starts as an empty list, so a failure before fListar returns still gives the caller
			// a non-null, empty result.
			List<beCatalogoTasa> lcatalogo = new List<beCatalogoTasa>();

			// Each call opens a fresh connection in conn, which the using block disposes.
			using (conn = new SqlConnection(Cadena))
			{
				// Open sits inside the try, so an unreachable server or a bad connection string is
				// logged rather than thrown to the caller.
				try
				{
					conn.Open();
					// fListar receives the already open connection; lcatalogo is replaced only if
					// fListar returns normally, so nothing partial survives an exception.
					lcatalogo = catalogo.fListar(conn);
				}
				catch (Exception ex)
				{
					// The true argument appends to the log file, creating it if absent. Each entry
					// is a timestamp, the message, the stack trace and a dashed separator. If the
					// log file itself cannot be written, that exception leaves the method, though
					// the finally block still runs.
					using (StreamWriter sw = new StreamWriter(RutaLog, true))
					{
						// DateTime.Now.ToString() gives local time in the current culture's
						// format, so timestamps from machines with different settings read
						// differently.
						sw.WriteLine(DateTime.Now.ToString());
						sw.WriteLine(ex.Message);
						sw.WriteLine(ex.StackTrace);
						sw.WriteLine("-----------------------------------");
					}
				}
				finally
				{
					// The state check skips Close when Open itself failed and the connection never
					// opened; this finally runs before the using block disposes conn.
					if (conn.State == ConnectionState.Open)
					{
						conn.Close();
					}
				}
			}

			// Returns either fListar's list or, after any logged failure, the empty list created
			// at the start; callers cannot tell an empty catalogue from an error.
			return lcatalogo;
		}
	}

	/// <summary>
	/// Same sequence as brCatalogo23, backed by daCatalogo51 and returning beCatalogo items.
	/// </summary>
	public class brCatalogo51 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo51 catalogo = new daCatalogo51();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			// conn is an inherited field, not a local, so this using statement overwrites whatever
			// connection the field held; one instance should not run two Listar calls at the same
			// time.
			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Same open, fetch, log, close sequence, backed by daCatalogo52.
	/// </summary>
	public class brCatalogo52 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo52 catalogo = new daCatalogo52();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					// If fListar throws partway, the assignment never happens and the caller
					// receives the empty list.
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Same sequence, backed by daCatalogo54.
	/// </summary>
	public class brCatalogo54 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo54 catalogo = new daCatalogo54();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Same sequence, backed by daCatalogo55.
	/// </summary>
	public class brCatalogo55 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo55 catalogo = new daCatalogo55();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Same sequence, backed by daCatalogo53.
	/// </summary>
	public class brCatalogo53 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo53 catalogo = new daCatalogo53();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo59.
	/// </summary>
	public class brCatalogo59 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo59 catalogo = new daCatalogo59();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo61.
	/// </summary>
	public class brCatalogo61 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo61 catalogo = new daCatalogo61();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo62.
	/// </summary>
	public class brCatalogo62 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo62 catalogo = new daCatalogo62();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo63.
	/// </summary>
	public class brCatalogo63 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo63 catalogo = new daCatalogo63();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo64.
	/// </summary>
	public class brCatalogo64 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo64 catalogo = new daCatalogo64();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}
	/// <summary>
	/// Same sequence, backed by daCatalogo65.
	/// </summary>
	public class brCatalogo65 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogo65 catalogo = new daCatalogo65();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Both methods use daCatalogoBanco, and each opens its own connection, so fetching both lists
	/// costs two separate open and close cycles.
	/// </summary>
	public class brCatalogoBanco : brGenerico
	{
		public List<beCatalogo> ListarBancos()
		{
			daCatalogoBanco catalogo = new daCatalogoBanco();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					// Calls fListarBanco rather than fListar; every other step matches the other
					// classes.
					lcatalogo = catalogo.fListarBanco(conn);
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
			}

			return lcatalogo;
		}

		/// <summary>
		/// Same steps as ListarBancos but calls fListarEstado. It reassigns the same conn field, so
		/// it should not overlap with ListarBancos on one instance.
		/// </summary>
		public List<beCatalogo> ListarEstados()
		{
			daCatalogoBanco catalogo = new daCatalogoBanco();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					// A failure here is logged in the same RutaLog file as every other class, so
					// entries can only be told apart by their stack traces.
					lcatalogo = catalogo.fListarEstado(conn);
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
			}

			return lcatalogo;
		}
	}

	/// <summary>
	/// Same sequence, backed by daCatalogoD37.
	/// </summary>
	public class brCatalogoD37 : brGenerico
	{
		public List<beCatalogo> Listar()
		{
			daCatalogoD37 catalogo = new daCatalogoD37();
			List<beCatalogo> lcatalogo = new List<beCatalogo>();

			using (conn = new SqlConnection(Cadena))
			{
				try
				{
					conn.Open();
					lcatalogo = catalogo.fListar(conn);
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
			}

			// As in every class here, an empty result may mean a logged failure rather than an
			// empty catalogue; the RutaLog file is the only place that tells them apart.
			return lcatalogo;
		}
	}
}
