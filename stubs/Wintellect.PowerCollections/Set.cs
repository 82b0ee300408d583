// Stand-in for Wintellect.PowerCollections.Set<T>: an unordered set of distinct items.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class Set<T> : ICollection<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        public int Count => items.Count;

        bool ICollection<T>.IsReadOnly => false;

        /// <summary>Adds the item; returns false when it was already there.</summary>
        public bool Add(T item) => items.Add(item);

        void ICollection<T>.Add(T item) => items.Add(item);

        public bool Contains(T item) => items.Contains(item);

        public bool Remove(T item) => items.Remove(item);

        public void Clear() => items.Clear();

        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
