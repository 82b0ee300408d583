/*
 * Serializable data contract for one postal address, carried in a customer's Addresses list. Every
 * property is a DataMember, so renaming or removing one changes what peers exchange.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    public sealed class AddressDto
    {
        [DataMember]
        public string Line1 { get; set; }

        [DataMember]
        public string Line2 { get; set; }

        [DataMember]
        public string House { get; set; }

        [DataMember]
        public string Building { get; set; }

        [DataMember]
        public string Flat { get; set; }

        [DataMember]
        public string Entrance { get; set; }

        [DataMember]
        public string Floor { get; set; }

        [DataMember]
        public string Doorphone { get; set; }

        [DataMember]
        public string Index { get; set; }

        // Идентификатор во внешней картографии
        [DataMember]
        public string ExternalCartographyId { get; set; }

        [DataMember]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// StreetId is a non-nullable Guid, unlike the nullable RegionId below. An unset street
        /// therefore reads as Guid.Empty rather than null.
        /// </summary>
        [DataMember]
        public Guid StreetId { get; set; }

        [DataMember]
        public Guid? RegionId { get; set; }

        [DataMember]
        public bool IsMain { get; set; }
    }
}
