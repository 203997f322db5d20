/*
 * Lists beProductoCategoria records for an issuer in two ways: a paged SQL query through
 * daProductoCategoria, and a per-branch JSON blob read from storage. Both catch each exception,
 * append time, message and stack trace to the RutaLog file, and return the empty list they started
 * with.
 */
using Quarebex.BE;
using Quarebex.DA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace Quarebex.BR
{
    public class brProductoCategoria : brGenerico
    {
        /// <summary>
        /// All five arguments are passed untouched to daProductoCategoria.fListar, so paging and
        /// filtering rules live in that call.
        /// </summary>
        public List<beProductoCategoria> Listar(string EmisorId, string Codigo, string RubroId, int lenPage, int nowPage)
        {
            List<beProductoCategoria> entLista = new List<beProductoCategoria>();
            // Each call opens a fresh connection in conn, which the using block disposes.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    daProductoCategoria cntClase = new daProductoCategoria();
                    entLista = cntClase.fListar(conn, EmisorId, Codigo, RubroId, lenPage, nowPage);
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
                    if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                }
            }
            return entLista;
        }

        public List<beProductoCategoria> ListarStorage(string EmisorId, string Sucursal)
        {
            List<beProductoCategoria> entLista = new List<beProductoCategoria>();

            try
            {
                JsonSerializerSettings Settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                System.IO.Stream ms = new System.IO.MemoryStream();
                ms.Position = 0;
                // EmisorId "E1" and Sucursal "02" read file "CATEGORIAS-E1-02.json" from folder
                // "PE/E1/PRODUCTO", the same folder the product blob uses.
                DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, "PE/" + EmisorId + "/PRODUCTO", "CATEGORIAS-" + EmisorId + "-" + Sucursal + ".json");
                // Rewound to 0 so ReadToEnd starts at the first downloaded byte.
                ms.Position = 0;
                string data = new StreamReader(ms, Encoding.UTF8).ReadToEnd();
                ms.Dispose();
                JsonSerializerSettings settings = Settings;
                // The blob is read as UTF-8; unknown members, nulls and defaults are ignored, and
                // a JSON null becomes an empty list.
                entLista = JsonConvert.DeserializeObject<List<beProductoCategoria>>(data, settings) ?? new List<beProductoCategoria>();
                // Success returns from inside the try; the later return is reached only after a
                // logged failure.
                return entLista;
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

            return entLista;

        }
    }
}
