/*
 * Loads a cotización by emisor Ruc, Serie and Numero through two stored procedures.
 * fObtenerCotizacion maps the header row onto a beCotizacion: emisor and cliente data,
 * per-category amounts with their codes, tax amounts, totals, observation, user, PFX and login
 * fields, and exchange rate. ListarCotizacionDetalle maps each line row onto a
 * beCotizacionDetalle. The two methods share no state and can run in either order on the same
 * connection, which the caller opens and owns; each disposes its own command and reader before
 * returning. Every column is null-checked, with NULL text becoming "", NULL numbers 0, and dates
 * turned into dd/MM/yyyy text.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    public class daCotizacion
    {
        /// <summary>
        /// Returns a non-null beCotizacion: with no matching row it is the default-constructed
        /// instance, so a missing cotización shows up as unset properties rather than null. If the
        /// procedure yields several rows, each one replaces the object built for the previous one,
        /// so the returned object holds the last row.
        /// </summary>
        public beCotizacion fObtenerCotizacion(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            beCotizacion oCotizacion = new beCotizacion();

            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_Cotizacion_ListarSinGenerarPdf", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // All three keys go as VarChar, so Numero is sent as text even though the Numero
                // column of the result is read back with GetInt32.
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("IdSerie", SqlDbType.VarChar).Value = Serie;
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            oCotizacion = new beCotizacion();
                            // The typed getters need the exact SQL type. GetInt32 on Baja works
                            // only for an int column; a smallint or bit value throws
                            // InvalidCastException instead of converting. GetOrdinal is called
                            // twice per column per row, and a column the procedure does not return
                            // makes it throw IndexOutOfRangeException.
                            oCotizacion.Baja = dr.IsDBNull(dr.GetOrdinal("Baja")) ? 0 : dr.GetInt32(dr.GetOrdinal("Baja"));
                            oCotizacion.IdSucursal = dr.IsDBNull(dr.GetOrdinal("IdSucursal")) ? "" : dr.GetString(dr.GetOrdinal("IdSucursal"));
                            oCotizacion.UblVersionId = dr.IsDBNull(dr.GetOrdinal("UblVersionId")) ? "" : dr.GetString(dr.GetOrdinal("UblVersionId"));
                            oCotizacion.CustomizationId = dr.IsDBNull(dr.GetOrdinal("CustomizationId")) ? "" : dr.GetString(dr.GetOrdinal("CustomizationId"));
                            // TrimEnd removes the trailing blanks a fixed-width char column pads
                            // with. For instance, a char(6) value of four characters arrives with
                            // two trailing spaces and is stored here as the four characters alone.
                            oCotizacion.Serie = dr.IsDBNull(dr.GetOrdinal("Serie")) ? "" : dr.GetString(dr.GetOrdinal("Serie")).TrimEnd();
                            oCotizacion.Numero = dr.IsDBNull(dr.GetOrdinal("Numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("Numero"));
                            // Dates become text here. In a .NET custom format the / is replaced by
                            // the current culture's date separator, so under a culture that uses -
                            // the result reads dd-MM-yyyy. Day and month are always two digits and
                            // the year four.
                            oCotizacion.FechaEmision = dr.IsDBNull(dr.GetOrdinal("FechaEmision")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            oCotizacion.FechaVencimiento = dr.IsDBNull(dr.GetOrdinal("FechaVencimiento")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaVencimiento")).ToString("dd/MM/yyyy");
                            // TipoDocumentoEmision and its Text column are trimmed like Serie; the
                            // other text columns keep any trailing blanks.
                            oCotizacion.TipoDocumentoEmision = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmision")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoEmision")).TrimEnd();
                            oCotizacion.TipoDocumentoEmisionText = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmisionText")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoEmisionText")).TrimEnd();
                            oCotizacion.TipoMoneda = dr.IsDBNull(dr.GetOrdinal("TipoMoneda")) ? "" : dr.GetString(dr.GetOrdinal("TipoMoneda"));
                            oCotizacion.TipoMonedaText = dr.IsDBNull(dr.GetOrdinal("TipoMonedaText")) ? "" : dr.GetString(dr.GetOrdinal("TipoMonedaText"));
                            oCotizacion.TipoMonedaSimbolo = dr.IsDBNull(dr.GetOrdinal("TipoMonedaSimbolo")) ? "" : dr.GetString(dr.GetOrdinal("TipoMonedaSimbolo"));
                            oCotizacion.NroDocumentoIdentidadEmisor = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadEmisor")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadEmisor"));
                            oCotizacion.RazonSocialEmisor = dr.IsDBNull(dr.GetOrdinal("RazonSocialEmisor")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialEmisor"));
                            oCotizacion.UbigeoEmisor = dr.IsDBNull(dr.GetOrdinal("UbigeoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoEmisor"));
                            oCotizacion.PaisIdEmisor = dr.IsDBNull(dr.GetOrdinal("PaisIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("PaisIdEmisor"));
                            oCotizacion.PaisEmisor = dr.IsDBNull(dr.GetOrdinal("PaisEmisor")) ? "" : dr.GetString(dr.GetOrdinal("PaisEmisor"));
                            oCotizacion.DepartamentoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoIdEmisor"));
                            oCotizacion.DepartamentoEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoEmisor"));
                            oCotizacion.ProvinciaIdEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaIdEmisor"));
                            oCotizacion.ProvinciaEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaEmisor")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaEmisor"));
                            oCotizacion.DistritoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DistritoIdEmisor"));
                            oCotizacion.DistritoEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DistritoEmisor"));
                            oCotizacion.CorreoEmisor = dr.IsDBNull(dr.GetOrdinal("CorreoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("CorreoEmisor"));
                            oCotizacion.FaxEmisor = dr.IsDBNull(dr.GetOrdinal("FaxEmisor")) ? "" : dr.GetString(dr.GetOrdinal("FaxEmisor"));
                            oCotizacion.TelefonoEmisor = dr.IsDBNull(dr.GetOrdinal("TelefonoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("TelefonoEmisor"));
                            // RubroIdEmisor is the only int among the emisor fields; NULL becomes
                            // 0.
                            oCotizacion.RubroIdEmisor = dr.IsDBNull(dr.GetOrdinal("RubroIdEmisor")) ? 0 : dr.GetInt32(dr.GetOrdinal("RubroIdEmisor"));
                            oCotizacion.TipoDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            oCotizacion.NroDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadCliente"));
                            oCotizacion.RazonSocialCliente = dr.IsDBNull(dr.GetOrdinal("RazonSocialCliente")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialCliente"));
                            oCotizacion.UbigeoCliente = dr.IsDBNull(dr.GetOrdinal("UbigeoCliente")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoCliente"));
                            oCotizacion.PaisCliente = dr.IsDBNull(dr.GetOrdinal("PaisCliente")) ? "" : dr.GetString(dr.GetOrdinal("PaisCliente"));
                            oCotizacion.DepartamentoCliente = dr.IsDBNull(dr.GetOrdinal("DepartamentoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoCliente"));
                            oCotizacion.ProvinciaCliente = dr.IsDBNull(dr.GetOrdinal("ProvinciaCliente")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaCliente"));
                            oCotizacion.DistritoCliente = dr.IsDBNull(dr.GetOrdinal("DistritoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DistritoCliente"));
                            oCotizacion.DireccionCliente = dr.IsDBNull(dr.GetOrdinal("DireccionCliente")) ? "" : dr.GetString(dr.GetOrdinal("DireccionCliente"));
                            // Property and column names differ for these codes: GravadoCodigo
                            // reads CodigoGravado, InafectoCodigo reads CodigoInafecto, and so on
                            // through Exportacion. A column rename in the procedure must therefore
                            // be matched in the string, not the property.
                            oCotizacion.GravadoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGravado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravado"));
                            // Each amount is read with GetDecimal and needs a SQL decimal or money
                            // column. NULL becomes 0, which reads the same as a true zero amount.
                            oCotizacion.Gravado = dr.IsDBNull(dr.GetOrdinal("Gravado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gravado"));
                            oCotizacion.InafectoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoInafecto")) ? "" : dr.GetString(dr.GetOrdinal("CodigoInafecto"));
                            oCotizacion.Inafecto = dr.IsDBNull(dr.GetOrdinal("Inafecto")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Inafecto"));
                            oCotizacion.ExoneradoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExonerado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExonerado"));
                            oCotizacion.Exonerado = dr.IsDBNull(dr.GetOrdinal("Exonerado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exonerado"));
                            oCotizacion.GratuitoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGratuito")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGratuito"));
                            oCotizacion.Gratuito = dr.IsDBNull(dr.GetOrdinal("Gratuito")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gratuito"));
                            oCotizacion.DescuentoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoDescuento")) ? "" : dr.GetString(dr.GetOrdinal("CodigoDescuento"));
                            oCotizacion.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            oCotizacion.ExportacionCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExportacion")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExportacion"));
                            oCotizacion.Exportacion = dr.IsDBNull(dr.GetOrdinal("Exportacion")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exportacion"));
                            // Each tax amount comes paired with an id column read as text: IdIgv
                            // with Igv, IdIsc with Isc and IdOth with Oth.
                            oCotizacion.IdIgv = dr.IsDBNull(dr.GetOrdinal("IdIgv")) ? "" : dr.GetString(dr.GetOrdinal("IdIgv"));
                            oCotizacion.IGV = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            oCotizacion.IdIsc = dr.IsDBNull(dr.GetOrdinal("IdIsc")) ? "" : dr.GetString(dr.GetOrdinal("IdIsc"));
                            oCotizacion.ISC = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            oCotizacion.IdOth = dr.IsDBNull(dr.GetOrdinal("IdOth")) ? "" : dr.GetString(dr.GetOrdinal("IdOth"));
                            oCotizacion.OTH = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            oCotizacion.DescuentoGlobal = dr.IsDBNull(dr.GetOrdinal("DescuentoGlobal")) ? 0 : dr.GetDecimal(dr.GetOrdinal("DescuentoGlobal"));
                            oCotizacion.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            oCotizacion.ImporteTotal = dr.IsDBNull(dr.GetOrdinal("ImporteTotal")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteTotal")));
                            oCotizacion.ImporteCobrar = dr.IsDBNull(dr.GetOrdinal("ImporteCobrar")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteCobrar")));
                            oCotizacion.Observacion = dr.IsDBNull(dr.GetOrdinal("Observacion")) ? "" : dr.GetString(dr.GetOrdinal("Observacion"));
                            oCotizacion.Usuario = dr.IsDBNull(dr.GetOrdinal("Usuario")) ? "" : dr.GetString(dr.GetOrdinal("Usuario"));
                            oCotizacion.RutaPFX = dr.IsDBNull(dr.GetOrdinal("RutaPFX")) ? "" : dr.GetString(dr.GetOrdinal("RutaPFX"));
                            oCotizacion.ClavePFX = dr.IsDBNull(dr.GetOrdinal("ClavePFX")) ? "" : dr.GetString(dr.GetOrdinal("ClavePFX"));
                            oCotizacion.UsuarioSunat = dr.IsDBNull(dr.GetOrdinal("UsuarioSunat")) ? "" : dr.GetString(dr.GetOrdinal("UsuarioSunat"));
                            oCotizacion.ClaveSunat = dr.IsDBNull(dr.GetOrdinal("ClaveSunat")) ? "" : dr.GetString(dr.GetOrdinal("ClaveSunat"));
                            // TipoCambio stays decimal, and a NULL rate reads as 0.
                            oCotizacion.TipoCambio = dr.IsDBNull(dr.GetOrdinal("TipoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TipoCambio"));
                        }
                    }
                }
            }

            return oCotizacion;
        }

        /// <summary>
        /// Returns the lines in the order the procedure emits them, as an empty list rather than
        /// null when there are none. It uses its own command and reader, so it can run on the same
        /// connection after fObtenerCotizacion has returned.
        /// </summary>
        public List<beCotizacionDetalle> ListarCotizacionDetalle(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            List<beCotizacionDetalle> lst = new List<beCotizacionDetalle>();
            beCotizacionDetalle detalle;
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_CotizacionDetalle_Listar", oConnection))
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
                            detalle = new beCotizacionDetalle();
                            // NroItem arrives as text and is parsed with Convert.ToInt32, so "3"
                            // becomes 3. Text that is not an integer, even a blank, throws
                            // FormatException, and GetString throws InvalidCastException if the
                            // column is numeric in the result set.
                            detalle.NroItem = dr.IsDBNull(dr.GetOrdinal("NroItem")) ? 0 : Convert.ToInt32(dr.GetString(dr.GetOrdinal("NroItem")));
                            // Cantidad is read as a double, so the column must be SQL float.
                            // Convert.ToDecimal then keeps at most 15 significant digits, rounding
                            // a float such as 1.23456789012345678 to 1.23456789012346.
                            detalle.Cantidad = dr.IsDBNull(dr.GetOrdinal("Cantidad")) ? 0 : Convert.ToDecimal(dr.GetDouble(dr.GetOrdinal("Cantidad")));
                            detalle.UnidadMedida = dr.IsDBNull(dr.GetOrdinal("UnidadMedida")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedida"));
                            detalle.UnidadMedidaText = dr.IsDBNull(dr.GetOrdinal("UnidadMedidaText")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedidaText"));
                            detalle.BienServicio = dr.IsDBNull(dr.GetOrdinal("BienServicio")) ? "" : dr.GetString(dr.GetOrdinal("BienServicio"));
                            detalle.BienServicioText = dr.IsDBNull(dr.GetOrdinal("BienServicioText")) ? "" : dr.GetString(dr.GetOrdinal("BienServicioText"));
                            detalle.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : dr.GetString(dr.GetOrdinal("Descripcion"));
                            // The unit, discount, base and tax amounts that follow are decimal
                            // reads with NULL mapped to 0, matching the header's amounts.
                            detalle.PrecioUnitario = dr.IsDBNull(dr.GetOrdinal("PrecioUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("PrecioUnitario"));
                            detalle.ValorUnitario = dr.IsDBNull(dr.GetOrdinal("ValorUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("ValorUnitario"));
                            detalle.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            detalle.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            detalle.BaseImponible = dr.IsDBNull(dr.GetOrdinal("BaseImponible")) ? 0 : dr.GetDecimal(dr.GetOrdinal("BaseImponible"));
                            // ValorVenta, like the header totals, is converted from decimal to
                            // double.
                            detalle.ValorVenta = dr.IsDBNull(dr.GetOrdinal("ValorVenta")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ValorVenta")));
                            detalle.CodigoTipoIgv = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIgv")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIgv"));
                            detalle.Igv = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            detalle.CodigoTipoIsc = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIsc")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIsc"));
                            detalle.Isc = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            detalle.CodigoTipoOth = dr.IsDBNull(dr.GetOrdinal("CodigoTipoOth")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoOth"));
                            detalle.Oth = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            detalle.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            // CodigoGravExoIna and GravExoIna are both read as strings; neither is
                            // parsed or validated here.
                            detalle.CodigoGravExoIna = dr.IsDBNull(dr.GetOrdinal("CodigoGravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravExoIna"));
                            detalle.GravExoIna = dr.IsDBNull(dr.GetOrdinal("GravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("GravExoIna"));
                            detalle.Codigo = dr.IsDBNull(dr.GetOrdinal("Codigo")) ? "" : dr.GetString(dr.GetOrdinal("Codigo"));

                            // A new beCotizacionDetalle is built per row before being added, so no
                            // two list entries share an instance.
                            lst.Add(detalle);
                        }
                    }
                }
            }
            return lst;
        }
    }
}
