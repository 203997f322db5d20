/*
 * Reads product and inventory data from stored procedures on a caller-supplied open connection.
 * fListar and fListarProdCat return catalogue items for a ruc, rubro and sede. fListar can also
 * narrow results by description and code, while fListarProdCat maps additional descriptive and
 * category columns. fListarProducto returns one page of an inventory report. fCantidadProducto
 * sends the same six filter values to a companion procedure that returns a single count, so the
 * count matches the filtered set the page comes from. In every method, NULL columns map to empty
 * strings, zero or false.
 */
using Quarebex.BE;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daProducto
    {
        /// <summary>
        /// Descripcion and Codigo must not be null because both are trimmed. Rubro must be numeric
        /// text: Convert.ToInt32 returns 0 for null and throws FormatException for text such as
        /// "abc".
        /// </summary>
        public List<beProducto> fListar(SqlConnection oConnection, string Ruc, string Rubro, string Sede, string Descripcion, string Codigo)
        {
            beProducto item = new beProducto();
            List<beProducto> lista = new List<beProducto>();

            using (SqlCommand oComand = new SqlCommand("dbo.uspCatalogo_Item_Listar ", oConnection))
            {
                oComand.CommandType = CommandType.StoredProcedure;
                oComand.Parameters.Add("@ruc", SqlDbType.VarChar).Value = Ruc;
                oComand.Parameters.Add("@rubro", SqlDbType.Int).Value = Convert.ToInt32(Rubro);
                oComand.Parameters.Add("@sede", SqlDbType.VarChar).Value = Sede;
                // The description filter is sent only when its trimmed text is non-empty and not
                // "0". Otherwise the parameter is left out, and the procedure falls back to its
                // own default. For example, "  " and " 0 " are both omitted, while "10" is sent.
                // The untrimmed value is what gets passed.
                if (Descripcion.Trim().Length > 0 && Descripcion.Trim()!="0")
                {
                    oComand.Parameters.Add("@descripcion", SqlDbType.VarChar).Value = Descripcion;
                }

                // Unlike the description check, a code of "0" is sent here. Only blank or
                // whitespace codes are left out.
                if (Codigo.Trim().Length > 0)
                {
                    oComand.Parameters.Add("@codigo", SqlDbType.VarChar).Value = Codigo;
                }  

                using (SqlDataReader Datareader = oComand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            item = new beProducto();
                            // Several columns map to properties with different names:
                            // PorcentajeOtroCargo fills PorcentajeOtrosCargos, and
                            // IdTipoAfectacionIgv fills Afectacion. This method leaves UnidadDes,
                            // AfectacionDes and the category fields unset.
                            item.Descripcion = Datareader.IsDBNull(Datareader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(Datareader.GetString(Datareader.GetOrdinal("Descripcion")));
                            item.ValorUnitario = Datareader.IsDBNull(Datareader.GetOrdinal("ValorUnitario")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("ValorUnitario"));
                            item.PrecioUnitario = Datareader.IsDBNull(Datareader.GetOrdinal("PrecioUnitario")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("PrecioUnitario"));
                            item.Codigo = Datareader.IsDBNull(Datareader.GetOrdinal("Codigo")) ? "" : Datareader.GetString(Datareader.GetOrdinal("Codigo"));
                            item.CodigoSunat = Datareader.IsDBNull(Datareader.GetOrdinal("CodigoSunat")) ? "" : Datareader.GetString(Datareader.GetOrdinal("CodigoSunat"));
                            item.Unidad = Datareader.IsDBNull(Datareader.GetOrdinal("Unidad")) ? "" : Datareader.GetString(Datareader.GetOrdinal("Unidad"));
                            item.PorcentajeOtrosCargos = Datareader.IsDBNull(Datareader.GetOrdinal("PorcentajeOtroCargo")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("PorcentajeOtroCargo"));
                            item.Afectacion = Datareader.IsDBNull(Datareader.GetOrdinal("IdTipoAfectacionIgv")) ? "" : Datareader.GetString(Datareader.GetOrdinal("IdTipoAfectacionIgv"));
                            // A NULL flag short-circuits to false before GetBoolean runs, so
                            // GetBoolean is only called on non-null values.
                            item.Icbper = (!Datareader.IsDBNull(Datareader.GetOrdinal("Inve_Icbper"))) && Datareader.GetBoolean(Datareader.GetOrdinal("Inve_Icbper"));
                            lista.Add(item);
                        }

                    }

                }

            }

            return lista;
        }

        /// <summary>
        /// Paging is done entirely by the procedure: lenPage and nowPage are passed through
        /// unchanged, and this method just maps the returned rows. The filter values come from the
        /// properties of the Producto argument.
        /// </summary>
        public List<beProducto> fListarProducto (SqlConnection oConnection, beProducto Producto, int lenPage, int nowPage)
        {
            List<beProducto> lista = new List<beProducto>();

            using (SqlCommand oCommand = new SqlCommand("dbo.uspReporte_Inventario_Listar", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // As in the other calls, string values longer than the declared sizes (11, 15, 8,
                // 150, 2, 3) are truncated before being sent.
                oCommand.Parameters.Add("@Ruc", SqlDbType.VarChar, 11).Value = Producto.Ruc;
                oCommand.Parameters.Add("@CodInventario", SqlDbType.VarChar, 15).Value = Producto.Codigo;
                oCommand.Parameters.Add("@CodSunat", SqlDbType.VarChar, 8).Value = Producto.CodigoSunat;
                oCommand.Parameters.Add("@Descripcion", SqlDbType.VarChar, 150).Value = Producto.Descripcion;
                oCommand.Parameters.Add("@Afectacion", SqlDbType.VarChar, 2).Value = Producto.Afectacion;
                oCommand.Parameters.Add("@Unidad", SqlDbType.VarChar, 3).Value = Producto.Unidad;
                oCommand.Parameters.Add("@lenPage", SqlDbType.Int).Value = lenPage;
                oCommand.Parameters.Add("@nowPage", SqlDbType.Int).Value = nowPage;

                using (SqlDataReader Datareader = oCommand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            beProducto Prod = new beProducto();
                            // The direct casts fix the expected column types. Item must be bigint
                            // (long), Rubro and precioID must be int, and ICat_Id must be a
                            // string. Any other type throws InvalidCastException.
                            Prod.Item = (System.DBNull.Value.Equals(Datareader["Item"])) ? 0 : (long)Datareader["Item"];
                            Prod.Ruc = (System.DBNull.Value.Equals(Datareader["Ruc"])) ? "" : (string)Datareader["Ruc"];
                            Prod.Codigo = (System.DBNull.Value.Equals(Datareader["CodigoInventario"])) ? "" : (string)Datareader["CodigoInventario"];
                            Prod.CodigoSunat = (System.DBNull.Value.Equals(Datareader["CodigoSunat"])) ? "" : (string)Datareader["CodigoSunat"];
                            Prod.Rubro = (System.DBNull.Value.Equals(Datareader["Rubro"])) ? 0 : (int)Datareader["Rubro"];
                            Prod.RubroDes = (System.DBNull.Value.Equals(Datareader["RubroDes"])) ? "" : (string)Datareader["RubroDes"];
                            Prod.Descripcion = (System.DBNull.Value.Equals(Datareader["Descripcion"])) ? "" : (string)Datareader["Descripcion"];
                            Prod.Afectacion = (System.DBNull.Value.Equals(Datareader["Afectacion"])) ? "" : (string)Datareader["Afectacion"];
                            Prod.AfectacionDes = (System.DBNull.Value.Equals(Datareader["AfectacionDes"])) ? "" : (string)Datareader["AfectacionDes"];
                            Prod.Unidad = (System.DBNull.Value.Equals(Datareader["Unidad"])) ? "" : (string)Datareader["Unidad"];
                            Prod.UnidadDes = (System.DBNull.Value.Equals(Datareader["UnidadDes"])) ? "" : (string)Datareader["UnidadDes"];
                            Prod.PrecioID = (System.DBNull.Value.Equals(Datareader["precioID"])) ? 0 : (int)Datareader["precioID"];
                            Prod.ValorUnitario = (System.DBNull.Value.Equals(Datareader["ValorUnitario"])) ? 0.00m : (decimal)Datareader["ValorUnitario"];
                            Prod.PrecioUnitario = (System.DBNull.Value.Equals(Datareader["PrecioUnitario"])) ? 0.00m : (decimal)Datareader["PrecioUnitario"];
                            Prod.PorcentajeOtrosCargos = (System.DBNull.Value.Equals(Datareader["PorcentajeOtroCargo"])) ? 0.0m : (decimal)Datareader["PorcentajeOtroCargo"];
                            Prod.CategoriaID = (System.DBNull.Value.Equals(Datareader["ICat_Id"])) ? "" : (string)Datareader["ICat_Id"];
                            Prod.Categoria = (System.DBNull.Value.Equals(Datareader["ICat_Nombre"])) ? "" : (string)Datareader["ICat_Nombre"];
                            Prod.CategoriaDes = (System.DBNull.Value.Equals(Datareader["ICat_Descripcion"])) ? "" : (string)Datareader["ICat_Descripcion"];
                            Prod.Icbper = (!System.DBNull.Value.Equals(Datareader["Inve_Icbper"])) && (bool)Datareader["Inve_Icbper"];

                            lista.Add(Prod);
                        }
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Returns the total row count for the same filters that fListarProducto uses, without
        /// paging. The result is 0 when the procedure returns no rows or a NULL count.
        /// </summary>
        public int fCantidadProducto(SqlConnection oConnection, beProducto Producto)
        {
            int cantidadProductos = 0;

            using (SqlCommand oCommand = new SqlCommand("dbo.uspReporte_Inventario_Cantidad", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@Ruc", SqlDbType.VarChar, 11).Value = Producto.Ruc;
                oCommand.Parameters.Add("@CodInventario", SqlDbType.VarChar, 15).Value = Producto.Codigo;
                oCommand.Parameters.Add("@CodSunat", SqlDbType.VarChar, 8).Value = Producto.CodigoSunat;
                oCommand.Parameters.Add("@Descripcion", SqlDbType.VarChar, 150).Value = Producto.Descripcion;
                oCommand.Parameters.Add("@Afectacion", SqlDbType.VarChar, 2).Value = Producto.Afectacion;
                oCommand.Parameters.Add("@Unidad", SqlDbType.VarChar, 3).Value = Producto.Unidad;

                using (SqlDataReader Datareader = oCommand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            // If more than one row comes back, the last row's value is kept.
                            // Cantidad must be an int column for the cast to succeed.
                            cantidadProductos = (System.DBNull.Value.Equals(Datareader["Cantidad"])) ? 0 : (int)Datareader["Cantidad"];
                        }
                    }
                }
            }

            return cantidadProductos;
        }

        /// <summary>
        /// Returns catalogue items for the same ruc, rubro and sede inputs as fListar, but without
        /// the description and code filters. It also fills UnidadDes, AfectacionDes and the three
        /// category fields, which fListar leaves unset.
        /// </summary>
        public List<beProducto> fListarProdCat(SqlConnection oConnection, string Ruc, string Rubro, string Sede)
        {
            beProducto item = new beProducto();
            List<beProducto> lista = new List<beProducto>();

            using (SqlCommand oComand = new SqlCommand("dbo.uspCatalogo_Inventario_Listar", oConnection))
            {
                oComand.CommandType = CommandType.StoredProcedure;
                oComand.Parameters.Add("@ruc", SqlDbType.VarChar).Value = Ruc;
                // Same conversion rule as in fListar: null gives 0, and non-numeric text throws
                // FormatException before the command executes.
                oComand.Parameters.Add("@rubro", SqlDbType.Int).Value = Convert.ToInt32(Rubro);
                oComand.Parameters.Add("@sede", SqlDbType.VarChar).Value = Sede;

                using (SqlDataReader Datareader = oComand.ExecuteReader())
                {
                    if (Datareader.HasRows == true)
                    {
                        while (Datareader.Read())
                        {
                            item = new beProducto();
                            item.Descripcion = Datareader.IsDBNull(Datareader.GetOrdinal("Descripcion")) ? "" : Convert.ToString(Datareader.GetString(Datareader.GetOrdinal("Descripcion")));
                            item.ValorUnitario = Datareader.IsDBNull(Datareader.GetOrdinal("ValorUnitario")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("ValorUnitario"));
                            item.PrecioUnitario = Datareader.IsDBNull(Datareader.GetOrdinal("PrecioUnitario")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("PrecioUnitario"));
                            item.Codigo = Datareader.IsDBNull(Datareader.GetOrdinal("Codigo")) ? "" : Datareader.GetString(Datareader.GetOrdinal("Codigo"));
                            item.CodigoSunat = Datareader.IsDBNull(Datareader.GetOrdinal("CodigoSunat")) ? "" : Datareader.GetString(Datareader.GetOrdinal("CodigoSunat"));
                            item.Unidad = Datareader.IsDBNull(Datareader.GetOrdinal("Unidad")) ? "" : Datareader.GetString(Datareader.GetOrdinal("Unidad"));
                            item.UnidadDes = Datareader.IsDBNull(Datareader.GetOrdinal("UnidadDes")) ? "" : Datareader.GetString(Datareader.GetOrdinal("UnidadDes"));
                            item.PorcentajeOtrosCargos = Datareader.IsDBNull(Datareader.GetOrdinal("PorcentajeOtroCargo")) ? 0m : Datareader.GetDecimal(Datareader.GetOrdinal("PorcentajeOtroCargo"));
                            item.Afectacion = Datareader.IsDBNull(Datareader.GetOrdinal("IdTipoAfectacionIgv")) ? "" : Datareader.GetString(Datareader.GetOrdinal("IdTipoAfectacionIgv"));
                            // The description of the affectation type comes from
                            // TipoAfectacionIgv, while its id comes from IdTipoAfectacionIgv.
                            item.AfectacionDes = Datareader.IsDBNull(Datareader.GetOrdinal("TipoAfectacionIgv")) ? "" : Datareader.GetString(Datareader.GetOrdinal("TipoAfectacionIgv"));
                            item.CategoriaID = Datareader.IsDBNull(Datareader.GetOrdinal("CategoriaID")) ? "" : Datareader.GetString(Datareader.GetOrdinal("CategoriaID"));
                            item.Categoria = Datareader.IsDBNull(Datareader.GetOrdinal("Categoria")) ? "" : Datareader.GetString(Datareader.GetOrdinal("Categoria"));
                            item.CategoriaDes = Datareader.IsDBNull(Datareader.GetOrdinal("CategoriaDes")) ? "" : Datareader.GetString(Datareader.GetOrdinal("CategoriaDes"));
                            item.Icbper = (!Datareader.IsDBNull(Datareader.GetOrdinal("Inve_Icbper"))) && Datareader.GetBoolean(Datareader.GetOrdinal("Inve_Icbper"));
                            lista.Add(item);
                        }

                    }

                }

            }

            return lista;
        }
    }
}
