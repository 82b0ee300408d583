/*
 * Observable collection that keeps a dictionary from each item's Id to the item in step with the
 * list, by overriding the insert, remove, replace and clear hooks, so lookups by Id need no scan
 * and Ids stay unique; the entity variant keys by Guid.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.Core.Collections
{
	public class EntityObservableSet<T> : IdObservableSet<Guid, T> where T : IEntity
	{
		
	}

	public class IdObservableSet<TKey, TValue> : ObservableCollectionEx<TValue> where TValue : IWithId<TKey>
	{
		private readonly Dictionary<TKey, TValue> indexer = new Dictionary<TKey, TValue>();

		public bool ContainsItem(TValue item)
		{
			return indexer.ContainsKey(item.Id);
		}

		public bool ContainsId(TKey id)
		{
			return indexer.ContainsKey(id);
		}

		public TValue GetById(TKey id)
		{
			// Throws KeyNotFoundException for an unknown Id; TryGetById returns default instead.
			return indexer[id];
		}

		public TValue TryGetById(TKey id)
		{
			TValue result;
			return indexer.TryGetValue(id, out result) ? result : default(TValue);
		}

		public bool TryGetValue(TKey id, out TValue value)
		{
			return indexer.TryGetValue(id, out value);
		}

		public TValue this[TKey id]
		{
			get { return GetById(id); }
		}

		public TValue Add(TValue item)
		{
			base.Add(item);
			return item;
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			indexer.Clear();
		}

		protected override void InsertItem(int index, TValue item)
		{
			// The check runs before the base insert, so a duplicate Id leaves both list and
			// dictionary unchanged.
			if (indexer.ContainsKey(item.Id))
			{
				throw new ArgumentException(
					String.Format("An Entity with the same Id ({0}) already exists in the {1}", item.Id, GetType().Name));
			}
			base.InsertItem(index, item);
			indexer.Add(item.Id, item);
		}

		protected override void RemoveItem(int index)
		{
			var key = base[index].Id;

			base.RemoveItem(index);
			indexer.Remove(key);
		}

		protected override void SetItem(int index, TValue item)
		{
			var oldKey = base[index].Id;
			// Replacing an item with one of the same Id is allowed; only an Id held by another
			// item is refused.
			if (!EqualityComparer<TKey>.Default.Equals(oldKey, item.Id) && indexer.ContainsKey(item.Id))
			{
				throw new ArgumentException(
					String.Format("An Entity with the same Id ({0}) already exists in the {1}", item.Id, GetType().Name));
			}
			base.SetItem(index, item);
			indexer.Remove(oldKey);
			indexer[item.Id] = item;
		}
	}
}
