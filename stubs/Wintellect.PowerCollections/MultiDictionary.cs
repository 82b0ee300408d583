// Stand-in for Wintellect.PowerCollections.MultiDictionary<TKey, TValue>: a dictionary that maps
// each key to a collection of values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public class MultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();
        private readonly bool allowDuplicateValues;

        /// <param name="allowDuplicateValues">Whether one key may hold the same value more than once.</param>
        public MultiDictionary(bool allowDuplicateValues)
        {
            this.allowDuplicateValues = allowDuplicateValues;
        }

        /// <summary>
        /// A live collection of the values of <paramref name="key"/>; empty when the key is absent.
        /// Adding to it adds to the dictionary.
        /// </summary>
        public ICollection<TValue> this[TKey key] => new ValuesOfKey(this, key);

        /// <summary>The number of keys.</summary>
        public int Count => items.Count;

        public ICollection<TKey> Keys => items.Keys;

        /// <summary>Every value of every key.</summary>
        public ICollection<TValue> Values => items.Values.SelectMany(values => values).ToList();

        /// <summary>Adds a value to a key. Without duplicates, a value the key already has is not added again.</summary>
        public void Add(TKey key, TValue value)
        {
            if (!items.TryGetValue(key, out var values))
                items.Add(key, values = new List<TValue>());
            if (allowDuplicateValues || !values.Contains(value))
                values.Add(value);
        }

        public void AddMany(TKey key, IEnumerable<TValue> values)
        {
            foreach (var value in values)
                Add(key, value);
        }

        /// <summary>Removes one value of a key; a key left with no value goes too.</summary>
        public bool Remove(TKey key, TValue value)
        {
            if (!items.TryGetValue(key, out var values) || !values.Remove(value))
                return false;
            if (values.Count == 0)
                items.Remove(key);
            return true;
        }

        /// <summary>Removes a key with all its values.</summary>
        public bool Remove(TKey key) => items.Remove(key);

        public bool ContainsKey(TKey key) => items.ContainsKey(key);

        public bool Contains(TKey key, TValue value) => items.TryGetValue(key, out var values) && values.Contains(value);

        public void Clear() => items.Clear();

        public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator() =>
            items.Keys.ToList().Select(key => new KeyValuePair<TKey, ICollection<TValue>>(key, this[key])).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private sealed class ValuesOfKey : ICollection<TValue>
        {
            private readonly MultiDictionary<TKey, TValue> owner;
            private readonly TKey key;

            public ValuesOfKey(MultiDictionary<TKey, TValue> owner, TKey key)
            {
                this.owner = owner;
                this.key = key;
            }

            private IList<TValue> Current => owner.items.TryGetValue(key, out var values) ? values : (IList<TValue>)new TValue[0];

            public int Count => Current.Count;

            public bool IsReadOnly => false;

            public void Add(TValue item) => owner.Add(key, item);

            public bool Remove(TValue item) => owner.Remove(key, item);

            public void Clear() => owner.Remove(key);

            public bool Contains(TValue item) => Current.Contains(item);

            public void CopyTo(TValue[] array, int arrayIndex) => Current.CopyTo(array, arrayIndex);

            public IEnumerator<TValue> GetEnumerator() => Current.ToList().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
