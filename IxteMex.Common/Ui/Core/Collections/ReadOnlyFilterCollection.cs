/*
 * Keeps a filtered, read-only view of a source list in source order, and raises collection-change
 * events as the view changes. A private mirror of the source (sourceItems) is updated from each
 * source event. The visible list (items) is then updated incrementally: a source position is
 * mapped to a view position by scanning back in the mirror to the nearest visible item. Items can
 * also be re-tested when watched properties change, the whole list refiltered on external
 * notifications, or the source swapped with SetSource; these paths end in a Reset when the visible
 * list differs. Duplicates are rejected because items are located by equality lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Коллекция с возможностью фильтрации.
    /// </summary>
    /// <typeparam name="T">Тип хранимых объектов</typeparam>
    /// <remarks>
    /// Коллекция поддерживает <see cref="INotifyCollectionChanged"/>.
    /// </remarks>
    public sealed class ReadOnlyFilterCollection<T> : DisposableReadOnlyObservableCollectionBase<T>
        where T : class
    {
        /// <summary>
        /// Holds the property-change subscription; it is replaced on SetSource, so it is not
        /// readonly.
        /// </summary>
        private IDisposable propertiesChangesSubscription;
        /// <summary>
        /// Kept across SetSource, since its notifications refilter whichever source is current.
        /// </summary>
        private readonly IDisposable refilterSubscription;
        private readonly Func<T, bool> filter;
        private IReadOnlyList<T> source;
        /// <summary>
        /// The visible items, a subsequence of sourceItems in the same order.
        /// </summary>
        private readonly List<T> items;
        /// <summary>
        /// Mirror of source in source order, kept in step with each event's indexes so positions
        /// from the event arguments can be used on it directly.
        /// </summary>
        private readonly List<T> sourceItems;
        /// <summary>
        /// Holds the merged property path. It is null when no properties are watched, in which case
        /// SetSource creates no property subscription.
        /// </summary>
        private readonly ObjectPath.Path path;
        /// <summary>
        /// Set after a full refilter; the next source event is then handled as a Reset whatever its
        /// action.
        /// </summary>
        private bool afterUpdate;
        /// <summary>
        /// Shared by every instance with the same T and emptied after each check, so it holds
        /// nothing between calls.
        /// </summary>
        private static readonly HashSet<T> CachedHashSetForCheckingDuplicates = new HashSet<T>();

        /// <summary>
        /// Создать коллекцию с возможностью фильтрации.
        /// </summary>
        /// <param name="source">Источник данных коллекции.</param>
        /// <param name="filter">Условие фильтрации.</param>
        /// <typeparam name="TCollection">Тип коллекции.</typeparam>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> или <paramref name="filter"/> равны <c>null</c>.</exception>
        public static ReadOnlyFilterCollection<T> Create<TCollection>(TCollection source, Func<T, bool> filter)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            return new ReadOnlyFilterCollection<T>(source, filter, path: null, refilterNotifications: null, filterPropertiesChanges: null);
        }

        /// <summary>
        /// To watch directly the content of the collection in the list (Column/DataGrid),<br />
        /// the returned collection can be encapsulated by:<br />
        /// new ListCollectionViewEx(result).<br />
        /// </summary>
        /// <param name="source">The data source of the collection</param>
        /// <param name="filter">The filter condition</param>
        /// <param name="refilterNotifications">Refilter notifications.</param>
        /// <returns>The collection with filter capability</returns>
        /// <remarks>
        /// Коллекция поддерживает <see cref="INotifyCollectionChanged"/>.
        /// </remarks>
        public static ReadOnlyFilterCollection<T> Create<TCollection>(
            TCollection source, Func<T, bool> filter, IObservable<Unit> refilterNotifications)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            if (refilterNotifications == null)
            {
                throw new ArgumentNullException(nameof(refilterNotifications));
            }

            return new ReadOnlyFilterCollection<T>(source, filter, path: null, refilterNotifications: refilterNotifications, filterPropertiesChanges: null);
        }

        /// <summary>
        /// Создать коллекцию с возможностью фильтрации и наблюдением за указанными свойствами элементов.
        /// </summary>
        /// <param name="source">Источник данных коллекции.</param>
        /// <param name="filter">Условие фильтрации.</param>
        /// <param name="path">Путь для отслеживания свойств элементов.</param>
        /// <param name="paths">Пути для отслеживания свойств элементов.</param>
        /// <typeparam name="TCollection">Тип коллекции.</typeparam>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> или <paramref name="filter"/> или <paramref name="path"/> или <paramref name="paths"/> равны <c>null</c>.</exception>
        public static ReadOnlyFilterCollection<T> Create<TCollection>(
            TCollection source, Func<T, bool> filter, ObjectPath.Path path, params ObjectPath.Path[] paths)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            // With no extra paths the single path is used as is. Otherwise all paths are merged
            // into one, which is both watched now and stored for SetSource.
            var filterPropertiesPath = paths.Length == 0 ? path : ObjectPath.Merge(paths.StartWith(path));
            return new ReadOnlyFilterCollection<T>(source, filter, path: filterPropertiesPath, refilterNotifications: null,
                                                   filterPropertiesChanges: CollectionItemsPathObservable<T>.Create<TCollection>(source, filterPropertiesPath));
        }

        /// <summary>
        /// Создать коллекцию с возможностью фильтрации, перефильтрации и наблюдением за указанными свойствами элементов.
        /// </summary>
        /// <param name="source">Источник данных коллекции.</param>
        /// <param name="filter">Условие фильтрации.</param>
        /// <param name="refilterNotifications">Уведомления для перефильтрации.</param>
        /// <param name="path">Путь для отслеживания свойств элементов.</param>
        /// <param name="paths">Пути для отслеживания свойств элементов.</param>
        /// <typeparam name="TCollection">Тип коллекции.</typeparam>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> или <paramref name="filter"/> или <paramref name="path"/> или <paramref name="paths"/> равны <c>null</c>.</exception>
        public static ReadOnlyFilterCollection<T> Create<TCollection>(
            TCollection source, Func<T, bool> filter, IObservable<Unit> refilterNotifications, ObjectPath.Path path, params ObjectPath.Path[] paths)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            if (refilterNotifications == null)
            {
                throw new ArgumentNullException(nameof(refilterNotifications));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            var filterPropertiesPath = paths.Length == 0 ? path : ObjectPath.Merge(paths.StartWith(path));
            return new ReadOnlyFilterCollection<T>(source, filter, path: filterPropertiesPath, refilterNotifications: refilterNotifications,
                                                   filterPropertiesChanges: CollectionItemsPathObservable<T>.Create<TCollection>(source, filterPropertiesPath));
        }

        /// <summary>
        /// Disposes both subscriptions and detaches from the current source; either subscription
        /// may be null when it was never created.
        /// </summary>
        protected override void DisposeCore()
        {
            refilterSubscription?.Dispose();
            propertiesChangesSubscription?.Dispose();
            UnsubscribeFromSourceChanges();
        }

        /// <summary>
        /// Runs for each refilter notification: it rechecks duplicates and rebuilds the view, so a
        /// filter whose result depends on state outside the items takes effect.
        /// </summary>
        private void Update()
        {
            CheckDuplicates(source);
            HandleReset(NotifyCollectionChanged.Reset);
            afterUpdate = true;
        }

        public void SetSource<TCollection>(TCollection newSource)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(ToString());
            }

            if (newSource == null)
            {
                throw new ArgumentNullException(nameof(newSource));
            }

            // Duplicates are checked before any state changes, so a rejected source leaves the old
            // source and its subscriptions in place.
            CheckDuplicates(newSource);

            // The old property subscription and event handler are removed before source is
            // replaced, because UnsubscribeFromSourceChanges detaches from whatever source
            // currently refers to.
            propertiesChangesSubscription?.Dispose();
            UnsubscribeFromSourceChanges();

            source = newSource;
            SubscribeForSourceChanges();

            if (path != null)
            {
                // The watched properties are re-observed on the new source's items, using the path
                // merged at creation.
                propertiesChangesSubscription = CollectionItemsPathObservable<T>.Create<TCollection>(newSource, path)
                                                                                .Subscribe(CheckFilter);
            }

            HandleReset(NotifyCollectionChanged.Reset);
            afterUpdate = true;
        }

        private void CheckFilter(T item)
        {
            // Items no longer in the mirror are ignored, since they have no source position to
            // map.
            var souceIndex = sourceItems.IndexOf(item);
            if (souceIndex == -1)
            {
                return;
            }

            var contains = items.Contains(item);
            // An item that now passes and is not visible is inserted. One that is visible and now
            // fails is removed. Any other case changes nothing.
            if (!contains && filter(item))
            {
                var index = GetNewItemIndex(souceIndex);
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
                Insert(souceIndex, index, item);
                OnCollectionChanged(args);
                return;
            }

            if (contains && !filter(item))
            {
                var oldIndex = items.IndexOf(item);
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, oldIndex);
                RemoveAt(souceIndex, oldIndex);
                OnCollectionChanged(args);
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            RaiseCollectionChanged(args);
        }

        private void HandleAdd(NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems == null)
            {
                return;
            }

            // Only the first new item is applied, at NewStartingIndex. It enters the mirror before
            // the filter test, so later indexes stay aligned even for hidden items.
            var item = (T) args.NewItems[0];
            sourceItems.Insert(args.NewStartingIndex, item);
            if (!filter(item))
            {
                return;
            }

            var sourceIndex = args.NewStartingIndex;
            // Example: mirror [a, b, c] with items [a, c]. Adding x at source index 2 makes the
            // mirror [a, b, x, c]. The scan from index 1 skips hidden b and finds a at view index
            // 0, so x is inserted at view index 1, giving [a, x, c].
            var index = GetNewItemIndex(sourceIndex);
            AddAndRaiseEvents(sourceIndex, index, item);
        }


        private void AddAndRaiseEvents(int sourceIndex, int index, T item)
        {
            // The event args capture the index before the list changes and the event is raised
            // after, so subscribers read a list that already matches the event.
            var localArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            Insert(sourceIndex, index, item);
            OnCollectionChanged(localArgs);
        }

        private void HandleMove(NotifyCollectionChangedEventArgs args)
        {
            if (args.Action != NotifyCollectionChangedAction.Move)
            {
                throw new InvalidOperationException("This handler can be called just for Move operation.");
            }

            if (args.NewItems == null)
            {
                throw new InvalidOperationException("NewItems in Move parameters can't be empty.");
            }

            var item = (T) args.NewItems[0];
            // The mirror is moved first so the view index can be read from the item's new source
            // position.
            sourceItems.RemoveAt(args.OldStartingIndex);
            sourceItems.Insert(args.NewStartingIndex, item);
            // A hidden item's move changes only the mirror; the visible list is untouched.
            if (!filter(item))
            {
                return;
            }

            var oldIndex = items.IndexOf(item);
            // For example, with items [a, b, c] moving c to follow a, the insert point is one past
            // the preceding visible item, because that item lies before c in the view.
            var newIndex = GetNewItemIndexOnMove(args.NewStartingIndex);
            // A move past hidden items only can leave the view position unchanged; no event is
            // raised then.
            if (oldIndex == newIndex)
            {
                return;
            }

            // The view move is done as a remove then an insert, and reported as one Move event
            // with both view indexes.
            RemoveAt(args.OldStartingIndex, oldIndex);
            Insert(args.NewStartingIndex, newIndex, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        private void HandleRemove(NotifyCollectionChangedEventArgs args)
        {
            // The mirror entry is removed before the null check, so the mirror stays aligned even
            // when OldItems is missing.
            sourceItems.RemoveAt(args.OldStartingIndex);
            if (args.OldItems == null)
            {
                return;
            }

            var item = (T) args.OldItems[0];
            // Visibility is taken from membership in items, not from the filter, so a shown item
            // is removed even if its filter result changed since it was added.
            if (!items.Contains(item))
            {
                return;
            }

            var index = items.IndexOf(item);
            RemoveAndRaiseEvents(args.OldStartingIndex, index, item);
        }

        private void RemoveAndRaiseEvents(int sourceIndex, int index, T item)
        {
            var localArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            RemoveAt(sourceIndex, index);
            OnCollectionChanged(localArgs);
        }

        private void HandleReplace(NotifyCollectionChangedEventArgs args)
        {
            // Only the first old and new items are read; the new one replaces the mirror entry at
            // OldStartingIndex.
            var oldItem = (T) args.OldItems[0];
            var newItem = (T) args.NewItems[0];
            sourceItems[args.OldStartingIndex] = newItem;

            // Visibility of both items is decided by the filter. If both pass, the change is an
            // in-place Replace; if only the new one passes, an Add; if only the old one, a Remove;
            // if neither, no event.
            var oldContains = filter(oldItem);
            var newContains = filter(newItem);
            // Computed with newItem already in the mirror, so the scan places it after the nearest
            // visible item before it.
            var newIndex = GetNewItemIndex(args.NewStartingIndex);
            var oldIndex = items.IndexOf(oldItem);
            if (oldContains && newContains)
            {
                var localArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, oldIndex);
                items[oldIndex] = newItem;
                OnCollectionChanged(localArgs);
                return;
            }

            if (newContains)
            {
                var localArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, newIndex);
                Insert(args.NewStartingIndex, newIndex, newItem);
                OnCollectionChanged(localArgs);
                return;
            }

            if (oldContains)
            {
                var localArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, oldIndex);
                RemoveAt(args.OldStartingIndex, oldIndex);
                OnCollectionChanged(localArgs);
            }
        }

        private void HandleReset(NotifyCollectionChangedEventArgs args)
        {
            // The mirror is rebuilt from the current source and the filter is reapplied to every
            // item.
            sourceItems.Set(source);
            var filteredSourceItems = sourceItems.Where(filter).ToList();

            // An unchanged visible list raises nothing, so refilters without effect stay silent.
            if (items.Count == filteredSourceItems.Count && items.SequenceEqual(filteredSourceItems))
            {
                // нет возможности определить: коллекция сбросилась или нет.
                return;
            }

            items.Set(filteredSourceItems);
            OnCollectionChanged(args);
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Duplicates are checked on the source as it is after the change; an exception leaves
            // this handler before the mirror is touched.
            CheckDuplicates(source);
            // The first event after Update or SetSource is applied as a full rebuild from the
            // current source instead of incrementally, then the flag is cleared.
            if (afterUpdate)
            {
                HandleReset(NotifyCollectionChanged.Reset);
                afterUpdate = false;
                return;
            }

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleAdd(args);
                    break;
                case NotifyCollectionChangedAction.Move:
                    HandleMove(args);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    HandleRemove(args);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    HandleReplace(args);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    HandleReset(args);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void CheckDuplicates(IReadOnlyList<T> source)
        {
            // Any stops at the first element the set refuses, that is, the first repeat under T's
            // equality.
            var duplicatesFounded = source.Any(e => !CachedHashSetForCheckingDuplicates.Add(e));
            CachedHashSetForCheckingDuplicates.Clear();

            if (duplicatesFounded)
            {
                throw new NotSupportedException("DROC can't contain duplicates.");
            }
        }

        private ReadOnlyFilterCollection(
            IReadOnlyList<T> source, Func<T, bool> filter, ObjectPath.Path path, IObservable<Unit> refilterNotifications, IObservable<T> filterPropertiesChanges)
        {
            // Checked before any field is set, so a source with duplicates fails construction.
            CheckDuplicates(source);

            this.filter = filter;
            this.source = source;
            sourceItems = new List<T>(source);
            // The initial view is built silently; no event is raised for it.
            items = sourceItems.Where(filter).ToList();
            this.path = path;
            SubscribeForSourceChanges();

            if (filterPropertiesChanges != null)
            {
                propertiesChangesSubscription = filterPropertiesChanges.Subscribe(CheckFilter);
            }

            if (refilterNotifications != null)
            {
                // Each notification refilters the whole source via Update; the subscription is
                // disposed in DisposeCore.
                refilterSubscription = refilterNotifications.Subscribe(_ => Update());
            }
        }

        private int GetNewItemIndex(int indexInSource)
        {
            // An item at the last source position is appended after every visible item.
            if (indexInSource == sourceItems.Count - 1)
            {
                return items.Count;
            }

            for (var i = indexInSource - 1; i >= 0; i--)
            {
                if (items.Contains(sourceItems[i]))
                {
                    return items.IndexOf(sourceItems[i]) + 1;
                }
            }

            // No visible item precedes the source position, so the item goes first in the view.
            return 0;
        }

        private int GetNewItemIndexOnMove(int indexInSource)
        {
            if (indexInSource == sourceItems.Count - 1)
            {
                // During a move the item is still in items, so the last view position is Count -
                // 1, not Count.
                return items.Count - 1;
            }

            for (var i = indexInSource - 1; i >= 0; i--)
            {
                if (items.Contains(sourceItems[i]))
                {
                    var neighbourIndex = items.IndexOf(sourceItems[i]);
                    // The item is still at its old view position. If the neighbour is before it,
                    // removing the item leaves the neighbour in place, so the item goes right
                    // after it; otherwise the neighbour shifts down one and its current index is
                    // the insert point. Example: moving a behind b turns the mirror into [b, a,
                    // c]; b is at view index 1 and a at 0, so the result is 1, and removing a then
                    // inserting at 1 gives [b, a, c].
                    return neighbourIndex + (neighbourIndex < items.IndexOf(sourceItems[indexInSource]) ? 1 : 0);
                }
            }
            return 0;
        }

        private void Insert(int indexInSource, int index, T item)
        {
            try
            {
                // On an out-of-range index the error is rethrown with the original as inner
                // exception. Its message lists both indexes and, when T is an IEntity, the ids in
                // the mirror and in items.
                items.Insert(index, item);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                var exsb = new StringBuilder();
                exsb.AppendLine()
                     .AppendLine("----Failed to add element to DROC----")
                     .AppendFormat("DROC type argument: {0}", typeof(T))
                     .AppendLine()
                     .AppendFormat("Index: {0}", index)
                     .AppendLine()
                     .AppendFormat("Index in source collection: {0}", indexInSource)
                     .AppendLine();

                CollectItemsInformation(exsb);

                exsb.AppendLine("----Failed to add element DROC----").AppendLine();

                throw new ArgumentOutOfRangeException(exsb.ToString(), ex);
            }
        }

        private void RemoveAt(int indexInSource, int index)
        {
            try
            {
                // Wraps failures the same way as Insert, for removals.
                items.RemoveAt(index);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                var exsb = new StringBuilder();
                exsb.AppendLine()
                     .AppendLine("----Failed to remove element from DROC----")
                     .AppendFormat("DROC type argument: {0}", typeof(T))
                     .AppendLine()
                     .AppendFormat("Index: {0}", index)
                     .AppendLine()
                     .AppendFormat("Index in source collection: {0}", indexInSource)
                     .AppendLine();

                CollectItemsInformation(exsb);

                exsb.AppendLine("----Failed to remove element from DROC----").AppendLine();

                throw new ArgumentOutOfRangeException(exsb.ToString(), ex);
            }
        }

        private void CollectItemsInformation(StringBuilder exsb)
        {
            // Ids are listed only when T is assignable to IEntity; otherwise only the index lines
            // appear.
            if (!typeof(IEntity).IsAssignableFrom(typeof(T)))
            {
                return;
            }

            exsb.AppendLine("Source collection elements:");
            foreach (var entity in sourceItems.Cast<IEntity>())
            {
                exsb.AppendFormat("        {0}", entity.Id).AppendLine();
            }

            exsb.AppendLine("ReadOnlyFilterCollection elements:");

            foreach (var entity in items.Cast<IEntity>())
            {
                exsb.AppendFormat("        {0}", entity.Id).AppendLine();
            }
        }

        /// <summary>
        /// Attaches through the source field, so this and the detach below act on whichever source
        /// is current when called.
        /// </summary>
        private void SubscribeForSourceChanges()
        {
            ((INotifyCollectionChanged) source).CollectionChanged += HandleCollectionChanged;
        }

        private void UnsubscribeFromSourceChanges()
        {
            ((INotifyCollectionChanged) source).CollectionChanged -= HandleCollectionChanged;
        }

        #region ReadOnlyObservableCollectionBase

        /// <summary>
        /// Every read member serves the filtered list, so consumers never see hidden items.
        /// </summary>
        public override bool Contains(T value)
        {
            return items.Contains(value);
        }

        protected override void CopyTo(Array array, int index)
        {
            ((ICollection) items).CopyTo(array, index);
        }

        protected override object GetSyncRoot()
        {
            // Uses the visible list's sync root, not the source's.
            return ((ICollection)items).SyncRoot;
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override int IndexOf(T value)
        {
            return items.IndexOf(value);
        }

        public override int Count => items.Count;

        protected override T GetItem(int index)
        {
            return items[index];
        }

        #endregion ReadOnlyObservableCollectionBase
    }
}
