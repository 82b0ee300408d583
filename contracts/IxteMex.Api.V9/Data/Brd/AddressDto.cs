using System;

namespace IxteMex.Api.Data.Brd
{
    public class AddressDto
    {
        public Guid StreetId { get; set; }
    }
}
