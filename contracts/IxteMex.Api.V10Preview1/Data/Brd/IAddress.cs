namespace IxteMex.Api.Data.Brd
{
    public interface IAddress
    {
        string Line1 { get; }
        string Line2 { get; }
        IRegion Region { get; }
        IStreet Street { get; }
        string House { get; }
        string Building { get; }
        string Flat { get; }
        string Entrance { get; }
        string Floor { get; }
        string Doorphone { get; }
        string Index { get; }
        string ExternalCartographyId { get; }
        string AdditionalInfo { get; }
        string Title { get; }
        string Subtitle { get; }
        int? Distance { get; }
    }
}
