using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.DataTransferObjects
{
    public class LegalAddress
    {
        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string City { get; set; }

        public string Street { get; set; }

        public string House { get; set; }

        public string Building { get; set; }
    }
}
