namespace IxteMex.Api.Data.Search
{
    public class ClientFields
    {
    }
}
