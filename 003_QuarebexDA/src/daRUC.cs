/*
 * Looks up taxpayer rows through three stored procedures: fObtener for one RUC, and two list
 * methods that share Listar and differ only in the procedure and parameter name they pass. All
 * three map rows through Leer, which reads fifteen text columns via Texto, so every procedure must
 * return those columns under those names.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    /// <summary>
    /// Reads the SUNAT taxpayer registry on a connection the caller opens and owns. Every column is
    /// text and NULL becomes "".
    /// </summary>
    public class daRUC
    {
        /// <summary>
        /// With no matching row the result is a new beRUC with null fields, not null.
        /// </summary>
        public beRUC fObtener(SqlConnection oConnection, string Ruc)
        {
            // Stays as this blank instance when no row comes back. If several rows come back, each
            // replaces the previous, so the last one is returned.
            beRUC oBeRUC = new beRUC();
            using (SqlCommand command = new SqlCommand("dbo.uspCatalogo_Ruc_Obtener", oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            oBeRUC = Leer(reader);
                        }
                }
            }
            return oBeRUC;
        }

        /// <summary>
        /// Taxpayers whose RUC starts with the given digits.
        /// </summary>
        public List<beRUC> fListar(SqlConnection oConnection, string Ruc)
        {
            return Listar(oConnection, "dbo.uspCatalogo_Ruc_Listar", "@Ruc", Ruc);
        }

        /// <summary>
        /// Taxpayers whose business name matches the given text; the matching rule is the
        /// procedure's.
        /// </summary>
        public List<beRUC> fListarRazonSocial(SqlConnection oConnection, string RazonSocial)
        {
            return Listar(oConnection, "dbo.uspCatalogo_Ruc_ListarRazonSocial", "@RazonSocial", RazonSocial);
        }

        /// <summary>
        /// procedimiento and parametro are used as given, so they must name an existing procedure
        /// and its parameter exactly; valor is bound as varchar.
        /// </summary>
        private List<beRUC> Listar(SqlConnection oConnection, string procedimiento, string parametro, string valor)
        {
            List<beRUC> lista = new List<beRUC>();
            using (SqlCommand command = new SqlCommand(procedimiento, oConnection))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parametro, SqlDbType.VarChar).Value = valor;
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                        {
                            // Leer builds a fresh object per row, so list entries never share
                            // state.
                            lista.Add(Leer(reader));
                        }
                }
            }
            return lista;
        }

        /// <summary>
        /// Adding a field here means adding that column to all three procedures, since Texto throws
        /// on any missing name.
        /// </summary>
        private static beRUC Leer(SqlDataReader reader)
        {
            return new beRUC
            {
                Ruc = Texto(reader, "Ruc"),
                RazonSocial = Texto(reader, "RazonSocial"),
                Estado = Texto(reader, "Estado"),
                Condicion = Texto(reader, "Condicion"),
                Ubigeo = Texto(reader, "Ubigeo"),
                TipoVia = Texto(reader, "TipoVia"),
                NombreVia = Texto(reader, "NombreVia"),
                CodigoZona = Texto(reader, "CodigoZona"),
                Tipozona = Texto(reader, "Tipozona"),
                Numero = Texto(reader, "Numero"),
                Kilometro = Texto(reader, "Kilometro"),
                Interior = Texto(reader, "Interior"),
                Lote = Texto(reader, "Lote"),
                Departamento = Texto(reader, "Departamento"),
                Manzana = Texto(reader, "Manzana")
            };
        }

        /// <summary>
        /// GetString needs a character column: a numeric column under one of these names throws
        /// InvalidCastException rather than being converted. A NULL one, such as Interior, gives
        /// "".
        /// </summary>
        private static string Texto(SqlDataReader reader, string columna)
        {
            int i = reader.GetOrdinal(columna);
            return reader.IsDBNull(i) ? "" : reader.GetString(i);
        }
    }
}
