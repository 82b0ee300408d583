namespace IxteMex.Api.Data.Search
{
    public enum SearchType
    {
        ByStartsWithAnyTokenInAnyOrder,
        ByExactWords,
        PartialMatch,
        Online,
    }
}
