/*
 * Records a duplicate-document report by passing ruc, serie, numero and the tracking text to the
 * inherited GuardarLog routine.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using Azure.Storage.Blobs;


using Azure.Storage.Queues;

using Microsoft.WindowsAzure.Storage.Table;


namespace Quarebex.BR
{
    public class BrDocumentoDuplicado : brGenerico
    {
        public BrDocumentoDuplicado()
        {

        }

        public bool Registrar(string ruc, string serie, string numero, string seguimiento)
        {
            try
            {
                // The exception is never thrown; it only carries the text. Registrar returns false
                // only when GuardarLog itself throws.
                GuardarLog(new Exception(ruc + "-" + serie + "-" + numero + "=> Variable Seguimiento: " + seguimiento), "Registro Duplicado");
                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
            
        }
    }
}
