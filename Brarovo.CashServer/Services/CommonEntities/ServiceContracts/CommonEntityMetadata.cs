/*
 * Carries one common entity's id, timestamp and timestamp id as a serializable data contract for
 * the synchronization service.
 */
namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    internal sealed class CommonEntityMetadata
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public long Timestamp { get; set; }

        [DataMember]
        public Guid TimestampId { get; set; }
    }
}
