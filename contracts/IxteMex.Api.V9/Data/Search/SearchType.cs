namespace IxteMex.Api.Data.Search
{
    public enum SearchType
    {
        StrictMatch
    }
}
