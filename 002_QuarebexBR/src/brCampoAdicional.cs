/*
 * Returns the beCampoAdicional rows that daCampoAdicional.fListar reads for the given Ruc,
 * IdRubro, TipoDocumentoEmision and EsDetalle, passed unchanged over a SQL connection opened from
 * the inherited Cadena string.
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
    public class brCampoAdicional: brGenerico
    {
        public List<beCampoAdicional> Listar(string Ruc, string IdRubro, string TipoDocumentoEmision, bool EsDetalle)
        {
            daCampoAdicional oList= new daCampoAdicional();
            List<beCampoAdicional> list = new List<beCampoAdicional>();
            // conn is an inherited instance member, so each call replaces it; the finally closes
            // it and the using block then disposes it.
            using (conn = new SqlConnection(Cadena))
            {
                try
                {
                    conn.Open();
                    list = oList.fListar(conn, Ruc, IdRubro, TipoDocumentoEmision, EsDetalle);
                }
                catch (Exception ex)
                {
                    // Errors are appended to RutaLog and not rethrown, so the empty list created
                    // above is returned.
                    using (StreamWriter writer = new StreamWriter(RutaLog, true))
                    {
                        writer.WriteLine(DateTime.Now.ToString());
                        writer.WriteLine(ex.Message);
                        writer.WriteLine(ex.StackTrace);
                        writer.WriteLine("-----------------------------------");
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                }
            }
            return list;
        }
    }
}
