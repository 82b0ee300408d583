namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// IAddress of plug-in API V6 (implemented by Address).
    /// </summary>
    public interface IAddress
    {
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
    }
}
