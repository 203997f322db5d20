/*
 * Reads the settings of one sucursal of an emisor through a stored procedure and copies the first
 * result row onto a beConfiguracionEmisor. The row covers print format, CSS style and colour, PDF
 * and mail views, decimal counts and numeric formats, default ids, legal comments, account fields
 * and report fields. The caller supplies the SqlConnection and must have opened it; the command
 * and reader are created and disposed inside the method. Columns are read one by one by name. A
 * NULL column leaves its property at whatever the beConfiguracionEmisor constructor set, except
 * Personalizado, which falls back to false.
 */
using Quarebex.BE;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Quarebex.DA
{
    public class daConfiguracionEmisor
    {
        public beConfiguracionEmisor ObtenerConfiguracionSucursal(SqlConnection oConnection, string Ruc, string Sucursal)
        {
            beConfiguracionEmisor oConfiguracionEmisor = new beConfiguracionEmisor();
            using (SqlCommand oSqlCommand = new SqlCommand("dbo.uspTransaccion_ConfiguracionSucursal_Obtener", oConnection))
            {
                oSqlCommand.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers the parameter type from the .NET value, so both strings go
                // out as NVarChar, not the VarChar typing used in daCondicionPago and
                // daCotizacion.
                oSqlCommand.Parameters.AddWithValue("@Emis_IdEmisor", Ruc);
                oSqlCommand.Parameters.AddWithValue("@Sucu_IdSucursal", Sucursal);
                using (SqlDataReader oReader = oSqlCommand.ExecuteReader())
                {
                    // Only the first row is consumed; any further rows are discarded when the
                    // reader is disposed. HasRows short-circuits, so Read is not attempted on an
                    // empty result.
                    if (oReader.HasRows && oReader.Read())
                    {
                        // The instance created at the top is replaced, so the result holds only
                        // values from this row plus what the constructor initialises.
                        oConfiguracionEmisor = new beConfiguracionEmisor();
                        // Personalizado is the only column given an explicit fallback on NULL. The
                        // (bool) unbox needs the column to arrive as bit; any other SQL type, such
                        // as an int holding 1, throws InvalidCastException instead of converting.
                        oConfiguracionEmisor.Personalizado = DBNull.Value.Equals(oReader["Personalizado"]) ? false : (bool)(oReader["Personalizado"]);
                        // Each remaining column follows the same pattern. The indexer looks the
                        // column up by name, so a column the procedure does not return throws
                        // IndexOutOfRangeException. A NULL leaves the property untouched rather
                        // than setting "" as daCotizacion does.
                        if (!DBNull.Value.Equals(oReader["Emis_IdEmisor"]))
                        {
                            oConfiguracionEmisor.IdEmisor = (string)oReader["Emis_IdEmisor"];
                        }
                        if (!DBNull.Value.Equals(oReader["Sucu_IdSucursal"]))
                        {
                            oConfiguracionEmisor.IdSucursal = (string)oReader["Sucu_IdSucursal"];
                        }
                        if (!DBNull.Value.Equals(oReader["FRIm_IdFormatoRepresentacionImpresaDefault"]))
                        {
                            oConfiguracionEmisor.IdFormatoRepresentacionImpresaDefault = (string)oReader["FRIm_IdFormatoRepresentacionImpresaDefault"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_EstiloCss"]))
                        {
                            oConfiguracionEmisor.EstiloCss = (string)oReader["CSuc_EstiloCss"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ColorCss"]))
                        {
                            oConfiguracionEmisor.ColorCss = (string)oReader["CSuc_ColorCss"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_VistaPdf"]))
                        {
                            oConfiguracionEmisor.VistaPdf = (string)oReader["CSuc_VistaPdf"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_VistaCorreo"]))
                        {
                            oConfiguracionEmisor.VistaCorreo = (string)oReader["CSuc_VistaCorreo"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_NombreFuncionDll"]))
                        {
                            oConfiguracionEmisor.NombreFuncionDll = (string)oReader["CSuc_NombreFuncionDll"];
                        }
                        // The (int) casts are unboxing, so CSuc_CantidadDecimal and
                        // CSuc_CantidadDecimalDetalle must be SQL int. A tinyint value of 2 comes
                        // back as byte and throws InvalidCastException, and decimal or bigint fail
                        // the same way.
                        if (!DBNull.Value.Equals(oReader["CSuc_CantidadDecimal"]))
                        {
                            oConfiguracionEmisor.CantidadDecimal = (int)oReader["CSuc_CantidadDecimal"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_CantidadDecimalDetalle"]))
                        {
                            oConfiguracionEmisor.CantidadDecimalDetalle = (int)oReader["CSuc_CantidadDecimalDetalle"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_FormatoNumerico"]))
                        {
                            oConfiguracionEmisor.FormatoNumerico = (string)oReader["CSuc_FormatoNumerico"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_FormatoNumericoDetalle"]))
                        {
                            oConfiguracionEmisor.FormatoNumericoDetalle = (string)oReader["CSuc_FormatoNumericoDetalle"];
                        }
                        // The Ca02_, Ca03_, Ca06_ and Ca54_ columns map to properties of the same
                        // name, unlike the CSuc_ columns, whose prefix is dropped.
                        if (!DBNull.Value.Equals(oReader["Ca02_IdDefault"]))
                        {
                            oConfiguracionEmisor.Ca02_IdDefault = (string)oReader["Ca02_IdDefault"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_TipoProducto"]))
                        {
                            oConfiguracionEmisor.TipoProducto = (string)oReader["CSuc_TipoProducto"];
                        }
                        if (!DBNull.Value.Equals(oReader["Ca03_IdDefault"]))
                        {
                            oConfiguracionEmisor.Ca03_IdDefault = (string)oReader["Ca03_IdDefault"];
                        }
                        if (!DBNull.Value.Equals(oReader["Ca06_IdDefault"]))
                        {
                            oConfiguracionEmisor.Ca06_IdDefault = (string)oReader["Ca06_IdDefault"];
                        }
                        if (!DBNull.Value.Equals(oReader["Ca54_IdDefault"]))
                        {
                            oConfiguracionEmisor.Ca54_IdDefault = (string)oReader["Ca54_IdDefault"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_TipoCalculo"]))
                        {
                            oConfiguracionEmisor.TipoCalculo = (string)oReader["CSuc_TipoCalculo"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ComentarioLegal"]))
                        {
                            oConfiguracionEmisor.ComentarioLegal = (string)oReader["CSuc_ComentarioLegal"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ComentarioLegalDetraccion"]))
                        {
                            oConfiguracionEmisor.ComentarioLegalDetraccion = (string)oReader["CSuc_ComentarioLegalDetraccion"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ComentarioLegalExportacion"]))
                        {
                            oConfiguracionEmisor.ComentarioLegalExportacion = (string)oReader["CSuc_ComentarioLegalExportacion"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_CuentaCorriente"]))
                        {
                            oConfiguracionEmisor.CuentaCorriente = (string)oReader["CSuc_CuentaCorriente"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_NroResolucion"]))
                        {
                            oConfiguracionEmisor.NroResolucion = (string)oReader["CSuc_NroResolucion"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_Anotacion"]))
                        {
                            oConfiguracionEmisor.Anotacion = (string)oReader["CSuc_Anotacion"];
                        }
                        // Like Personalizado, this is an unboxed bool and needs a bit column. A
                        // NULL here, however, leaves the constructor's value instead of forcing
                        // false.
                        if (!DBNull.Value.Equals(oReader["CSuc_AsignarCuentaContable"]))
                        {
                            oConfiguracionEmisor.AsignarCuentaContable = (bool)oReader["CSuc_AsignarCuentaContable"];
                        }

                        // The report columns from here to the end are all cast to string, so each
                        // must be a character type in the result set; a numeric column throws
                        // InvalidCastException at the cast.
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnVenta"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnVenta = (string)oReader["CSuc_ReporteVentaBtnVenta"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnStarSoft"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnStarSoft = (string)oReader["CSuc_ReporteVentaBtnStarSoft"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnConcar"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnConcar = (string)oReader["CSuc_ReporteVentaBtnConcar"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnContaSis"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnContaSis = (string)oReader["CSuc_ReporteVentaBtnContaSis"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnContaSisDetallado"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnContaSisDetallado = (string)oReader["CSuc_ReporteVentaBtnContaSisDetallado"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnContableRestaurant"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnContableRestaurant = (string)oReader["CSuc_ReporteVentaBtnContableRestaurant"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteVentaBtnContablePersonalizado"]))
                        {
                            oConfiguracionEmisor.ReporteVentaBtnContablePersonalizado = (string)oReader["CSuc_ReporteVentaBtnContablePersonalizado"];
                        }
                        if (!DBNull.Value.Equals(oReader["CSuc_AnotacionAerolinea"]))
                        {
                            oConfiguracionEmisor.AnotacionAerolinea = (string)oReader["CSuc_AnotacionAerolinea"];
                        }
                        // This is the last column mapped; any further columns the procedure
                        // returns are ignored.
                        if (!DBNull.Value.Equals(oReader["CSuc_ReporteCierreTurno"]))
                        {
                            oConfiguracionEmisor.ReporteCierreTurno = (string)oReader["CSuc_ReporteCierreTurno"];
                        }
                    }
                }
            }

            // Returned after the reader and command are disposed. The connection itself stays open
            // and remains the caller's to close.
            return oConfiguracionEmisor;
        }
    }
}
