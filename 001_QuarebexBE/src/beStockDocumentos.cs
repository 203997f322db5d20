/*
 * Per-type counts of issued documents, such as invoices, receipts, notes, guides, retentions and
 * perceptions, plus totals and contract details. Nothing here computes TotalDocumentoEmitidos from
 * the per-type counts or from TotalWeb and TotalApi, so each count is whatever the caller assigns.
 */
using System;

namespace Quarebex.BE
{
    public class beStockDocumentos
    {
        public Int32 Factura { get; set; }
        public Int32 Boleta { get; set; }
        public Int32 NotaCredito { get; set; }
        public Int32 NotaDebito { get; set; }
        public Int32 DocumentoCobranza { get; set; }
        public Int32 Comanda { get; set; }
        public Int32 Cotizacion { get; set; }
        public Int32 ValeCredito { get; set; }
        public Int32 NotaPedido { get; set; }
        public Int32 OrdenCompra { get; set; }
        public Int32 OrdenTrabajo { get; set; }
        public Int32 GuiaRemision { get; set; }
        public Int32 GuiaRemisionTransportista { get; set; }
        public Int32 Retencion { get; set; }
        public Int32 Percepcion { get; set; }

        
        /// <summary>
        /// DocumentosAdquiridos, FechaVencimientoContrato and FechaFacturacion are strings while
        /// the counts are Int32. EmitidosAdicionales and CostoXDocumentoAdicional are independent
        /// fields, and this class holds no product of them.
        /// </summary>
        public Int32 TotalDocumentoEmitidos { get; set; }
        public String DocumentosAdquiridos { get; set; }
        public Int32 EmitidosAdicionales { get; set; }
        public decimal CostoXDocumentoAdicional { get; set; }
        public String FechaVencimientoContrato { get; set; }
        public string FechaFacturacion { get; set; }
        public string TipoMoneda { get; set; }
        public Int32 TotalWeb { get; set; }
        public Int32 TotalApi { get; set; }
    }
}
