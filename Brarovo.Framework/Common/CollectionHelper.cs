using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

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

        /// <summary>Inserts the items of <paramref name="source"/> at <paramref name="index"/>, keeping their order.</summary>
        public static void InsertRange<TItem, TSource>(this IList<TItem> target, int index, IEnumerable<TSource> source)
            where TSource : TItem
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            foreach (var item in new List<TSource>(source))
                target.Insert(index++, item);
        }

        /// <summary>A read-only view of the list (not a copy: later changes to the list show through).</summary>
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IList<T> list) => new ReadOnlyCollection<T>(list);

        /// <summary>Takes out every item that matches; returns how many were taken out.</summary>
        public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));
            if (match == null)
                throw new ArgumentNullException(nameof(match));
            var removed = 0;
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i]))
                {
                    list.RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }

        /// <summary>Takes each of the items out of the collection (the first equal one each time); returns how many were taken out.</summary>
        public static int RemoveAll<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            var removed = 0;
            foreach (var item in new List<T>(items))
            {
                if (target.Remove(item))
                    removed++;
            }
            return removed;
        }

        /// <summary>Takes each of the items out of the collection (the first equal one each time).</summary>
        public static void Remove<TItem>(this ICollection<TItem> target, IEnumerable<TItem> items)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            foreach (var item in new List<TItem>(items))
                target.Remove(item);
        }

        /// <summary>Takes the item out of the collection and disposes it (if it is disposable).</summary>
        public static void RemoveAndDispose<T>(this ICollection<T> collection, T item)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            collection.Remove(item);
            (item as IDisposable)?.Dispose();
        }

        /// <summary>Takes each of the items out of the collection and disposes it.</summary>
        public static void RemoveAndDispose<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            foreach (var item in new List<T>(items))
                collection.RemoveAndDispose(item);
        }

        /// <summary>Disposes every item that is disposable, then empties the collection.</summary>
        public static void DisposeItemsAndClear<T>(this ICollection<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            foreach (var item in new List<T>(collection))
                (item as IDisposable)?.Dispose();
            collection.Clear();
        }
    }
}
