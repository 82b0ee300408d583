using System;
using System.Collections.Generic;

namespace IxteMex.Api
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// The selected value of the first item that matches, or the default of the result when none does.
        /// </summary>
        public static TResult FirstOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, bool> predicate, Func<T, TResult> selector)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            if (selector == null) throw new ArgumentNullException(nameof(selector));

            foreach (var item in items)
            {
                if (predicate(item))
                    return selector(item);
            }

            return default(TResult);
        }
    }
}
