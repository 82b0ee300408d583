using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Comparers that take items as equal when a key taken from each is equal (by the key's default equality).</summary>
    public static class EqualityComparerByKey<T>
    {
        public static IEqualityComparer<T> Create<TKey>(Func<T, TKey> keySelector) => new KeyComparer<TKey>(keySelector);

        private sealed class KeyComparer<TKey> : IEqualityComparer<T>
        {
            private readonly Func<T, TKey> keySelector;
            private readonly IEqualityComparer<TKey> keyComparer = EqualityComparer<TKey>.Default;

            public KeyComparer(Func<T, TKey> keySelector)
            {
                this.keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
            }

            public bool Equals(T x, T y) => keyComparer.Equals(keySelector(x), keySelector(y));

            public int GetHashCode(T obj) => keyComparer.GetHashCode(keySelector(obj));
        }
    }
}
