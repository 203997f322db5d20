/*
 * Loads electronic sales documents from SQL Server through stored procedures and maps the rows
 * into the Quarebex.BE entity classes. Every method takes a SqlConnection that the caller owns and
 * must already have opened, runs one procedure with the document key, and keeps no state between
 * calls. fObtener reads five result sets in a fixed order: header, lines, document totals,
 * per-line taxes, and global charges or discounts. It then folds the last three into fields on the
 * header and on each line. GuiaObtener reads only the header and lines, and the two remaining
 * methods each return a single scalar.
 */
using Quarebex.BE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quarebex.DA
{
    /// <summary>
    /// Stateless mapper with no fields, so concurrent calls share nothing except whatever
    /// connection the caller passes in; a single SqlConnection still allows only one open reader at
    /// a time.
    /// </summary>
    public class daDocumentoElectronico
    {
        /// <summary>
        /// Returns the whole document for one key. If the first result set is empty, it returns a
        /// blank entity with only EstadoComprobante set to false. Every column named below must
        /// exist in its result set, even when its value is null, because GetOrdinal throws
        /// IndexOutOfRangeException for an unknown name. The result sets must also come in the
        /// order the reads expect, because the reader is advanced with NextResult without checking
        /// which set it landed on.
        /// </summary>
        public beDocumentoElectronico fObtener(SqlConnection oConnection, String RUC, String TipoDocumento, String Serie, String Numero)
        {
            // This instance is returned only when the first result set has no rows; otherwise the
            // header loop replaces it.
            beDocumentoElectronico _beDocumentoElectronico = new beDocumentoElectronico();
            beDocumentoElectronicoDetalle _beDocumentoElectronicoDetalle;
            beDocumentoElectronicoTotal _beDocumentoElectronicoTotal;
            beDocumentoElectronicoDetalleTotal _beDocumentoElectronicoDetalleTotal;
            // The three working lists exist only inside this call. They are reassigned before each
            // result-set loop and are read only by the lookups that fill the header and line
            // fields.
            List<beDocumentoElectronicoDetalleTotal> _beDocumentoElectronicoDetalleTotallist = new List<beDocumentoElectronicoDetalleTotal>();
            List<beDocumentoElectronicoTotal> _beDocumentoElectronicoTotallist = new List<beDocumentoElectronicoTotal>();
            // This starting instance is never read, because the global-charges loop creates a new
            // object for every row it adds.
            beDocumentoElectronicoCargosDescuentosGlobales _beDocumentoElectronicoCargosDescuentosGlobales = new beDocumentoElectronicoCargosDescuentosGlobales();
            List<beDocumentoElectronicoCargosDescuentosGlobales> _beDocumentoElectronicoCargosDescuentosGlobaleslist = new List<beDocumentoElectronicoCargosDescuentosGlobales>();
            // The using block disposes the command but not the connection, which remains the
            // caller's to close.
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_DocumentoElectronico_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                // No size is given, so ADO.NET infers each VarChar length from the value it is
                // assigned; a null argument leaves Value null, which means the parameter is not
                // sent at all.
                oSqlCommand.Parameters.Add("@ruc", SqlDbType.VarChar).Value = RUC;
                oSqlCommand.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;

                // ExecuteReader needs the connection already open, and the reader is disposed at
                // the end of the block, which discards any result sets not read by then.
                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    // HasRows describes only the first result set, the header. A document with a
                    // header but no lines, totals or charges still takes this branch and ends with
                    // EstadoComprobante set to true.
                    if (oSqlDataReader.HasRows)
                    {

                        // If the header set returns several rows, each row builds a fresh entity,
                        // so only the last row's values survive into the result.
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronico = new beDocumentoElectronico();


                            // GetInt32 requires Id to be an int column; a bigint or numeric column
                            // throws InvalidCastException instead of being converted.
                            _beDocumentoElectronico.Id = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Id")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Id"));
                            _beDocumentoElectronico.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie"));
                           // Numero is read as text and parsed, so the column must be a character
                           // type. Leading zeros are dropped ("00012" becomes 12), and non-numeric
                           // text throws FormatException.
                           _beDocumentoElectronico.Numero =  oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Numero")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Numero")));
                            // "HH" is the 24-hour clock. The "/" takes the current culture's date
                            // separator, so the text varies with the machine's regional settings.
                            _beDocumentoElectronico.FechaEmision = DBNull.Value.Equals(oSqlDataReader["FechaEmision"]) ? "" : ((DateTime)oSqlDataReader["FechaEmision"]).ToString("M/d/yyyy HH:mm:ss");
                            // A missing date becomes an empty string rather than a placeholder
                            // date, so callers have to test for "" before parsing either date
                            // back.
                            _beDocumentoElectronico.FechaVencimiento = DBNull.Value.Equals(oSqlDataReader["FechaVencimiento"]) ? "" : ((DateTime)oSqlDataReader["FechaVencimiento"]).ToString("M/d/yyyy HH:mm:ss");
                            // Every string column that is null maps to "", so callers cannot tell
                            // a null from a stored empty string.
                            _beDocumentoElectronico.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda"));
                            _beDocumentoElectronico.ClienteRazonSocial = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteRazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteRazonSocial"));
                            _beDocumentoElectronico.ClienteDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteDocumento")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteDocumento"));
                            _beDocumentoElectronico.ClienteTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteTipoDocumento")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteTipoDocumento"));
                            _beDocumentoElectronico.ClienteDireccion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteDireccion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteDireccion"));
                            _beDocumentoElectronico.ClienteUbigeo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteUbigeo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteUbigeo"));     
                            // The SQL decimal is converted to double here, so a value such as 0.1
                            // is held only approximately from this point on; line amounts that
                            // stay decimal (Cantidad, PorcentajeOtroCargo) keep exact values.
                            _beDocumentoElectronico.ValorVenta = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ValorVenta")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ValorVenta")));
                            _beDocumentoElectronico.PrecioVenta = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PrecioVenta")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PrecioVenta")));

                            // These header amounts come straight from the header row; the global
                            // charge and discount figures further down come from the fifth result
                            // set and are stored in separate fields.
                            _beDocumentoElectronico.Descuento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descuento")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Descuento")));
                            _beDocumentoElectronico.OtroCargo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("OtroCargo")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("OtroCargo")));
                            _beDocumentoElectronico.Anticipo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Anticipo")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Anticipo")));
                            _beDocumentoElectronico.ImporteTotal = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ImporteTotal")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ImporteTotal")));


                        }
                        // Moves to the line set. The boolean that NextResult returns is ignored:
                        // if the procedure yields fewer sets, Read simply finds no rows and the
                        // list stays empty.
                        oSqlDataReader.NextResult();
                        // The list is created before the loop, so a document with no lines gets an
                        // empty Detalle rather than none, and the per-line tax loop below just
                        // does nothing.
                        _beDocumentoElectronico.Detalle = new List<beDocumentoElectronicoDetalle>();
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronicoDetalle = new beDocumentoElectronicoDetalle();
                            // Here the line Id is read as text and parsed to int, so this column
                            // must be a character type in this result set. The parsed value is the
                            // key the per-line tax rows are matched on later.
                            _beDocumentoElectronicoDetalle.ID = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Id")) ? 0 : Convert.ToInt32(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Id")));
                            // Quantity stays decimal; it is converted to double only for the
                            // extended price below.
                            _beDocumentoElectronicoDetalle.Cantidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Cantidad")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Cantidad"));
                            _beDocumentoElectronicoDetalle.Unidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Unidad")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Unidad"));
                            _beDocumentoElectronicoDetalle.DescripcionUnidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("DescripcionUnidad")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("DescripcionUnidad"));
                            // The column named PrecioVenta holds the unit price and fills
                            // PrecioVentaUnitario, while the entity's PrecioVenta is computed on
                            // the next line.
                            _beDocumentoElectronicoDetalle.PrecioVentaUnitario = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PrecioVenta")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PrecioVenta")));
                            // The extended price is unit price times quantity in double
                            // arithmetic, not read from the database. For example, a unit price of
                            // 12.5 and a quantity of 4 give 50; a null quantity reads as 0 and
                            // yields 0.
                            _beDocumentoElectronicoDetalle.PrecioVenta = _beDocumentoElectronicoDetalle.PrecioVentaUnitario * (Double)_beDocumentoElectronicoDetalle.Cantidad;
                            // The entity's TipoPrecio takes the CodigoTipoPrecio column, so the
                            // property name and the column name differ.
                            _beDocumentoElectronicoDetalle.TipoPrecio = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipoPrecio")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipoPrecio"));
                            _beDocumentoElectronicoDetalle.Descripcion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descripcion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Descripcion"));
                            _beDocumentoElectronicoDetalle.CodigoProducto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoProducto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoProducto"));
                            // CodigoProductoSunat is filled from the column CodigoSunat.
                            _beDocumentoElectronicoDetalle.CodigoProductoSunat = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoSunat")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoSunat"));
                            _beDocumentoElectronicoDetalle.ConceptoTributario = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ConceptoTributario")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ConceptoTributario"));
                            _beDocumentoElectronicoDetalle.CodigoConceptoTributario = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoConceptoTributario")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoConceptoTributario"));
                            _beDocumentoElectronicoDetalle.BienServicioDetraccion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BienServicioDetraccion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("BienServicioDetraccion"));
                            // FechaInicio is read with GetString, so the column must be text; a
                            // date-typed column would throw InvalidCastException instead of being
                            // formatted as the header dates are.
                            _beDocumentoElectronicoDetalle.FechaInicio = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FechaInicio")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("FechaInicio"));
                            _beDocumentoElectronicoDetalle.ValorUnitario = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ValorUnitario")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ValorUnitario")));
                            // Descuento is kept as a double while MontoDescuento is read
                            // separately; nothing here derives one from the other.
                            _beDocumentoElectronicoDetalle.Descuento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descuento")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Descuento")));
                            _beDocumentoElectronicoDetalle.MontoDescuento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("MontoDescuento")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("MontoDescuento")));
                            // The name unidadMedida65 is the same for the column and the property,
                            // so renaming either one breaks this mapping.
                            _beDocumentoElectronicoDetalle.unidadMedida65 = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("unidadMedida65")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("unidadMedida65"));
                            // PorcentajeOtroCargo and PrecioUnitarioIcbper stay decimal, unlike
                            // the other line amounts, so their property types must remain decimal
                            // for this assignment to compile.
                            _beDocumentoElectronicoDetalle.PorcentajeOtroCargo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PorcentajeOtroCargo")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PorcentajeOtroCargo"));
                            _beDocumentoElectronicoDetalle.CodigoDescuento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoDescuento")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoDescuento"));
                            _beDocumentoElectronicoDetalle.CodigoOtroCargo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoOtroCargo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoOtroCargo"));
                            _beDocumentoElectronicoDetalle.OtroCargo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("OtroCargo")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("OtroCargo")));
                            _beDocumentoElectronicoDetalle.PrecioUnitarioIcbper = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PrecioUnitarioIcbper")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PrecioUnitarioIcbper"));

                            // Lines are added in the procedure's row order, and that order is kept
                            // in Detalle.
                            _beDocumentoElectronico.Detalle.Add(_beDocumentoElectronicoDetalle);
                        }
                        // Third set: document-level totals. Each row is identified by a Codigo and
                        // a Tipo, and is looked up by those two values after every set has been
                        // read.
                        oSqlDataReader.NextResult();
                        _beDocumentoElectronicoTotallist = new List<beDocumentoElectronicoTotal>();
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronicoTotal = new beDocumentoElectronicoTotal();
                            // Convert.ToString leaves the string from GetString unchanged; the
                            // null case is already handled by the IsDBNull test.
                            _beDocumentoElectronicoTotal.Tipo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Tipo")) ? "" : Convert.ToString(oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Tipo")));
                            _beDocumentoElectronicoTotal.Codigo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Codigo"));
                            _beDocumentoElectronicoTotal.Descripcion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descripcion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Descripcion"));
                            _beDocumentoElectronicoTotal.Monto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Monto")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Monto")));
                            _beDocumentoElectronicoTotal.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda"));
                            _beDocumentoElectronicoTotallist.Add(_beDocumentoElectronicoTotal);
                        }
                        // Fourth set: tax rows for individual lines. Their Item column is matched
                        // against the line IDs read from the second set.
                        oSqlDataReader.NextResult();
                        _beDocumentoElectronicoDetalleTotallist = new List<beDocumentoElectronicoDetalleTotal>();
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronicoDetalleTotal = new beDocumentoElectronicoDetalleTotal();
                            // Item must be an int column so that it can be compared with the ID
                            // parsed from text in the line loop.
                            _beDocumentoElectronicoDetalleTotal.Item = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Item")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Item"));
                            _beDocumentoElectronicoDetalleTotal.Monto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Monto")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Monto")));
                            _beDocumentoElectronicoDetalleTotal.Moneda = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Moneda")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Moneda"));
                            // The column Codigo fills CodigoTributo, which is the key the per-line
                            // lookups filter on.
                            _beDocumentoElectronicoDetalleTotal.CodigoTributo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Codigo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Codigo"));
                            _beDocumentoElectronicoDetalleTotal.Afectacion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Afectacion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Afectacion"));
                            // The column name AFectacionDetalle works as written; if no exact
                            // match exists, GetOrdinal falls back to a case-insensitive search.
                            _beDocumentoElectronicoDetalleTotal.DetalleAfectacion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("AFectacionDetalle")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("AFectacionDetalle"));
                            // ProcentajeImpuesto is spelled the same way in the column and in the
                            // property, and it feeds PorcentajeIgv and PorcentajeIsc on each line.
                            _beDocumentoElectronicoDetalleTotal.ProcentajeImpuesto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ProcentajeImpuesto")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("ProcentajeImpuesto"));
                            _beDocumentoElectronicoDetalleTotal.NombreImpuesto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("NombreImpuesto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("NombreImpuesto"));
                            _beDocumentoElectronicoDetalleTotal.CodigoTipoImpuesto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoTipoImpuesto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoTipoImpuesto"));
                            _beDocumentoElectronicoDetalleTotallist.Add(_beDocumentoElectronicoDetalleTotal);
                        }
                        // Fifth set: global charges, discounts and advances. The column
                        // FactorNumerico fills Porcentaje, and each row is classified later by its
                        // CodigoCargo.
                        oSqlDataReader.NextResult();
                        _beDocumentoElectronicoCargosDescuentosGlobaleslist = new List<beDocumentoElectronicoCargosDescuentosGlobales>();
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronicoCargosDescuentosGlobales = new beDocumentoElectronicoCargosDescuentosGlobales();
                            _beDocumentoElectronicoCargosDescuentosGlobales.CodigoCargo = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoCargo")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoCargo"));
                            _beDocumentoElectronicoCargosDescuentosGlobales.Porcentaje = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("FactorNumerico")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("FactorNumerico"));
                            _beDocumentoElectronicoCargosDescuentosGlobales.Monto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Monto")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Monto"));
                            _beDocumentoElectronicoCargosDescuentosGlobales.BaseMonto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("BaseMonto")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("BaseMonto"));
                            _beDocumentoElectronicoCargosDescuentosGlobaleslist.Add(_beDocumentoElectronicoCargosDescuentosGlobales);
                        }
                        // Each total needs a row with the given Codigo and Tipo "T" to exist; if
                        // none does, the total is 0. The amount itself is then taken from the
                        // first row with that Codigo, of any Tipo, so row order in the third set
                        // decides the value whenever a Codigo appears under more than one Tipo.
                        _beDocumentoElectronico.Gravado = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1001" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1001").FirstOrDefault().Monto;
                        _beDocumentoElectronico.Exonerado = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1003" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1003").FirstOrDefault().Monto;
                        // Codigo "1000" is looked up under Tipo "T" here and under Tipo "I" for
                        // IGV, so both the existence test and the value use both filters, and each
                        // field picks its own row.
                        _beDocumentoElectronico.Exportacion = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "T").FirstOrDefault().Monto;
                        _beDocumentoElectronico.Inafecto = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1002" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1002").FirstOrDefault().Monto;
                        _beDocumentoElectronico.Gratuito = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1004" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1004").FirstOrDefault().Monto;
                        _beDocumentoElectronico.Percepcion = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2001" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2001").FirstOrDefault().Monto;
                        _beDocumentoElectronico.Detraccion = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2003" && x.Tipo == "T").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2003").FirstOrDefault().Monto;
                        // IGV is the row with Codigo "1000" and Tipo "I". If the set had
                        // ("1000","T",500) and ("1000","I",90), Exportacion gets 500 and IGV gets
                        // 90.
                        _beDocumentoElectronico.IGV = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "I").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "I").FirstOrDefault().Monto;
                        // ISC, OTH and ICBPER need a Tipo "I" row to exist, but like the "T"
                        // fields they read Monto from the first row with the matching Codigo.
                        _beDocumentoElectronico.ISC = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2000" && x.Tipo == "I").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2000").FirstOrDefault().Monto;
                        _beDocumentoElectronico.OTH = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "9999" && x.Tipo == "I").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "9999").FirstOrDefault().Monto;
                        _beDocumentoElectronico.ICBPER = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "7152" && x.Tipo == "I").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "7152").FirstOrDefault().Monto;

                        // When no row matches, each code field falls back to its literal, and when
                        // a row does match, its Codigo is that same literal; so in every case the
                        // field ends up equal to the literal code.
                        _beDocumentoElectronico.GravadoCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1001" && x.Tipo == "T").FirstOrDefault() == null ? "1001" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1001").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.ExoneradoCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1003" && x.Tipo == "T").FirstOrDefault() == null ? "1003" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1003").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.ExportacionCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "T").FirstOrDefault() == null ? "1000" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.InafectoCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1002" && x.Tipo == "T").FirstOrDefault() == null ? "1002" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1002").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.GratuitoCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1004" && x.Tipo == "T").FirstOrDefault() == null ? "1004" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1004").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.PercepcionCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2001" && x.Tipo == "T").FirstOrDefault() == null ? "2001" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2001").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.DetraccionCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2003" && x.Tipo == "T").FirstOrDefault() == null ? "2003" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2003").FirstOrDefault().Codigo;
                        // IGVCodigo and ExportacionCodigo both resolve to "1000" whichever row
                        // exists.
                        _beDocumentoElectronico.IGVCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000" && x.Tipo == "I").FirstOrDefault() == null ? "1000" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "1000").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.ISCCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2000" && x.Tipo == "I").FirstOrDefault() == null ? "2000" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "2000").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.OTHCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "9999" && x.Tipo == "I").FirstOrDefault() == null ? "9999" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "9999").FirstOrDefault().Codigo;
                        _beDocumentoElectronico.ICBPERCodigo = _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "7152" && x.Tipo == "I").FirstOrDefault() == null ? "7152" : _beDocumentoElectronicoTotallist.Where(x => x.Codigo == "7152").FirstOrDefault().Codigo;

                        // Each group is a set of CodigoCargo values. The first row in the fifth
                        // set whose code belongs to the group supplies the field, and an empty
                        // string means no row of that group exists.
                        _beDocumentoElectronico.CodigoOtroCargoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault() == null ? "" : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault().CodigoCargo;
                        _beDocumentoElectronico.CodigoDescuentoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "03" || x.CodigoCargo == "02").FirstOrDefault() == null ? "" : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "03" || x.CodigoCargo == "02").FirstOrDefault().CodigoCargo;
                        _beDocumentoElectronico.CodigoAnticipoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault() == null ? "" : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault().CodigoCargo;


                        // The amount, percentage and base for a group come from the same first
                        // matching row as its code, so all four fields of a group describe a
                        // single row.
                        _beDocumentoElectronico.MontoOtroCargoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault().Monto;
                        // Swapping the order of "02" and "03" in the filter does not change the
                        // result: FirstOrDefault still returns the earliest row in list order
                        // whose code is either value.
                        _beDocumentoElectronico.MontoDescuentoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "03" || x.CodigoCargo == "02").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "02" || x.CodigoCargo == "03").FirstOrDefault().Monto;
                        _beDocumentoElectronico.MontoAnticipoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault().Monto;
                        // Porcentaje holds the value of the FactorNumerico column, kept as
                        // decimal; it is 0 when the group has no row.
                        _beDocumentoElectronico.PorcentajeOtroCargoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault().Porcentaje;
                        _beDocumentoElectronico.PorcentajeDescuentoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "03" || x.CodigoCargo == "02").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "02" || x.CodigoCargo == "03").FirstOrDefault().Porcentaje;
                        _beDocumentoElectronico.PorcentajeAnticipoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault().Porcentaje;

                        // BaseMonto stays decimal; every group without a row gets 0 in all three
                        // numeric fields.
                        _beDocumentoElectronico.MontoBaseOtroCargoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "50" || x.CodigoCargo == "49").FirstOrDefault().BaseMonto;
                        _beDocumentoElectronico.MontoBaseDescuentoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "03" || x.CodigoCargo == "02").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "02" || x.CodigoCargo == "03").FirstOrDefault().BaseMonto;
                        _beDocumentoElectronico.MontoBaseAnticipoGlobal = _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoCargosDescuentosGlobaleslist.Where(x => x.CodigoCargo == "04" || x.CodigoCargo == "05" || x.CodigoCargo == "06").FirstOrDefault().BaseMonto;

                        // Attaches each line's taxes by matching Item to the line ID and
                        // CodigoTributo to the tax code. If there are several rows for the same
                        // line and code, the first wins; lines with no rows keep 0 and "".
                        foreach (beDocumentoElectronicoDetalle item in _beDocumentoElectronico.Detalle)
                        {

                            // Example: a line with ID 2 and a tax row (Item 2, CodigoTributo
                            // "1000", Monto 18) gives item.IGV = 18; a line with no "1000" row
                            // gets 0.
                            item.IGV = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault().Monto;
                            // AfectacionIGV takes the Afectacion column of the same "1000" row
                            // that supplies the IGV amount.
                            item.AfectacionIGV = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault() == null ? "" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault().Afectacion;
                            item.ISC = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault().Monto;
                            item.OTH = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "9999").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "9999").FirstOrDefault().Monto;
                            item.ICBPER = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "7152").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "7152").FirstOrDefault().Monto;


                            // As with the header codes, these fields always end up equal to their
                            // literals, whether or not a tax row matched.
                            item.IGVCodigo = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault() == null ? "1000" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault().CodigoTributo;
                            item.ISCCodigo = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault() == null ? "2000" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault().CodigoTributo;
                            item.OTHCodigo = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "9999").FirstOrDefault() == null ? "9999" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "9999").FirstOrDefault().CodigoTributo;
                            item.ICBPERCodigo = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "7152").FirstOrDefault() == null ? "7152" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "7152").FirstOrDefault().CodigoTributo;

                            // SubAfectacionIGV and TipoISC both come from DetalleAfectacion, taken
                            // from the "1000" row and the "2000" row of the line.
                            item.SubAfectacionIGV = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault() == null ? "" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault().DetalleAfectacion;
                            item.TipoISC = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault() == null ? "" : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault().DetalleAfectacion;
                            // The percentages stay decimal and are 0 when the line has no row for
                            // that tax.
                            item.PorcentajeIgv = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "1000").FirstOrDefault().ProcentajeImpuesto;
                            item.PorcentajeIsc = _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault() == null ? 0 : _beDocumentoElectronicoDetalleTotallist.Where(x => x.Item == item.ID && x.CodigoTributo == "2000").FirstOrDefault().ProcentajeImpuesto;


                        }

                        // This flag is set only after all five sets have been read and merged; an
                        // exception earlier in the block leaves nothing returned.
                        _beDocumentoElectronico.EstadoComprobante = true;
                    }
                    else
                    {
                        // Only EstadoComprobante is set on this path; all other fields keep the
                        // entity's defaults, and Detalle is never assigned here.
                        _beDocumentoElectronico.EstadoComprobante = false;
                    }
                }
            }
            return _beDocumentoElectronico;
        }

        /// <summary>
        /// Reads a reduced document, with only the header identity, customer and lines, from the
        /// same procedure as fObtener. It does not set EstadoComprobante or read the totals and
        /// charges, and it returns a blank entity when the first set is empty.
        /// </summary>
        public beDocumentoElectronico GuiaObtener(SqlConnection oConnection, String RUC, String TipoDocumento, String Serie, String Numero)
        {
            beDocumentoElectronico _beDocumentoElectronico = new beDocumentoElectronico();
            beDocumentoElectronicoDetalle _beDocumentoElectronicoDetalle;
            // The parameters are bound exactly as in fObtener, so the procedure receives identical
            // input from both methods.
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspReporte_DocumentoElectronico_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@ruc", SqlDbType.VarChar).Value = RUC;
                oSqlCommand.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;

                using (SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
                {
                    // Only the header and line sets are read; the remaining result sets are
                    // dropped when the reader is disposed.
                    if (oSqlDataReader.HasRows)
                    {
                        while (oSqlDataReader.Read())
                        {
                            // As in fObtener, if there are several header rows, the last one wins.
                            _beDocumentoElectronico = new beDocumentoElectronico();
                            _beDocumentoElectronico.Id = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Id")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Id"));
                            _beDocumentoElectronico.Serie = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Serie")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Serie"));
                            // Here Numero is unboxed with a direct Int32 cast, so the column must
                            // be an int; a string or bigint column throws InvalidCastException.
                            _beDocumentoElectronico.Numero = DBNull.Value.Equals(oSqlDataReader["Numero"]) ? 0 : (Int32)oSqlDataReader["Numero"];
                            // Uses the same "M/d/yyyy HH:mm:ss" pattern as fObtener, so the
                            // separator again depends on the current culture; FechaVencimiento is
                            // not read here.
                            _beDocumentoElectronico.FechaEmision = DBNull.Value.Equals(oSqlDataReader["FechaEmision"]) ? "" : ((DateTime)oSqlDataReader["FechaEmision"]).ToString("M/d/yyyy HH:mm:ss");
                            _beDocumentoElectronico.ClienteRazonSocial = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteRazonSocial")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteRazonSocial"));
                            _beDocumentoElectronico.ClienteDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteDocumento")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteDocumento"));
                            _beDocumentoElectronico.ClienteTipoDocumento = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("ClienteTipoDocumento")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("ClienteTipoDocumento"));

                        }
                        oSqlDataReader.NextResult();
                        // Detalle is created only when the header set had rows; otherwise it keeps
                        // the entity's default.
                        _beDocumentoElectronico.Detalle = new List<beDocumentoElectronicoDetalle>();
                        while (oSqlDataReader.Read())
                        {
                            _beDocumentoElectronicoDetalle = new beDocumentoElectronicoDetalle();
                            // In this method the line Id is read with GetInt32, so the column must
                            // be an int, not text as fObtener expects.
                            _beDocumentoElectronicoDetalle.ID = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Id")) ? 0 : oSqlDataReader.GetInt32(oSqlDataReader.GetOrdinal("Id"));
                            _beDocumentoElectronicoDetalle.Cantidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Cantidad")) ? 0 : oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("Cantidad"));
                            _beDocumentoElectronicoDetalle.Unidad = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Unidad")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Unidad"));                          
                            // The unit price comes from the PrecioUnitario column, not PrecioVenta
                            // as in fObtener.
                            _beDocumentoElectronicoDetalle.PrecioVentaUnitario = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("PrecioUnitario")) ? 0 : Convert.ToDouble(oSqlDataReader.GetDecimal(oSqlDataReader.GetOrdinal("PrecioUnitario")));
                            // The extended price is computed here as well: a unit price of 3.2 and
                            // a quantity of 10 give 32.
                            _beDocumentoElectronicoDetalle.PrecioVenta = _beDocumentoElectronicoDetalle.PrecioVentaUnitario * (Double)_beDocumentoElectronicoDetalle.Cantidad;                          
                            _beDocumentoElectronicoDetalle.Descripcion = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("Descripcion")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("Descripcion"));
                            _beDocumentoElectronicoDetalle.CodigoProducto = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoProducto")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoProducto"));
                            _beDocumentoElectronicoDetalle.CodigoProductoSunat = oSqlDataReader.IsDBNull(oSqlDataReader.GetOrdinal("CodigoSunat")) ? "" : oSqlDataReader.GetString(oSqlDataReader.GetOrdinal("CodigoSunat"));                    
                            _beDocumentoElectronico.Detalle.Add(_beDocumentoElectronicoDetalle);
                        }                       
                    }
                    
                }
            }
            // No taxes, totals or line codes for tax types are filled, so those fields keep their
            // defaults.
            return _beDocumentoElectronico;
        }
        /// <summary>
        /// Returns the date that the procedure reports for an issuer, document type and series; the
        /// first column of the first row is the date.
        /// </summary>
        public DateTime fUltimaFecha(SqlConnection oConnection, String RUC, String TipoDocumento, String Serie)
        {
            // This starting date is always overwritten by the conversion below, so it never
            // reaches the caller.
            DateTime Valor = new DateTime(1900, 1, 1);
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspCatalogo_DocumentoFecha_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@ruc", SqlDbType.VarChar).Value = RUC;
                oSqlCommand.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                // ExecuteScalar returns null when there are no rows, which Convert.ToDateTime
                // turns into DateTime.MinValue. A DBNull value throws InvalidCastException, and a
                // string is parsed using the current culture.
                Valor = Convert.ToDateTime(oSqlCommand.ExecuteScalar());
            }
            return Valor;
        }
        public bool PercepcionAplicada(SqlConnection oConnection, String IdEmisor, String TipoDocumento, String Serie, int Numero)
        {
            bool Valor = false;
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspCatalogo_DocumentoElectronico_EstadoPercepcionAplicada", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                oSqlCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar).Value = IdEmisor;
                oSqlCommand.Parameters.Add("@TipoDocumento", SqlDbType.VarChar).Value = TipoDocumento;
                oSqlCommand.Parameters.Add("@Serie", SqlDbType.VarChar).Value = Serie;
                // Numero is passed as SqlDbType.Int here, whereas the other methods pass the
                // number as VarChar text.
                oSqlCommand.Parameters.Add("@Numero", SqlDbType.Int).Value = Numero;
                // Convert.ToBoolean gives false for a null scalar (no rows) and true for any
                // non-zero number. It parses the strings "True" and "False" and throws on a DBNull
                // value.
                Valor = Convert.ToBoolean(oSqlCommand.ExecuteScalar());
            }
            return Valor;
        }
    }
}
