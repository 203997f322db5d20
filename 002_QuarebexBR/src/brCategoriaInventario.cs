/*
 * Builds the category list for an emisor_id by reading a JSON file of categories from blob storage
 * and matching it against the products brInventarioCatalogo returns for that emisor_id and sede.
 * Both methods read the file the same way: download it into a memory stream, rewind the stream,
 * then deserialize it as UTF-8 JSON. ObtenerCatalogo keeps every category and sets tieneProductos
 * on those with a matching product. ObtenerCatalogoCarta instead drops every category that has no
 * matching product. Errors during the read and matching are logged through GuardarLog, and
 * whatever list is held at that point is returned.
 */
using Quarebex.BE;
using Quarebex.DA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quarebex.BR
{
    public class brCategoriaInventario : brGenerico
    {
        public List<beCategoriaInventario> ObtenerCatalogo(string emisor_id, string sede)
        {
            // The product list is built before the try, so a failure while fetching it is not
            // logged here and goes on to the caller.
            List<beCategoriaInventario> lcategoria = new List<beCategoriaInventario>();
            // The branch's products (the file ObtenerInventarioCatalogo reads) give each category its items.
            List<beInventarioCatalogo> linventarioCatalogo = new brInventarioCatalogo().ObtenerCatalogo(emisor_id, sede).Select(p => new beInventarioCatalogo { codigo = p.Id, codCategoriaInventario = p.Categoria }).ToList();
            string nameJson = "INVENTARIOCATEGORIA-CARTA";
            string blobDocumentName = "PE/" + emisor_id + "/" + nameJson;
            try
            {
                #region Read Json Categoria Carta
                var correlativoStream = new MemoryStream();
                // Only the blob path is uppercased. For emisor_id "abc1", the path becomes
                // PE/ABC1/INVENTARIOCATEGORIA-CARTA, while the file name argument stays abc1.json.
                DescargaBlob(ObtenerContenedorQuarebexDoc(), correlativoStream, blobDocumentName.ToUpper(), emisor_id + ".json");
                // Rewinds the stream after the download has written to it; without this, ReadToEnd
                // would start at the end and read nothing.
                correlativoStream.Position = 0;
                lcategoria = JsonConvert.DeserializeObject<List<beCategoriaInventario>>(new StreamReader(correlativoStream, Encoding.UTF8).ReadToEnd());
                #endregion

                // A null deserialization result is replaced with empty lists, so the caller gets
                // an empty list rather than null.
                if (lcategoria == null || linventarioCatalogo == null)
                {
                    lcategoria = new List<beCategoriaInventario>();
                    linventarioCatalogo = new List<beInventarioCatalogo>();
                }
                else
                {
                    // The outer Where only checks whether any category matches; the loop below
                    // does the marking. For example, with categories A, B and C and products in A,
                    // A and C, A and C get tieneProductos set, while B keeps the value read from
                    // the JSON.
                    if (lcategoria.Where(categoria => linventarioCatalogo.Any(item => item.codCategoriaInventario == categoria.cod_Id)).ToList().Count > 0)
                    {
                        foreach (beInventarioCatalogo item in linventarioCatalogo)
                        {
                            if (lcategoria.FindIndex(a => a.cod_Id == item.codCategoriaInventario) >= 0)
                            {
                                lcategoria.ForEach(x =>
                                {
                                    if (x.cod_Id == item.codCategoriaInventario)
                                    {
                                        x.tieneProductos = true;
                                    }
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The tag is the same one ObtenerCatalogoCarta uses. lcategoria is returned as it
                // stood when the exception occurred, which is empty if the download or parse
                // failed.
                GuardarLog(ex, "InventarioCategoriaCarta_Obtener");
            }
            return lcategoria;
        }

        /// <summary>
        /// Uses the same read as ObtenerCatalogo, but filters out categories without products
        /// instead of flagging them; tieneProductos is left as deserialized.
        /// </summary>
        public List<beCategoriaInventario> ObtenerCatalogoCarta(string emisor_id, string sede)
        {
            List<beCategoriaInventario> lcategoria = new List<beCategoriaInventario>();
            // The branch's products (the file ObtenerInventarioCatalogo reads) give each category its items.
            List<beInventarioCatalogo> linventarioCatalogo = new brInventarioCatalogo().ObtenerCatalogo(emisor_id, sede).Select(p => new beInventarioCatalogo { codigo = p.Id, codCategoriaInventario = p.Categoria }).ToList();
            string nameJson = "INVENTARIOCATEGORIA-CARTA";
            string blobDocumentName = "PE/" + emisor_id + "/" + nameJson;
            try
            {
                #region Read Json Categoria Carta
                var correlativoStream = new MemoryStream();
                DescargaBlob(ObtenerContenedorQuarebexDoc(), correlativoStream, blobDocumentName.ToUpper(), emisor_id + ".json");
                correlativoStream.Position = 0;
                lcategoria = JsonConvert.DeserializeObject<List<beCategoriaInventario>>(new StreamReader(correlativoStream, Encoding.UTF8).ReadToEnd());
                #endregion

                if (lcategoria != null)
                {
                    // Keeps a category only when some item's codCategoriaInventario equals its
                    // cod_Id.
                    lcategoria = lcategoria.Where(categoria => linventarioCatalogo.Any(item => item.codCategoriaInventario == categoria.cod_Id)).ToList();
                }
                else
                {
                    // A null parse result becomes an empty list, the same as in ObtenerCatalogo.
                    lcategoria = new List<beCategoriaInventario>();
                }

            }
            catch (Exception ex)
            {
                GuardarLog(ex, "InventarioCategoriaCarta_Obtener");
            }
            return lcategoria;
        }
    }
}
