/*
 * Presents several notifying read-only lists as one flat list kept in a private copy. The
 * constructor concatenates the sources and subscribes to each; a source's change is mapped onto
 * the copy by adding the counts of the sources before it, then re-raised with the shifted index.
 * Dispose detaches the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace IxteMex.Common.Ui.Core.Collections
{
	public sealed class CompositeCollectionEx<T>
		: DisposableReadOnlyObservableCollectionBase<T>
	{
		private readonly List<IReadOnlyList<T>> sourceCollections;
		private readonly List<T> items;

		public CompositeCollectionEx(params IReadOnlyList<T>[] sourceCollections)
		{
			if (sourceCollections == null)
				throw new ArgumentNullException("sourceCollections");

			this.sourceCollections = sourceCollections.ToList();
			if (this.sourceCollections.Count == 0)
				throw new ArgumentException("sourceCollections is empty", "sourceCollections");
			// Every source must raise change notifications, since the copy is updated only from
			// them.
			if (this.sourceCollections.Any(list => !(list is INotifyCollectionChanged)))
				throw new ArgumentException("sourceCollecitons contains collection that not implement INotifyCollectionChanged", "sourceCollections");

			// копируем всю коллекцию, тк используем call-back'и при изменении source-коллекций
			items = this.sourceCollections.SelectMany(xs => xs).ToList();
			foreach (var source in this.sourceCollections)
				((INotifyCollectionChanged) source).CollectionChanged += SourceCollectionChanged;

		}

		protected override void DisposeCore()
		{
			foreach (var source in sourceCollections)
				((INotifyCollectionChanged)source).CollectionChanged -= SourceCollectionChanged;
		}

		public override IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public override bool Contains(T item)
		{
			return items.Contains(item);
		}

		protected override void CopyTo(Array array, int index)
		{
			((ICollection) items).CopyTo(array, index);
		}

		protected override object GetSyncRoot()
		{
			return ((ICollection)items).SyncRoot;
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		protected override T GetItem(int index)
		{
			return items[index];
		}

		private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			var source = (IReadOnlyList<T>) sender;
			// Sources are compared by reference; e.g. with sources of 2 and 3 elements, a change
			// in the second gets offset 2.
			var offset = sourceCollections.TakeWhile(coll => coll != source).Sum(coll => coll.Count);
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						// Adding inserts at the shifted index, e.g. NewStartingIndex 1 in the
						// second source above becomes 3.
						var newIndex = offset + args.NewStartingIndex;
						items.InsertRange(newIndex, args.NewItems.Cast<T>());
						GenerateCollectionChangedEvent(NotifyCollectionChangedAction.Add, args.NewItems, newIndex);
						break;
					}
				case NotifyCollectionChangedAction.Remove:
					{
						var oldIndex = offset + args.OldStartingIndex;
						items.RemoveRange(oldIndex, args.OldItems.Count);
						GenerateCollectionChangedEvent(NotifyCollectionChangedAction.Remove, args.OldItems, oldIndex);
						break;
					}
				case NotifyCollectionChangedAction.Reset:
					{
						// The source already holds its new contents, so its old length is derived
						// from the copy: total minus offset minus the counts of later sources,
						// e.g. 10 - 2 - 3 = 5 elements replaced.
						var count = items.Count - offset - sourceCollections.AsEnumerable().Reverse().TakeWhile(c => c != source).Sum(c => c.Count);
						items.RemoveRange(offset, count);
						items.InsertRange(offset, source);
						// Subscribers receive Reset without items and must reread the whole list.
						GenerateCollectionChangedEvent(NotifyCollectionChangedAction.Reset, null, -1);
						break;
					}
				default:
					// Replace and Move notifications throw instead of being mapped.
					throw new NotSupportedException(String.Format("Action '{0}' not supported", args.Action));
			}
		}

		private void GenerateCollectionChangedEvent(NotifyCollectionChangedAction action, IList changedItems, int index)
		{
			RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(action, changedItems, index));
		}

	}
}
