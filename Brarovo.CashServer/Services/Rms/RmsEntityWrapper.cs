/*
 * Data contract pairing an entity Id with its XML form; the client buffers by Id and deserializes
 * the XML.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Rms {
    [DataContract]
    internal sealed class RmsEntityWrapper {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string SerializedEntity { get; set; }
    }
}
