/*
 * Five string properties, each bound by a Newtonsoft.Json attribute to a fixed JSON key, so
 * serialization keeps these exact names whatever naming policy is set.
 */
using Microsoft.Azure.Cosmos.Table;

namespace Quarebex.BE
{
    public class beVehiculoStorage
    {
        [Newtonsoft.Json.JsonProperty("ID")]
        public string ID { get; set; }

        [Newtonsoft.Json.JsonProperty("Placa")]
        public string Placa { get; set; }

        [Newtonsoft.Json.JsonProperty("TUC")]
        public string TUC { get; set; }

        /// <summary>
        /// The key keeps its accented spelling, so incoming JSON must match it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("NúmeroAutorización")]
        public string NúmeroAutorización { get; set; }

        [Newtonsoft.Json.JsonProperty("EntidadAutorizadora")]
        public string EntidadAutorizadora { get; set; }
    }
}
