using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Orders items by a key taken from each, in the key's default order.</summary>
    public sealed class ByKeyComparer<T, TKey> : IComparer<T>
    {
        private readonly Func<T, TKey> keySelector;
        private readonly IComparer<TKey> keyComparer = Comparer<TKey>.Default;

        public ByKeyComparer(Func<T, TKey> keySelector)
        {
            this.keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
        }

        public int Compare(T x, T y) => keyComparer.Compare(keySelector(x), keySelector(y));
    }
}
