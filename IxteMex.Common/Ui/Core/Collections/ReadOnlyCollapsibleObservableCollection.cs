/*
 * Presents a source list as a read-only observable collection that looks empty while collapsed and
 * mirrors the source while expanded. Every read member checks IsExpanded first, so a collapsed
 * instance reports Count 0, IndexOf -1 and an empty enumeration. Source change events reach this
 * collection's subscribers only while it is expanded and has at least one subscriber. The
 * subscription to the source is attached or detached whenever either of those conditions changes.
 * Toggling IsExpanded raises a Reset so subscribers re-read the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.Core.Collections
{
    public sealed class ReadOnlyCollapsibleObservableCollection<T> : ReadOnlyObservableCollectionBase<T>
    {
        private readonly IReadOnlyList<T> source;
        /// <summary>
        /// Holds the same object as source, under its event interface; Create passes its one
        /// argument for both.
        /// </summary>
        private readonly INotifyCollectionChanged sourceCollectionChanged;
        private bool isExpanded;

        /// <summary>
        /// These are the subscribers to CollectionChanged. The source subscription exists only
        /// while this list is non-empty and the collection is expanded.
        /// </summary>
        private readonly List<NotifyCollectionChangedEventHandler> collectionChangedHandlers =
            new List<NotifyCollectionChangedEventHandler>();

        /// <summary>
        /// The IList constraint lets CopyTo and GetSyncRoot cast the source to IList and
        /// ICollection.
        /// </summary>
        public static ReadOnlyCollapsibleObservableCollection<T> Create<TCollection>(TCollection source)
            where TCollection : class, IReadOnlyList<T>, IList, INotifyCollectionChanged
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return new ReadOnlyCollapsibleObservableCollection<T>(source, source);
        }

        private ReadOnlyCollapsibleObservableCollection(IReadOnlyList<T> source, INotifyCollectionChanged sourceCollectionChanged)
        {
            this.source = source;
            this.sourceCollectionChanged = sourceCollectionChanged;
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers are called on a snapshot from ToArray, so a handler that subscribes or
            // unsubscribes during dispatch does not alter the list being walked. The sender
            // becomes this collection while the source's event args pass through unchanged, which
            // holds because the expanded view has the source's indexes.
            collectionChangedHandlers.ToArray()
                                     .ForEach(handler => handler.Invoke(this, e));
        }

        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                collectionChangedHandlers.Add(value);
                // Only the first subscriber attaches to the source; later ones share that one
                // attachment.
                if (collectionChangedHandlers.Count == 1 && IsExpanded)
                {
                    sourceCollectionChanged.CollectionChanged += OnSourceCollectionChanged;
                }
            }
            remove
            {
                collectionChangedHandlers.Remove(value);
                if (collectionChangedHandlers.Count == 0 && IsExpanded)
                {
                    sourceCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
                }
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (value == isExpanded)
                {
                    return;
                }

                // The field is set before the checks below, which read IsExpanded and so see the
                // new state.
                isExpanded = value;

                if (IsExpanded && collectionChangedHandlers.Count > 0)
                {
                    sourceCollectionChanged.CollectionChanged += OnSourceCollectionChanged;
                }

                if (!IsExpanded && collectionChangedHandlers.Count > 0)
                {
                    sourceCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
                }

                // Sent straight to subscribers in either direction, so a view re-reads Count and
                // items: 0 after collapsing, the source's items after expanding.
                OnSourceCollectionChanged(this, NotifyCollectionChanged.Reset);
            }
        }

        public override IEnumerator<T> GetEnumerator()
        {
            if (!IsExpanded)
            {
                return Enumerable.Empty<T>().GetEnumerator();
            }

            return source.GetEnumerator();
        }

        public override bool Contains(T item)
        {
            return IsExpanded && source.Contains(item);
        }

        /// <summary>
        /// Copies from the source only while expanded, like the other members, which report an
        /// empty collection when collapsed.
        /// </summary>
        protected override void CopyTo(Array array, int index)
        {
            if (!IsExpanded)
            {
                return;
            }

            ((IList)source).CopyTo(array, index);
        }

        protected override object GetSyncRoot()
        {
            return ((ICollection)source).SyncRoot;
        }

        public override int Count
        {
            get
            {
                if (!IsExpanded)
                {
                    return 0;
                }

                return source.Count;
            }
        }

        public override int IndexOf(T item)
        {
            if (!IsExpanded)
            {
                return -1;
            }

            return source.IndexOf(item);
        }

        protected override T GetItem(int index)
        {
            if (IsExpanded)
            {
                return source[index];
            }

            // When collapsed Count is 0, so any index is out of range.
            throw new ArgumentOutOfRangeException(
                paramName: nameof(index),
                actualValue: index.ToString(System.Globalization.CultureInfo.InvariantCulture),
                message: "Collection is collapsed.");
        }
    }
}
