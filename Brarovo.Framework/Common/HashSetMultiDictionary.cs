using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// A dictionary of sets: each key holds its values once each. A key with no values left is
    /// removed; an absent key gives an empty set.
    /// </summary>
    public sealed class HashSetMultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, HashSet<TValue>> sets = new Dictionary<TKey, HashSet<TValue>>();

        public IEnumerable<TKey> Keys => sets.Keys;

        public IEnumerable<TValue> this[TKey key] =>
            sets.TryGetValue(key, out var set) ? set : new TValue[0];

        public bool ContainsKey(TKey key) => sets.ContainsKey(key);

        /// <summary>False when the key already held the value.</summary>
        public bool Add(TKey key, TValue value)
        {
            if (!sets.TryGetValue(key, out var set))
            {
                set = new HashSet<TValue>();
                sets.Add(key, set);
            }

            return set.Add(value);
        }

        public bool Remove(TKey key, TValue value)
        {
            if (!sets.TryGetValue(key, out var set) || !set.Remove(value))
            {
                return false;
            }

            if (set.Count == 0)
            {
                sets.Remove(key);
            }

            return true;
        }
    }
}
