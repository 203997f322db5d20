/*
 * Stock record for a product: a list of InputStock entries, each with a nullable date, an entry id
 * and a quantity, plus an overall nullable Stock value, all serialized under two-letter JSON keys.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;

namespace Quarebex.BE
{
    public class beStock
    {
        [Newtonsoft.Json.JsonProperty("IN")]
        public List<InputStock> Inputs { get; set; }
        [Newtonsoft.Json.JsonProperty("ST")]
        public Nullable<Double> Stock { get; set; }
    }

    public class InputStock
    {
        [Newtonsoft.Json.JsonProperty("FE")]
        public Nullable<DateTime> Fecha { get; set; }
        [Newtonsoft.Json.JsonProperty("EN")]
        public String IdEntrada { get; set; }
        [Newtonsoft.Json.JsonProperty("CA")]
        public Nullable<Double> Cantidad { get; set; }
    }
}
