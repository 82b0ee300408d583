namespace IxteMex.Api.Data.Search
{
    /// <summary>
    /// How far a client search looks: Root searches root entries only, anything else all entries.
    /// </summary>
    public enum SearchType
    {
        Root
    }
}
