namespace IxteMex.Api.Data.Search
{
    public enum StreetFields
    {
        All,
    }
}
