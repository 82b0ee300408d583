using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    public static class EnumerableUnionExtensions
    {
        /// <summary>
        /// The items of both sequences, each key once: the first item of a key is kept, in source order.
        /// </summary>
        public static IEnumerable<T> Union<T, TKey>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, TKey> keySelector) =>
            first.Union(second, EqualityComparerByKey<T>.Create(keySelector));
    }
}
