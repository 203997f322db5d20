/*
 * Fills two named groups of catalog entries from the database, one labelled AEROPUERTO and one
 * labelled MARITIMO, and returns both in a single list. Each group is a bePuerto whose Puertos
 * holds the Id/Descripcion rows read from one stored procedure: Catalogo64 for AEROPUERTO,
 * Catalogo63 for MARITIMO. The caller's connection is used for both commands in turn. Each reader
 * is disposed before the next command runs, so the two reads never overlap on that connection.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Quarebex.DA
{
public class daAeropuertoMaritimoTerrestre
{
        /// <summary>
        /// Returns exactly two bePuerto items, AEROPUERTO first and MARITIMO second. The connection
        /// must already be open, because ExecuteReader throws InvalidOperationException on a closed
        /// connection.
        /// </summary>
        public List<bePuerto> fListar(SqlConnection oConnection)
        {
            List<bePuerto> ListaPuerto = new List<bePuerto>();

            bePuerto beAeropuerto = new bePuerto();
            beAeropuerto.Descripcion = "AEROPUERTO";
            ListaPuerto.Add(beAeropuerto);

           // At this point the list holds only the AEROPUERTO entry, so this loop fills just that
           // one.
           foreach (bePuerto beP in ListaPuerto)
           { 
            if(beP.Descripcion == "AEROPUERTO")
                {
                List<beAeropuertoMaritimoTerrestre> Lista_Aeropuerto = new List<beAeropuertoMaritimoTerrestre>();
                using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo64_Listar", oConnection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                beAeropuertoMaritimoTerrestre LCatalogo = new beAeropuertoMaritimoTerrestre();
                                // A NULL Id or Descripcion becomes an empty string, so consumers
                                // never see null in these fields.
                                LCatalogo.Codigo = dr.IsDBNull(dr.GetOrdinal("Id")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Id")));
                                LCatalogo.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Descripcion")));
                                Lista_Aeropuerto.Add(LCatalogo);
                             }
                        }
                    }
                }
                // ToList hands Puertos a new list. If the procedure returned no rows, Puertos ends
                // up empty rather than null.
                beP.Puertos = Lista_Aeropuerto.ToList();
            }
            }

            // The MARITIMO entry is added here, outside any foreach over ListaPuerto, because
            // adding to a List while enumerating it throws InvalidOperationException.
            bePuerto beM = new bePuerto();
            beM.Descripcion = "MARITIMO";
            ListaPuerto.Add(beM);

            // This loop walks both entries, but only MARITIMO passes the check. AEROPUERTO keeps
            // the Puertos it already got.
            foreach (bePuerto beP in ListaPuerto )
            {
                if (beP.Descripcion == "MARITIMO")
                {
                    List<beAeropuertoMaritimoTerrestre> Lista_Maritimo = new List<beAeropuertoMaritimoTerrestre>();
                    using (SqlCommand cmd = new SqlCommand("dbo.uspCatalogo_Catalogo63_Listar", oConnection))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    beAeropuertoMaritimoTerrestre LCatalogo = new beAeropuertoMaritimoTerrestre();
                                    LCatalogo.Codigo = dr.IsDBNull(dr.GetOrdinal("Id")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Id")));
                                    LCatalogo.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Descripcion")));
                                    Lista_Maritimo.Add(LCatalogo);
                                }
                            }
                        }
                    }
                    beP.Puertos = Lista_Maritimo.ToList();
                }
            }

            return ListaPuerto;
      }
}
}
