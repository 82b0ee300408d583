/*
 * Data contract carrying the server's and the client's revision numbers in a mismatch.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class RmsServerRevisionMismatch {
        [DataMember]
        public int ServerRevision { get; set; }

        [DataMember]
        public int ClientRevision { get; set; }
    }
}
