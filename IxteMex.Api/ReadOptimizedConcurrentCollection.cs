/*
 * Copy-on-write list: Add and Remove build a new list under a lock and swap the reference. Readers
 * therefore enumerate an unchanging snapshot without locking, and each write costs a full copy.
 * Add accepts duplicates, and Remove drops every entry that is the same reference, since == on a
 * class-constrained T compares references. Count and a later enumeration may see different
 * snapshots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api
{
    /// <summary>
    /// thread-safe collection optimized for read operations: reads are lockless, writes are synchronized
    /// </summary>
    sealed class ReadOptimizedConcurrentCollection<T> : IReadOnlyList<T> where T : class
    {
        IReadOnlyList<T> innerList = Array.Empty<T>();

        readonly object syncObj = new object();

        public IEnumerator<T> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)innerList).GetEnumerator();
        }

        public int Count => innerList.Count;

        T IReadOnlyList<T>.this[int index] => innerList[index];

        public void Add(T item)
        {
            lock (syncObj)
            {
                innerList = new List<T>(innerList) { item };
            }
        }

        public void Remove(T item)
        {
            lock (syncObj)
            {
                innerList = innerList.Where(x => x != item).ToList();
            }
        }
    }
}
