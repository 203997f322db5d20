/*
 * Reads dashboard figures for one RUC through stored procedures run on a SqlConnection the caller
 * passes in, and maps the rows into BE objects. Each method builds its own command and reader, and
 * no method opens or closes the connection, so it must already be open and the caller keeps it
 * afterwards. fListar reads two result sets from one call: a totals row, then per-day counts.
 * fListarCliente returns per-client counts, and Lista_EstadoCdr returns counts grouped by state
 * description.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daDashboard
    {
        /// <summary>
        /// When the procedure returns no rows, the result is a newly constructed beDashboard with
        /// none of its fields assigned by this method.
        /// </summary>
        public beDashboard fListar(SqlConnection oConnection,string RUC, string TipoDocumento)
        {
            beDashboard objReporte = new beDashboard();
            beCatalogo objSedes;
            List<beCatalogo> Lstdias = new List<beCatalogo>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspReporte_Documento_Dashboard", oConnection))
            {

                cmd.CommandType = CommandType.StoredProcedure; 
    
                    cmd.Parameters.Add("@ruc", SqlDbType.VarChar).Value = RUC;
                    cmd.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento;

                using (SqlDataReader reader = cmd.ExecuteReader())
                {

                    if (reader.HasRows)
                    {
                        // If the first result set holds several rows, each one replaces
                        // objReporte, so only the last row's counts survive.
                        while (reader.Read())
                        {
                            objReporte = new beDashboard();
                            objReporte.CantidadAnioActual = reader.IsDBNull(reader.GetOrdinal("cantidadanioactual")) ? 0 : reader.GetInt32(reader.GetOrdinal("cantidadanioactual"));
                            objReporte.CantidadMesActual = reader.IsDBNull(reader.GetOrdinal("cantidadmesactual")) ? 0 : reader.GetInt32(reader.GetOrdinal("cantidadmesactual"));
                            // This spreads the year total over twelve months whatever the current
                            // month is: 300 documents gives 25.0. The 12.0 divisor keeps the
                            // fraction, so 305 gives 25.41… rather than 25.
                            objReporte.Promedio = objReporte.CantidadAnioActual / 12.0;
                        }

                        // The second result set is read only when the first had rows, because this
                        // call sits inside the HasRows check on the first set.
                        reader.NextResult();
                        while (reader.Read())
                        {
                            objSedes = new beCatalogo();
                            // The day number and its count are stored as text in the generic
                            // catalogue pair, so day 5 with 12 documents becomes Codigo "5" and
                            // Descripcion "12". NULL becomes "", which consumers must handle.
                            objSedes.Codigo = reader.IsDBNull(reader.GetOrdinal("Dia")) ? "" : Convert.ToString(reader.GetInt32(reader.GetOrdinal("Dia")));
                            objSedes.Descripcion = reader.IsDBNull(reader.GetOrdinal("Cantidaddia")) ? "" : Convert.ToString(reader.GetInt32(reader.GetOrdinal("Cantidaddia")));
                            Lstdias.Add(objSedes);
                        }
                        // This is assigned even when the second set is empty, which leaves Dia as
                        // an empty list.
                        objReporte.Dia = Lstdias;
                    }
                }
            }
            return objReporte;
        }


        /// <summary>
        /// Returns an empty list, not null, when there are no rows, and keeps the procedure's row
        /// order.
        /// </summary>
        public List<beClienteDashboard> fListarCliente(SqlConnection oConnection, string RUC)
        {
            beClienteDashboard objReporte = new beClienteDashboard();
            List<beClienteDashboard> lstReporte = new List<beClienteDashboard>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspReporte_Cliente_Listar", oConnection))
            {

                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ruc", SqlDbType.VarChar).Value = RUC;

                using (SqlDataReader reader = cmd.ExecuteReader())
                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objReporte = new beClienteDashboard();
                            objReporte.Ruc = reader.IsDBNull(reader.GetOrdinal("RUC")) ? "" : reader.GetString(reader.GetOrdinal("RUC"));
                            objReporte.RazonSocial = reader.IsDBNull(reader.GetOrdinal("RazonSocial")) ? "" : reader.GetString(reader.GetOrdinal("RazonSocial"));
                            // A NULL count is reported as 0.
                            objReporte.Cantidad = reader.IsDBNull(reader.GetOrdinal("cantidad")) ? 0 : reader.GetInt32(reader.GetOrdinal("cantidad"));
                            lstReporte.Add(objReporte);
                        }
                        
                    }
                }
            }
            return lstReporte;
        }

        /// <summary>
        /// Unlike the other two methods, this returns null rather than an empty list when there are
        /// no rows, so callers must check for null.
        /// </summary>
        public List<beEstadoCdr> Lista_EstadoCdr(SqlConnection oConnection, string Ruc)
        {
            beEstadoCdr RG = null;
            List<beEstadoCdr> lstEC = null;
            using (SqlCommand cmd = new SqlCommand("uspReporte_Cantidad_Documentos_PorEstado", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The size is fixed at 11 characters, and SqlParameter cuts longer string values
                // to that size before sending them.
                cmd.Parameters.Add("@Ruc", SqlDbType.VarChar, 11).Value = Ruc;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        lstEC = new List<beEstadoCdr>();

                        while (dr.Read())
                        {
                            RG = new beEstadoCdr();

                            RG.DescripcionEstado = DBNull.Value.Equals(dr["DESCRIPCION"]) ? "" : (string)dr["DESCRIPCION"];
                            // The direct cast requires CANTIDAD to arrive as a SQL int; a bigint
                            // or decimal column would throw InvalidCastException.
                            RG.ValorCantidad = DBNull.Value.Equals(dr["CANTIDAD"]) ? 0 : (int)dr["CANTIDAD"];

                            lstEC.Add(RG);
                        }
                    }
                }
            }
            return lstEC;
        }
    }
}
