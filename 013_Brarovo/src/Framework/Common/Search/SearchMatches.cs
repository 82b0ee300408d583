namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// One object found by a search. An object taken without matching its properties (an empty
    /// search string, a manual choice) is marked as a best match.
    /// </summary>
    public sealed class SearchMatches<T>
    {
        public SearchMatches(T obj, bool bestMatch = false)
        {
            Object = obj;
            BestMatch = bestMatch;
        }

        /// <summary>
        /// The found object; null for a manual choice with nothing selected.
        /// </summary>
        public T Object { get; }

        public bool BestMatch { get; }
    }
}
