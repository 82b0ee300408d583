namespace IxteMex.Api.Data.Search
{
    public enum SearchMode
    {
        StrictMatch,
        Contains
    }
}
