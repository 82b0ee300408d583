/*
 * Fault detail the RMS exchange server returns with its own agent id and the id the client
 * expected.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class ServerIdMismatch {
        [DataMember]
        public Guid ActualServerId { get; set; }

        [DataMember]
        public Guid ClientExpectedServerId { get; set; }
    }
}
