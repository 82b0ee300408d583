namespace IxteMex.Api.Data.Brd
{
    public interface IAddress
    {
        string AdditionalInfo { get; }
        string Building { get; }
        string Doorphone { get; }
        string Entrance { get; }
        string ExternalCartographyId { get; }
        string Flat { get; }
        string Floor { get; }
        string House { get; }
        string Index { get; }
        IRegion Region { get; }
        IStreet Street { get; }
    }
}
