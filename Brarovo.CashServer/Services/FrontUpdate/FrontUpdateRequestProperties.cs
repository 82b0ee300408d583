/*
 * Data contract for a front update request, carrying three revision numbers plus client and
 * synchronization session identifiers. All five properties are DataMembers, so all are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.FrontUpdate
{
    [DataContract]
    internal sealed class FrontUpdateRequestProperties
    {
        [DataMember] public int RmsRevision { get; set; }
        [DataMember] public int CommonEntitiesTerminalRevision { get; set; }
        [DataMember] public int CommonEntitiesMainCashRevision { get; set; }
        [DataMember] public Guid ClientId { get; set; }
        [DataMember] public Guid SynchronizationSessionId { get; set; }
    }
}
