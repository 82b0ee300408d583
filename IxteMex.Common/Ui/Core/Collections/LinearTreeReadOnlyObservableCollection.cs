/*
 * Keeps a flat, depth-first list of the nodes of an observable tree that are marked
 * IncludeInLinearList, each with its depth, and keeps that list in step as Children collections
 * change. TreeToList builds the list and the childToParent map up front. The nested Subscriptions
 * object attaches to the Children collection of every non-leaf node and routes each change to
 * ChildrenCollectionChanged. That method dispatches to ProcessAdd, ProcessRemove or ProcessReset,
 * which update items, childToParent and the subscriptions together and raise Add, Remove or Reset
 * notifications. An Add for a node that is still present elsewhere in the tree waits in
 * delayedAddings until that node's Remove arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.Core.Collections
{
    public sealed class LinearTreeReadOnlyObservableCollection<T> : DisposableReadOnlyObservableCollectionBase<T>
    where T : ITreeItem<T>
    {
        /// <summary>
        /// Included nodes in pre-order (a parent before its children, siblings in order), each with
        /// its depth below the root; a node's whole included subtree is a contiguous run right
        /// after it.
        /// </summary>
        private readonly List<TreeItemWithDepth> items;
        private readonly ITreeItem<T> root;
        private readonly Subscriptions subscriptions;
        /// <summary>
        /// Every node reached from the root, included or not, mapped to its parent; the root maps
        /// to null, which ends the upward walks in IsChild and DepthOf.
        /// </summary>
        private readonly Dictionary<ITreeItem<T>, ITreeItem<T>> childToParent = new Dictionary<ITreeItem<T>, ITreeItem<T>>();
        /// <summary>
        /// Nodes whose Add arrived while they still sat elsewhere in the tree, mapped to their new
        /// parent; each is placed when its Remove from the old parent comes in.
        /// </summary>
        private readonly Dictionary<ITreeItem<T>, ITreeItem<T>> delayedAddings = new Dictionary<ITreeItem<T>, ITreeItem<T>>();

        public LinearTreeReadOnlyObservableCollection(ITreeItem<T> root)
        {
            // TreeToList throws if a node is neither included nor has children, or if the same
            // node is met twice, because the map's Add rejects duplicate keys.
            items = TreeToList(root, childToParent);
            this.root = root;
            // Built last because its constructor reads root and subscribes the whole tree at once.
            subscriptions = new Subscriptions(this);
        }

        protected override void DisposeCore()
        {
            subscriptions.Dispose();
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return items.Select(i => (T)i.Item).GetEnumerator();
        }

        protected override T GetItem(int index)
        {
            return (T)items[index].Item;
        }

        public override bool Contains(T item)
        {
            return items.Any(i => ((T)i.Item).Equals(item));
        }

        protected override void CopyTo(Array array, int index)
        {
            items.Select(i => (T)i.Item).ToArray().CopyTo(array, index);
        }

        protected override object GetSyncRoot()
        {
            return ((ICollection)items).SyncRoot;
        }

        public override int IndexOf(T item)
        {
            return items.IndexOf(i => i.Item.Equals(item));
        }

        /// <summary>
        /// Runs for each change of a subscribed Children collection; parent carries the depth
        /// recorded when it was subscribed, so new children get parent.Depth + 1. Move and Replace
        /// reach the default branch and throw.
        /// </summary>
        private void ChildrenCollectionChanged(TreeItemWithDepth parent, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the child at NewStartingIndex is read, so one item per Add event is
                    // handled.
                    var childToAdd = parent.Item.Children[e.NewStartingIndex];
                    // A node that is still in the tree, for example one added to a new parent
                    // before being removed from its old one, cannot be flattened again without
                    // being duplicated in items and childToParent, so its placement waits for the
                    // Remove.
                    if (Exists(childToAdd))
                    {
                        delayedAddings.Add(childToAdd, parent.Item);
                    }
                    else
                    {
                        ProcessAdd(parent.Item, new TreeItemWithDepth(childToAdd, parent.Depth + 1));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Only OldItems[0] is handled; the depth comes from the parent, since the node
                    // is no longer among the parent's Children.
                    var childToRemove = new TreeItemWithDepth((T)e.OldItems[0], parent.Depth + 1);
                    ProcessRemove(parent.Item, childToRemove);

                    // If this node was already re-added elsewhere, it is placed now under the
                    // recorded new parent, at a depth counted from that parent's ancestors.
                    if (delayedAddings.ContainsKey(childToRemove.Item))
                    {
                        ProcessAdd(delayedAddings[childToRemove.Item], new TreeItemWithDepth(childToRemove.Item, DepthOf(delayedAddings[childToRemove.Item]) + 1));
                        delayedAddings.Remove(childToRemove.Item);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (delayedAddings.Count != 0)
                    {
                        throw new NotSupportedException();
                    }

                    ProcessReset(parent);
                    break;
                default:
                    throw new NotSupportedException(string.Format("Action {0} not supported", e.Action));
            }
        }

        /// <summary>
        /// Flattens the new child's subtree, registers its nodes in childToParent and inserts it
        /// right after the included nodes that precede the child inside the parent's subtree.
        /// Example: parent at index 2 with three included nodes ahead of the child gives startAt 2
        /// + 1 + 3 = 6.
        /// </summary>
        private void ProcessAdd(ITreeItem<T> parent, TreeItemWithDepth childToAdd)
        {
            var treeList = TreeToList(childToAdd.Item, childToParent, parent, childToAdd.Depth);

            // For a parent not in the list this is the index of the last included node before it
            // in the whole tree, so the + 1 below still lands directly after that node.
            var parentToThisChildPosition = IndexOf(parent);
            // Linearize reads the parent's current children, which already contain the child, so
            // the count stops at it.
            var expandedSubItemsCount = Linearize(parent)
                .Skip(1)
                .TakeWhile(subItem => subItem != childToAdd.Item)
                .Count(subItem => subItem.IncludeInLinearList);
            var startAt = parentToThisChildPosition + 1 + expandedSubItemsCount;
            // Inserting in reverse at one index keeps the subtree in pre-order, and each Add event
            // reports the index the item actually took.
            foreach (var treeItem in Enumerable.Reverse(treeList))
            {
                items.Insert(startAt, treeItem);
                RaiseAddEvents(startAt);
            }

            // Subscribed only after the items are in place; leaf children are ignored there.
            subscriptions.AddChild(parent, childToAdd);
        }

        /// <summary>
        /// Unsubscribes first, then walks the removed node's own Children, which still hold its
        /// subtree, to find the nodes to drop from childToParent and items.
        /// </summary>
        private void ProcessRemove(ITreeItem<T> parent, TreeItemWithDepth childToRemove)
        {
            subscriptions.RemoveChild(parent, childToRemove.Item);

            var removedChildToParent = new Dictionary<ITreeItem<T>, ITreeItem<T>>();
            var tree = TreeToList(childToRemove.Item, removedChildToParent, parent, childToRemove.Depth);

            childToParent.RemoveRange(removedChildToParent.Keys);

            // Empty only when no node of the removed subtree is included.
            if (tree.Count > 0)
            {
                // The subtree is contiguous, so removing repeatedly at the same index takes it out
                // in order.
                var index = IndexOf(tree[0].Item);
                foreach (var treeItem in tree)
                {
                    items.RemoveAt(index);
                    RaiseRemoveEvents(index, (T)treeItem.Item);
                }
            }
        }

        /// <summary>
        /// Drops the parent's descendants from items, childToParent and subscriptions, rebuilds
        /// them from its current children, and raises one Reset instead of per-item events.
        /// </summary>
        private void ProcessReset(TreeItemWithDepth parent)
        {
            var indexFrom = IndexOf(parent.Item) + 1;
            // Descendants follow the parent contiguously; the depth test stops at the first later
            // node that is not deeper, and IsChild confirms ancestry.
            while (items.Count > indexFrom &&
                items[indexFrom].Depth > parent.Depth &&
                IsChild(items[indexFrom].Item, parent.Item))
            {
                items.RemoveAt(indexFrom);
            }

            // Keys are copied to an array first, because a dictionary cannot be changed while it
            // is being enumerated.
            var itemsToRemove = childToParent.Keys.Where(child => IsChild(child, parent.Item)).ToArray();
            childToParent.RemoveRange(itemsToRemove);
            // Removes the subscriptions of the parent and of all its non-leaf descendants; they
            // are re-created from the new children below.
            subscriptions.Remove(parent.Item);

            var subtreeChildToParent = new Dictionary<ITreeItem<T>, ITreeItem<T>>();
            var subtreeItems = TreeToList(parent.Item, subtreeChildToParent, depth: parent.Depth);
            var range = subtreeItems.AsEnumerable();
            // An included parent heads the rebuilt list and is already in items, so it is skipped.
            if (parent.Item.IncludeInLinearList)
            {
                range = range.Skip(1);
            }
            // Skip(1) leaves out the parent's own entry, which TreeToList writes first with a null
            // parent; childToParent keeps the parent's real mapping.
            childToParent.AddRange(subtreeChildToParent.Skip(1));
            foreach (var treeItem in range.Reverse())
            {
                items.Insert(indexFrom, treeItem);
            }

            subscriptions.Add(parent);
            RaiseResetEvents();
        }

        /// <summary>
        /// Walks up childToParent from child: true when parent is met, false at the root's null;
        /// throws KeyNotFoundException if child is not in the map.
        /// </summary>
        private bool IsChild(ITreeItem<T> child, ITreeItem<T> parent)
        {
            ITreeItem<T> item = childToParent[child];
            while (item != parent)
            {
                if (item == null)
                {
                    return false;
                }
                item = childToParent[item];
            }
            return true;
        }

        /// <summary>
        /// Example: with four included nodes before a non-included node in pre-order, the result is
        /// 3, the index of the last of them; with none before, it is -1.
        /// </summary>
        private int IndexOf(ITreeItem<T> item)
        {
            if (item.IncludeInLinearList)
            {
                return items.IndexOf(i => i.Item.Equals(item));
            }
            return Linearize(root).TakeWhile(subItem => (subItem != item)).Count(subItem => subItem.IncludeInLinearList) - 1;
        }

        /// <summary>
        /// Counts ancestors up to the root, so the root is 0 and its children 1, matching the
        /// depths TreeToList assigns.
        /// </summary>
        private int DepthOf(ITreeItem<T> item)
        {
            var depth = 0;
            for (var p = childToParent[item]; p != null; p = childToParent[p])
            {
                depth++;
            }
            return depth;
        }

        /// <summary>
        /// A node with children counts as present when Subscriptions has registered it; a leaf
        /// counts as present when it is in items.
        /// </summary>
        private bool Exists(ITreeItem<T> item)
        {
            return item.HasChildren
                ? subscriptions.ParentExists(item)
                : items.IndexOf(i => i.Item.Equals(item)) != -1;
        }

        private void RaiseAddEvents(int index)
        {
            OnCollectionChanged(NotifyCollectionChangedAction.Add, (T)this.items[index].Item, index);
        }

        private void RaiseRemoveEvents(int index, T item)
        {
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, index);
        }

        private void RaiseResetEvents()
        {
            RaiseCollectionChanged(NotifyCollectionChanged.Reset);
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, T item, int index)
        {
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        /// <summary>
        /// Lazily yields a node and all its descendants in pre-order, including nodes left out of
        /// the list.
        /// </summary>
        private static IEnumerable<ITreeItem<T>> Linearize(ITreeItem<T> item)
        {
            yield return item;

            if (item.HasChildren)
            {
                foreach (var child in item.Children.SelectMany(child => Linearize(child)))
                {
                    yield return child;
                }
            }
        }

        private static List<TreeItemWithDepth> TreeToList(
            ITreeItem<T> item,
            IDictionary<ITreeItem<T>, ITreeItem<T>> childToParent = null,
            ITreeItem<T> parent = null,
            int depth = 0)
        {
            return TreeToList(item, new List<TreeItemWithDepth>(), childToParent, parent, depth);
        }

        /// <summary>
        /// Pre-order walk that collects included nodes with their depth and, when a map is given,
        /// records each node's parent; children get depth + 1.
        /// </summary>
        private static List<TreeItemWithDepth> TreeToList(
            ITreeItem<T> item,
            List<TreeItemWithDepth> accumulator,
            IDictionary<ITreeItem<T>, ITreeItem<T>> childToParentAccumulator,
            ITreeItem<T> parent,
            int depth)
        {
            if (!item.IncludeInLinearList && !item.HasChildren)
            {
                throw new ArgumentException("Leaf items must be included in linear list", "item");
            }
            if (childToParentAccumulator != null)
            {
                childToParentAccumulator.Add(item, parent);
            }
            if (item.IncludeInLinearList)
            {
                accumulator.Add(new TreeItemWithDepth((T)item, depth));
            }
            if (item.HasChildren)
            {
                depth++;
                foreach (T child in item.Children)
                {
                    TreeToList(child, accumulator, childToParentAccumulator, item, depth);
                }
            }

            return accumulator;
        }

        private struct TreeItemWithDepth
        {
            private readonly ITreeItem<T> item;
            private readonly int depth;

            public TreeItemWithDepth(ITreeItem<T> item, int depth)
            {
                this.item = item;
                this.depth = depth;
            }

            public ITreeItem<T> Item
            {
                get { return item; }
            }

            public int Depth
            {
                get { return depth; }
            }
        }

        /// <summary>
        /// Tracks the subscribed Children collections. parentToNonLeafChildren holds each
        /// registered non-leaf node with its non-leaf children, compared by reference, and drives
        /// the recursive Add and Remove; collectionChangedToItem tells the handler which node, at
        /// what depth, raised a change.
        /// </summary>
        private sealed class Subscriptions : IDisposable
        {
            private readonly LinearTreeReadOnlyObservableCollection<T> owner;
            private readonly Dictionary<INotifyCollectionChanged, TreeItemWithDepth> collectionChangedToItem;
            private readonly Dictionary<ITreeItem<T>, HashSet<ITreeItem<T>>> parentToNonLeafChildren;

            internal Subscriptions(LinearTreeReadOnlyObservableCollection<T> owner)
            {
                collectionChangedToItem = new Dictionary<INotifyCollectionChanged, TreeItemWithDepth>();
                parentToNonLeafChildren = new Dictionary<ITreeItem<T>, HashSet<ITreeItem<T>>>(ReferenceEqualityComparer<ITreeItem<T>>.Instance);

                this.owner = owner;
                // Subscribes the whole tree from the root at depth 0.
                Add(new TreeItemWithDepth(owner.root, 0));
            }

            public void Dispose()
            {
                Remove(owner.root);
            }

            internal bool ParentExists(ITreeItem<T> parentItem)
            {
                return parentToNonLeafChildren.ContainsKey(parentItem);
            }

            internal void AddChild(ITreeItem<T> parent, TreeItemWithDepth child)
            {
                if (!child.Item.HasChildren)
                {
                    return;
                }

                // The parent must already be registered, or this indexer throws.
                parentToNonLeafChildren[parent].Add(child.Item);
                Add(child);
            }

            internal void RemoveChild(ITreeItem<T> parent, ITreeItem<T> child)
            {
                if (!child.HasChildren)
                {
                    return;
                }

                // The child's subtree is unsubscribed before the child leaves the parent's set.
                Remove(child);
                parentToNonLeafChildren[parent].Remove(child);
            }

            internal void Add(TreeItemWithDepth itemWithDepth)
            {
                if (!itemWithDepth.Item.HasChildren)
                {
                    return;
                }

                var nonLeafChildren = new HashSet<ITreeItem<T>>(ReferenceEqualityComparer<ITreeItem<T>>.Instance);
                // Only non-leaf children get subscriptions of their own; changes among leaves
                // arrive through their parent's collection.
                foreach (var child in itemWithDepth.Item.Children.Where(child => child.HasChildren))
                {
                    nonLeafChildren.Add(child);
                }
                // Add throws if the node is already registered.
                parentToNonLeafChildren.Add(itemWithDepth.Item, nonLeafChildren);
                Subscribe(itemWithDepth);

                foreach (var child in nonLeafChildren)
                {
                    Add(new TreeItemWithDepth(child, itemWithDepth.Depth + 1));
                }
            }

            internal void Remove(ITreeItem<T> item)
            {
                // Recurses into non-leaf children first, so the whole subtree is unsubscribed
                // before this node's own entry goes.
                foreach (var child in parentToNonLeafChildren[item])
                {
                    Remove(child);
                }
                Unsubscribe(item);
                parentToNonLeafChildren.Remove(item);
            }

            private void Subscribe(TreeItemWithDepth itemWithDepth)
            {
                var collectionChanged = GetCollectionChanged(itemWithDepth.Item);
                collectionChangedToItem.Add(collectionChanged, itemWithDepth);
                collectionChanged.CollectionChanged += OnCollectionChanged;
            }

            private void Unsubscribe(ITreeItem<T> item)
            {
                var collectionChanged = GetCollectionChanged(item);
                collectionChangedToItem.Remove(collectionChanged);
                collectionChanged.CollectionChanged -= OnCollectionChanged;
            }

            private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
            {
                var item = collectionChangedToItem[(INotifyCollectionChanged)sender];
                owner.ChildrenCollectionChanged(item, eventArgs);
            }

            /// <summary>
            /// A Children collection that does not implement INotifyCollectionChanged makes
            /// subscribing throw ArgumentException.
            /// </summary>
            private static INotifyCollectionChanged GetCollectionChanged(ITreeItem<T> item)
            {
                var children = item.Children as INotifyCollectionChanged;
                if (children == null)
                {
                    throw new ArgumentException("item Children property does not implement INotifyCollectionChanged interface", "item");
                }

                return children;
            }
        }
    }
}
