/*
 * Wraps daUsuario lookups for an issuer's users: by id, by email, a full list, and the strings
 * tied to a document type and series. Every method opens the inherited conn field, passes it to
 * one daUsuario call and closes it in finally. No new SqlConnection is created here, so each call
 * relies on conn already holding a usable connection. Failures are appended to RutaLog, and the
 * method returns its initial value.
 */
using Quarebex.BE;
using Quarebex.DA;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quarebex.BR
{
    public class brUsuario: brGenerico
    {
        /// <summary>
        /// A single daUsuario is created per brUsuario instance and shared by all of its methods.
        /// </summary>
        daUsuario odaUsuario = new daUsuario();

        /// <summary>
        /// Returns whatever daUsuario.ObtenerPorId gives for the id and issuer, or null if anything
        /// throws.
        /// </summary>
        public beUsuario ObtenerUsuarioPorNombre(string usuarioId, string emisorId)
        {
            beUsuario objUsuario = null;
            try
            {
                // conn belongs to the instance, so calls on one brUsuario must run one after
                // another. Opening a connection that is already open throws.
                conn.Open();
                objUsuario = odaUsuario.ObtenerPorId(usuarioId, emisorId, conn);

            }
            catch (Exception ex)
            {
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally { if (conn.State == System.Data.ConnectionState.Open) conn.Close(); }

            return objUsuario;
        }

        /// <summary>
        /// Lists the issuer's users through daUsuario.Listar. If anything throws, the empty list
        /// created below is returned.
        /// </summary>
        public List<beUsuario> Listar(string emisorId, bool conImagen)
        {
            List<beUsuario> lstUsuario = new List<beUsuario>();
            try
            {
                conn.Open();
                lstUsuario = odaUsuario.Listar(emisorId, conn);

            }
            catch (Exception ex)
            {
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally { if (conn.State == System.Data.ConnectionState.Open) conn.Close(); }

            return lstUsuario;

        }


        public beUsuario ObtenerUsuarioPorCorreo(string correo, string emisorId)
        {
            beUsuario objUsuario = null;
            try
            {
                conn.Open();
                objUsuario = odaUsuario.ObtenerPorCorreo(correo, emisorId, conn);
                // Closing here and again in finally does no harm: the finally checks State first,
                // so the second Close is skipped.
                conn.Close();
            }
            catch (Exception ex)
            {
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally { if (conn.State == System.Data.ConnectionState.Open) conn.Close(); }

            return objUsuario;
        }

        /// <summary>
        /// Returns the strings from daUsuario.ListarUsuario_x_SerieId for the issuer, document
        /// type, referenced document type and series, or an empty list on failure.
        /// </summary>
        public List<String> ListarUsuario_x_SerieId(string EmisorId,
                                                    string tipoDoc,
                                                    string tipoDocRef,
                                                    string serieId)
        {
            List<String> lstUsuario = new List<string>();
            try
            {
                conn.Open();
                lstUsuario = odaUsuario.ListarUsuario_x_SerieId(conn, EmisorId, tipoDoc, tipoDocRef, serieId);

            }
            catch (Exception ex)
            {
                using (StreamWriter writer = new StreamWriter(RutaLog, true))
                {
                    writer.WriteLine(System.DateTime.Now.ToString());
                    writer.WriteLine(ex.Message);
                    writer.WriteLine(ex.StackTrace);
                    writer.WriteLine("-----------------------------------");
                }
            }
            finally { if (conn.State == System.Data.ConnectionState.Open) conn.Close(); }

            return lstUsuario;

        }

    }
}
