using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>A sequence of the one item.</summary>
        public static IEnumerable<T> AsSequence<T>(this T item)
        {
            yield return item;
        }

        /// <summary>A new set of the items (named so it is not taken for the framework's own ToHashSet).</summary>
        public static HashSet<T> ToHashSetImplicit<T>(this IEnumerable<T> items, IEqualityComparer<T> comparer = null) =>
            new HashSet<T>(items, comparer ?? EqualityComparer<T>.Default);

        /// <summary>A new set of the keys the selector takes from the items.</summary>
        public static HashSet<TKey> ToHashSet<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer = null) =>
            new HashSet<TKey>(items.Select(keySelector), comparer ?? EqualityComparer<TKey>.Default);

        /// <summary>The strings joined with ", ".</summary>
        public static string JoinWithComma(this IEnumerable<string> items) => string.Join(", ", items);

        /// <summary>The first <paramref name="maxCount"/> items, then <paramref name="tail"/> when there were more.</summary>
        public static IEnumerable<T> Trim<T>(this IEnumerable<T> items, int maxCount, T tail)
        {
            var count = 0;
            foreach (var item in items)
            {
                if (count++ == maxCount)
                {
                    yield return tail;
                    yield break;
                }
                yield return item;
            }
        }

        /// <summary>The position of the first item equal to <paramref name="item"/>, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            var index = 0;
            foreach (var current in items)
            {
                if (comparer.Equals(current, item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>The position of the first item that matches <paramref name="predicate"/>, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>The total of the time spans (zero for none).</summary>
        public static TimeSpan Sum(this IEnumerable<TimeSpan> spans) => new TimeSpan(spans.Sum(span => span.Ticks));

        /// <summary>The mean of the values, or 0 when there are none.</summary>
        public static double AverageOrDefault(this IEnumerable<double> values)
        {
            var list = values.ToList();
            return list.Count == 0 ? 0 : list.Average();
        }

        /// <summary>The items, or none when the sequence is null.</summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items) => items ?? Enumerable.Empty<T>();

        /// <summary>
        /// The items whose key is false first, then those whose key is true, each part in its own
        /// order. The false ones are given as they are read, so a caller that stops early reads no further.
        /// </summary>
        public static IEnumerable<T> BinaryOrderBy<T>(this IEnumerable<T> items, Func<T, bool> key)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            return BinaryOrderByIterator(items, key);
        }

        private static IEnumerable<T> BinaryOrderByIterator<T>(IEnumerable<T> items, Func<T, bool> key)
        {
            var keyedTrue = new List<T>();
            foreach (var item in items)
            {
                if (key(item))
                    keyedTrue.Add(item);
                else
                    yield return item;
            }
            foreach (var item in keyedTrue)
                yield return item;
        }

        /// <summary>Disposes each item; all are disposed even when one throws, the errors thrown together after.</summary>
        public static void DisposeItems<T>(this IEnumerable<T> items)
            where T : IDisposable
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            List<Exception> errors = null;
            foreach (var item in items.ToList())
            {
                try
                {
                    item?.Dispose();
                }
                catch (Exception e)
                {
                    (errors ?? (errors = new List<Exception>())).Add(e);
                }
            }
            if (errors != null)
                throw new AggregateException(errors);
        }

        /// <summary>
        /// Pairs the items of two sequences by key: each left item with each right item of its key,
        /// or with nothing; then the right items whose key no left item has, with nothing on the left.
        /// </summary>
        public static IEnumerable<Pair<Maybe<TLeft>, Maybe<TRight>>> FullOuterJoin<TLeft, TRight, TKey>(
            this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TKey> leftKey, Func<TRight, TKey> rightKey)
        {
            var rightByKey = right.ToLookup(rightKey);
            var leftKeys = new HashSet<TKey>();
            foreach (var leftItem in left)
            {
                var key = leftKey(leftItem);
                leftKeys.Add(key);
                var matches = rightByKey[key];
                if (!matches.Any())
                    yield return Tuples.Pair(Maybe<TLeft>.Return(leftItem), Maybe<TRight>.Empty);
                foreach (var rightItem in matches)
                    yield return Tuples.Pair(Maybe<TLeft>.Return(leftItem), Maybe<TRight>.Return(rightItem));
            }
            foreach (var group in rightByKey.Where(g => !leftKeys.Contains(g.Key)))
            {
                foreach (var rightItem in group)
                    yield return Tuples.Pair(Maybe<TLeft>.Empty, Maybe<TRight>.Return(rightItem));
            }
        }

        /// <summary>Whether both sequences hold the same distinct items, in any order: {A, B, C} and [C, A, B] are equal, [A, B] is not.</summary>
        public static bool SetEqual<T>(this IEnumerable<T> items, IEnumerable<T> other) =>
            new HashSet<T>(items).SetEquals(other);

        /// <summary>Whether some item stands more than once (by its default equality).</summary>
        public static bool HasDuplicates<T>(this IEnumerable<T> items)
        {
            var seen = new HashSet<T>();
            return items.Any(item => !seen.Add(item));
        }

        /// <summary>The first item that stands a second time in the sequence (by its default equality), or the default.</summary>
        public static T FirstDuplicateOrDefault<T>(this IEnumerable<T> items)
        {
            var seen = new HashSet<T>();
            return items.FirstOrDefault(item => !seen.Add(item));
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        /// <summary>Whether the sequence is there and has an item (the opposite of IsNullOrEmpty).</summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> items) => !items.IsNullOrEmpty();

        /// <summary>Whether the sequence has at least <paramref name="count"/> items (reads no further).</summary>
        public static bool AtLeast<T>(this IEnumerable<T> items, int count) => items.Take(count).Count() == count;

        /// <summary>Whether the sequence has no more than <paramref name="count"/> items (reads one past it at most).</summary>
        public static bool AtMost<T>(this IEnumerable<T> items, int count) => items.Take(count + 1).Count() <= count;

        /// <summary>
        /// The items in pages of pageSize items each, in source order; the last page may be
        /// shorter.
        /// </summary>
        public static IEnumerable<IReadOnlyList<T>> Paginate<T>(this IEnumerable<T> items, int pageSize)
        {
            if (pageSize <= 0)
                throw new ArgumentOutOfRangeException(nameof(pageSize));

            var page = new List<T>(pageSize);
            foreach (var item in items)
            {
                page.Add(item);
                if (page.Count == pageSize)
                {
                    yield return page;
                    page = new List<T>(pageSize);
                }
            }

            if (page.Count > 0)
                yield return page;
        }

        /// <summary>
        /// Each item selected, with the separator made from two neighbours between each pair of them
        /// (n items give 2n - 1 results).
        /// </summary>
        public static IEnumerable<TResult> SelectWithSeparator<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector,
            Func<T, T, TResult> separator)
        {
            var hasPrevious = false;
            var previous = default(T);
            foreach (var item in items)
            {
                if (hasPrevious)
                    yield return separator(previous, item);
                yield return selector(item);
                previous = item;
                hasPrevious = true;
            }
        }

        /// <summary>The items followed by the one item.</summary>
        public static IEnumerable<T> ContinueWith<T>(this IEnumerable<T> items, T item) => items.Concat(item.AsSequence());

        /// <summary>The items in chunksCount contiguous chunks of near-equal size, in source order.</summary>
        public static IEnumerable<IReadOnlyList<T>> Split<T>(this IReadOnlyList<T> items, int chunksCount)
        {
            var chunkSize = (items.Count + chunksCount - 1) / chunksCount;
            for (var start = 0; start < items.Count; start += chunkSize)
                yield return items.Skip(start).Take(chunkSize).ToList();
        }

        /// <summary>The items that match the predicate and the rest, each in source order.</summary>
        public static (List<T> Matched, List<T> NotMatched) Split<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            items.Split(predicate, out var matched, out var notMatched);
            return (matched, notMatched);
        }

        /// <inheritdoc cref="Split{T}(IEnumerable{T}, Func{T, bool})"/>
        public static void Split<T>(this IEnumerable<T> items, Func<T, bool> predicate, out List<T> matched, out List<T> notMatched)
        {
            matched = new List<T>();
            notMatched = new List<T>();
            foreach (var item in items)
            {
                (predicate(item) ? matched : notMatched).Add(item);
            }
        }

        /// <summary>The items of type TMatched and the rest, each in source order.</summary>
        public static void Split<T, TMatched>(this IEnumerable<T> items, out List<TMatched> matched, out List<T> notMatched)
            where TMatched : T
        {
            matched = new List<TMatched>();
            notMatched = new List<T>();
            foreach (var item in items)
            {
                if (item is TMatched match)
                {
                    matched.Add(match);
                }
                else
                {
                    notMatched.Add(item);
                }
            }
        }
    }
}
