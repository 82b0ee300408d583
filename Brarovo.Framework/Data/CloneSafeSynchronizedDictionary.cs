using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brarovo.Framework.Data
{
    /// <summary>A dictionary that many threads may use at once, copied with the entity that holds it.</summary>
    public class CloneSafeSynchronizedDictionary<TKey, TValue> : ConcurrentDictionary<TKey, TValue>, ICloneableDictionary<TKey, TValue>
    {
        public CloneSafeSynchronizedDictionary()
        {
        }

        public CloneSafeSynchronizedDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection)
            : base(collection)
        {
        }

        public ICloneableDictionary<TKey, TValue> Clone() => new CloneSafeSynchronizedDictionary<TKey, TValue>(ToArray());

        public IDictionary<TKey, TValue> AsReadOnly() =>
            new ReadOnlyDictionary<TKey, TValue>(ToArray().ToDictionary(p => p.Key, p => p.Value));
    }
}
