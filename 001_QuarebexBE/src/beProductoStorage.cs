/*
 * Compact storage form of a product: Newtonsoft.Json maps each property to a key of one or two
 * letters, so serialized records stay small while the code keeps readable names.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BE
{
    public class beProductoStorage
    {
        /// <summary>
        /// Changing a JsonProperty key leaves that property at its default when reading records
        /// written with the old key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ID")]
        public String Id { get; set; }

        [Newtonsoft.Json.JsonProperty("CS")]
        public String UNSPSC { get; set; }

        [Newtonsoft.Json.JsonProperty("DE")]
        public String Descripcion { get; set; }

        [Newtonsoft.Json.JsonProperty("UM")]
        public String UnidadMedida { get; set; }

        [Newtonsoft.Json.JsonProperty("AF")]
        public String Afectacion { get; set; }

        [Newtonsoft.Json.JsonProperty("IB")]
        public bool ICBPER { get; set; }

        /// <summary>
        /// Amounts here are doubles, unlike the decimal values in beProducto.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("OC")]
        public Double OtrosCargos { get; set; }

        [Newtonsoft.Json.JsonProperty("VU")]
        public Double Valor { get; set; }

        [Newtonsoft.Json.JsonProperty("PU")]
        public Double Precio { get; set; }

        [Newtonsoft.Json.JsonProperty("E")]
        public String Estado { get; set; }

        [Newtonsoft.Json.JsonProperty("CA")]
        public String Categoria { get; set; }

        [Newtonsoft.Json.JsonProperty("ST")]
        public Double Stock { get; set; }

        [Newtonsoft.Json.JsonProperty("FA")]
        public DateTime FechaActualizacion { get; set; }
    }
}
