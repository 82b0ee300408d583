namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// TransportSettings as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface ITransportSettings
    {
        string ServerUri { get; }
    }
}
