// Stand-in for Wintellect.PowerCollections.OrderedDictionary<TKey, TValue>: a dictionary kept
// sorted by key, with live range views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly SortedDictionary<TKey, TValue> items = new SortedDictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            get => items[key];
            set => items[key] = value;
        }

        public ICollection<TKey> Keys => items.Keys;

        public ICollection<TValue> Values => items.Values;

        public int Count => items.Count;

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => false;

        /// <summary>Adds a new key; throws when the key is already there.</summary>
        public void Add(TKey key, TValue value) => items.Add(key, value);

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => items.Add(item.Key, item.Value);

        /// <summary>Adds or replaces every given pair.</summary>
        public void AddMany(IEnumerable<KeyValuePair<TKey, TValue>> keysAndValues)
        {
            foreach (var pair in keysAndValues)
                items[pair.Key] = pair.Value;
        }

        public bool ContainsKey(TKey key) => items.ContainsKey(key);

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) =>
            items.TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);

        public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);

        public bool Remove(TKey key) => items.Remove(key);

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) =>
            ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && items.Remove(item.Key);

        public void Clear() => items.Clear();

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        /// <summary>The pairs whose keys are above <paramref name="from"/> (or equal to it, when inclusive).</summary>
        public View RangeFrom(TKey from, bool fromInclusive) =>
            new View(this, key => Compare(key, from) > 0 || (fromInclusive && Compare(key, from) == 0));

        /// <summary>The pairs whose keys are below <paramref name="to"/> (or equal to it, when inclusive).</summary>
        public View RangeTo(TKey to, bool toInclusive) =>
            new View(this, key => Compare(key, to) < 0 || (toInclusive && Compare(key, to) == 0));

        /// <summary>The pairs whose keys lie between <paramref name="from"/> and <paramref name="to"/> (each end included when asked).</summary>
        public View Range(TKey from, bool fromInclusive, TKey to, bool toInclusive) =>
            new View(this, key => (Compare(key, from) > 0 || (fromInclusive && Compare(key, from) == 0))
                && (Compare(key, to) < 0 || (toInclusive && Compare(key, to) == 0)));

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private int Compare(TKey x, TKey y) => items.Comparer.Compare(x, y);

        /// <summary>A live, read-only view of the pairs whose keys lie in a range, in key order.</summary>
        public sealed class View : IEnumerable<KeyValuePair<TKey, TValue>>
        {
            private readonly OrderedDictionary<TKey, TValue> owner;
            private readonly Func<TKey, bool> inRange;

            internal View(OrderedDictionary<TKey, TValue> owner, Func<TKey, bool> inRange)
            {
                this.owner = owner;
                this.inRange = inRange;
            }

            public int Count => this.Count();

            public ICollection<TKey> Keys => this.Select(pair => pair.Key).ToList();

            public ICollection<TValue> Values => this.Select(pair => pair.Value).ToList();

            public bool ContainsKey(TKey key) => inRange(key) && owner.ContainsKey(key);

            public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => owner.items.Where(pair => inRange(pair.Key)).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
