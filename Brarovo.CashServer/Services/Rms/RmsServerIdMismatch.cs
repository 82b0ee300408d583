/*
 * Fault detail the server returns when the client's cafe setup id differs from its own.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Rms {
    [DataContract]
    internal sealed class RmsServerIdMismatch {
        [DataMember]
        public Guid ClientRmsServerId { get; set; }

        [DataMember]
        public Guid ServerRmsServerId { get; set; }
    }
}
