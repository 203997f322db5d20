/*
 * Builds a three-level location tree from one stored procedure call. The procedure's result sets
 * are read in a fixed order: districts, then provinces, then departments. Each row becomes a new
 * entity, with NULL columns turned into empty strings. After the reader closes, districts are
 * attached to provinces and provinces to departments by matching code strings. Only the department
 * list is returned, so a child whose parent code matches nothing is left out of the result.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quarebex.DA
{
    public class daDistritoDetalle
    {
        /// <summary>
        /// The caller supplies the connection and must have opened it, since ExecuteReader fails on
        /// a closed one; this method neither opens nor closes it.
        /// </summary>
        public List<beDepartamento> fListar(SqlConnection oConnection)
        {
            // These first instances are only placeholders; each loop replaces them with a new
            // object per row, so list entries are never shared.
            beDistrito objDistrito = new beDistrito();
            beProvincia objProvincia = new beProvincia();
            beDepartamento objDepartamento = new beDepartamento();
            List<beDistrito> lstDistrito = new List<beDistrito>();
            List<beProvincia> lstProvincia = new List<beProvincia>();
            List<beDepartamento> lstDepartamento = new List<beDepartamento>();
            using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Ubigeo_Listar", oConnection))
            {

                cmd.CommandType = CommandType.StoredProcedure; 
                using (SqlDataReader reader = cmd.ExecuteReader())
                {

                    // HasRows reflects only the first result set, so when there are no districts
                    // the province and department sets are not read either, and an empty list is
                    // returned.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objDistrito = new beDistrito();
                            objDistrito.Codigo = reader.IsDBNull(reader.GetOrdinal("Dist_IdDistrito")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Dist_IdDistrito"))).TrimEnd();
                            objDistrito.Descripcion = reader.IsDBNull(reader.GetOrdinal("Dist_Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Dist_Descripcion"))).TrimEnd();
                            objDistrito.CodigoProvincia = reader.IsDBNull(reader.GetOrdinal("Prov_IdProvincia")) ? "" : reader.GetString(reader.GetOrdinal("Prov_IdProvincia")).TrimEnd();

                            lstDistrito.Add(objDistrito);
                        }
                        // Moves to the second result set; the column names read below depend on
                        // the procedure returning its sets in this order.
                        reader.NextResult();
                        while (reader.Read())
                        {
                            objProvincia = new beProvincia();
                            objProvincia.Codigo = reader.IsDBNull(reader.GetOrdinal("Prov_IdProvincia")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Prov_IdProvincia"))).TrimEnd();
                            objProvincia.Descripcion = reader.IsDBNull(reader.GetOrdinal("Prov_Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Prov_Descripcion"))).TrimEnd();
                            objProvincia.CodigoDepartamento = reader.IsDBNull(reader.GetOrdinal("Departamento")) ? "" : reader.GetString(reader.GetOrdinal("Departamento")).TrimEnd();

                            lstProvincia.Add(objProvincia);
                        }

                        reader.NextResult();
                        while (reader.Read())
                        {
                            objDepartamento = new beDepartamento();
                            // Trimmed like province CodigoDepartamento, so padded region codes
                            // still match their provinces.
                            objDepartamento.Codigo = reader.IsDBNull(reader.GetOrdinal("Depa_IdDepartamento")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Depa_IdDepartamento"))).TrimEnd();
                            // Unlike the codes, the description keeps any trailing spaces.
                            objDepartamento.Descripcion = reader.IsDBNull(reader.GetOrdinal("Depa_Descripcion")) ? "" : Convert.ToString(reader.GetString(reader.GetOrdinal("Depa_Descripcion")));

                            lstDepartamento.Add(objDepartamento);
                        }
                    }
                }
            }

            // Matching uses ordinal, case-sensitive equality on the trimmed codes: a district
            // whose province code is read as '0101  ' becomes '0101' and joins the province whose
            // Codigo is '0101'. Each pass scans the whole district list, so the cost grows with
            // provinces times districts.
            foreach (var provincia in lstProvincia)
            {
                provincia.Distritos = lstDistrito.Where(x => x.CodigoProvincia == provincia.Codigo).ToList();

            }
            // Runs after provinces already hold their districts, so each department receives fully
            // populated provinces. A province whose department code matches no department appears
            // nowhere in the returned tree.
            foreach (var departamento in lstDepartamento)
            {
                departamento.Provincias = lstProvincia.Where(x => x.CodigoDepartamento == departamento.Codigo).ToList();
            }

            return lstDepartamento;
        }
    }
}
