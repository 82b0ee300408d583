// Stand-in for Wintellect.PowerCollections.Algorithms: the static helpers the project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public static class Algorithms
    {
        /// <summary>A read-only wrapper over the dictionary (null for null); writes through it throw.</summary>
        public static IDictionary<TKey, TValue> ReadOnly<TKey, TValue>(IDictionary<TKey, TValue> dictionary) =>
            dictionary == null ? null : new ReadOnlyDictionary<TKey, TValue>(dictionary);

        public static IComparer<T> GetComparerFromComparison<T>(Comparison<T> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException(nameof(comparison));
            return Comparer<T>.Create(comparison);
        }

        /// <summary>
        /// Searches a list sorted by <paramref name="comparison"/>. Returns how many items equal
        /// <paramref name="item"/>; <paramref name="index"/> is the first of them, or where the item
        /// would be inserted to keep the order.
        /// </summary>
        public static int BinarySearch<T>(IList<T> list, T item, Comparison<T> comparison, out int index)
        {
            int low = 0, high = list.Count;
            while (low < high)
            {
                var middle = low + (high - low) / 2;
                if (comparison(list[middle], item) < 0)
                    low = middle + 1;
                else
                    high = middle;
            }

            index = low;
            var end = low;
            while (end < list.Count && comparison(list[end], item) == 0)
                end++;
            return end - low;
        }

        /// <summary>The same search over a list sorted by <paramref name="comparer"/>.</summary>
        public static int BinarySearch<T>(IList<T> list, T item, IComparer<T> comparer, out int index)
        {
            if (comparer == null)
                throw new ArgumentNullException(nameof(comparer));
            return BinarySearch(list, item, comparer.Compare, out index);
        }

        /// <summary>Sorts the list in place, keeping the order of equal items.</summary>
        public static void SortInPlace<T>(IList<T> list, IComparer<T> comparer)
        {
            var sorted = list.OrderBy(item => item, comparer).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(list[i], sorted[i]))
                    list[i] = sorted[i];
            }
        }

        /// <summary>Compares collections item by item, in order, with the given item comparer.</summary>
        public static IEqualityComparer<IEnumerable<T>> GetCollectionEqualityComparer<T>(IEqualityComparer<T> equalityComparer) =>
            new CollectionEqualityComparer<T>(equalityComparer);

        private sealed class CollectionEqualityComparer<T> : IEqualityComparer<IEnumerable<T>>
        {
            private readonly IEqualityComparer<T> itemComparer;

            public CollectionEqualityComparer(IEqualityComparer<T> itemComparer)
            {
                this.itemComparer = itemComparer ?? throw new ArgumentNullException(nameof(itemComparer));
            }

            public bool Equals(IEnumerable<T> x, IEnumerable<T> y) =>
                ReferenceEquals(x, y) || (x != null && y != null && x.SequenceEqual(y, itemComparer));

            public int GetHashCode(IEnumerable<T> collection)
            {
                if (collection == null)
                    return 0;
                var hash = 17;
                foreach (var item in collection)
                    hash = unchecked(hash * 31 + (item == null ? 0 : itemComparer.GetHashCode(item)));
                return hash;
            }
        }
    }
}
