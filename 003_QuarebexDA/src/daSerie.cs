/*
 * Reads the document series available to a company (by Ruc) through three stored procedures.
 * fListar filters by user and document type and returns flat beSerie rows. fListarTodos drops the
 * user filter and also reads Tipo. fListarDoc groups bare series strings into Factura, Boleta and
 * Comanda lists by document-type code. NULL text columns become empty strings, and series values
 * lose trailing spaces. The caller supplies an open connection and keeps ownership of it.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daSerie
    {
        /// <summary>
        /// All three parameters are sent as VarChar with no size, so SqlClient infers the length
        /// from each value.
        /// </summary>
        public List<beSerie> fListar(SqlConnection oConnection, string Ruc, string UsuarioId, string TipoDocumento)
        {
            // This first instance is never added to the list, because each row creates a fresh
            // object.
            var objSerie = new beSerie();
            var lista = new List<beSerie>();
            using (var dbComando = new SqlCommand("dbo.uspCatalogo_SerieUsuario_Listar", oConnection))
            {
                dbComando.CommandType = CommandType.StoredProcedure;
                dbComando.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                dbComando.Parameters.Add("@UsuarioId", SqlDbType.VarChar).Value = UsuarioId;
                dbComando.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                using (var dbLector = dbComando.ExecuteReader())
                {
                    if (dbLector.HasRows)
                    {
                        while (dbLector.Read())
                        {
                            objSerie = new beSerie();
                            // TrimEnd removes the trailing spaces that fixed-width char columns
                            // add. TipoDocumento on the next line is not trimmed here, unlike in
                            // fListarDoc.
                            objSerie.Serie = dbLector.IsDBNull(dbLector.GetOrdinal("Serie")) == true ? "" : Convert.ToString(dbLector.GetString(dbLector.GetOrdinal("Serie"))).TrimEnd();
                            objSerie.TipoDocumento = dbLector.IsDBNull(dbLector.GetOrdinal("TipoDocumento")) == true ? "" : Convert.ToString(dbLector.GetString(dbLector.GetOrdinal("TipoDocumento")));
                            objSerie.TipoReferencia = dbLector.IsDBNull(dbLector.GetOrdinal("Referencia")) == true ? "" : dbLector.GetString(dbLector.GetOrdinal("Referencia"));
                            // Nivel is read through the indexer and cast to string, so it must be
                            // a character column.
                            objSerie.Nivel = DBNull.Value.Equals(dbLector["Nivel"]) ? "" : (string)dbLector["Nivel"];
                            lista.Add(objSerie);
                        }
                    }
                }
            }
            return lista;
        }

        /// <summary>
        /// Factura, Boleta and Comanda are always created, so they are never null. Their Series
        /// lists stay null until a matching row arrives: rows of type "01" only leave Boleta.Series
        /// and Comanda.Series null.
        /// </summary>
        public Series fListarDoc(SqlConnection oConnection, string Ruc, string UsuarioId)
        {
            var series = new Series();
            series.Factura = new Factura();
            series.Boleta = new Boleta();
            series.Comanda = new Comanda();
            using (var dbComando = new SqlCommand("dbo.uspCatalogo_SerieUsuario_Listar_array", oConnection))
            {
                dbComando.CommandType = CommandType.StoredProcedure;
                dbComando.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                dbComando.Parameters.Add("@UsuarioId", SqlDbType.VarChar).Value = UsuarioId;
                using (var dbLector = dbComando.ExecuteReader())
                {
                    if (dbLector.HasRows)
                    {
                        while (dbLector.Read())
                        {
                            // The type is trimmed so that padded values such as "01 " still match
                            // the comparisons below.
                            string TipoDocumento = dbLector.IsDBNull(dbLector.GetOrdinal("TipoDocumento")) == true ? "" : dbLector.GetString(dbLector.GetOrdinal("TipoDocumento")).TrimEnd();
                            string Serie = dbLector.IsDBNull(dbLector.GetOrdinal("Serie")) == true ? "" : dbLector.GetString(dbLector.GetOrdinal("Serie")).TrimEnd();
                            // Only codes "01", "03" and "102" are collected and rows with any
                            // other code are dropped. A series returned twice is added twice.
                            if (TipoDocumento == "01")
                            {
                                // The list is created when the first series of this type arrives
                                // and reused for later rows.
                                series.Factura.Series = series.Factura.Series ?? new List<string>();
                                series.Factura.Series.Add(Serie);
                            }
                            else if (TipoDocumento == "03")
                            {
                                series.Boleta.Series = series.Boleta.Series ?? new List<string>();
                                series.Boleta.Series.Add(Serie);
                            }
                            else if (TipoDocumento == "102")
                            {
                                series.Comanda.Series = series.Comanda.Series ?? new List<string>();
                                series.Comanda.Series.Add(Serie);
                            }
                        }
                    }
                }
            }
            return series;
        }

        /// <summary>
        /// Works like fListar but without the user filter, and it also fills Tipo.
        /// </summary>
        public List<beSerie> fListarTodos(SqlConnection oConnection, string Ruc, string TipoDocumento)
        {
            var objSerie = new beSerie();
            var lista = new List<beSerie>();
            using (var dbComando = new SqlCommand("dbo.uspCatalogo_SerieTodos_Listar", oConnection))
            {
                dbComando.CommandType = CommandType.StoredProcedure;
                dbComando.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                dbComando.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                using (var dbLector = dbComando.ExecuteReader())
                {
                    if (dbLector.HasRows)
                    {
                        while (dbLector.Read())
                        {
                            objSerie = new beSerie();
                            // As in fListar, only Serie is trimmed.
                            objSerie.Serie = dbLector.IsDBNull(dbLector.GetOrdinal("Serie")) == true ? "" : Convert.ToString(dbLector.GetString(dbLector.GetOrdinal("Serie"))).TrimEnd();
                            objSerie.TipoDocumento = dbLector.IsDBNull(dbLector.GetOrdinal("TipoDocumento")) == true ? "" : Convert.ToString(dbLector.GetString(dbLector.GetOrdinal("TipoDocumento")));
                            objSerie.TipoReferencia = dbLector.IsDBNull(dbLector.GetOrdinal("Referencia")) == true ? "" : dbLector.GetString(dbLector.GetOrdinal("Referencia"));
                            objSerie.Nivel = DBNull.Value.Equals(dbLector["Nivel"]) ? "" : (string)dbLector["Nivel"];
                            // Tipo is also cast directly and must be a character column. NULL
                            // becomes "".
                            objSerie.Tipo = DBNull.Value.Equals(dbLector["Tipo"]) ? "" : (string)dbLector["Tipo"];
                            lista.Add(objSerie);
                        }
                    }
                }
            }
            return lista;
        }
    }
}
