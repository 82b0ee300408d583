using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IAddress
    {
        String AdditionalInfo { get; }
        String Building { get; }
        String Doorphone { get; }
        String Entrance { get; }
        String ExternalCartographyId { get; }
        String Flat { get; }
        String Floor { get; }
        String House { get; }
        String Index { get; }
        String Line1 { get; }
        String Line2 { get; }
        IRegion Region { get; }
        IStreet Street { get; }
    }
}
