using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Реализация IReadOnlyObservableCollection. Для реализации IList, чтобы предоставить возможность коллекции расширяться, достаточно унаследоваться от этой реализации.
    /// </summary>
    public abstract class ReadOnlyObservableCollectionBase<T> : IList, IReadOnlyObservableCollection<T>, ICollectionViewFactory
    {
        /// <summary>
        /// Static argument instances avoid allocating new args on every collection change.
        /// </summary>
        private static readonly PropertyChangedEventArgs CountPropertyChangedEventArgs = new PropertyChangedEventArgs("Count");
        private static readonly PropertyChangedEventArgs IndexerPropertyChangedEventArgs = new PropertyChangedEventArgs("Item[]");
        /// <summary>
        /// "Self" changes on every collection change, so bindings to Self re-evaluate whenever the
        /// contents change.
        /// </summary>
        private static readonly PropertyChangedEventArgs SelfPropertyChangedEventArgs = new PropertyChangedEventArgs("Self");

        /// <summary>
        /// Base class that turns CollectionChanged into Count, Item[] and Self property
        /// notifications and implements the non-generic IList as read-only.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Get the number of objects of type T in the current ROC.
        /// </summary>
        public abstract int Count { get; }

        #region IReadOnlyObservableCollection implementation

        /// <summary>
        /// The only place any INotifyCollectionChanged.CollectionChanged event should be raised from.
        /// </summary>
        public abstract event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Returns an IEnumerator of type T over this ROC.
        /// </summary>
        public abstract IEnumerator<T> GetEnumerator();

        /// <summary>
        /// Returns whether the ROC is entirely read-only, or if there is some flexibility.
        /// </summary>
        /// <value>Always true.</value>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Get the specified object of type T in the current ROC.
        /// </summary>
        /// <exception cref="NotSupportedException">Collection is readonly</exception>
        public T this[int index]
        {
            get { return GetItem(index); }
            set { throw GetReadOnlyException(); }
        }

        protected abstract T GetItem(int index);

        public abstract bool Contains(T item);

        protected abstract void CopyTo(Array array, int index);

        protected abstract object GetSyncRoot();

        public abstract int IndexOf(T item);

        public IReadOnlyObservableCollection<T> Self
        {
            get { return this; }
        }

        #endregion IReadOnlyObservableCollection implementation

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The base listens to CollectionChanged only while PropertyChanged has
                // subscribers, so derived classes that subscribe lazily are not kept attached
                // without need.
                if (this.propertyChanged == null)
                {
                    this.CollectionChanged += OnCollectionChanged;
                }
                this.propertyChanged += value;
            }
            remove
            {
                this.propertyChanged -= value;
                // Detaches once the last property handler has gone.
                if (this.propertyChanged == null)
                {
                    this.CollectionChanged -= OnCollectionChanged;
                }
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (this.propertyChanged != null && IsCountPropertyChangedEventRequired(args))
            {
                this.propertyChanged(this, CountPropertyChangedEventArgs);
            }

            if (this.propertyChanged != null) //indexer always changes, regardless of type
            {
                this.propertyChanged(this, IndexerPropertyChangedEventArgs);
            }

            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, SelfPropertyChangedEventArgs);
            }
        }

        private static bool IsCountPropertyChangedEventRequired(NotifyCollectionChangedEventArgs args)
        {
            // Count не меняется при Move, всегда одинаков
            if (args.Action == NotifyCollectionChangedAction.Move)
            {
                return false;
            }
            // При замене отдельных элементов в более-менее сложных случаях можно редиректить Indexer, но Count будет стабилен, и не надо его дергать
            return args.Action != NotifyCollectionChangedAction.Replace || args.OldItems.Count != args.NewItems.Count;
        }

        #endregion

        #region IList implementation (just covers up for IReadOnlyObservableCollection)
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Creates a view.
        /// </summary>
        public ICollectionView CreateView()
        {
            // Lets WPF wrap this collection in ListCollectionViewEx instead of its default view.
            return new ListCollectionViewEx(this);
        }

        void IList.Clear()
        {
            throw GetReadOnlyException();
        }

        void IList.RemoveAt(int index)
        {
            throw GetReadOnlyException();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            CopyTo(array, index);
        }

        object ICollection.SyncRoot
        {
            get { return GetSyncRoot(); }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            throw GetReadOnlyException();
        }

        bool IList.Contains(object value)
        {
            return IsCompatibleObject(value) && this.Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return IsCompatibleObject(value) ? this.IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            throw GetReadOnlyException();
        }

        void IList.Remove(object value)
        {
            throw GetReadOnlyException();
        }

        object IList.this[int index]
        {
            get { return GetItem(index); }
            set { throw GetReadOnlyException(); }
        }

        bool IList.IsFixedSize
        {
            // Reports a variable size because the contents change through the source, even though
            // callers cannot modify the collection.
            get { return false; }
        }

        protected static NotSupportedException GetReadOnlyException()
        {
            return new NotSupportedException("Collection is readonly");
        }
        
        private static bool IsCompatibleObject(object value)
        {
            if (value is T)
            {
                return true;
            }
            // Null is accepted only when T can hold null, so IList.Contains(null) on a value type
            // returns false instead of failing on the cast.
            return value == null && default(T) == null;
        }

        #endregion
    }
}
