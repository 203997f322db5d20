/*
 * Reads one order note header and its detail lines from SQL Server by calling stored procedures on
 * a connection that the caller supplies and keeps. Each method binds the issuer id, series and
 * number as text parameters, runs a data reader, and copies every column into Quarebex.BE entity
 * objects. Database nulls become an empty string or zero instead of null. The header method
 * returns one entity and the detail method returns a list, so a caller needing a full note calls
 * both with the same three keys on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quarebex.BE;

namespace Quarebex.DA
{
    /// <summary>
    /// Holds no fields, so one instance can be reused freely; all state lives in the connection and
    /// the objects each call returns.
    /// </summary>
    public class daNotaPedido
    {
        /// <summary>
        /// Returns the header for one issuer, series and number, built from the last row the
        /// procedure yields; the connection must already be open, or ExecuteReader throws
        /// InvalidOperationException, and it is left open for the caller.
        /// </summary>
        public beNotaPedido fObtenerNotaPedido(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {

            // Starts with an empty entity so that a result with no rows returns a blank object
            // rather than null; callers cannot test for null to detect "not found".
            beNotaPedido LNotaPedido = new beNotaPedido();
            // The command is disposed at the end of the block, but the connection is not, because
            // the caller owns it.
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_NotaPedido_ListarSinGenerarPdf", oConnection))
            {
                // Without this the name would be sent as a text batch rather than executed as a
                // procedure call with bound parameters.
                cmd.CommandType = CommandType.StoredProcedure;
                // Parameters are VarChar with no size, so ADO.NET infers the size from each value;
                // a null argument here would leave the parameter without a value rather than
                // sending DBNull.
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("IdSerie", SqlDbType.VarChar).Value = Serie;
                // The number travels as text even though the Numero column is read back as an
                // Int32, so the procedure must accept or convert a string such as "123".
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                // The reader is disposed with this block, which frees the connection for the
                // detail query that the caller may run next.
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // When the result is empty this check skips the loop and the blank entity from
                    // above is returned unchanged.
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                       
                        {
                            // A fresh entity per row means any later row fully replaces earlier
                            // ones: with three rows, only the third row's values are returned.
                            LNotaPedido = new beNotaPedido();
                            // Each column is looked up by name, so a result set missing a column
                            // throws IndexOutOfRangeException, and GetInt32 throws
                            // InvalidCastException unless the column is a SQL int.
                            LNotaPedido.Baja = dr.IsDBNull(dr.GetOrdinal("Baja")) ? 0 : dr.GetInt32(dr.GetOrdinal("Baja"));
                            LNotaPedido.IdSucursal = dr.IsDBNull(dr.GetOrdinal("IdSucursal")) ? "" : dr.GetString(dr.GetOrdinal("IdSucursal"));
                            LNotaPedido.UblVersionId = dr.IsDBNull(dr.GetOrdinal("UblVersionId")) ? "" : dr.GetString(dr.GetOrdinal("UblVersionId"));
                            LNotaPedido.CustomizationId = dr.IsDBNull(dr.GetOrdinal("CustomizationId")) ? "" : dr.GetString(dr.GetOrdinal("CustomizationId"));
                            // Trailing padding is stripped only for series and the two
                            // document-type fields, so a padded value "AB1  " becomes "AB1" while
                            // other text columns keep their spaces.
                            LNotaPedido.Serie = dr.IsDBNull(dr.GetOrdinal("Serie")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("Serie"))).TrimEnd();
                            LNotaPedido.Numero = dr.IsDBNull(dr.GetOrdinal("Numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("Numero"));
                            // Dates are turned into text here; the "/" in the format is the
                            // current culture's date separator, so the day and month come out as
                            // two digits each, followed by a four-digit year, joined by that
                            // separator.
                            LNotaPedido.FechaEmision = dr.IsDBNull(dr.GetOrdinal("FechaEmision")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            LNotaPedido.FechaVencimiento = dr.IsDBNull(dr.GetOrdinal("FechaVencimiento")) ? "" : dr.GetDateTime(dr.GetOrdinal("FechaVencimiento")).ToString("dd/MM/yyyy");
                            LNotaPedido.TipoDocumentoEmision = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmision")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoDocumentoEmision"))).TrimEnd();
                            LNotaPedido.TipoDocumentoEmisionText = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoEmisionText")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoDocumentoEmisionText"))).TrimEnd();
                            // Convert.ToString on a string returns it unchanged, so these lines
                            // behave the same as plain GetString reads.
                            LNotaPedido.TipoMoneda = dr.IsDBNull(dr.GetOrdinal("TipoMoneda")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoMoneda")));
                            LNotaPedido.TipoMonedaText = dr.IsDBNull(dr.GetOrdinal("TipoMonedaText")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoMonedaText")));
                            LNotaPedido.TipoMonedaSimbolo = dr.IsDBNull(dr.GetOrdinal("TipoMonedaSimbolo")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TipoMonedaSimbolo")));
                            LNotaPedido.NroDocumentoIdentidadEmisor = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadEmisor")));
                            LNotaPedido.RazonSocialEmisor = dr.IsDBNull(dr.GetOrdinal("RazonSocialEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("RazonSocialEmisor")));
                            LNotaPedido.UbigeoEmisor = dr.IsDBNull(dr.GetOrdinal("UbigeoEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("UbigeoEmisor")));
                            LNotaPedido.PaisIdEmisor = dr.IsDBNull(dr.GetOrdinal("PaisIdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("PaisIdEmisor")));
                            LNotaPedido.PaisEmisor = dr.IsDBNull(dr.GetOrdinal("PaisEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("PaisEmisor")));
                            LNotaPedido.DepartamentoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoIdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("DepartamentoIdEmisor")));
                            LNotaPedido.DepartamentoEmisor = dr.IsDBNull(dr.GetOrdinal("DepartamentoEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("DepartamentoEmisor")));
                            LNotaPedido.ProvinciaIdEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaIdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ProvinciaIdEmisor")));
                            LNotaPedido.ProvinciaEmisor = dr.IsDBNull(dr.GetOrdinal("ProvinciaEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("ProvinciaEmisor")));
                            LNotaPedido.DistritoIdEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoIdEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("DistritoIdEmisor")));
                            LNotaPedido.DistritoEmisor = dr.IsDBNull(dr.GetOrdinal("DistritoEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("DistritoEmisor")));
                            LNotaPedido.CorreoEmisor = dr.IsDBNull(dr.GetOrdinal("CorreoEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("CorreoEmisor")));
                            LNotaPedido.FaxEmisor = dr.IsDBNull(dr.GetOrdinal("FaxEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("FaxEmisor")));
                            LNotaPedido.TelefonoEmisor = dr.IsDBNull(dr.GetOrdinal("TelefonoEmisor")) ? "" : Convert.ToString(dr.GetString(dr.GetOrdinal("TelefonoEmisor")));
                            // An integer column; a null becomes 0, so a stored zero and a missing
                            // value cannot be told apart afterwards.
                            LNotaPedido.RubroIdEmisor = dr.IsDBNull(dr.GetOrdinal("RubroIdEmisor")) ? 0 : dr.GetInt32(dr.GetOrdinal("RubroIdEmisor"));
                            LNotaPedido.TipoDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            LNotaPedido.NroDocumentoIdentidadCliente = dr.IsDBNull(dr.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : dr.GetString(dr.GetOrdinal("NroDocumentoIdentidadCliente"));
                            LNotaPedido.RazonSocialCliente = dr.IsDBNull(dr.GetOrdinal("RazonSocialCliente")) ? "" : dr.GetString(dr.GetOrdinal("RazonSocialCliente"));
                            LNotaPedido.UbigeoCliente = dr.IsDBNull(dr.GetOrdinal("UbigeoCliente")) ? "" : dr.GetString(dr.GetOrdinal("UbigeoCliente"));
                            LNotaPedido.PaisCliente = dr.IsDBNull(dr.GetOrdinal("PaisCliente")) ? "" : dr.GetString(dr.GetOrdinal("PaisCliente"));
                            LNotaPedido.DepartamentoCliente = dr.IsDBNull(dr.GetOrdinal("DepartamentoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DepartamentoCliente"));
                            LNotaPedido.ProvinciaCliente = dr.IsDBNull(dr.GetOrdinal("ProvinciaCliente")) ? "" : dr.GetString(dr.GetOrdinal("ProvinciaCliente"));
                            LNotaPedido.DistritoCliente = dr.IsDBNull(dr.GetOrdinal("DistritoCliente")) ? "" : dr.GetString(dr.GetOrdinal("DistritoCliente"));
                            LNotaPedido.DireccionCliente = dr.IsDBNull(dr.GetOrdinal("DireccionCliente")) ? "" : dr.GetString(dr.GetOrdinal("DireccionCliente"));
                            // Column and property names are swapped here: the result column
                            // CodigoGravado feeds the property GravadoCodigo, and the same pattern
                            // holds for the other Codigo columns down to CodigoExportacion.
                            LNotaPedido.GravadoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGravado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravado"));
                            // Amount columns must be SQL decimal or numeric for GetDecimal; a null
                            // amount becomes 0.
                            LNotaPedido.Gravado = dr.IsDBNull(dr.GetOrdinal("Gravado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gravado"));
                            LNotaPedido.InafectoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoInafecto")) ? "" : dr.GetString(dr.GetOrdinal("CodigoInafecto"));
                            LNotaPedido.Inafecto = dr.IsDBNull(dr.GetOrdinal("Inafecto")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Inafecto"));
                            LNotaPedido.ExoneradoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExonerado")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExonerado"));
                            LNotaPedido.Exonerado = dr.IsDBNull(dr.GetOrdinal("Exonerado")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exonerado"));
                            LNotaPedido.GratuitoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoGratuito")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGratuito"));
                            LNotaPedido.Gratuito = dr.IsDBNull(dr.GetOrdinal("Gratuito")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Gratuito"));
                            LNotaPedido.DescuentoCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoDescuento")) ? "" : dr.GetString(dr.GetOrdinal("CodigoDescuento"));
                            LNotaPedido.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            LNotaPedido.ExportacionCodigo = dr.IsDBNull(dr.GetOrdinal("CodigoExportacion")) ? "" : dr.GetString(dr.GetOrdinal("CodigoExportacion"));
                            LNotaPedido.Exportacion = dr.IsDBNull(dr.GetOrdinal("Exportacion")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Exportacion"));
                            LNotaPedido.IdIgv = dr.IsDBNull(dr.GetOrdinal("IdIgv")) ? "" : dr.GetString(dr.GetOrdinal("IdIgv"));
                            LNotaPedido.IGV = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            LNotaPedido.IdIsc = dr.IsDBNull(dr.GetOrdinal("IdIsc")) ? "" : dr.GetString(dr.GetOrdinal("IdIsc"));
                            LNotaPedido.ISC = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            LNotaPedido.IdOth = dr.IsDBNull(dr.GetOrdinal("IdOth")) ? "" : dr.GetString(dr.GetOrdinal("IdOth"));
                            LNotaPedido.OTH = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            LNotaPedido.DescuentoGlobal = dr.IsDBNull(dr.GetOrdinal("DescuentoGlobal")) ? 0 : dr.GetDecimal(dr.GetOrdinal("DescuentoGlobal"));
                            LNotaPedido.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            // The two totals are converted from decimal to double, so they can
                            // pick up binary rounding, for example 0.1 stored as
                            // 0.1000000000000000055, unlike the other amounts, which stay decimal.
                            LNotaPedido.ImporteTotal = dr.IsDBNull(dr.GetOrdinal("ImporteTotal")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteTotal")));
                            LNotaPedido.ImporteCobrar = dr.IsDBNull(dr.GetOrdinal("ImporteCobrar")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ImporteCobrar")));
                            LNotaPedido.Observacion = dr.IsDBNull(dr.GetOrdinal("Observacion")) ? "" : dr.GetString(dr.GetOrdinal("Observacion"));
                            LNotaPedido.Usuario = dr.IsDBNull(dr.GetOrdinal("Usuario")) ? "" : dr.GetString(dr.GetOrdinal("Usuario"));
                            LNotaPedido.RutaPFX = dr.IsDBNull(dr.GetOrdinal("RutaPFX")) ? "" : dr.GetString(dr.GetOrdinal("RutaPFX"));
                            LNotaPedido.ClavePFX = dr.IsDBNull(dr.GetOrdinal("ClavePFX")) ? "" : dr.GetString(dr.GetOrdinal("ClavePFX"));
                            LNotaPedido.UsuarioSunat = dr.IsDBNull(dr.GetOrdinal("UsuarioSunat")) ? "" : dr.GetString(dr.GetOrdinal("UsuarioSunat"));
                            LNotaPedido.ClaveSunat = dr.IsDBNull(dr.GetOrdinal("ClaveSunat")) ? "" : dr.GetString(dr.GetOrdinal("ClaveSunat"));
                            // The exchange rate is the last column read; since it is mapped by
                            // name, column order in the result set does not matter.
                            LNotaPedido.TipoCambio = dr.IsDBNull(dr.GetOrdinal("TipoCambio")) ? 0 : dr.GetDecimal(dr.GetOrdinal("TipoCambio"));
                        }
                    }
                }
            }

            // The caller receives either the blank entity or the one filled from the final row.
            return LNotaPedido;
        }

        /// <summary>
        /// Returns every detail row for one issuer, series and number, one entity per row in the
        /// order the reader yields them; like the header method it needs an open connection and
        /// leaves it open.
        /// </summary>
        public List<beNotaPedidoDetalle> ListarNotaPedidoDetalle(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            // An empty list, not null, is returned when the procedure yields no rows.
            List<beNotaPedidoDetalle> ListaNotaPedido = new List<beNotaPedidoDetalle>();
            // This call sends @Serie, while the header call sends a parameter named IdSerie; each
            // name must match its own procedure's signature.
            using (SqlCommand cmd = new SqlCommand("dbo.uspServicio_NotaPedidoDetalle_Listar", oConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                cmd.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                cmd.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                // Reads are forward only, so each row is copied completely before the next Read
                // call.
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // A new object per row keeps list entries independent; reusing one
                            // instance would make every entry point to the last row.
                            beNotaPedidoDetalle LNotaPedidoDetalle = new beNotaPedidoDetalle();
                            // The item number must come back as a string column and is parsed to
                            // int, so text such as "3" becomes 3, while non-numeric text throws
                            // FormatException.
                            LNotaPedidoDetalle.NroItem = dr.IsDBNull(dr.GetOrdinal("NroItem")) ? 0 : Convert.ToInt32(dr.GetString(dr.GetOrdinal("NroItem")));
                            // Quantity is read as a SQL float (double) and widened to decimal, so
                            // a value like 2.5 becomes 2.5m; a decimal column here would throw
                            // InvalidCastException.
                            LNotaPedidoDetalle.Cantidad = dr.IsDBNull(dr.GetOrdinal("Cantidad")) ? 0 : Convert.ToDecimal(dr.GetDouble(dr.GetOrdinal("Cantidad")));
                            LNotaPedidoDetalle.UnidadMedida = dr.IsDBNull(dr.GetOrdinal("UnidadMedida")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedida"));
                            LNotaPedidoDetalle.UnidadMedidaText = dr.IsDBNull(dr.GetOrdinal("UnidadMedidaText")) ? "" : dr.GetString(dr.GetOrdinal("UnidadMedidaText"));
                            LNotaPedidoDetalle.BienServicio = dr.IsDBNull(dr.GetOrdinal("BienServicio")) ? "" : dr.GetString(dr.GetOrdinal("BienServicio"));
                            LNotaPedidoDetalle.BienServicioText = dr.IsDBNull(dr.GetOrdinal("BienServicioText")) ? "" : dr.GetString(dr.GetOrdinal("BienServicioText"));
                            LNotaPedidoDetalle.Descripcion = dr.IsDBNull(dr.GetOrdinal("Descripcion")) ? "" : dr.GetString(dr.GetOrdinal("Descripcion"));
                            LNotaPedidoDetalle.PrecioUnitario = dr.IsDBNull(dr.GetOrdinal("PrecioUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("PrecioUnitario"));
                            LNotaPedidoDetalle.ValorUnitario = dr.IsDBNull(dr.GetOrdinal("ValorUnitario")) ? 0 : dr.GetDecimal(dr.GetOrdinal("ValorUnitario"));
                            LNotaPedidoDetalle.Descuento = dr.IsDBNull(dr.GetOrdinal("Descuento")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Descuento"));
                            LNotaPedidoDetalle.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            LNotaPedidoDetalle.BaseImponible = dr.IsDBNull(dr.GetOrdinal("BaseImponible")) ? 0 : dr.GetDecimal(dr.GetOrdinal("BaseImponible"));
                            // Sale value goes the other way, read as decimal and stored as double.
                            LNotaPedidoDetalle.ValorVenta = dr.IsDBNull(dr.GetOrdinal("ValorVenta")) ? 0 : Convert.ToDouble(dr.GetDecimal(dr.GetOrdinal("ValorVenta")));
                            LNotaPedidoDetalle.CodigoTipoIgv = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIgv")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIgv"));
                            LNotaPedidoDetalle.Igv = dr.IsDBNull(dr.GetOrdinal("Igv")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Igv"));
                            LNotaPedidoDetalle.CodigoTipoIsc = dr.IsDBNull(dr.GetOrdinal("CodigoTipoIsc")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoIsc"));
                            LNotaPedidoDetalle.Isc = dr.IsDBNull(dr.GetOrdinal("Isc")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Isc"));
                            LNotaPedidoDetalle.CodigoTipoOth = dr.IsDBNull(dr.GetOrdinal("CodigoTipoOth")) ? "" : dr.GetString(dr.GetOrdinal("CodigoTipoOth"));
                            LNotaPedidoDetalle.Oth = dr.IsDBNull(dr.GetOrdinal("Oth")) ? 0 : dr.GetDecimal(dr.GetOrdinal("Oth"));
                            LNotaPedidoDetalle.OtroCargo = dr.IsDBNull(dr.GetOrdinal("OtroCargo")) ? 0 : dr.GetDecimal(dr.GetOrdinal("OtroCargo"));
                            LNotaPedidoDetalle.CodigoGravExoIna = dr.IsDBNull(dr.GetOrdinal("CodigoGravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("CodigoGravExoIna"));
                            // GravExoIna is read as text, not as an amount, so the column must be
                            // a character type.
                            LNotaPedidoDetalle.GravExoIna = dr.IsDBNull(dr.GetOrdinal("GravExoIna")) ? "" : dr.GetString(dr.GetOrdinal("GravExoIna"));
                            LNotaPedidoDetalle.Codigo = dr.IsDBNull(dr.GetOrdinal("Codigo")) ? "" : dr.GetString(dr.GetOrdinal("Codigo"));
                            // Rows are appended in read order, so list order follows whatever
                            // order the procedure returns.
                            ListaNotaPedido.Add(LNotaPedidoDetalle);
                        }
                    }
                }
            }
            // The list may be empty, but it is never null.
            return ListaNotaPedido;
        }
    }
}
