using System;
using System.Collections.Concurrent;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Values made by a factory on first request for a key and kept, read without locking. Two threads
    /// asking for a new key at once may both run the factory; one result is kept for both.
    /// </summary>
    public sealed class ThreadSafeCache<TKey, TValue>
    {
        private readonly Func<TKey, TValue> factory;
        private readonly ConcurrentDictionary<TKey, TValue> values = new ConcurrentDictionary<TKey, TValue>();

        public ThreadSafeCache(Func<TKey, TValue> factory)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public TValue this[TKey key] => values.GetOrAdd(key, factory);
    }
}
