using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    public static class CollectionHelper
    {
        /// <summary>Makes the collection hold the items of <paramref name="source"/>, in their order, and nothing else.</summary>
        public static void Set<TItem, TSource>(this ICollection<TItem> target, IEnumerable<TSource> source)
            where TSource : TItem
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // The source may be a view of the target, so it is read before the target is cleared.
            var items = new List<TSource>(source);
            target.Clear();
            foreach (var item in items)
                target.Add(item);
        }
    }
}
