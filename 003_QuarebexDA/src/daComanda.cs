/*
 * Reads invoice-style records and emitter configuration from SQL Server stored procedures and maps
 * each result row onto a beComanda entity. Each public method sends its parameters to one
 * procedure, reads the result with a SqlDataReader, and copies columns into properties by name.
 * Database NULLs become empty strings or zero. Neither method opens or closes the SqlConnection:
 * the caller supplies an already open connection and keeps ownership of it. The command and the
 * reader are disposed when each method returns. The two methods share no state, so they can be
 * called in any order on the same open connection, as long as no other reader is still open on it.
 */
using Quarebex.BE;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Quarebex.DA
{
    /// <summary>
    /// Stateless data-access class with no fields. Every call builds its own command and reader, so
    /// one instance can be reused across calls.
    /// </summary>
    public class daComanda
    {
        /// <summary>
        /// Runs dbo.uspServicio_Comanda_ListarSinGenerarPdf for one emitter, series and number, and
        /// returns the entity built from the last row the procedure yields. When the procedure
        /// returns no rows, the result is the freshly constructed beComanda from the first line,
        /// not null. Callers therefore cannot tell "not found" apart from "found" by a null check
        /// and must inspect the returned fields. Any exception from ExecuteReader, a missing column
        /// or a type mismatch propagates to the caller unchanged.
        /// </summary>
        public beComanda fObtenerComanda(SqlConnection oConnection, string Ruc, string Serie, string Numero)
        {
            // Default result returned when the reader yields no rows; the loop replaces it with a
            // new object for each row.
            beComanda oEntidad = new beComanda();

            // The command is bound to the caller's connection, which must already be open;
            // otherwise ExecuteReader throws InvalidOperationException.
            using (SqlCommand oCommand = new SqlCommand("dbo.uspServicio_Comanda_ListarSinGenerarPdf", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                // All three inputs are sent as VarChar without an explicit size, so their values
                // are passed as given, including a null argument.
                oCommand.Parameters.Add("@Idemisor", SqlDbType.VarChar).Value = Ruc;
                oCommand.Parameters.Add("IdSerie", SqlDbType.VarChar).Value = Serie;
                oCommand.Parameters.Add("@Numero", SqlDbType.VarChar).Value = Numero;
                // The reader is disposed at the end of the using block, which frees the connection
                // for the next command before the method returns.
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            // A new object is created per row, so nothing from an earlier row
                            // leaks into the next. With three rows, only the third row's values
                            // reach the caller.
                            oEntidad = new beComanda();
                            // Every mapping below follows the same pattern: look up the column
                            // ordinal by name, return a default on DBNull, and otherwise call a
                            // strictly typed getter. GetOrdinal throws if the procedure stops
                            // returning a column. GetInt32, GetString, GetDecimal and GetDateTime
                            // throw InvalidCastException if the column's SQL type changes, for
                            // example from int to bigint.
                            oEntidad.Baja = oReader.IsDBNull(oReader.GetOrdinal("Baja")) ? 0
                                : oReader.GetInt32(oReader.GetOrdinal("Baja"));
                            oEntidad.IdSucursal = oReader.IsDBNull(oReader.GetOrdinal("IdSucursal")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("IdSucursal"));
                            oEntidad.UblVersionId = oReader.IsDBNull(oReader.GetOrdinal("UblVersionId")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("UblVersionId"));
                            oEntidad.CustomizationId = oReader.IsDBNull(oReader.GetOrdinal("CustomizationId")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CustomizationId"));
                            // TrimEnd strips trailing whitespace from fixed-width values, so a
                            // stored "ABC   " becomes "ABC". Only Serie and the two
                            // TipoDocumentoEmision fields are trimmed; the other strings keep any
                            // padding.
                            oEntidad.Serie = oReader.IsDBNull(oReader.GetOrdinal("Serie")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("Serie"))).TrimEnd();
                            // Numero is read as an int even though it was sent to the procedure as
                            // a string parameter. A NULL becomes 0, which cannot be told apart
                            // from a stored zero.
                            oEntidad.Numero = oReader.IsDBNull(oReader.GetOrdinal("Numero")) ? 0
                                :  oReader.GetInt32(oReader.GetOrdinal("Numero"));
                            // Dates are turned into text here rather than kept as DateTime. The
                            // "dd/MM/yyyy" pattern gives a two-digit day and month and a
                            // four-digit year. In .NET custom formats, "/" is replaced by the
                            // current culture's date separator, so the output depends on the
                            // thread culture. A NULL date becomes an empty string.
                            oEntidad.FechaEmision = oReader.IsDBNull(oReader.GetOrdinal("FechaEmision")) ? ""
                                : oReader.GetDateTime(oReader.GetOrdinal("FechaEmision")).ToString("dd/MM/yyyy");
                            oEntidad.FechaVencimiento = oReader.IsDBNull(oReader.GetOrdinal("FechaVencimiento")) ? ""
                                : oReader.GetDateTime(oReader.GetOrdinal("FechaVencimiento")).ToString("dd/MM/yyyy");
                            oEntidad.TipoDocumentoEmision = oReader.IsDBNull(oReader.GetOrdinal("TipoDocumentoEmision")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("TipoDocumentoEmision"))).TrimEnd();
                            oEntidad.TipoDocumentoEmisionText = oReader.IsDBNull(oReader.GetOrdinal("TipoDocumentoEmisionText")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("TipoDocumentoEmisionText"))).TrimEnd();
                            // The Convert.ToString wrapper receives a string that is never null at
                            // this point, so the value is passed through unchanged.
                            oEntidad.TipoMoneda = oReader.IsDBNull(oReader.GetOrdinal("TipoMoneda")) ? "" :
                                Convert.ToString(oReader.GetString(oReader.GetOrdinal("TipoMoneda")));
                            oEntidad.TipoMonedaText = oReader.IsDBNull(oReader.GetOrdinal("TipoMonedaText")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("TipoMonedaText")));
                            oEntidad.TipoMonedaSimbolo = oReader.IsDBNull(oReader.GetOrdinal("TipoMonedaSimbolo")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("TipoMonedaSimbolo")));
                            oEntidad.NroDocumentoIdentidadEmisor = oReader.IsDBNull(oReader.GetOrdinal("NroDocumentoIdentidadEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("NroDocumentoIdentidadEmisor")));
                            oEntidad.RazonSocialEmisor = oReader.IsDBNull(oReader.GetOrdinal("RazonSocialEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("RazonSocialEmisor")));
                            oEntidad.UbigeoEmisor = oReader.IsDBNull(oReader.GetOrdinal("UbigeoEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("UbigeoEmisor")));
                            oEntidad.PaisIdEmisor = oReader.IsDBNull(oReader.GetOrdinal("PaisIdEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("PaisIdEmisor")));
                            oEntidad.PaisEmisor = oReader.IsDBNull(oReader.GetOrdinal("PaisEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("PaisEmisor")));
                            oEntidad.DepartamentoIdEmisor = oReader.IsDBNull(oReader.GetOrdinal("DepartamentoIdEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("DepartamentoIdEmisor")));
                            oEntidad.DepartamentoEmisor = oReader.IsDBNull(oReader.GetOrdinal("DepartamentoEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("DepartamentoEmisor")));
                            oEntidad.ProvinciaIdEmisor = oReader.IsDBNull(oReader.GetOrdinal("ProvinciaIdEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("ProvinciaIdEmisor")));
                            oEntidad.ProvinciaEmisor = oReader.IsDBNull(oReader.GetOrdinal("ProvinciaEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("ProvinciaEmisor")));
                            oEntidad.DistritoIdEmisor = oReader.IsDBNull(oReader.GetOrdinal("DistritoIdEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("DistritoIdEmisor")));
                            oEntidad.DistritoEmisor = oReader.IsDBNull(oReader.GetOrdinal("DistritoEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("DistritoEmisor")));
                            oEntidad.CorreoEmisor = oReader.IsDBNull(oReader.GetOrdinal("CorreoEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("CorreoEmisor")));
                            oEntidad.FaxEmisor = oReader.IsDBNull(oReader.GetOrdinal("FaxEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("FaxEmisor")));
                            oEntidad.TelefonoEmisor = oReader.IsDBNull(oReader.GetOrdinal("TelefonoEmisor")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("TelefonoEmisor")));
                            // RubroIdEmisor keeps the integer type here, whereas ObtenerInfoConfig
                            // turns its rubro column into text.
                            oEntidad.RubroIdEmisor = oReader.IsDBNull(oReader.GetOrdinal("RubroIdEmisor")) ? 0
                                : oReader.GetInt32(oReader.GetOrdinal("RubroIdEmisor"));
                            oEntidad.TipoDocumentoIdentidadCliente = oReader.IsDBNull(oReader.GetOrdinal("TipoDocumentoIdentidadCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("TipoDocumentoIdentidadCliente"));
                            oEntidad.NroDocumentoIdentidadCliente = oReader.IsDBNull(oReader.GetOrdinal("NroDocumentoIdentidadCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("NroDocumentoIdentidadCliente"));
                            oEntidad.RazonSocialCliente = oReader.IsDBNull(oReader.GetOrdinal("RazonSocialCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("RazonSocialCliente"));

                            oEntidad.UbigeoCliente = oReader.IsDBNull(oReader.GetOrdinal("UbigeoCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("UbigeoCliente"));
                            oEntidad.PaisCliente = oReader.IsDBNull(oReader.GetOrdinal("PaisCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("PaisCliente"));
                            oEntidad.DepartamentoCliente = oReader.IsDBNull(oReader.GetOrdinal("DepartamentoCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("DepartamentoCliente"));
                            oEntidad.ProvinciaCliente = oReader.IsDBNull(oReader.GetOrdinal("ProvinciaCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("ProvinciaCliente"));
                            oEntidad.DistritoCliente = oReader.IsDBNull(oReader.GetOrdinal("DistritoCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("DistritoCliente"));

                            oEntidad.DireccionCliente = oReader.IsDBNull(oReader.GetOrdinal("DireccionCliente")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("DireccionCliente"));

                            // Several columns have names that differ from their properties, such
                            // as CodigoGravado mapping to GravadoCodigo. Renaming either side
                            // needs this mapping updated by hand. Each tax-category pair stores a
                            // code string and a decimal amount, with NULL amounts becoming 0.
                            oEntidad.GravadoCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoGravado")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CodigoGravado"));
                            oEntidad.Gravado = oReader.IsDBNull(oReader.GetOrdinal("Gravado")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Gravado"));

                            oEntidad.InafectoCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoInafecto")) ? ""
                                :  oReader.GetString(oReader.GetOrdinal("CodigoInafecto"));
                            oEntidad.Inafecto = oReader.IsDBNull(oReader.GetOrdinal("Inafecto")) ? 0
                                :  oReader.GetDecimal(oReader.GetOrdinal("Inafecto"));

                            oEntidad.ExoneradoCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoExonerado")) ? ""
                                :  oReader.GetString(oReader.GetOrdinal("CodigoExonerado"));
                            oEntidad.Exonerado = oReader.IsDBNull(oReader.GetOrdinal("Exonerado")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Exonerado"));

                            oEntidad.GratuitoCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoGratuito")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CodigoGratuito"));
                            oEntidad.Gratuito = oReader.IsDBNull(oReader.GetOrdinal("Gratuito")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Gratuito"));

                            oEntidad.DescuentoCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoDescuento")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CodigoDescuento"));
                            oEntidad.Descuento = oReader.IsDBNull(oReader.GetOrdinal("Descuento")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Descuento"));

                            oEntidad.ExportacionCodigo = oReader.IsDBNull(oReader.GetOrdinal("CodigoExportacion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CodigoExportacion"));
                            oEntidad.Exportacion = oReader.IsDBNull(oReader.GetOrdinal("Exportacion")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Exportacion"));

                            // The Id* columns hold string codes, while the matching Igv, Isc and
                            // Oth columns hold decimal amounts that map to IGV, ISC and OTH.
                            oEntidad.IdIgv = oReader.IsDBNull(oReader.GetOrdinal("IdIgv")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("IdIgv"));
                            oEntidad.IGV = oReader.IsDBNull(oReader.GetOrdinal("Igv")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Igv"));
                            oEntidad.IdIsc = oReader.IsDBNull(oReader.GetOrdinal("IdIsc")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("IdIsc"));
                            oEntidad.ISC = oReader.IsDBNull(oReader.GetOrdinal("Isc")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Isc"));
                            oEntidad.IdOth = oReader.IsDBNull(oReader.GetOrdinal("IdOth")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("IdOth"));
                            oEntidad.OTH = oReader.IsDBNull(oReader.GetOrdinal("Oth")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("Oth"));
                            oEntidad.DescuentoGlobal = oReader.IsDBNull(oReader.GetOrdinal("DescuentoGlobal")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("DescuentoGlobal"));
                            oEntidad.OtroCargo = oReader.IsDBNull(oReader.GetOrdinal("OtroCargo")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("OtroCargo"));
                            // ImporteTotal and ImporteCobrar are converted from decimal to double,
                            // unlike every other amount in this mapping, which stays decimal. Code
                            // comparing these totals with the decimal fields must account for the
                            // type change.
                            oEntidad.ImporteTotal = oReader.IsDBNull(oReader.GetOrdinal("ImporteTotal")) ? 0
                                : Convert.ToDouble(oReader.GetDecimal(oReader.GetOrdinal("ImporteTotal")));
                            oEntidad.ImporteCobrar = oReader.IsDBNull(oReader.GetOrdinal("ImporteCobrar")) ? 0
                                : Convert.ToDouble(oReader.GetDecimal(oReader.GetOrdinal("ImporteCobrar")));
                            oEntidad.Observacion = oReader.IsDBNull(oReader.GetOrdinal("Observacion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Observacion"));
                            oEntidad.Usuario = oReader.IsDBNull(oReader.GetOrdinal("Usuario")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Usuario"));
                            // The certificate path, certificate key and Sunat user and password
                            // are copied as plain strings, just like the other columns.
                            oEntidad.RutaPFX = oReader.IsDBNull(oReader.GetOrdinal("RutaPFX")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("RutaPFX"));
                            oEntidad.ClavePFX = oReader.IsDBNull(oReader.GetOrdinal("ClavePFX")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("ClavePFX"));
                            oEntidad.UsuarioSunat = oReader.IsDBNull(oReader.GetOrdinal("UsuarioSunat")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("UsuarioSunat"));
                            oEntidad.ClaveSunat = oReader.IsDBNull(oReader.GetOrdinal("ClaveSunat")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("ClaveSunat"));
                            // TipoCambio is the last column mapped; a NULL exchange rate becomes
                            // 0, so code that multiplies by it gets zero rather than an error.
                            oEntidad.TipoCambio = oReader.IsDBNull(oReader.GetOrdinal("TipoCambio")) ? 0
                               : oReader.GetDecimal(oReader.GetOrdinal("TipoCambio"));
                        }
                    }
                }
            }

            // Returns either the last row's entity or the untouched default object.
            return oEntidad;
        }

        /// <summary>
        /// Runs uspServicio_Comanda_ObtenerConfig for an emitter and a branch, and returns one
        /// beComanda holding emitter data, a nested Sucursal and a nested beConfiguracion. As in
        /// fObtenerComanda, the last row wins and an empty result yields a default beComanda. In
        /// that case sucursalEmisor and Configuracion are not assigned here, so they hold whatever
        /// beComanda's constructor gives them.
        /// </summary>
        public beComanda ObtenerInfoConfig(SqlConnection oConnection, string Ruc, string sede)
        {
            // Default returned when no rows come back; no Sucursal or beConfiguracion is created
            // on this path.
            beComanda comanda = new beComanda();

            // The procedure name has no schema prefix, so SQL Server resolves it through the
            // connecting user's default schema, unlike the dbo-qualified call above.
            using (SqlCommand oCommand = new SqlCommand("uspServicio_Comanda_ObtenerConfig", oConnection))
            {
                oCommand.CommandType = CommandType.StoredProcedure;
                oCommand.Parameters.Add("@IdEmisor", SqlDbType.VarChar).Value = Ruc;
                oCommand.Parameters.Add("@IdSede", SqlDbType.VarChar).Value = sede;
                // Opens a reader on the caller's connection. The procedure must return every
                // column named below, or GetOrdinal throws IndexOutOfRangeException partway
                // through the mapping.
                using (SqlDataReader oReader = oCommand.ExecuteReader())
                {
                    if (oReader.HasRows)
                    {
                        while (oReader.Read())
                        {
                            // Each row gets fresh nested objects as well, so the sub-objects are
                            // never shared between rows.
                            comanda = new beComanda();
                            comanda.rucEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_IdEmisor")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_IdEmisor"));
                            comanda.razonsocialEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_RazonSocial")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_RazonSocial"));
                            comanda.direccionEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_Direccion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_Direccion"));
                            comanda.CorreoEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_Correo")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_Correo"));
                            comanda.telefonoEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_Telefono")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_Telefono"));
                            // The rubro column is read as an int and stored as text, so 12 becomes
                            // "12" and NULL becomes "". This differs from RubroIdEmisor in
                            // fObtenerComanda, which stays an int.
                            comanda.rubroEmisor = oReader.IsDBNull(oReader.GetOrdinal("Rubr_IdRubro")) ? ""
                                : oReader.GetInt32(oReader.GetOrdinal("Rubr_IdRubro")).ToString();
                            comanda.rutapfxEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_RutaPFX")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_RutaPFX")).ToString();
                            comanda.clavepfxEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_ClavePFX")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_ClavePFX")).ToString();
                            comanda.usuarioSunatEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_UsuarioSunat")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_UsuarioSunat")).ToString();
                            comanda.claveSunatEmisor = oReader.IsDBNull(oReader.GetOrdinal("Emis_ClaveSunat")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_ClaveSunat")).ToString();
                            // The valida property is filled from the Emis_OSEBalanceado column as
                            // a string, with NULL becoming "".
                            comanda.valida = oReader.IsDBNull(oReader.GetOrdinal("Emis_OSEBalanceado")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Emis_OSEBalanceado")).ToString();

                            // Sucu_IdSucursal is read twice: once into the top-level IdSucursal
                            // and once into sucursalEmisor.codSucursal below. This keeps both
                            // places consistent for callers that read either one.
                            comanda.IdSucursal = oReader.IsDBNull(oReader.GetOrdinal("Sucu_IdSucursal")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_IdSucursal"));
                            // The Sucursal must be created before any of its fields are set. The
                            // distrito, provincia and departamento assignments near the end of the
                            // loop depend on it, so moving this line later would cause a
                            // NullReferenceException.
                            comanda.sucursalEmisor=new Sucursal();
                            comanda.sucursalEmisor.codSucursal = oReader.IsDBNull(oReader.GetOrdinal("Sucu_IdSucursal")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_IdSucursal"));
                            comanda.sucursalEmisor.codLocalSunat = oReader.IsDBNull(oReader.GetOrdinal("Sucu_CodigoLocalSunat")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_CodigoLocalSunat"));
                            comanda.sucursalEmisor.nombreSucursal = oReader.IsDBNull(oReader.GetOrdinal("Sucu_Nombre")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_Nombre"));
                            comanda.sucursalEmisor.direccionSucursal = oReader.IsDBNull(oReader.GetOrdinal("Sucu_Direccion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_Direccion"));
                            comanda.sucursalEmisor.ubigeo = oReader.IsDBNull(oReader.GetOrdinal("Sucu_Ubigeo")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Sucu_Ubigeo"));
                            // A new beConfiguracion is attached before its fields are filled, for
                            // the same reason as the Sucursal above.
                            comanda.Configuracion = new beConfiguracion();
                            comanda.Configuracion.Anotacion = oReader.IsDBNull(oReader.GetOrdinal("Anotacion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Anotacion"));
                            // The main decimal count comes from a CSuc_ column, but the detail
                            // count on the next mapping comes from a CEmi_ column. The two
                            // settings therefore come from different column prefixes in the
                            // procedure's result.
                            comanda.Configuracion.CantidadDecimal = oReader.IsDBNull(oReader.GetOrdinal("CSuc_CantidadDecimal")) ? 0
                                :oReader.GetInt32(oReader.GetOrdinal("CSuc_CantidadDecimal")) ;
                            comanda.Configuracion.CantidadDecimalDetalle = oReader.IsDBNull(oReader.GetOrdinal("CEmi_CantidadDecimalDetalle")) ? 0
                                : oReader.GetInt32(oReader.GetOrdinal("CEmi_CantidadDecimalDetalle"));
                            comanda.Configuracion.ColorCss = oReader.IsDBNull(oReader.GetOrdinal("CSuc_ColorCss")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_ColorCss"));
                            comanda.Configuracion.EstiloCss = oReader.IsDBNull(oReader.GetOrdinal("CSuc_EstiloCss")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_EstiloCss"));
                            comanda.Configuracion.FormatoNumerico = oReader.IsDBNull(oReader.GetOrdinal("CSuc_FormatoNumerico")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_FormatoNumerico"));
                            comanda.Configuracion.FormatoNumericoDetalle = oReader.IsDBNull(oReader.GetOrdinal("CSuc_FormatoNumericoDetalle")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_FormatoNumericoDetalle"));
                            comanda.Configuracion.NombreFuncionDll = oReader.IsDBNull(oReader.GetOrdinal("CSuc_NombreFuncionDll")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_NombreFuncionDll"));
                            comanda.Configuracion.NroResolucion = oReader.IsDBNull(oReader.GetOrdinal("CSuc_NroResolucion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_NroResolucion"));
                            comanda.Configuracion.VistaPdf = oReader.IsDBNull(oReader.GetOrdinal("CSuc_VistaPdf")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_VistaPdf"));
                            comanda.Configuracion.ComentarioLegal = oReader.IsDBNull(oReader.GetOrdinal("CSuc_ComentarioLegal")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_ComentarioLegal"));
                            comanda.Configuracion.CuentaCorriente = oReader.IsDBNull(oReader.GetOrdinal("CSuc_CuentaCorriente")) ? ""
                                : Convert.ToString(oReader.GetString(oReader.GetOrdinal("CSuc_CuentaCorriente")));
                            comanda.Configuracion.ComentarioLegalExportacion = oReader.IsDBNull(oReader.GetOrdinal("CSuc_ComentarioLegalExportacion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("CSuc_ComentarioLegalExportacion"));
                            // PorcentajeIGV stays a decimal; a NULL becomes 0, so any tax computed
                            // from it would be zero instead of failing.
                            comanda.Configuracion.PorcentajeIGV = oReader.IsDBNull(oReader.GetOrdinal("CSuc_PorcentajeIGV")) ? 0
                                : oReader.GetDecimal(oReader.GetOrdinal("CSuc_PorcentajeIGV"));
                            // The logo is read through the indexer and compared with DBNull.Value
                            // instead of using IsDBNull. The cast to byte[] requires a binary
                            // column type and throws InvalidCastException otherwise.
                            byte[] LogoBytes = (oReader["Logo"] != DBNull.Value) ? (byte[])oReader["Logo"] : null;
                            if (LogoBytes != null)
                            {
                                // The image bytes are stored as a Base64 string; for example, the
                                // bytes 1, 2, 3 become "AQID". When the column is NULL, LogoPDF is
                                // not assigned and keeps beConfiguracion's default value.
                                string imageBase64 = Convert.ToBase64String(LogoBytes);
                                comanda.Configuracion.LogoPDF = imageBase64;
                            }
                            // These location descriptions go onto the Sucursal created earlier in
                            // the loop. A NULL becomes "", so an unmatched location shows up as
                            // blank text rather than null.
                            comanda.sucursalEmisor.distrito = oReader.IsDBNull(oReader.GetOrdinal("Dist_Descripcion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Dist_Descripcion"));

                            comanda.sucursalEmisor.provincia = oReader.IsDBNull(oReader.GetOrdinal("Prov_Descripcion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Prov_Descripcion"));

                            comanda.sucursalEmisor.departamento = oReader.IsDBNull(oReader.GetOrdinal("Depa_Descripcion")) ? ""
                                : oReader.GetString(oReader.GetOrdinal("Depa_Descripcion"));
                        }
                    }
                }
            }

            // Returns the last row's fully populated entity, or the bare default object when the
            // procedure returned nothing.
            return comanda;
        }


    }
}
