/*
 * Emits elements of a notifying collection whenever data along an object path on one of them
 * changes. Each subscription keeps its own counted set of elements, starts path tracking for every
 * distinct one, follows collection notifications to start or stop tracking as elements come and
 * go, and stops all tracking when disposed. PathDataChanged raises are filtered to elements in
 * that set and cast to T.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Common.Ui.Core.Collections
{
	public static class CollectionItemsPathObservable<T>
		where T : class
	{
		public static IObservable<T> Create<TCollection>(TCollection collection, ObjectPath.Path path, params ObjectPath.Path[] paths)
			where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			if (path == null)
				throw new ArgumentNullException("path");
			if (paths == null)
				throw new ArgumentNullException("paths");

			// With no extra paths the given path is used as is; otherwise path and the entries of
			// paths are merged into one.
			var mergedPath = paths.Length == 0
				? path
				: ObjectPath.Merge(paths.StartWith(path));

			// Defer gives each subscriber its own set and its own tracking, created at subscribe
			// time rather than when Create is called.
			return Observable.Defer(() =>
			{
				// для хранения элементов коллекции в целях корректной отписки от событий PathDataChangedHandler,
				// когда они больше не учавствуют в мерджевом пути
				var collectionItems = new CountingHashSet<DependencyObject>();

				var createSubscription = Observable.Using(
					() =>
					{
						// Seeds the set from the current contents before listening, so elements
						// already present are tracked too.
						StartTrackingCollectionItemsChanges(collection, mergedPath, collectionItems);

						// Move only reorders elements, so membership and tracking stay as they
						// are.
						var disposable = collection
							.CreateObservableForCollectionChanged()
							.Where(args => args.Action != NotifyCollectionChangedAction.Move)
							.Subscribe(args =>
							{
								if (!NewOrOldItemsInfoExists(args))
								{
									ResetTrackingCollectionItemsChanges(collection, mergedPath, collectionItems);
								}
								else
								{
									if (args.OldItems != null)
									{
										// Elements must be DependencyObject or the foreach cast
										// throws. Tracking stops only when RemoveOne reports 0, so
										// an object present twice stays tracked after one copy
										// goes.
										foreach (DependencyObject item in args.OldItems)
										{
											if (collectionItems.RemoveOne(item) == 0)
												mergedPath.StopTrackingChanges(item);
										}
									}
									if (args.NewItems != null)
									{
										foreach (DependencyObject item in args.NewItems)
										{
											if (collectionItems.AddOne(item) == 1)
												mergedPath.StartTrackingChanges(item);
										}
									}
								}
							});

						// The composite disposes the collection subscription first, then untracks
						// the set's elements and clears it.
						return new CompositeDisposable(disposable, Disposable.Create(() => StopTrackingCollectionItemsChanges(mergedPath, collectionItems)));
					},
					_ => Observable
						.FromEventPattern<PathDataChangedHandler, EventArgs<DependencyObject>>(
							handler => (sender, obj) => handler(sender, new EventArgs<DependencyObject>(obj)),
							handler => mergedPath.PathDataChanged += handler,
							handler => mergedPath.PathDataChanged -= handler)
						.Where(evt => collectionItems.Contains(evt.EventArgs.Value))
						.Select(evt => evt.EventArgs.Value)
						.Cast<T>());

				return createSubscription;
			});
		}

		private static void StartTrackingCollectionItemsChanges(IReadOnlyList<T> collection, ObjectPath.Path path, CountingHashSet<DependencyObject> collectionItems)
		{
			foreach (var item in collection.Cast<DependencyObject>())
			{
				if (collectionItems.AddOne(item) == 1)
					path.StartTrackingChanges(item);
			}
		}

		private static void StopTrackingCollectionItemsChanges(ObjectPath.Path path, CountingHashSet<DependencyObject> collectionItems)
		{
			foreach (var item in collectionItems)
			{
				path.StopTrackingChanges(item);
			}
			collectionItems.Clear();
		}
		/// <summary>
		/// Pairs each distinct element now in the collection, grouped with its copies, with the
		/// set's entries; an empty side marks an element that only one of them holds.
		/// </summary>
		private static void ResetTrackingCollectionItemsChanges(IReadOnlyList<T> collection, ObjectPath.Path mergedPath, CountingHashSet<DependencyObject> collectionItems)
		{
			var zippedItems = collection
				.Cast<DependencyObject>()
				.GroupBy(item => item)
				.FullOuterJoin(
					collectionItems,
					newItems => newItems.Key,
					existingItem => existingItem);

			foreach (var pair in zippedItems)
			{
				var newItems = pair.First;
				var existingItem = pair.Second;

				// если в new нет, значит этот элемент только что удалили из коллекции - перестаем трекать изменения external path'а
				if (newItems.IsEmpty)
				{
					mergedPath.StopTrackingChanges(existingItem.Value);
					collectionItems.Remove(existingItem.Value);
				}
				// если в existing нет, значит появился новый элемент в коллекции - начинаем трекать изменения external path'а
				else if (existingItem.IsEmpty)
				{
					// A new element enters with its full copy count, e.g. present twice gives
					// count 2, and is tracked once.
					collectionItems.Add(newItems.Value.Key, newItems.Value.Count());
					mergedPath.StartTrackingChanges(newItems.Value.Key);
				}
				else
				{
					// Counts differ when duplicates were added or removed during the reset; e.g.
					// tracked 3, now 1 gives delta -2.
					var delta = (newItems.Value.Count() - collectionItems.CountOf(existingItem.Value));
					if (delta != 0)
					{
						if (delta > 0)
							collectionItems.Add(existingItem.Value, delta);
						else
							collectionItems.Remove(existingItem.Value, -delta);
					}
				}
			}
		}

		/// <summary>
		/// False for Reset and any other notification naming no elements, which then trigger the
		/// full resync.
		/// </summary>
		private static bool NewOrOldItemsInfoExists(NotifyCollectionChangedEventArgs args)
		{
			return (args.OldItems != null && args.OldItems.Count > 0)
				   || (args.NewItems != null && args.NewItems.Count > 0);
		}
	}
}
