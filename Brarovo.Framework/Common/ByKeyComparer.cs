using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Orders items by a key taken from each, in the key's default order or a given one.</summary>
    public sealed class ByKeyComparer<T, TKey> : IComparer<T>
    {
        private readonly Func<T, TKey> keySelector;
        private readonly IComparer<TKey> keyComparer;

        public ByKeyComparer(Func<T, TKey> keySelector)
            : this(keySelector, Comparer<TKey>.Default)
        {
        }

        /// <summary>Orders items by the key in the order <paramref name="keyComparer"/> gives.</summary>
        public ByKeyComparer(Func<T, TKey> keySelector, IComparer<TKey> keyComparer)
        {
            this.keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
            this.keyComparer = keyComparer ?? throw new ArgumentNullException(nameof(keyComparer));
        }

        public int Compare(T x, T y) => keyComparer.Compare(keySelector(x), keySelector(y));
    }
}
