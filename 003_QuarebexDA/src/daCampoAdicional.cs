/*
 * Runs one stored procedure on a caller-supplied, already open connection and turns each returned
 * row into a beCampoAdicional holding only its code and name.
 */
using Quarebex.BE;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    /// <summary>
    /// Reads the extra document fields configured for an issuer, business line and document type.
    /// </summary>
    public class daCampoAdicional
    {
        /// <summary>
        /// All four filters go straight to the procedure: three as varchar and EsDetalle as a SQL
        /// bit. The procedure decides which rows each filter keeps.
        /// </summary>
        public List<beCampoAdicional> fListar(SqlConnection oConnection, string Ruc, string IdRubro, string TipoDocumentoEmision, bool EsDetalle)
        {
            var lista = new List<beCampoAdicional>();
            using (var dbComando = new SqlCommand("dbo.uspCatalogo_CampoAdicional_Listar", oConnection))
            {
                dbComando.CommandType = CommandType.StoredProcedure;
                dbComando.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                dbComando.Parameters.Add("@IdRubro", SqlDbType.VarChar).Value = IdRubro;
                dbComando.Parameters.Add("@TipoDocumentoEmision", SqlDbType.VarChar).Value = TipoDocumentoEmision;
                dbComando.Parameters.Add("@EsDetalle", SqlDbType.Bit).Value = EsDetalle;
                using (var dbLector = dbComando.ExecuteReader())
                {
                    while (dbLector.Read())
                    {
                        var objCampo = new beCampoAdicional();
                        // A NULL Codigo or Nombre becomes an empty string; a column missing from
                        // the result set makes GetOrdinal throw instead.
                        objCampo.Codigo = dbLector.IsDBNull(dbLector.GetOrdinal("Codigo")) ? "" : dbLector.GetString(dbLector.GetOrdinal("Codigo"));
                        objCampo.Nombre = dbLector.IsDBNull(dbLector.GetOrdinal("Nombre")) ? "" : dbLector.GetString(dbLector.GetOrdinal("Nombre"));
                        lista.Add(objCampo);
                    }
                }
            }
            // Returns an empty list, not null, when the procedure yields no rows.
            return lista;
        }
    }
}
