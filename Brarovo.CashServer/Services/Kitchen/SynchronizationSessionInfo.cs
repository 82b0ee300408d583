/*
 * Data contract returned when connecting to a synchronization session, holding the session id and
 * the deleted order ids.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
    [DataContract]
    internal sealed class SynchronizationSessionInfo
    {
        [DataMember]
        public Guid SessionId { get; set; }

        [DataMember]
        public Guid[] DeletedOrders { get; set; }
    }
}
