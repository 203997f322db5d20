/*
 * Holds a product category whose JSON form uses two-letter keys. Newtonsoft.Json reads and writes
 * Item as "IT", EmisorId as "EM", Codigo as "ID", and so on, so the C# property names never appear
 * in the JSON.
 */
using Newtonsoft.Json;

namespace Quarebex.BE
{
    public class beProductoCategoria
    {
        [JsonProperty("IT")]
        public long Item { get; set; }
        [JsonProperty("EM")]
        public string EmisorId { get; set; }
        [JsonProperty("ID")]
        public string Codigo { get; set; }
        [JsonProperty("NO")]
        public string Nombre { get; set; }
        [JsonProperty("DE")]
        public string Descripcion { get; set; }
        [JsonProperty("RU")]
        public int Rubro { get; set; }
        [JsonProperty("RD")]
        public string RubroDes { get; set; }
    }
}
