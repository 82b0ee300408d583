/*
 * Data contract bundling a session id, an array of order ids to delete and an integer sync
 * revision, all serialized as data members.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class SynchronizationSessionInfo
    {
        [DataMember]
        public Guid SessionId { get; set; }
        [DataMember]
        public Guid[] OrdersToDelete { get; set; }
        [DataMember]
        public int SyncRevision { get; set; }
    }
}
