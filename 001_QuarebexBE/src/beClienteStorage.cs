/*
 * Client record shaped for DataContract serialization, using two-letter member names to keep the
 * payload compact.
 */
using System;
using System.Runtime.Serialization;

namespace Quarebex.BE
{
    [DataContract]
    public class beClienteStorage
    {
        /// <summary>
        /// EmitDefaultValue = false makes the serializer leave out a member whose value is null, so
        /// unset fields are absent from the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public String RS { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Di { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String ID { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Em { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String UU { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String UD { get; set; }
    }
}
