namespace Brarovo.Framework.Common.Search
{
    /// <summary>A property value of an object that matched the search string.</summary>
    public sealed class SearchMatch<T>
    {
        internal SearchMatch(string searchPropertyKey, object matchedValue, string formattedValue)
        {
            SearchPropertyKey = searchPropertyKey;
            MatchedValue = matchedValue;
            FormattedValue = formattedValue;
        }

        /// <summary>The key the property was added under; null when none was given.</summary>
        public string SearchPropertyKey { get; }

        /// <summary>The value that matched.</summary>
        public object MatchedValue { get; }

        /// <summary>The value put into the property's result format (the value itself when it has none).</summary>
        public string FormattedValue { get; }
    }
}
