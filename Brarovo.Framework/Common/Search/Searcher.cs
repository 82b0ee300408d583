using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// Matches objects against a search string by a <see cref="SearchAlgorithm{T}"/>. An object
    /// matches when a value of one of its properties matches by that property's mode (case is
    /// ignored); an empty search string matches every object.
    /// </summary>
    public sealed class Searcher<T>
    {
        private const PropertySearchMode CompareModes = PropertySearchMode.StringInclude | PropertySearchMode.StringDigitsInclude |
            PropertySearchMode.Phones | PropertySearchMode.DecimalEquals | PropertySearchMode.DecimalStartsWith |
            PropertySearchMode.StringStartsWith | PropertySearchMode.Full | PropertySearchMode.Prefix;

        private readonly int maxResultsCount;
        private string searchString;

        public Searcher()
            : this(int.MaxValue)
        {
        }

        /// <param name="maxResultsCount">At most this many objects are given by <see cref="FilterMatch"/>.</param>
        public Searcher(int maxResultsCount)
        {
            if (maxResultsCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxResultsCount));
            this.maxResultsCount = maxResultsCount;
        }

        /// <summary>Sets the search string for the checks that follow (surrounding spaces dropped).</summary>
        public void Prepare(SearchAlgorithm<T> algorithm, string newSearchString)
        {
            if (algorithm == null)
                throw new ArgumentNullException(nameof(algorithm));
            searchString = newSearchString?.Trim() ?? string.Empty;
        }

        public bool Check(T item, SearchAlgorithm<T> algorithm) => CheckMatch(item, algorithm).IsMatched;

        /// <summary>The property values of <paramref name="item"/> that match the prepared search string.</summary>
        public SearchMatches<T> CheckMatch(T item, SearchAlgorithm<T> algorithm)
        {
            if (algorithm == null)
                throw new ArgumentNullException(nameof(algorithm));
            if (string.IsNullOrEmpty(searchString))
                return new SearchMatches<T>(item, searchString, true);

            var matches = new List<SearchMatch<T>>();
            var bestMatch = false;
            foreach (var property in algorithm.Properties)
            {
                foreach (var value in property.Values(item))
                {
                    var text = Convert.ToString(value, CultureInfo.CurrentCulture);
                    if (string.IsNullOrEmpty(text) || !IsMatch(text, property.Mode))
                        continue;

                    var formatted = property.ResultFormat == null ? text : string.Format(CultureInfo.CurrentCulture, property.ResultFormat, text);
                    matches.Add(new SearchMatch<T>(property.Key, text, formatted));
                    bestMatch |= property.Mode.Contains(PropertySearchMode.Highlight);
                    if (property.Mode.Contains(PropertySearchMode.StopAfterFound))
                        break;
                }
            }
            return new SearchMatches<T>(item, searchString, matches, bestMatch, matches.Count > 0);
        }

        /// <summary>The objects matching <paramref name="newSearchString"/>, in their order, at most the maximum count.</summary>
        public IEnumerable<SearchMatches<T>> FilterMatch(IEnumerable<T> items, SearchAlgorithm<T> algorithm, string newSearchString)
        {
            Prepare(algorithm, newSearchString);
            return items.Select(item => CheckMatch(item, algorithm)).Where(match => match.IsMatched).Take(maxResultsCount);
        }

        private bool IsMatch(string value, PropertySearchMode mode)
        {
            var pattern = searchString;
            if (mode.Contains(PropertySearchMode.OnlyDigits))
            {
                value = Digits(value);
                pattern = Digits(pattern);
                if (pattern.Length == 0)
                    return false;
            }

            if ((mode & CompareModes) == 0)
                mode |= PropertySearchMode.StringInclude;

            var compare = CultureInfo.CurrentCulture.CompareInfo;
            return mode.Contains(PropertySearchMode.StringInclude) && compare.IndexOf(value, pattern, CompareOptions.IgnoreCase) >= 0
                || mode.Contains(PropertySearchMode.StringDigitsInclude | PropertySearchMode.Phones) && Digits(pattern).Length > 0
                    && Digits(value).Contains(Digits(pattern))
                || mode.Contains(PropertySearchMode.DecimalEquals) && IsSameNumber(value, pattern)
                || mode.Contains(PropertySearchMode.DecimalStartsWith | PropertySearchMode.Prefix) && compare.IsPrefix(value, pattern, CompareOptions.IgnoreCase)
                || mode.Contains(PropertySearchMode.StringStartsWith) && Words(value).Any(word => compare.IsPrefix(word, pattern, CompareOptions.IgnoreCase))
                || mode.Contains(PropertySearchMode.Full) && compare.Compare(value, pattern, CompareOptions.IgnoreCase) == 0;
        }

        /// <summary>Both are numbers, equal to two places after the point.</summary>
        private static bool IsSameNumber(string value, string text) =>
            decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out var a)
            && decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var b)
            && Math.Round(a, 2) == Math.Round(b, 2);

        private static string Digits(string value) => new string(value.Where(char.IsDigit).ToArray());

        /// <summary>The value and each word in it (a word begins after any character that is neither a letter nor a digit).</summary>
        private static IEnumerable<string> Words(string value)
        {
            yield return value;
            for (var i = 1; i < value.Length; i++)
            {
                if (char.IsLetterOrDigit(value[i]) && !char.IsLetterOrDigit(value[i - 1]))
                    yield return value.Substring(i);
            }
        }
    }
}
