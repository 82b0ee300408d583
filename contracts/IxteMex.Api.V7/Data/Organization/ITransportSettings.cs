namespace IxteMex.Api.Data.Organization
{
    public interface ITransportSettings
    {
        string ServerUri { get; }
    }
}
