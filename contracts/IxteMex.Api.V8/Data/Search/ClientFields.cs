namespace IxteMex.Api.Data.Search
{
    public enum ClientFields
    {
    }
}
