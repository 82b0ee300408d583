namespace IxteMex.Api.Data.Search
{
    /// <summary>
    /// How a client search matches: Contains searches fuzzily, any other value strictly.
    /// </summary>
    public enum SearchType
    {
        Contains
    }
}
