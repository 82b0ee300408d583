namespace IxteMex.Api.V4.Data.Organization
{
    public interface ICurrencySettings
    {

    }
}
