// Stand-in for Wintellect.PowerCollections.OrderedSet<T>: a set kept sorted by the default comparer.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public class OrderedSet<T> : ICollection<T>
    {
        private readonly SortedSet<T> items;

        public OrderedSet()
        {
            items = new SortedSet<T>();
        }

        public OrderedSet(IEnumerable<T> collection)
        {
            items = new SortedSet<T>(collection);
        }

        public int Count => items.Count;

        bool ICollection<T>.IsReadOnly => false;

        public bool Add(T item) => items.Add(item);

        void ICollection<T>.Add(T item) => items.Add(item);

        public bool Contains(T item) => items.Contains(item);

        public bool Remove(T item) => items.Remove(item);

        public void Clear() => items.Clear();

        /// <summary>True when both sets hold the same items.</summary>
        public bool IsEqualTo(OrderedSet<T> otherSet) => items.SetEquals(otherSet.items);

        /// <summary>
        /// The items between from and to, in order; each bound is in or out as its flag says.
        /// Empty when from is above to.
        /// </summary>
        public IEnumerable<T> Range(T from, bool fromInclusive, T to, bool toInclusive)
        {
            var comparer = items.Comparer;
            if (comparer.Compare(from, to) > 0)
                return new T[0];
            return items.GetViewBetween(from, to).Where(item =>
                (fromInclusive || comparer.Compare(item, from) != 0) && (toInclusive || comparer.Compare(item, to) != 0));
        }

        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
