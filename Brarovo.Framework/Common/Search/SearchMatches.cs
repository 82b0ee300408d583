using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// One object found by a search, with the property values that matched. An object taken without
    /// matching its properties (an empty search string, a manual choice) is marked as a best match.
    /// </summary>
    public sealed class SearchMatches<T>
    {
        private static readonly IReadOnlyList<SearchMatch<T>> NoMatches = new SearchMatch<T>[0];

        public SearchMatches(T obj, bool bestMatch = false)
            : this(obj, null, bestMatch)
        {
        }

        public SearchMatches(T obj, string searchString, bool bestMatch)
            : this(obj, searchString, NoMatches, bestMatch, true)
        {
        }

        internal SearchMatches(T obj, string searchString, IReadOnlyList<SearchMatch<T>> matches, bool bestMatch, bool isMatched)
        {
            Object = obj;
            SearchString = searchString;
            Matches = matches;
            BestMatch = bestMatch;
            IsMatched = isMatched;
        }

        /// <summary>
        /// The found object; null for a manual choice with nothing selected.
        /// </summary>
        public T Object { get; }

        public bool BestMatch { get; }

        /// <summary>True when the object is taken: some property matched, or it was taken without a search.</summary>
        public bool IsMatched { get; }

        /// <summary>The text searched for (or typed before a manual choice); null when not known.</summary>
        public string SearchString { get; }

        /// <summary>The property values that matched, in the order the properties were added.</summary>
        public IReadOnlyList<SearchMatch<T>> Matches { get; }

        /// <summary>The matched values, each in its property's result format, joined by ", ".</summary>
        public string FormattedMatchesStringView => string.Join(", ", Matches.Select(m => m.FormattedValue));
    }
}
