using System;
using System.Collections;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// A set that counts how many times each item is in it; an item whose count falls to 0 leaves it.
    /// Enumerating gives each item once.
    /// </summary>
    public sealed class CountingHashSet<T> : IEnumerable<T>
    {
        private readonly Dictionary<T, int> counts;

        public CountingHashSet()
            : this(null)
        {
        }

        /// <param name="comparer">The comparer of the items; null for the default one.</param>
        public CountingHashSet(IEqualityComparer<T> comparer)
        {
            counts = new Dictionary<T, int>(comparer ?? EqualityComparer<T>.Default);
        }

        public bool Contains(T item) => counts.ContainsKey(item);

        public int CountOf(T item) => counts.TryGetValue(item, out var count) ? count : 0;

        /// <summary>Adds the item once more; gives its new count.</summary>
        public int AddOne(T item) => Add(item, 1);

        /// <summary>Takes the item once; gives its new count.</summary>
        public int RemoveOne(T item) => Remove(item, 1);

        public int Add(T item, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), count, "The count cannot be negative.");
            var newCount = CountOf(item) + count;
            if (newCount > 0)
                counts[item] = newCount;
            return newCount;
        }

        /// <summary>Takes the item <paramref name="count"/> times, no further than to 0; gives its new count.</summary>
        public int Remove(T item, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), count, "The count cannot be negative.");
            var newCount = Math.Max(CountOf(item) - count, 0);
            if (newCount > 0)
                counts[item] = newCount;
            else
                counts.Remove(item);
            return newCount;
        }

        /// <summary>Takes the item out whatever its count.</summary>
        public bool Remove(T item) => counts.Remove(item);

        public void Clear() => counts.Clear();

        public IEnumerator<T> GetEnumerator() => counts.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
