using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class AddressDto
    {
        public Guid StreetId { get; set; }
        public string Line1 { get; set; }
        public string House { get; set; }
        public string Building { get; set; }
        public string Index { get; set; }
        public string Flat { get; set; }
        public string Entrance { get; set; }
        public string Floor { get; set; }
        public string Doorphone { get; set; }
        public string ExternalCartographyId { get; set; }
        public string AdditionalInfo { get; set; }
        public string Line2 { get; set; }
        public Guid? RegionId { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public decimal? Distance { get; set; }
    }
}
