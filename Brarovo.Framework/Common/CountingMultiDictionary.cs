using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// A dictionary of counted values per key: a value added n times under a key stays until it is
    /// removed n times; a key whose last value leaves goes with it.
    /// </summary>
    public sealed class CountingMultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, CountingHashSet<TValue>> items = new Dictionary<TKey, CountingHashSet<TValue>>();

        /// <summary>The number of keys that hold at least one value.</summary>
        public int Count => items.Count;

        /// <summary>Adds the value once more under the key; gives its new count there.</summary>
        public int AddOne(TKey key, TValue value)
        {
            if (!items.TryGetValue(key, out var values))
                items.Add(key, values = new CountingHashSet<TValue>());
            return values.AddOne(value);
        }

        /// <summary>Takes the value once from under the key; gives its new count there.</summary>
        public int RemoveOne(TKey key, TValue value)
        {
            if (!items.TryGetValue(key, out var values))
                return 0;
            var count = values.RemoveOne(value);
            if (!values.Any())
                items.Remove(key);
            return count;
        }

        /// <summary>A copy of the values under the key, each once; empty when the key holds none.</summary>
        public IList<TValue> Get(TKey key)
        {
            return items.TryGetValue(key, out var values) ? new List<TValue>(values) : Array.Empty<TValue>();
        }
    }
}
