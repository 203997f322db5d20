/*
 * Returns the formats stored for one RUC. It opens a SqlConnection from the inherited connection
 * string, passes it to daFormato.fListar and returns the list, closing the connection in the
 * finally block. On any exception, the error is appended to the RutaLog file and the empty list is
 * returned.
 */
using Quarebex.BE;
using Quarebex.DA;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Quarebex.BR
{
    public class brFormato : brGenerico
    {
        public List<beFormato> Listar(string Ruc)
        {
            List<beFormato> objLista = new List<beFormato>();
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    daFormato objData = new daFormato();
                    objLista = objData.fListar(conn, Ruc);
                }
                catch (Exception ex)
                {
                    // Each entry holds a timestamp, the message and the stack trace, followed by a
                    // dashed separator line, so entries in the shared log stay apart.
                    using (System.IO.StreamWriter vWriter = new System.IO.StreamWriter(RutaLog, true))
                    {
                        vWriter.WriteLine(DateTime.Now.ToString());
                        vWriter.WriteLine(ex.Message);
                        vWriter.WriteLine(ex.StackTrace);
                        vWriter.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) { conn.Close(); }
                }
                return objLista;
            }
        }
    }
}
