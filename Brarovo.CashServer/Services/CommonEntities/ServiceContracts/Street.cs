/*
 * Data contract for a street record, listed in EntitiesResponse.Streets. It shares the Id,
 * Timestamp, TimestampId, IsDeleted and IsKnownToRms members with Customer.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class Street
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public long Timestamp { get; set; }

        [DataMember]
        public Guid TimestampId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public bool IsKnownToRms { get; set; }

        /// <summary>
        /// CityId is a non-nullable Guid, so an unset city reads as Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid CityId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }
    }
}
