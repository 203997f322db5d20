/*
 * Loads a work order in two separate reads keyed by issuer RUC, series and number:
 * fObtenerOrdenTrabajo fills one header object with issuer, customer, tax totals and other
 * settings, and ListarOrdenTrabajoDetalle returns its line items. Both run a stored procedure on a
 * connection the caller has opened and still owns, and neither closes it. Column values are copied
 * field by field with NULL mapped to "" for text and 0 for numbers, so a NULL cannot be told apart
 * from a real blank or zero afterwards. The class keeps no state between calls, and the two
 * methods can be called in either order.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daOrdenTrabajo
    {
        /// <summary>
        /// Sends the three keys as varchar and maps whatever rows come back. If the procedure
        /// returns several rows, each one overwrites the previous, so the final row wins.
        /// </summary>
        public beOrdenTrabajo fObtenerOrdenTrabajo(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            // Starting from a default instance means an empty result returns this object, never
            // null, with properties as the beOrdenTrabajo constructor leaves them.
            beOrdenTrabajo oOrdenTrabajo = new beOrdenTrabajo();

            // The detail procedure takes the series as @Serie while this one expects @IdSerie.
            // Parameter names must match each procedure exactly, so renaming one side alone makes
            // the call fail.
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_OrdenTrabajo_ListarSinGenerarPdf", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Ruc is bound under the name @Idemisor; the C# argument names play no part in
                // matching the procedure's parameters.
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("@IdSerie", SqlDbType.VarChar).Value = Serie;
                // Numero is sent as text but read back below from an int column; comparing the two
                // is left to the procedure.
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;

                // ExecuteReader needs the connection open. The using block closes the reader
                // before returning, which also frees the connection for the next command run on
                // it.
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // HasRows only guards the loop; on an empty set Read would return false at
                    // once with the same outcome.
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // A new object per row keeps values from an earlier row out of the one
                            // finally returned.
                            oOrdenTrabajo = new beOrdenTrabajo();
                            // The getters are typed: GetInt32 on a bigint or smallint column, or
                            // GetString on a non-text one, throws InvalidCastException. A column
                            // missing by name makes GetOrdinal throw IndexOutOfRangeException.
                            oOrdenTrabajo.Baja = dr.IsDBNull(dr.GetOrdinal("Baja")) ? 0 : dr.GetInt32(dr.GetOrdinal("Baja"));
                            oOrdenTrabajo.IdSucursal = dr.IsDBNull(dr.GetOrdinal("IdSucursal")) ? "" : dr.GetString(dr.GetOrdinal("IdSucursal"));
                            oOrdenTrabajo.UblVersionId = dr.IsDBNull(dr.GetOrdinal("UblVersionId")) ? "" : dr.GetString(dr.GetOrdinal("UblVersionId"));
                            oOrdenTrabajo.CustomizationId = dr.IsDBNull(dr.GetOrdinal("CustomizationId")) ? "" : dr.GetString(dr.GetOrdinal("CustomizationId"));
                            // TrimEnd strips trailing blanks such as a fixed-width column's
                            // padding, e.g. "F001  " becomes "F001"; leading spaces are kept.
                            oOrdenTrabajo.Serie = dr.IsDBNull(dr.GetOrdinal("Serie")) ? "" : dr.GetString(dr.GetOrdinal("Serie")).TrimEnd();
                            oOrdenTrabajo.Numero = dr.IsDBNull(dr.GetOrdinal("Numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("Numero"));
                            // Dates become text in day, month, year order. The '/' in the pattern
                            // is replaced by the current culture's date separator, so the output
                            // depends on the thread culture the code runs under.
                            oOrdenTrabajo.FechaEmision = dr.IsDBNull(dr.GetOrdinal("FechaEmision")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            oOrdenTrabajo.FechaVencimiento = dr.IsDBNull(dr.GetOrdinal("FechaVencimiento")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaVencimiento")).ToString("dd/MM/yyyy");
                            // Both the type code and its display text are trimmed, as Serie is, so
                            // comparisons against codes are not thrown off by padding.
                            oOrdenTrabajo.TipoDocumentoEmision = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmision")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoEmision")).TrimEnd();
                            oOrdenTrabajo.TipoDocumentoEmisionText = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmisionText")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoEmisionText")).TrimEnd();
                            oOrdenTrabajo.TipoMoneda = dr.IsDBNull(dr.GetOrdinal("TipoMoneda")) ? "" : dr.GetString(dr.GetOrdinal("TipoMoneda"));
                            oOrdenTrabajo.TipoMonedaText = dr.IsDBNull(dr.GetOrdinal("TipoMonedaText")) ? "" : dr.GetString(dr.GetOrdinal("TipoMonedaText"));
                            oOrdenTrabajo.TipoMonedaSimbolo = dr.IsDBNull(dr.GetOrdinal("TipoMonedaSimbolo")) ? "" : dr.GetString(dr.GetOrdinal("TipoMonedaSimbolo"));
                            oOrdenTrabajo.NroDocumentoIdentidadEmisor = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadEmisor")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadEmisor"));
                            oOrdenTrabajo.RazonSocialEmisor = dr.IsDBNull(dr.GetOrdinal("RazonSocialEmisor")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialEmisor"));
                            oOrdenTrabajo.UbigeoEmisor = dr.IsDBNull(dr.GetOrdinal("UbigeoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoEmisor"));
                            oOrdenTrabajo.PaisIdEmisor = dr.IsDBNull(dr.GetOrdinal("PaisIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("PaisIdEmisor"));
                            oOrdenTrabajo.PaisEmisor = dr.IsDBNull(dr.GetOrdinal("PaisEmisor")) ? "" : dr.GetString(dr.GetOrdinal("PaisEmisor"));
                            oOrdenTrabajo.DepartamentoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoIdEmisor"));
                            oOrdenTrabajo.DepartamentoEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoEmisor"));
                            oOrdenTrabajo.ProvinciaIdEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaIdEmisor"));
                            oOrdenTrabajo.ProvinciaEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaEmisor")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaEmisor"));
                            oOrdenTrabajo.DistritoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoIdEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DistritoIdEmisor"));
                            oOrdenTrabajo.DistritoEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("DistritoEmisor"));
                            oOrdenTrabajo.CorreoEmisor = dr.IsDBNull(dr.GetOrdinal("CorreoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("CorreoEmisor"));
                            oOrdenTrabajo.FaxEmisor = dr.IsDBNull(dr.GetOrdinal("FaxEmisor")) ? "" : dr.GetString(dr.GetOrdinal("FaxEmisor"));
                            oOrdenTrabajo.TelefonoEmisor = dr.IsDBNull(dr.GetOrdinal("TelefonoEmisor")) ? "" : dr.GetString(dr.GetOrdinal("TelefonoEmisor"));
                            // RubroIdEmisor is read as an int, while daCampoAdicional.fListar
                            // receives a business line id as a string.
                            oOrdenTrabajo.RubroIdEmisor = dr.IsDBNull(dr.GetOrdinal("RubroIdEmisor")) ? 0 : dr.GetInt32(dr.GetOrdinal("RubroIdEmisor"));
                            oOrdenTrabajo.TipoDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            oOrdenTrabajo.NroDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadCliente"));
                            oOrdenTrabajo.RazonSocialCliente = dr.IsDBNull(dr.GetOrdinal("RazonSocialCliente")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialCliente"));
                            oOrdenTrabajo.UbigeoCliente = dr.IsDBNull(dr.GetOrdinal("UbigeoCliente")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoCliente"));
                            oOrdenTrabajo.PaisCliente = dr.IsDBNull(dr.GetOrdinal("PaisCliente")) ? "" : dr.GetString(dr.GetOrdinal("PaisCliente"));
                            oOrdenTrabajo.DepartamentoCliente = dr.IsDBNull(dr.GetOrdinal("DepartamentoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoCliente"));
                            oOrdenTrabajo.ProvinciaCliente = dr.IsDBNull(dr.GetOrdinal("ProvinciaCliente")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaCliente"));
                            oOrdenTrabajo.DistritoCliente = dr.IsDBNull(dr.GetOrdinal("DistritoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DistritoCliente"));
                            oOrdenTrabajo.DireccionCliente = dr.IsDBNull(dr.GetOrdinal("DireccionCliente")) ? "" : dr.GetString(dr.GetOrdinal("DireccionCliente"));
                            // Column and property names are swapped here: CodigoGravado fills
                            // GravadoCodigo, and the five code lines that follow do the same with
                            // Inafecto, Exonerado, Gratuito, Descuento and Exportacion. A rename
                            // must keep both sides in step.
                            oOrdenTrabajo.GravadoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGravado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravado"));
                            // Amounts stay decimal and NULL becomes 0, so an amount the procedure
                            // left NULL reads exactly like a real zero.
                            oOrdenTrabajo.Gravado = dr.IsDBNull(dr.GetOrdinal("Gravado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gravado"));
                            oOrdenTrabajo.InafectoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoInafecto")) ? "" : dr.GetString(dr.GetOrdinal("CodigoInafecto"));
                            oOrdenTrabajo.Inafecto = dr.IsDBNull(dr.GetOrdinal("Inafecto")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Inafecto"));
                            oOrdenTrabajo.ExoneradoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExonerado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExonerado"));
                            oOrdenTrabajo.Exonerado = dr.IsDBNull(dr.GetOrdinal("Exonerado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exonerado"));
                            oOrdenTrabajo.GratuitoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGratuito")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGratuito"));
                            oOrdenTrabajo.Gratuito = dr.IsDBNull(dr.GetOrdinal("Gratuito")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gratuito"));
                            oOrdenTrabajo.DescuentoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoDescuento")) ? "" : dr.GetString(dr.GetOrdinal("CodigoDescuento"));
                            oOrdenTrabajo.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            oOrdenTrabajo.ExportacionCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExportacion")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExportacion"));
                            oOrdenTrabajo.Exportacion = dr.IsDBNull(dr.GetOrdinal("Exportacion")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exportacion"));
                            oOrdenTrabajo.IdIgv = dr.IsDBNull(dr.GetOrdinal("IdIgv")) ? "" : dr.GetString(dr.GetOrdinal("IdIgv"));
                            // Casing differs from the columns: Igv fills IGV, and Isc and Oth
                            // below fill ISC and OTH.
                            oOrdenTrabajo.IGV = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            oOrdenTrabajo.IdIsc = dr.IsDBNull(dr.GetOrdinal("IdIsc")) ? "" : dr.GetString(dr.GetOrdinal("IdIsc"));
                            oOrdenTrabajo.ISC = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            oOrdenTrabajo.IdOth = dr.IsDBNull(dr.GetOrdinal("IdOth")) ? "" : dr.GetString(dr.GetOrdinal("IdOth"));
                            oOrdenTrabajo.OTH = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            // DescuentoGlobal and OtroCargo are separate header values from the
                            // per-type Descuento read above; no total is recomputed here.
                            oOrdenTrabajo.DescuentoGlobal = dr.IsDBNull(dr.GetOrdinal("DescuentoGlobal")) ? 0 : dr.GetDecimal(dr.GetOrdinal("DescuentoGlobal"));
                            oOrdenTrabajo.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            // ImporteTotal and ImporteCobrar are the only header amounts converted
                            // from decimal to double, so they hold the nearest binary value, e.g.
                            // 0.1m becomes 0.1000000000000000055...
                            oOrdenTrabajo.ImporteTotal = dr.IsDBNull(dr.GetOrdinal("ImporteTotal")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteTotal")));
                            oOrdenTrabajo.ImporteCobrar = dr.IsDBNull(dr.GetOrdinal("ImporteCobrar")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteCobrar")));
                            oOrdenTrabajo.Observacion = dr.IsDBNull(dr.GetOrdinal("Observacion")) ? "" : dr.GetString(dr.GetOrdinal("Observacion"));
                            oOrdenTrabajo.Usuario = dr.IsDBNull(dr.GetOrdinal("Usuario")) ? "" : dr.GetString(dr.GetOrdinal("Usuario"));
                            oOrdenTrabajo.RutaPFX = dr.IsDBNull(dr.GetOrdinal("RutaPFX")) ? "" : dr.GetString(dr.GetOrdinal("RutaPFX"));
                            oOrdenTrabajo.ClavePFX = dr.IsDBNull(dr.GetOrdinal("ClavePFX")) ? "" : dr.GetString(dr.GetOrdinal("ClavePFX"));
                            oOrdenTrabajo.UsuarioSunat = dr.IsDBNull(dr.GetOrdinal("UsuarioSunat")) ? "" : dr.GetString(dr.GetOrdinal("UsuarioSunat"));
                            oOrdenTrabajo.ClaveSunat = dr.IsDBNull(dr.GetOrdinal("ClaveSunat")) ? "" : dr.GetString(dr.GetOrdinal("ClaveSunat"));
                            // TipoCambio is read as decimal like the other amounts. A NULL rate
                            // becomes 0 rather than 1, so a caller multiplying by it gets 0.
                            oOrdenTrabajo.TipoCambio = dr.IsDBNull(dr.GetOrdinal("TipoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TipoCambio"));
                        }
                    }
                }
            }

            // Returned whether or not a row was read, so callers can detect a missing order only
            // by inspecting its fields.
            return oOrdenTrabajo;
        }

        /// <summary>
        /// Returns one beOrdenTrabajoDetalle per row, in the order the procedure yields them; no
        /// sorting happens here.
        /// </summary>
        public List<beOrdenTrabajoDetalle> ListarOrdenTrabajoDetalle(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            List<beOrdenTrabajoDetalle> lst = new List<beOrdenTrabajoDetalle>();
            // Declared once outside the loop but reassigned to a new instance on each row, so
            // every list entry is a distinct object.
            beOrdenTrabajoDetalle detalle;
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_OrdenTrabajoDetalle_Listar", oConnection))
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
                            detalle = new beOrdenTrabajoDetalle();
                            // NroItem arrives as text and is parsed, e.g. "3" gives 3. An empty or
                            // non-numeric string makes Convert.ToInt32 throw FormatException,
                            // which this method does not catch.
                            detalle.NroItem = dr.IsDBNull(dr.GetOrdinal("NroItem")) ? 0 : Convert.ToInt32(dr.GetString(dr.GetOrdinal("NroItem")));
                            // Cantidad must be a SQL float for GetDouble and is then converted to
                            // decimal, e.g. 2.5 becomes 2.5m. A decimal column here would throw
                            // InvalidCastException.
                            detalle.Cantidad = dr.IsDBNull(dr.GetOrdinal("Cantidad")) ? 0 : Convert.ToDecimal(dr.GetDouble(dr.GetOrdinal("Cantidad")));
                            detalle.UnidadMedida = dr.IsDBNull(dr.GetOrdinal("UnidadMedida")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedida"));
                            detalle.UnidadMedidaText = dr.IsDBNull(dr.GetOrdinal("UnidadMedidaText")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedidaText"));
                            detalle.BienServicio = dr.IsDBNull(dr.GetOrdinal("BienServicio")) ? "" : dr.GetString(dr.GetOrdinal("BienServicio"));
                            detalle.BienServicioText = dr.IsDBNull(dr.GetOrdinal("BienServicioText")) ? "" : dr.GetString(dr.GetOrdinal("BienServicioText"));
                            detalle.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : dr.GetString(dr.GetOrdinal("Descripcion"));
                            detalle.PrecioUnitario = dr.IsDBNull(dr.GetOrdinal("PrecioUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("PrecioUnitario"));
                            detalle.ValorUnitario = dr.IsDBNull(dr.GetOrdinal("ValorUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("ValorUnitario"));
                            detalle.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            detalle.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            detalle.BaseImponible = dr.IsDBNull(dr.GetOrdinal("BaseImponible")) ? 0 : dr.GetDecimal(dr.GetOrdinal("BaseImponible"));
                            // ValorVenta is converted from decimal to double, like the header's
                            // ImporteTotal, while the other line amounts stay decimal.
                            detalle.ValorVenta = dr.IsDBNull(dr.GetOrdinal("ValorVenta")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ValorVenta")));
                            detalle.CodigoTipoIgv = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIgv")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIgv"));
                            detalle.Igv = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            detalle.CodigoTipoIsc = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIsc")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIsc"));
                            detalle.Isc = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            detalle.CodigoTipoOth = dr.IsDBNull(dr.GetOrdinal("CodigoTipoOth")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoOth"));
                            detalle.Oth = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            // GravExoIna is read as text, not as an amount, and pairs with the
                            // code on the line above.
                            detalle.CodigoGravExoIna = dr.IsDBNull(dr.GetOrdinal("CodigoGravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravExoIna"));
                            detalle.GravExoIna = dr.IsDBNull(dr.GetOrdinal("GravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("GravExoIna"));
                            detalle.Codigo = dr.IsDBNull(dr.GetOrdinal("Codigo")) ? "" : dr.GetString(dr.GetOrdinal("Codigo"));

                            lst.Add(detalle);
                        }
                    }
                }
            }
            // Empty when the procedure returns no rows; never null.
            return lst;
        }
    }
}
