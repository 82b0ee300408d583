using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// A list that many threads may use at once: every call takes the list's lock, and enumeration
    /// and <see cref="AsReadOnly"/> walk a copy, so a change made meanwhile does not break them.
    /// </summary>
    public class CloneSafeSynchronizedList<T> : ICloneableList<T>
    {
        private readonly List<T> items;

        public CloneSafeSynchronizedList()
        {
            items = new List<T>();
        }

        public CloneSafeSynchronizedList(IEnumerable<T> collection)
        {
            items = new List<T>(collection);
        }

        protected object SyncRoot => items;

        public int Count
        {
            get { lock (items) return items.Count; }
        }

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get { lock (items) return items[index]; }
            set { lock (items) items[index] = value; }
        }

        public void Add(T item)
        {
            lock (items) items.Add(item);
        }

        public void Insert(int index, T item)
        {
            lock (items) items.Insert(index, item);
        }

        public bool Remove(T item)
        {
            lock (items) return items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            lock (items) items.RemoveAt(index);
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        public bool Contains(T item)
        {
            lock (items) return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            lock (items) return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (items) items.CopyTo(array, arrayIndex);
        }

        public ReadOnlyCollection<T> AsReadOnly() => new ReadOnlyCollection<T>(ToArray());

        public virtual ICloneableList<T> Clone() => new CloneSafeSynchronizedList<T>(ToArray());

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)ToArray()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected T[] ToArray()
        {
            lock (items) return items.ToArray();
        }
    }
}
