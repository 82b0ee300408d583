using System;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// The address of a delivery as a plug-in gives it.
    /// </summary>
    [Serializable]
    public sealed class AddressDto
    {
        public Guid StreetId { get; set; }

        public Guid RegionId { get; set; }

        public string House { get; set; }

        public string Building { get; set; }

        public string Flat { get; set; }

        public string Entrance { get; set; }

        public string Floor { get; set; }

        public string Doorphone { get; set; }

        public string Index { get; set; }

        public string ExternalCartographyId { get; set; }

        public string AdditionalInfo { get; set; }
    }
}
