/*
 * Lists the payment conditions of one emisor as beCondicionPago objects by running a stored
 * procedure on a SqlConnection that the caller supplies, has opened and keeps open, optionally
 * narrowed by a description.
 */
using Quarebex.BE;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daCondicionPago
    {
        public List<beCondicionPago> fListar(SqlConnection oConnection, string IdEmisor, string Descripcion = "")
        {
            beCondicionPago oCondicionPago = new beCondicionPago();

            List<beCondicionPago> lstCondicionPago = new List<beCondicionPago>();

            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_CondicionPago_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Emis_IdEmisor", SqlDbType.VarChar).Value = IdEmisor;

                if (!string.IsNullOrEmpty(Descripcion))
                {
                    cmd.Parameters.Add("@CPag_Descripcion", SqlDbType.VarChar).Value = Descripcion;
                }

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            oCondicionPago = new beCondicionPago();
                            // NULL columns become "" for text and 0 for the id, so neither text
                            // property is left null by this method. A column missing from the
                            // result set makes GetOrdinal throw IndexOutOfRangeException.
                            oCondicionPago.IdEmisor = dr.IsDBNull(dr.GetOrdinal("Emis_IdEmisor")) == true ? "" : dr.GetString(dr.GetOrdinal("Emis_IdEmisor"));
                            oCondicionPago.IdCondicionPago = dr.IsDBNull(dr.GetOrdinal("CPag_IdCondicionPago")) == true ? 0 : dr.GetInt32(dr.GetOrdinal("CPag_IdCondicionPago"));
                            oCondicionPago.Descripcion = dr.IsDBNull(dr.GetOrdinal("CPag_Descripcion")) == true ? "" : dr.GetString(dr.GetOrdinal("CPag_Descripcion"));

                            lstCondicionPago.Add(oCondicionPago);
                        }
                    }
                }
            }
            return lstCondicionPago;
        }
    }
}
