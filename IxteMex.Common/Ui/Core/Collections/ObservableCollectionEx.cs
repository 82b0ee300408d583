/*
 * Extends ObservableCollection with batched updates, a main-thread check on every change, a
 * read-only wrapper and a view that listens weakly. While a transaction from InTransaction is
 * open, the overridden OnCollectionChanged and OnPropertyChanged suppress all notifications. When
 * its last handle is disposed, Count, Item[] and one Reset are raised. AddRange, RemoveRange and
 * Set run inside such a transaction, and ReadOnlyWrapper forwards reads and events while rejecting
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Represent dynamic data collection that provides notifications when items get added, removed.
    /// </summary>
    /// <typeparam name="T">Type of collection items</typeparam>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, ICollectionViewFactory
    {
        // Несколько изменений в рамках одной транзакции объединяются в одно изменение в конце транзакции.
        // Мы позволяем вкладывать транзакции, поэтому RefCountDisposable нам подходит.
        private static readonly PropertyChangedEventArgs CountPropertyChangedEventArgs = new PropertyChangedEventArgs("Count");
        /// <summary>
        /// These static event args are reused for every notification of that property.
        /// </summary>
        private static readonly PropertyChangedEventArgs IndexerPropertyChangedEventArgs = new PropertyChangedEventArgs("Item[]");
        /// <summary>
        /// Raised after each collection change outside a transaction, so a binding on Self sees a
        /// change.
        /// </summary>
        private static readonly PropertyChangedEventArgs SelfPropertyChangedEventArgs = new PropertyChangedEventArgs("Self");
        /// <summary>
        /// Non-null exactly while a transaction is open; nested calls share it.
        /// </summary>
        private RefCountDisposable transaction;

        /// <summary>
        /// Created on first use of ReadOnlyView and reused afterwards.
        /// </summary>
        private ReadOnlyWrapper readOnlyWrapper;

        #region Constructors

        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection)
            : base(collection)
        {
        }
        #endregion

        /// <summary>
        /// Self-local (for local ObservableCollectionEx does not process UpdateSourceTrigger.PropertyChanged)
        /// </summary>
        public ObservableCollectionEx<T> Self
        {
            get { return this; }
        }

        public IReadOnlyObservableCollection<T> ReadOnlyView
        {
            get { return readOnlyWrapper ?? (readOnlyWrapper = new ReadOnlyWrapper(this)); }
        }

        private bool IsInTransaction
        {
            get { return transaction != null; }
        }

        /// <summary>
        /// Returns a handle; the transaction ends once every handle given out is disposed. Example:
        /// an outer and a nested call each get a handle; disposing the nested one does nothing, and
        /// disposing the outer one raises Count, Item[] and Reset once.
        /// </summary>
        public IDisposable InTransaction()
        {
            if (transaction != null)
            {
                // Nested call: another dependent handle on the transaction already open.
                return transaction.GetDisposable();
            }

            // Если транзакции нет, то открываем новую
            transaction = new RefCountDisposable(Disposable.Create(() =>
            {
                // Cleared first, because while it is set the overrides below swallow the
                // notifications that follow.
                transaction = null;
                OnPropertyChanged(CountPropertyChangedEventArgs);
                OnPropertyChanged(IndexerPropertyChangedEventArgs);
                // One Reset stands for all the individual changes, none of which were raised.
                OnCollectionChanged(NotifyCollectionChanged.Reset);
            }));
            // Используем using, т.к. уже транзакция выше на единицу больше
            using (transaction)
            {
                // Возвращаем последнюю копию транзакции
                return transaction.GetDisposable();
            }
        }

        protected override void ClearItems()
        {
            // Each change path checks the calling thread through the dispatcher resolved from the
            // container before the list is touched.
            DiHelper.Container.Resolve<IMainThreadDispatcher>().VerifyAccess();
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            DiHelper.Container.Resolve<IMainThreadDispatcher>().VerifyAccess();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            DiHelper.Container.Resolve<IMainThreadDispatcher>().VerifyAccess();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            DiHelper.Container.Resolve<IMainThreadDispatcher>().VerifyAccess();
            base.SetItem(index, item);
        }

        #region Custom methods
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // All items go in under one transaction, so listeners get one Reset rather than one
            // Add per item.
            using (InTransaction())
            {
                CollectionHelper.AddRange<T, T>(this, collection);
            }
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            using (InTransaction())
            {
                CollectionHelper.Remove<T>(this, collection);
            }
        }

        public void Set(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            using (InTransaction())
            {
                CollectionHelper.Set<T, T>(this, collection);
            }
        }

        #endregion

        /// <summary>
        /// Outside a transaction each change also raises PropertyChanged for Self; inside one,
        /// nothing is raised here.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!IsInTransaction)
            {
                base.OnCollectionChanged(e);
                base.OnPropertyChanged(SelfPropertyChangedEventArgs);
            }
        }

        /// <summary>
        /// Count and Item[] changes are dropped during a transaction and raised once when it ends.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!IsInTransaction)
            {
                base.OnPropertyChanged(e);
            }
        }

        /// <summary>
        /// WPF asks an ICollectionViewFactory for its default view, so views bound to this
        /// collection are ListCollectionViewEx instances with weak change subscriptions.
        /// </summary>
        public ICollectionView CreateView()
        {
            return new ListCollectionViewEx(this);
        }

        /// <summary>
        /// Read-only face over the source: reads go to the source, each mutating member throws
        /// NotSupportedException, and events are re-raised with the wrapper as sender.
        /// </summary>
        private sealed class ReadOnlyWrapper : IReadOnlyObservableCollection<T>, ICollectionViewFactory, IList<T>, IList
        {
            #region Private fields
            private readonly ObservableCollectionEx<T> source;
            private NotifyCollectionChangedEventHandler collectionChanged;
            private PropertyChangedEventHandler propertyChanged;

            #endregion

            #region Constructor

            public ReadOnlyWrapper(ObservableCollectionEx<T> source)
            {
                this.source = source;
            }
            #endregion

            #region Public properties

            public IReadOnlyObservableCollection<T> Self
            {
                get { return this; }
            }

            #endregion
            #region Events

            public event NotifyCollectionChangedEventHandler CollectionChanged
            {
                add
                {
                    // The source handler is attached when the first subscriber arrives and
                    // detached when the last one leaves, so the source does not reference an
                    // unobserved wrapper.
                    if (collectionChanged == null)
                    {
                        source.CollectionChanged += OnSourceCollectionChanged;
                    }
                    collectionChanged += value;
                }
                remove
                {
                    collectionChanged -= value;
                    if (collectionChanged == null)
                    {
                        source.CollectionChanged -= OnSourceCollectionChanged;
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    // Same attach-on-first and detach-on-last scheme as CollectionChanged.
                    if (propertyChanged == null)
                    {
                        source.PropertyChanged += OnSourcePropertyChanged;
                    }
                    propertyChanged += value;
                }
                remove
                {
                    propertyChanged -= value;
                    if (propertyChanged == null)
                    {
                        source.PropertyChanged -= OnSourcePropertyChanged;
                    }
                }
            }

            public ICollectionView CreateView()
            {
                // The view is built over the source itself, not over this wrapper.
                return source.CreateView();
            }

            #endregion
            #region Event handlers

            private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
            {
                if (collectionChanged != null)
                {
                    collectionChanged(this, args);
                }
            }

            private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                if (propertyChanged != null)
                {
                    propertyChanged(this, args);
                }
            }

            #endregion
            #region Implementation of IEnumerable

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            #region Implementation of IEnumerable<out T>

            public IEnumerator<T> GetEnumerator()
            {
                return source.GetEnumerator();
            }

            #endregion

            #region Non-implemented stuff

            public void Add(T item)
            {
                throw new NotSupportedException();
            }

            public int Add(object value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-null value of another type;
            /// IndexOf(object) casts the same way.
            /// </summary>
            public bool Contains(object value)
            {
                return Contains((T)value);
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public int IndexOf(object value)
            {
                return IndexOf((T)value);
            }

            public void Insert(int index, object value)
            {
                throw new NotSupportedException();
            }

            public void Remove(object value)
            {
                throw new NotSupportedException();
            }

            public bool Contains(T item)
            {
                return source.Contains(item);
            }

            public void CopyTo(T[] array, int arrayIndex)
            {
                source.CopyTo(array, arrayIndex);
            }

            public bool Remove(T item)
            {
                throw new NotSupportedException();
            }

            public void CopyTo(Array array, int index)
            {
                // The items are copied into the passed array through the non-generic collection.
                ((ICollection)source).CopyTo(array, index);
            }
            #endregion

            #region Implementation of IReadOnlyCollection<out T>

            public int Count
            {
                get { return source.Count; }
            }

            /// <summary>
            /// A separate lock object of the wrapper, not the source's SyncRoot.
            /// </summary>
            public object SyncRoot { get; } = new object();

            public bool IsSynchronized
            {
                get { return false; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// The source can still grow or shrink, so the size is not fixed; IsReadOnly only
            /// reflects that this wrapper refuses changes.
            /// </summary>
            public bool IsFixedSize
            {
                get { return false; }
            }

            #endregion

            #region Implementation of IReadOnlyList<out T>

            public int IndexOf(T item)
            {
                return source.IndexOf(item);
            }

            public void Insert(int index, T item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            object IList.this[int index]
            {
                get { return source[index]; }
                set { throw new NotSupportedException(); }
            }

            public T this[int index]
            {
                get { return source[index]; }
                set { throw new NotSupportedException(); }
            }

            #endregion
        }
    }
}
