/*
 * Newtonsoft.Json model with six string properties, each pinned by JsonProperty to a key matching
 * its current name, so renaming a C# property leaves its JSON key unchanged.
 */
using Newtonsoft.Json;

namespace Quarebex.BE
{
    public class beConductorStorage
    {
        [JsonProperty("ID")]
        public string ID { get; set; }

        [JsonProperty("TipoDocIdentidad")]
        public string TipoDocIdentidad { get; set; }

        [JsonProperty("NroDocIdentidad")]
        public string NroDocIdentidad { get; set; }

        [JsonProperty("NombreConductor")]
        public string NombreConductor { get; set; }

        [JsonProperty("ApellidoConductor")]
        public string ApellidoConductor { get; set; }

        [JsonProperty("LicenciaConductor")]
        public string LicenciaConductor { get; set; }
    }
}
