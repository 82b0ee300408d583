using System;

namespace IxteMex.Api.V5.Data.DataTransferObjects
{
    /// <summary>
    /// A delivery or client address as a plug-in passes it in.
    /// </summary>
    [Serializable]
    public sealed class AddressDto
    {
        public Guid StreetId { get; set; }

        public string House { get; set; }

        public string Building { get; set; }

        public string Flat { get; set; }

        public string Entrance { get; set; }

        public string Floor { get; set; }

        public string Doorphone { get; set; }

        public string AdditionalInfo { get; set; }

        public string ExternalCartographyId { get; set; }

        public Guid? RegionId { get; set; }

        public string Index { get; set; }
    }
}
