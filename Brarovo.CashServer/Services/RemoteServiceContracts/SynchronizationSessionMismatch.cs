/*
 * Data contract carrying the server's and the client's synchronization session ids.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class SynchronizationSessionMismatch {
        [DataMember]
        public Guid ServerSessionId { get; set; }

        [DataMember]
        public Guid ClientSessionId { get; set; }
    }
}
