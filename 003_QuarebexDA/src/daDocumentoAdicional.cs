/*
 * Reads sales document data from SQL Server stored procedures into business-entity objects. Each
 * method takes a connection the caller has already opened and still owns. It builds a
 * stored-procedure command with typed parameters, runs a forward-only reader and maps each row
 * column by column, turning database nulls into empty strings, zeros or fixed defaults. Two
 * methods return a single document and keep only the last row read. One returns a paged list plus
 * a total count taken from a second result set, and one returns a list of detail lines. The class
 * has no fields, so nothing is shared between calls.
 */
namespace Quarebex.DA
{
    using Quarebex.BE;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Stateless data-access class. Every method expects the caller to open the connection and to
    /// close it afterwards; the methods dispose only the commands and readers they create.
    /// </summary>
    public class daDocumentoAdicional
    {
        /// <summary>
        /// Fetches one cancellation-related document with its full tax breakdown, reference
        /// document, perception amounts and customer data. The result is a default-constructed
        /// object when the procedure returns no rows, so callers get an empty entity rather than
        /// null.
        /// </summary>
        public beDocumentoAdicional fComunicacionBaja(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            // This instance is what gets returned when the reader has no rows. Its property values
            // then are whatever the entity's constructor and initializers give.
            beDocumentoAdicional documentoAdicional = new beDocumentoAdicional();
            // The using block disposes the command when reading ends. The connection passed in
            // stays open for the caller to reuse.
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_DocumentoComunicacionBaja_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                // The four keys go through unchanged as VarChar parameters with no explicit size,
                // so any surrounding spaces the caller passes reach the procedure as they are.
                oSqlCommand.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                oSqlCommand.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                // ExecuteReader needs the connection to be open already. The reader is disposed by
                // the using block before the method returns, so nothing read afterwards can depend
                // on it.
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    // The HasRows guard does not change the outcome, because Read would return
                    // false immediately anyway. With no rows, control falls straight to the return
                    // with the default object.
                    if (oSqlDataReader.HasRows)
                    {
                        while (oSqlDataReader.Read())
                        {
                            // A fresh object is created for every row, so if the procedure returns
                            // several rows only the last one survives. Earlier rows are read and
                            // then discarded.
                            documentoAdicional = new beDocumentoAdicional();
                            // Codigo comes from an integer column and is turned into text. TrimEnd
                            // with an empty array trims trailing white space, which a number's
                            // text never has, so 42 becomes "42". A null gives "".
                            documentoAdicional.Codigo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : Convert.ToString(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Codigo"))).TrimEnd(new char[0]);
                            documentoAdicional.TipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Tipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Tipo"));
                            // GetString only works on character columns. If the procedure changed
                            // this column to another type, the read would throw
                            // InvalidCastException instead of converting.
                            documentoAdicional.CodigoTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipo")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipo"))).TrimEnd(new char[0]);
                            documentoAdicional.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie"))).TrimEnd(new char[0]);
                            // Numero is stored as text but parsed to an int, so "00012" becomes 12
                            // and leading zeros are lost. Text that is not a plain integer throws
                            // FormatException, and a null gives 0.
                            documentoAdicional.Numero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Numero")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Numero")));
                            documentoAdicional.CodigoTipoDocumentoReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipoReferencia")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipoReferencia"))).TrimEnd(new char[0]);
                            documentoAdicional.SerieReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("SerieReferencia")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("SerieReferencia"))).TrimEnd(new char[0]);
                            documentoAdicional.NumeroReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NumeroReferencia")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NumeroReferencia")));
                            // The "/" in the custom format is the culture date-separator
                            // placeholder, so the output follows the current thread culture. A
                            // day-first pattern like 07/03/… is produced in most cultures. A null
                            // date gives "".
                            documentoAdicional.Fecha = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FechaEmision")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            documentoAdicional.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda")));
                            documentoAdicional.IdGravado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdGravado")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdGravado"));
                            // Each tax-base amount follows the same rule: a decimal column read as
                            // decimal, with null mapped to 0M. A missing amount and a real zero
                            // therefore look the same to callers.
                            documentoAdicional.Gravado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Gravado")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Gravado"));
                            documentoAdicional.IdInafecto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdInafecto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdInafecto"));
                            documentoAdicional.Inafecto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Inafecto")) ? 0M : Convert.ToDecimal(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Inafecto")));
                            documentoAdicional.IdExonerado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdExonerado")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdExonerado"));
                            documentoAdicional.Exonerado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Exonerado")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Exonerado"));
                            documentoAdicional.IdGratuito = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdGratuito")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdGratuito"));
                            documentoAdicional.Gratuito = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Gratuito")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Gratuito"));
                            documentoAdicional.IdExportacion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdExportacion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdExportacion"));
                            documentoAdicional.Exportacion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Exportacion")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Exportacion"));
                            // The indicator flags are false when the column is null and otherwise
                            // take the stored bit. This covers both IndicadorOtrosCargos and
                            // IndicadorDescuento.
                            documentoAdicional.IndicadorOtrosCargos = !oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IndicadorOtrosCargos")) && oSqlDataReader.GetBoolean(oSqlDataReader.GetOrdinal("IndicadorOtrosCargos"));
                            documentoAdicional.OtrosCargos = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("OtrosCargos")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("OtrosCargos"));
                            documentoAdicional.IndicadorDescuento = !oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IndicadorDescuento")) && oSqlDataReader.GetBoolean(oSqlDataReader.GetOrdinal("IndicadorDescuento"));
                            documentoAdicional.Descuento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descuento")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Descuento"));
                            // Each tax group (Igv, Isc, Oth, Icbper) is read as the same
                            // four-column set: id, name and code as text with null mapped to "",
                            // and the amount as decimal with null mapped to 0M.
                            documentoAdicional.IdIgv = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdIgv")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdIgv"));
                            documentoAdicional.NombreIgv = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NombreIgv")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NombreIgv"));
                            documentoAdicional.CodigoIgv = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoIgv")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoIgv"));
                            documentoAdicional.Igv = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Igv")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Igv"));
                            documentoAdicional.IdIsc = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdIsc")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdIsc"));
                            documentoAdicional.NombreIsc = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NombreIsc")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NombreIsc"));
                            documentoAdicional.CodigoIsc = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoIsc")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoIsc"));
                            documentoAdicional.Isc = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Isc")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Isc"));
                            documentoAdicional.IdOth = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdOth")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdOth"));
                            documentoAdicional.NombreOth = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NombreOth")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NombreOth"));
                            documentoAdicional.CodigoOth = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoOth")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoOth"));
                            documentoAdicional.Oth = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Oth")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Oth"));
                            // The Icbper properties are filled from columns spelled with the
                            // shorter "Icbp" suffix. Renaming either side breaks GetOrdinal, which
                            // throws IndexOutOfRangeException for an unknown column.
                            documentoAdicional.IdIcbper = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdIcbp")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdIcbp"));
                            documentoAdicional.NombreIcbper = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NombreIcbp")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NombreIcbp"));
                            documentoAdicional.CodigoIcbper = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoIcbp")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoIcbp"));
                            documentoAdicional.Icbper = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Icbp")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Icbp"));
                            // ImporteTotal is a double, unlike the decimal amounts around it. The
                            // decimal from the database is converted, so it keeps only about
                            // fifteen significant digits.
                            documentoAdicional.ImporteTotal = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Importe")) ? 0.0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Importe")));
                            documentoAdicional.Regimen = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Regimen")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Regimen"));
                            documentoAdicional.PorcentajePercepcion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PorcentajePercepcion")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PorcentajePercepcion"));
                            documentoAdicional.BaseImponible = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BaseImponible")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("BaseImponible"));
                            documentoAdicional.ImportePercepcion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ImportePercepcion")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ImportePercepcion"));
                            documentoAdicional.ImporteCobrar = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ImporteCobrar")) ? 0M : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ImporteCobrar"));
                            documentoAdicional.TipoDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdTipoDocumentoCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdTipoDocumentoCliente"));
                            documentoAdicional.NroDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NroDocumentoCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NroDocumentoCliente"));
                            documentoAdicional.RazónSocialCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("RazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("RazonSocial"));
                            // Estado defaults to true when the column is null, the opposite of the
                            // indicator flags. Otherwise the integer is converted as zero to false
                            // and any nonzero value to true, so 0 gives false and 1 or 5 give
                            // true.
                            documentoAdicional.Estado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Estado")) || Convert.ToBoolean(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Estado")));
                        }
                    }
                }
            }
            // Returns either the last row mapped or the default object. Callers cannot tell "not
            // found" from "found" unless they inspect the fields.
            return documentoAdicional;
        }

        /// <summary>
        /// Fetches one perception document with a much smaller set of fields than
        /// fComunicacionBaja. The same null defaults and parsing rules apply, and the same
        /// last-row-wins behaviour.
        /// </summary>
        public beDocumentoAdicional fPercepcion(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            beDocumentoAdicional documentoAdicional = new beDocumentoAdicional();
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_Percepcion_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                oSqlCommand.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    if (oSqlDataReader.HasRows)
                    {
                        while (oSqlDataReader.Read())
                        {
                            // As in fComunicacionBaja, a new object per row means only the final
                            // row is returned.
                            documentoAdicional = new beDocumentoAdicional();
                            documentoAdicional.Codigo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : Convert.ToString(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Codigo"))).TrimEnd(new char[0]);
                            documentoAdicional.CodigoTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipo")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipo"))).TrimEnd(new char[0]);
                            documentoAdicional.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie"))).TrimEnd(new char[0]);
                            // Numero is parsed from text to int here too. Non-numeric text throws
                            // FormatException, and null gives 0.
                            documentoAdicional.Numero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Numero")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Numero")));
                            documentoAdicional.TipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Tipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Tipo"));
                            documentoAdicional.Fecha = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FechaEmision")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            documentoAdicional.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda")));
                            // The total is converted from decimal to double, the same as in the
                            // other single-document method.
                            documentoAdicional.ImporteTotal = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Importe")) ? 0.0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Importe")));
                            documentoAdicional.RazónSocialCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("RazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("RazonSocial"));
                            // FormaPago is read only by this method. The other methods leave it at
                            // the entity's default.
                            documentoAdicional.FormaPago = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FormaPago")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("FormaPago"));
                        }
                    }
                }
            }
            return documentoAdicional;
        }

        /// <summary>
        /// Lists sales documents for a taxpayer with optional filters and paging, returning the
        /// rows together with a total count. Date filters must arrive as eight-digit day-month-year
        /// strings, and the text parameters must not be null because they are trimmed before use.
        /// </summary>
        public beReporteVenta fVentas(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero, string FechaInicio, string FechaFin, string RazonSocial, string Estado, string EstadoCDR, string IndicePagina, string CantidadRegistro)
        {
            beDocumentoAdicional documentoAdicional = new beDocumentoAdicional();
            // This container is always returned. Its list and count are set only when the matching
            // result sets supply data.
            beReporteVenta beReporteVenta = new beReporteVenta();
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_Ventas_Listar", oConnection))
            {
                // Raises the command timeout to 600 seconds, up from the 30-second default of
                // SqlCommand. A slow listing then runs up to ten minutes before a timeout
                // exception is thrown.
                oSqlCommand.CommandTimeout = 600;
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                // Ruc and TipoDocumento are trimmed and always sent. Calling Trim on a null
                // argument throws NullReferenceException before any database work starts.
                oSqlCommand.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc.Trim();
                oSqlCommand.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento.Trim();
                // Serie and Numero are optional filters: a value that is empty after trimming is
                // sent as DBNull. For example, "   " becomes a database null, while " F001 "
                // becomes "F001".
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(Serie.Trim()) ? (object)Serie.Trim() : DBNull.Value;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(Numero.Trim()) ? (object)Numero.Trim() : DBNull.Value;
                // The start date is parsed by position from a ddMMyyyy string. Characters 0-1 are
                // the day, 2-3 the month, and 4 to the end the year. A malformed string throws
                // FormatException, an impossible day or month throws ArgumentOutOfRangeException,
                // and an empty string sends DBNull.
                oSqlCommand.Parameters.Add("@FInicio", SqlDbType.DateTime).Value = string.IsNullOrEmpty(FechaInicio) ? DBNull.Value : (object)new DateTime(Convert.ToInt16(FechaInicio.Remove(0, 4)), Convert.ToInt16(FechaInicio.Substring(2, 2)), Convert.ToInt16(FechaInicio.Remove(2)));
                // The end date uses the same positional ddMMyyyy parsing and the same
                // empty-to-DBNull rule as the start date.
                oSqlCommand.Parameters.Add("@FFin", SqlDbType.DateTime).Value = string.IsNullOrEmpty(FechaFin) ? DBNull.Value : (object)new DateTime(Convert.ToInt16(FechaFin.Remove(0, 4)), Convert.ToInt16(FechaFin.Substring(2, 2)), Convert.ToInt16(FechaFin.Remove(2)));
                // RazonSocial follows the optional-filter rule: if it is empty after trimming,
                // DBNull is sent.
                oSqlCommand.Parameters.Add("@RazonSocial", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(RazonSocial.Trim()) ? (object)RazonSocial.Trim() : DBNull.Value;
                // Estado is trimmed but never turned into DBNull, so an empty string is sent as an
                // empty string.
                oSqlCommand.Parameters.Add("@Estado", SqlDbType.VarChar).Value = Estado.Trim();
                // EstadoCDR arrives as a string but the parameter is typed Int. The conversion
                // happens when the command executes, so non-numeric text fails at ExecuteReader
                // rather than here.
                oSqlCommand.Parameters.Add("@EstadoCDR", SqlDbType.Int).Value = EstadoCDR;
                // The paging parameters are added only when supplied. When they are empty, they
                // are left off the command entirely rather than sent as null.
                if (!string.IsNullOrEmpty(IndicePagina)) oSqlCommand.Parameters.Add("@IndicePagina", SqlDbType.Int).Value = IndicePagina;
                if (!string.IsNullOrEmpty(CantidadRegistro)) oSqlCommand.Parameters.Add("@CantidadRegistro", SqlDbType.Int).Value = CantidadRegistro;
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    if (oSqlDataReader.HasRows)
                    {
                        // The list is created only when the first result set has rows. With no
                        // rows, Documento_Ventas is not assigned here and keeps the entity's
                        // default.
                        beReporteVenta.Documento_Ventas = new List<beDocumentoAdicional>();
                        while (oSqlDataReader.Read())
                        {
                            // Each row gets its own object and is appended to the list, so row
                            // order matches the procedure's result order.
                            documentoAdicional = new beDocumentoAdicional();
                            documentoAdicional.Codigo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : Convert.ToString(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Codigo"))).TrimEnd(new char[0]);
                            documentoAdicional.CodigoTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipo")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipo"))).TrimEnd(new char[0]);
                            documentoAdicional.CodigoTipoDocumentoReferencia = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipoReferencia")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipoReferencia"))).TrimEnd(new char[0]);
                            documentoAdicional.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie"))).TrimEnd(new char[0]);
                            // Numero is text parsed to int, while BajaNumero and ResumenNumero
                            // below are read directly as integers. The two kinds of number columns
                            // must keep these different database types.
                            documentoAdicional.Numero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Numero")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Numero")));
                            documentoAdicional.TipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Tipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Tipo"));
                            documentoAdicional.Fecha = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FechaEmision")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            documentoAdicional.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda")));
                            documentoAdicional.ImporteTotal = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Importe")) ? 0.0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Importe")));
                            documentoAdicional.TipoDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("TipoDocumentoIdentidadCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            documentoAdicional.NroDocumentoIdentidadCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NroDocumentoIdentidadCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NroDocumentoIdentidadCliente"));
                            documentoAdicional.RazónSocialCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("RazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("RazonSocial"));
                            documentoAdicional.BajaSerie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BajaSerie")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("BajaSerie"));
                            documentoAdicional.BajaTipo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BajaTipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("BajaTipo"));
                            // The cancellation and summary dates use the same culture-dependent
                            // dd/MM/yyyy formatting, with null mapped to "".
                            documentoAdicional.BajaFecha = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BajaFecha")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("BajaFecha")).ToString("dd/MM/yyyy");
                            documentoAdicional.BajaNumero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BajaNumero")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("BajaNumero"));
                            documentoAdicional.ResumenSerie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ResumenSerie")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ResumenSerie"));
                            documentoAdicional.ResumenTipo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ResumenTipo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ResumenTipo"));
                            documentoAdicional.ResumenFecha = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ResumenFecha")) ? "" : oSqlDataReader.GetDateTime(oSqlDataReader.GetOrdinal("ResumenFecha")).ToString("dd/MM/yyyy");
                            documentoAdicional.ResumenNumero = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ResumenNumero")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("ResumenNumero"));
                            documentoAdicional.CorreoCliente = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CorreoCliente")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CorreoCliente"));
                            documentoAdicional.CodigoCDR = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoCDR")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoCDR"));
                            documentoAdicional.DescripcionCDR = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("DescripcionCDR")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("DescripcionCDR"));
                            documentoAdicional.OSEBalanceado = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("OSEBalanceado")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("OSEBalanceado"));
                            documentoAdicional.OSEBalanceadoRazonSocial = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("OSEBalanceadoRazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("OSEBalanceadoRazonSocial"));
                            // A null EstadoCDR becomes 2 rather than 0, so rows with no recorded
                            // status share the value 2 with rows that store it.
                            documentoAdicional.EstadoCDR = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("EstadoCDR")) ? 2 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("EstadoCDR"));
                            documentoAdicional.IdCuentaContable = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("IdCuentaContable")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("IdCuentaContable"));
                            documentoAdicional.DescripcionCuentaContable = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("DescripcionCuentaContable")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("DescripcionCuentaContable"));
                            // Plataforma is filled from the column named BdNombre.
                            documentoAdicional.Plataforma = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BdNombre")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("BdNombre"));
                            // Every mapped row is kept, unlike the single-document methods that
                            // keep only the last one.
                            beReporteVenta.Documento_Ventas.Add(documentoAdicional);
                        }
                    }
                    // After the row loop has used up the first result set, NextResult moves to a
                    // second one expected to hold a single total-count row. If that set is absent
                    // or empty, CantidadRegistro is not assigned, and a null count gives 0.
                    if (oSqlDataReader.NextResult() && oSqlDataReader.HasRows && oSqlDataReader.Read())
                        beReporteVenta.CantidadRegistro = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CantidadTotalRegistro")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("CantidadTotalRegistro"));
                }
            }
            // Returns the container with the page of rows and the total count when both were
            // present.
            return beReporteVenta;
        }

        /// <summary>
        /// Reads the detail lines of a cancellation document, returning each product code with its
        /// quantity. When the procedure returns nothing, the result is an empty list, never null.
        /// </summary>
        public List<ProductoList> ObtenerDetalleBaja(SqlConnection oConnection, string Ruc, string TipoDocumento, string Serie, string Numero)
        {
            // The list starts empty, which is what the caller receives if there are no rows.
            List<ProductoList> productoListList = new List<ProductoList>();
            ProductoList productoList = new ProductoList();
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.usp_ObtenerDocumentoDetalle_Baja", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@Ruc", SqlDbType.VarChar).Value = Ruc;
                oSqlCommand.Parameters.Add("@Cat01", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    if (oSqlDataReader.HasRows)
                    {
                        while (oSqlDataReader.Read())
                        {
                            // A new ProductoList per row keeps the list entries separate. Reusing
                            // one instance would make every entry point to the same last row.
                            productoList = new ProductoList();
                            // Cantidad is read from an integer column and stored as text, so a
                            // stored 3 becomes "3" and a null becomes "". Fractional quantities
                            // cannot come through this column type.
                            productoList.Cantidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Cantidad")) ? "" : Convert.ToString(oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Cantidad"))).TrimEnd(new char[0]);
                            // IdProducto is filled from the column named CodigoProducto, with null
                            // mapped to "".
                            productoList.IdProducto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoProducto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoProducto"));
                            productoListList.Add(productoList);
                        }
                    }
                }
            }
            // Returns the lines in the order the procedure produced them.
            return productoListList;
        }
    }
}
