namespace IxteMex.Api.Extensions
{
    public interface ITransportSettings
    {
    }
}
