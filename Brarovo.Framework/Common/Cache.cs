using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Values made by a factory on first request for a key and kept; safe across threads.</summary>
    public sealed class Cache<TKey, TValue>
    {
        private readonly Func<TKey, TValue> factory;
        private readonly Dictionary<TKey, TValue> values;

        /// <summary>Each value is made by TValue's parameterless constructor.</summary>
        public Cache()
            : this(key => Activator.CreateInstance<TValue>())
        {
        }

        public Cache(Func<TKey, TValue> factory, IEqualityComparer<TKey> comparer = null)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            values = new Dictionary<TKey, TValue>(comparer ?? EqualityComparer<TKey>.Default);
        }

        /// <summary>The value of the key, made on the first request; the factory runs once per key.</summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (values)
                {
                    if (!values.TryGetValue(key, out var value))
                    {
                        value = factory(key);
                        values.Add(key, value);
                    }
                    return value;
                }
            }
        }

        /// <summary>Drops every kept value; each key is made again on its next request.</summary>
        public void Invalidate()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }
}
