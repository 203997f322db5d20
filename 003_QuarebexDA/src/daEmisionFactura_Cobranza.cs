/*
 * Loads one document header and its detail lines from two stored procedures, turning each result
 * row into business-entity objects. Both methods take a SqlConnection that the caller has already
 * opened, and they key the lookup on the issuer id, series and number, all sent as varchar
 * parameters. Every column is read by name, and a NULL becomes an empty string or zero, so callers
 * never see DBNull but cannot tell a stored empty value from a missing one. The two reads are
 * independent: nothing in the class links them or requires one to run before the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quarebex.BE;

namespace Quarebex.DA
{
    /// <summary>
    /// Keeps no fields, so each call builds its own command and reader. The only shared resource is
    /// the connection passed in, which can hold just one open reader at a time unless the
    /// connection enables multiple active result sets.
    /// </summary>
    public class daEmisionFactura_Cobranza
    {
        /// <summary>
        /// Builds the header entity from whatever rows the procedure returns. A new entity is made
        /// for each row read, so when several rows come back only the last one's values survive.
        /// When none come back, the caller gets the instance created before the query with its
        /// default property values, never null.
        /// </summary>
        public beEmisionFactura_Cobranza fObtenerDocumentoCobranza(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            beEmisionFactura_Cobranza Documento = new beEmisionFactura_Cobranza();

            // ExecuteReader needs oConnection to be open already. The nested using blocks close
            // the reader before the command is disposed, which frees the connection for the next
            // query.
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_DocumentoCobranza_ListarSinGenerarXml", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // When there are no rows the loop never runs, and Documento keeps the instance
                    // made before the query.
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Replacing the instance instead of reusing it means no field from an
                            // earlier row can carry over into the returned entity.
                            Documento = new beEmisionFactura_Cobranza();
                            // Each typed getter must match the column's SQL type: GetString for
                            // character columns, GetInt32 for int and GetDecimal for decimal. A
                            // mismatch throws InvalidCastException, and a column missing from the
                            // result set makes GetOrdinal throw IndexOutOfRangeException, which
                            // aborts the whole read.
                            Documento.UblVersionId = dr.IsDBNull(dr.GetOrdinal("UblVersionId")) ? "" : dr.GetString(dr.GetOrdinal("UblVersionId"));
                            Documento.CustomizationId = dr.IsDBNull(dr.GetOrdinal("CustomizationId")) ? "" : dr.GetString(dr.GetOrdinal("CustomizationId"));
                            // TrimEnd strips trailing blanks, so a stored "F001  " comes back as
                            // "F001". Only Serie, TipoDocumentoEmision and CodigoLocalSunat are
                            // trimmed; every other text column keeps any padding it has.
                            Documento.Serie = dr.IsDBNull(dr.GetOrdinal("Serie")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Serie"))).TrimEnd();
                            Documento.Numero = dr.IsDBNull(dr.GetOrdinal("Numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("Numero"));
                            // Dates are turned into text as a two-digit day, two-digit month and
                            // four-digit year. In a .NET custom format the "/" stands for the
                            // current culture's date separator, so the exact text depends on the
                            // thread's culture.
                            Documento.FechaEmision = dr.IsDBNull(dr.GetOrdinal("FechaEmision")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            Documento.FechaVencimiento = dr.IsDBNull(dr.GetOrdinal("FechaVencimiento")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaVencimiento")).ToString("dd/MM/yyyy");
                            Documento.TipoDocumentoEmision = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmision")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoDocumentoEmision"))).TrimEnd();
                            Documento.TipoMoneda = dr.IsDBNull(dr.GetOrdinal("TipoMoneda")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoMoneda")));

                            // Issuer and customer identity and address fields are copied as
                            // stored, with NULL becoming "".
                            Documento.NroDocumentoIdentidadEmisor = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadEmisor")));
                            Documento.RazonSocialEmisor = dr.IsDBNull(dr.GetOrdinal("RazonSocialEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RazonSocialEmisor")));
                            Documento.PaisIdEmisor = dr.IsDBNull(dr.GetOrdinal("PaisIdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("PaisIdEmisor")));
                            Documento.CodigoLocalSunat = dr.IsDBNull(dr.GetOrdinal("CodigoLocalSunat")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("CodigoLocalSunat"))).TrimEnd();
                            Documento.TipoDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            Documento.NroDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadCliente"));
                            Documento.RazonSocialCliente = dr.IsDBNull(dr.GetOrdinal("RazonSocialCliente")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialCliente"));
                            Documento.UbigeoCliente = dr.IsDBNull(dr.GetOrdinal("UbigeoCliente")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoCliente"));
                            Documento.PaisCliente = dr.IsDBNull(dr.GetOrdinal("PaisCliente")) ? "" : dr.GetString(dr.GetOrdinal("PaisCliente"));
                            Documento.DepartamentoCliente = dr.IsDBNull(dr.GetOrdinal("DepartamentoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoCliente"));
                            Documento.ProvinciaCliente = dr.IsDBNull(dr.GetOrdinal("ProvinciaCliente")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaCliente"));
                            Documento.DistritoCliente = dr.IsDBNull(dr.GetOrdinal("DistritoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DistritoCliente"));
                            Documento.DireccionCliente = dr.IsDBNull(dr.GetOrdinal("DireccionCliente")) ? "" : dr.GetString(dr.GetOrdinal("DireccionCliente"));

                            // Here the column names put Codigo first while the property names put
                            // it last: CodigoGravado fills GravadoCodigo, and the same holds for
                            // Inafecto, Exonerado, Gratuito, Exportacion and Descuento. Renaming
                            // either side must keep each pair together.
                            Documento.GravadoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGravado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravado"));
                            Documento.Gravado = dr.IsDBNull(dr.GetOrdinal("Gravado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gravado"));

                            Documento.InafectoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoInafecto")) ? "" : dr.GetString(dr.GetOrdinal("CodigoInafecto"));
                            Documento.Inafecto = dr.IsDBNull(dr.GetOrdinal("Inafecto")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Inafecto"));

                            Documento.ExoneradoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExonerado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExonerado"));
                            Documento.Exonerado = dr.IsDBNull(dr.GetOrdinal("Exonerado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exonerado"));

                            Documento.GratuitoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGratuito")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGratuito"));
                            Documento.Gratuito = dr.IsDBNull(dr.GetOrdinal("Gratuito")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gratuito"));

                            Documento.ExportacionCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExportacion")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExportacion"));
                            Documento.Exportacion = dr.IsDBNull(dr.GetOrdinal("Exportacion")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exportacion"));

                            Documento.DescuentoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoDescuento")) ? "" : dr.GetString(dr.GetOrdinal("CodigoDescuento"));
                            Documento.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));

                            // PctOtroCargo and ImporteTotal are converted from decimal to double,
                            // unlike the other amounts, so they take on binary rounding. For
                            // example, 0.1m becomes the double closest to 0.1 rather than exactly
                            // one tenth.
                            Documento.PctOtroCargo = dr.IsDBNull(dr.GetOrdinal("PctOtroCargo")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("PctOtroCargo")));

                            // Each tax arrives as an id column and an amount column. A NULL id
                            // gives "" and a NULL amount gives 0, so a tax the row leaves empty
                            // reads as zero.
                            Documento.IdIgv = dr.IsDBNull(dr.GetOrdinal("IdIgv")) ? "" : dr.GetString(dr.GetOrdinal("IdIgv"));

                            Documento.IGV = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));

                            Documento.IdIsc = dr.IsDBNull(dr.GetOrdinal("IdIsc")) ? "" : dr.GetString(dr.GetOrdinal("IdIsc"));
                            Documento.ISC = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));

                            Documento.IdOth = dr.IsDBNull(dr.GetOrdinal("IdOth")) ? "" : dr.GetString(dr.GetOrdinal("IdOth"));
                            Documento.OTH = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));

                            Documento.DescuentoGlobal = dr.IsDBNull(dr.GetOrdinal("DescuentoGlobal")) ? 0 : dr.GetDecimal(dr.GetOrdinal("DescuentoGlobal"));
                            Documento.PctDescuentoGlobal = dr.IsDBNull(dr.GetOrdinal("PctDescuentoGlobal")) ? 0 : dr.GetDecimal(dr.GetOrdinal("PctDescuentoGlobal"));
                            Documento.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            Documento.BaseImponible = dr.IsDBNull(dr.GetOrdinal("BaseImponible")) ? 0 : dr.GetDecimal(dr.GetOrdinal("BaseImponible"));
                            Documento.ImporteTotal = dr.IsDBNull(dr.GetOrdinal("ImporteTotal")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteTotal")));
                            // The PFX certificate path and its password, plus the SUNAT user and
                            // password, arrive on the same row as the document data, so the
                            // returned entity carries them along with it.
                            Documento.RutaPFX = dr.IsDBNull(dr.GetOrdinal("RutaPFX")) ? "" : dr.GetString(dr.GetOrdinal("RutaPFX"));
                            Documento.ClavePFX = dr.IsDBNull(dr.GetOrdinal("ClavePFX")) ? "" : dr.GetString(dr.GetOrdinal("ClavePFX"));
                            Documento.UsuarioSunat = dr.IsDBNull(dr.GetOrdinal("UsuarioSunat")) ? "" : dr.GetString(dr.GetOrdinal("UsuarioSunat"));
                            Documento.ClaveSunat = dr.IsDBNull(dr.GetOrdinal("ClaveSunat")) ? "" : dr.GetString(dr.GetOrdinal("ClaveSunat"));
                            Documento.TipoCambio = dr.IsDBNull(dr.GetOrdinal("TipoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TipoCambio"));
                            Documento.Observacion = dr.IsDBNull(dr.GetOrdinal("Observacion")) ? "" : dr.GetString(dr.GetOrdinal("Observacion"));
                        }
                    }
                }
            }
            return Documento;
        }

        /// <summary>
        /// Returns one detail entity per row, in the order the procedure produces them. When there
        /// are no rows the list is empty, never null.
        /// </summary>
        public List<beEmisionFactura_CobranzaDetalle> ListarCobranzaDetalle(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            List<beEmisionFactura_CobranzaDetalle> DetalleDocumento = new List<beEmisionFactura_CobranzaDetalle>();
            // i is given a new object for every row before being added, so each list element is a
            // separate instance.
            beEmisionFactura_CobranzaDetalle i;
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_DocumentoCobranzaDetalle_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            i = new beEmisionFactura_CobranzaDetalle();
                            // NroItem is read as text and then parsed, so the column must be
                            // character typed and hold an integer. "3" becomes 3, while "3a" or an
                            // empty string makes Convert.ToInt32 throw FormatException and ends
                            // the whole read.
                            i.NroItem = dr.IsDBNull(dr.GetOrdinal("NroItem")) ? 0 : Convert.ToInt32(dr.GetString(dr.GetOrdinal("NroItem")));
                            // Cantidad comes from a float column through GetDouble and is
                            // converted to decimal. Convert.ToDecimal(double) rounds to at most 15
                            // significant digits, so 2.5 stays 2.5 but any finer binary precision
                            // is lost.
                            i.Cantidad = dr.IsDBNull(dr.GetOrdinal("Cantidad")) ? 0 : Convert.ToDecimal(dr.GetDouble(dr.GetOrdinal("Cantidad")));
                            i.UnidadMedida = dr.IsDBNull(dr.GetOrdinal("UnidadMedida")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedida"));
                            i.UnidadMedidaText = dr.IsDBNull(dr.GetOrdinal("UnidadMedidaText")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedidaText"));
                            i.BienServicio = dr.IsDBNull(dr.GetOrdinal("BienServicio")) ? "" : dr.GetString(dr.GetOrdinal("BienServicio"));
                            i.BienServicioText = dr.IsDBNull(dr.GetOrdinal("BienServicioText")) ? "" : dr.GetString(dr.GetOrdinal("BienServicioText"));
                            i.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : dr.GetString(dr.GetOrdinal("Descripcion"));
                            i.PrecioUnitario = dr.IsDBNull(dr.GetOrdinal("PrecioUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("PrecioUnitario"));
                            i.ValorUnitario = dr.IsDBNull(dr.GetOrdinal("ValorUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("ValorUnitario"));
                            i.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));

                            i.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));

                            i.BaseImponible = dr.IsDBNull(dr.GetOrdinal("BaseImponible")) ? 0 : dr.GetDecimal(dr.GetOrdinal("BaseImponible"));
                            // ValorVenta is the only line amount that is narrowed to double; every
                            // other amount in the detail stays decimal.
                            i.ValorVenta = dr.IsDBNull(dr.GetOrdinal("ValorVenta")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ValorVenta")));

                            i.CodigoTipoIgv = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIgv")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIgv"));
                            i.Igv = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));

                            i.CodigoTipoIsc = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIsc")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIsc"));
                            i.Isc = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));

                            i.CodigoTipoOth = dr.IsDBNull(dr.GetOrdinal("CodigoTipoOth")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoOth"));
                            i.Oth = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            i.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            // Unlike the header, where each tax category pairs a code with a
                            // decimal amount, here both CodigoGravExoIna and GravExoIna are read
                            // as text.
                            i.CodigoGravExoIna = dr.IsDBNull(dr.GetOrdinal("CodigoGravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravExoIna"));
                            i.GravExoIna = dr.IsDBNull(dr.GetOrdinal("GravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("GravExoIna"));

                            i.Codigo = dr.IsDBNull(dr.GetOrdinal("Codigo")) ? "" : dr.GetString(dr.GetOrdinal("Codigo"));

                            DetalleDocumento.Add(i);
                        }
                    }
                }
            }
            return DetalleDocumento;
        }
    }
}
