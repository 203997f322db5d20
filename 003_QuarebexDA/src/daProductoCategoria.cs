/*
 * Runs a stored procedure with paging arguments on a caller-opened connection and maps each row it
 * returns into a beProductoCategoria, turning NULL text into "" and NULL numbers into 0.
 */
using Quarebex.BE;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    /// <summary>
    /// Reads one page of an issuer's inventory categories.
    /// </summary>
    public class daProductoCategoria
    {
        /// <summary>
        /// lenPage and nowPage go to the procedure as ints, unchanged. The procedure decides
        /// whether pages count from 0 or 1 and what a size of 0 means.
        /// </summary>
        public List<beProductoCategoria> fListar(SqlConnection oConnection, string EmisorId, string Codigo, string RubroId, int lenPage, int nowPage)
        {
            List<beProductoCategoria> lista = new List<beProductoCategoria>();

            using (SqlCommand oCommand = new SqlCommand("dbo.uspReporte_InventarioCategoria_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@EmisorId", SqlDbType.VarChar).Value = EmisorId;
                oCommand.Parameters.Add("@Codigo", SqlDbType.VarChar).Value = Codigo;
                oCommand.Parameters.Add("@RubroId", SqlDbType.VarChar).Value = RubroId;
                oCommand.Parameters.Add("@lenPage", SqlDbType.Int).Value = lenPage;
                oCommand.Parameters.Add("@nowPage", SqlDbType.Int).Value = nowPage;

                using (SqlDataReader Datareader = oCommand.ExecuteReader())
                {
                    while (Datareader.Read())
                    {
                        beProductoCategoria Cat = new beProductoCategoria();
                        // The casts unbox, so the column types must match exactly: Item must be
                        // bigint to unbox as long, and Rubro must be int. An int Item or a bigint
                        // Rubro throws InvalidCastException instead of converting.
                        Cat.Item = (System.DBNull.Value.Equals(Datareader["Item"])) ? 0 : (long)Datareader["Item"];
                        // Columns are read by name through the indexer; a name absent from the
                        // result set throws IndexOutOfRangeException.
                        Cat.EmisorId = (System.DBNull.Value.Equals(Datareader["EmisorId"])) ? "" : (string)Datareader["EmisorId"];
                        Cat.Codigo = (System.DBNull.Value.Equals(Datareader["Codigo"])) ? "" : (string)Datareader["Codigo"];
                        Cat.Nombre = (System.DBNull.Value.Equals(Datareader["Nombre"])) ? "" : (string)Datareader["Nombre"];
                        Cat.Descripcion = (System.DBNull.Value.Equals(Datareader["Descripcion"])) ? "" : (string)Datareader["Descripcion"];
                        Cat.Rubro = (System.DBNull.Value.Equals(Datareader["Rubro"])) ? 0 : (int)Datareader["Rubro"];
                        Cat.RubroDes = (System.DBNull.Value.Equals(Datareader["RubroDes"])) ? "" : (string)Datareader["RubroDes"];
                        lista.Add(Cat);
                    }
                }
            }

            // An empty page gives an empty list rather than null.
            return lista;
        }
    }
}
