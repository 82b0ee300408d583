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

        /// <summary>Adds the items of <paramref name="source"/> in their order.</summary>
        public static void AddRange<TItem, TSource>(this ICollection<TItem> target, IEnumerable<TSource> source)
            where TSource : TItem
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            foreach (var item in new List<TSource>(source))
                target.Add(item);
        }

        /// <summary>Takes each of the items out of the collection (the first equal one each time).</summary>
        public static void Remove<TItem>(ICollection<TItem> target, IEnumerable<TItem> items)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            foreach (var item in new List<TItem>(items))
                target.Remove(item);
        }
    }
}
