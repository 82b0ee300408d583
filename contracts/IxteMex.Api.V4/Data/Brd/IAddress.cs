namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// IAddress of plug-in API V4 (implemented by Address).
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
        string ExternalCartographyId { get; }
        string AdditionalInfo { get; }
    }
}
