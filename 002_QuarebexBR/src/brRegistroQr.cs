/*
 * Loads the QR table list for one issuer and branch from a JSON file in blob storage and returns
 * it with the QR field of every entry cleared.
 */
using Quarebex.BE;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quarebex.BR
{
    public class brRegistroQr : brGenerico
    {
        public List<beRegistroQr> Listar(string emisorId, string sede_id)
        {
            List<beRegistroQr> ListaMesas = new List<beRegistroQr>();
            //PE/{EmisorId}/LISTA-MESAS-QR/{sede_id}/{EmisorId}.json -- ESTRUCTURA LOBLOB
            string carpetaBlob = $"PE/{emisorId }/LISTA-MESAS-QR/{sede_id}".ToUpper();
            try
            {
                MemoryStream ms = new MemoryStream();
                DescargaBlob(ObtenerContenedorQuarebexDoc(), ms, carpetaBlob.ToUpper(), emisorId.Trim() + ".json");
                ms.Position = 0;
                // If the JSON deserializes to null, the loop below throws, the catch logs it, and
                // null is returned.
                ListaMesas = JsonConvert.DeserializeObject<List<beRegistroQr>>(new StreamReader(ms, System.Text.Encoding.UTF8).ReadToEnd());
                foreach (beRegistroQr item in ListaMesas)
                {
                    item.QR = null;
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "RegistroQr_Listar");
            }
            return ListaMesas;
        }
    }
}
