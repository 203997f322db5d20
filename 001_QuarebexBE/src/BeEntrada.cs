/*
 * Plain data types for an inventory entry. A BeEntrada holds the supplier, its associated
 * documents and its detail lines. BeReporteEntrada is a flat row that pairs an entry with supplier
 * contact fields. Both list properties stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace Quarebex.BE
{
    public class BeEntrada
    {
        public string IdEntrada { get; set; }
        public beProveedores Prooveedor { get; set; }
        public List<BeDocumentoAsociado> DocumentosAsociados { get; set; }
        public List<BeEntradaDetalle> DetallesEntrada { get; set; }
        /// <summary>
        /// Fecha is text here, while BeReporteEntrada.Fecha is a nullable DateTime, so moving a
        /// date between the two needs parsing or formatting.
        /// </summary>
        public string Fecha { get; set; }
    }

    public class BeEntradaDetalle
    {
        public string IdProducto { get; set; }
        public double Cantidad { get; set; }
        public double CostoUnitario { get; set; }
        public double CostoTotal { get; set; }
        public string Descripcion { get; set; }
    }

    public class BeDocumentoAsociado
    {
        public string Tipo { get; set; }
        public string IdDocumento { get; set; }
    }

    public class BeReporteEntrada
    {
        public string IdEntrada { get; set; }
        public DateTime? Fecha { get; set; }
        public string FechaCreacion { get; set; }

        public string Ca06_IdProveedor { get; set; }
        public string IdProveedor { get; set; }
        public string Nombres { get; set; }
        public string Direccion { get; set; }
        public string Correo { get; set; }
    }
}
