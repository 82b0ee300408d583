namespace IxteMex.Api.V4.Data.Security
{
    public interface ICredentials
    {

    }
}
