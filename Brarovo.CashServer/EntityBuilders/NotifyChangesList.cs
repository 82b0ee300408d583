/*
 * Wraps a List<T> so that each change made through the IList members notifies an owning entity
 * builder. Add, Insert and the indexer setter reject null unless itemCanBeNull is set. They then
 * set the item's Parent to the owner when the item is itself a builder, and finally call
 * owner.Invalidate. Clear, Remove and RemoveAt only invalidate. Both reactions are switched per
 * instance by the constructor flags. The Update extension merges another list into this one
 * through these same public members, so each entry it adds or removes also triggers binding and
 * invalidation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders
{
    // Список, который может уведомлять своего родителя типа EntityBuilder об изменениях в своем состоянии.
    // Внесено все, что использовалось в наших билдерах.
    internal sealed class NotifyChangesList<T> : IList<T>, IReadOnlyList<T>
    {
        /// <summary>
        /// Backing storage that every read delegates to, so enumeration follows List&lt;T&gt;'s
        /// rule: changing the list inside a foreach over it throws.
        /// </summary>
        private readonly List<T> items;
        /// <summary>
        /// Guaranteed non-null by the constructor; it is both the Parent given to builder items and
        /// the receiver of Invalidate.
        /// </summary>
        private readonly IEntityBuilder owner;
        private readonly bool itemCanBeNull;
        private readonly bool raiseParentInvalidated;
        private readonly bool initializeChildren;

        /// <summary>
        /// raiseParentInvalidated: false keeps the owner from being invalidated by the list's changes;
        /// initializeChildren: false leaves the Parent of builder items as it is.
        /// </summary>
        public NotifyChangesList(IEntityBuilder owner, bool itemCanBeNull = false, bool raiseParentInvalidated = true, bool initializeChildren = true)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.itemCanBeNull = itemCanBeNull;
            this.raiseParentInvalidated = raiseParentInvalidated;
            this.initializeChildren = initializeChildren;
            this.items = new List<T>();
        }

        /// <summary>
        /// Chains to the other constructor, which creates an empty list that is then replaced here.
        /// Initial items are bound to the owner, but the owner is not invalidated, and they are not
        /// null-checked even when itemCanBeNull is false.
        /// </summary>
        public NotifyChangesList(IEntityBuilder owner, IEnumerable<T> initialItems, bool itemCanBeNull = false, bool raiseParentInvalidated = true, bool initializeChildren = true) :
            this(owner, itemCanBeNull, raiseParentInvalidated, initializeChildren)
        {
            if (initialItems == null)
                throw new ArgumentNullException("initialItems");

            this.items = new List<T>(initialItems);
            this.items.ForEach(TryBindParentBuilder);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public bool Contains(T item)
        {
            return this.items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }

        public void Add(T item)
        {
            // The check runs before the list is touched, so a rejected item changes neither Count
            // nor the owner.
            if (!itemCanBeNull && item == null)
                throw new ArgumentNullException("item");

            this.items.Add(item);
            TryBindParentBuilder(item);
            InvalidateOwner();
        }

        public void Clear()
        {
            this.items.Clear();
            InvalidateOwner();
        }

        public bool Remove(T item)
        {
            // The removed item keeps whatever Parent it had; nothing here unbinds it.
            bool result = this.items.Remove(item);
            // Runs even when result is false, that is when the item was not in the list.
            InvalidateOwner();
            return result;
        }

        public void Insert(int index, T item)
        {
            if (!itemCanBeNull && item == null)
                throw new ArgumentNullException("item");

            this.items.Insert(index, item);
            TryBindParentBuilder(item);
            InvalidateOwner();
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
            InvalidateOwner();
        }

        public T this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                if (!itemCanBeNull && value == null)
                    throw new ArgumentNullException("value");

                // The item being replaced is dropped without its Parent being reset.
                this.items[index] = value;
                TryBindParentBuilder(value);
                InvalidateOwner();
            }
        }

        private void TryBindParentBuilder(T item)
        {
            // A null item never matches the pattern, so allowed nulls are stored without any
            // binding.
            if (initializeChildren && item is IEntityBuilder itemAsEntityBuilder)
                itemAsEntityBuilder.Parent = this.owner;
        }

        private void InvalidateOwner()
        {
            if (raiseParentInvalidated)
                this.owner.Invalidate();
        }
    }

    internal static class NotifyChangesListExtensions
    {
        /// <summary>
        /// Makes to hold the same items as from. For T that does not implement IEntity, the work
        /// goes to CollectionHelper.Set. Otherwise items are matched by Equals. Example: to = [A,
        /// B], from = [B, C]: B's values are shallow-copied onto the existing B, a deep clone of C
        /// is appended, and A is removed, leaving [B, C clone]. Shallow copies bypass the list, so
        /// only the add and the remove invalidate the owner.
        /// </summary>
        internal static void Update<T>(this NotifyChangesList<T> to, IReadOnlyList<T> from) where T : class
        {
            if (from == null)
                throw new ArgumentNullException("from");
            if (to == null)
                throw new ArgumentNullException("to");

            if (!typeof(IEntity).IsAssignableFrom(typeof(T)))
            {
                CollectionHelper.Set<T, T>(to, from);
                return;
            }

            foreach (T itemFrom in from)
            {
                T itemTo = to.FirstOrDefault(i => i.Equals(itemFrom));
                if (itemTo == null)
                {
                    to.Add(Serializer.DeepClone(itemFrom));
                    continue;
                }

                Serializer.ShallowCopy(itemFrom, itemTo);
            }

            // Iterates a ToList snapshot because removing from to while enumerating it directly
            // would throw.
            foreach (T itemToRemove in to.ToList())
            {
                if (!from.Contains(itemToRemove))
                    to.Remove(itemToRemove);
            }
        }
    }
}
