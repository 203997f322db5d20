/*
 * Builds the list of supplier payments for one client from a storage table whose name is built
 * from the client id. Only rows whose FechaCreacion lies between two given bounds are kept. Each
 * table entity is mapped to a bePagosProveedor, and absent properties become null. Errors are
 * logged through GuardarLog, and the rows mapped before the failure are still returned.
 */
using Quarebex.BE;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;

namespace Quarebex.BR
{
    public class brPagoProveedor : brGenerico
    {
        public List<bePagosProveedor> ListaPagoProveedores(string IdCliente, string FechaInicio, string FechaFin)
        {

            List<bePagosProveedor> Lista = new List<bePagosProveedor>();
            bePagosProveedor entity = new bePagosProveedor();
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
            try
            {
                // Both conditions target FechaCreacion and are joined with "and", so a row must
                // satisfy ge FechaInicio and le FechaFin; the bounds are passed on as the given
                // strings.
                List<beFilterConditionTableNoFiscal> filterCondition = new List<beFilterConditionTableNoFiscal>
                {
                    new beFilterConditionTableNoFiscal { Columna = "FechaCreacion", Value = FechaInicio, OComparation = "ge", Operator = "and" },
                    new beFilterConditionTableNoFiscal { Columna = "FechaCreacion", Value = FechaFin, OComparation = "le", Operator = "and" }
                };
                List<DynamicTableEntity> Tabla = ListarTablaRPProveedores(TablaQuarebexDoc("RPPROVEEDORES" + IdCliente + "T"), filterCondition);

                if (Tabla.Count > 0)
                {
                    foreach (var item in Tabla)
                    {
                        // A fresh entity per row is needed because the list stores references;
                        // reusing the one declared above would make every element the same object.
                        entity = new bePagosProveedor();
                        entity.IdProveedor = !item.Properties.ContainsKey("IdProveedor") ? null : item.Properties["IdProveedor"].StringValue;
                        entity.Proveedor = !item.Properties.ContainsKey("Proveedor") ? null : item.Properties["Proveedor"].StringValue;
                        entity.Serie = !item.Properties.ContainsKey("Serie") ? null : item.Properties["Serie"].StringValue;
                        // Numero and Importe are read as typed values and then turned into
                        // strings. If such a property exists without a value of that type, reading
                        // it throws, which ends the loop and returns what was mapped so far.
                        entity.Numero = !item.Properties.ContainsKey("Numero") ? null : item.Properties["Numero"].Int32Value.Value.ToString();
                        entity.TipoMoneda = !item.Properties.ContainsKey("Moneda") ? null : item.Properties["Moneda"].StringValue;
                        entity.TipoDocumento = !item.Properties.ContainsKey("IdCat01") ? null : item.Properties["IdCat01"].StringValue;
                        entity.Importe = !item.Properties.ContainsKey("Importe") ? null : item.Properties["Importe"].DoubleValue.Value.ToString();
                        entity.EstadoCDR = !item.Properties.ContainsKey("CDR") ? null : item.Properties["CDR"].StringValue;
                        entity.Aprobacion = !item.Properties.ContainsKey("Aprobacion") ? null : item.Properties["Aprobacion"].StringValue;
                        entity.Motivo = !item.Properties.ContainsKey("Motivo") ? null : item.Properties["Motivo"].StringValue;
                        entity.FormaPago = !item.Properties.ContainsKey("FormaPago") ? null : item.Properties["FormaPago"].StringValue;
                        // FechaEmision is set only when both the date and the time properties
                        // exist; the result is the date as yyyy-MM-dd, a space, then HoraEmision
                        // as stored.
                        entity.FechaEmision = (!item.Properties.ContainsKey("FechaEmision") || !item.Properties.ContainsKey("HoraEmision")) ? null : item.Properties["FechaEmision"].DateTime.Value.ToString("yyyy-MM-dd") + " " + item.Properties["HoraEmision"].StringValue.ToString();

                        Lista.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                GuardarLog(ex, "ListarProveedores");
            }
            return Lista;
        }

    }
}
