using System.Collections;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// A dictionary of lists: each key holds its values in the order added, repeats kept. Reading an
    /// absent key stores an empty list for it and gives that list, so callers can fill it in place.
    /// </summary>
    public sealed class ListMultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, List<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> lists = new Dictionary<TKey, List<TValue>>();

        public List<TValue> this[TKey key]
        {
            get
            {
                if (!lists.TryGetValue(key, out var list))
                {
                    list = new List<TValue>();
                    lists.Add(key, list);
                }

                return list;
            }
        }

        public void Add(TKey key, TValue value) => this[key].Add(value);

        public void Clear() => lists.Clear();

        public IEnumerator<KeyValuePair<TKey, List<TValue>>> GetEnumerator() => lists.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
