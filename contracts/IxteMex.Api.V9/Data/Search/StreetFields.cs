namespace IxteMex.Api.Data.Search
{
    public class StreetFields
    {
    }
}
