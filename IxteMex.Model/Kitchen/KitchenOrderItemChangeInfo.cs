/*
 * Records changes to kitchen order items and, for a given KitchenFilter, turns them into a
 * KitchenOrderItemsChangesInfo that lists which items enter the filtered view, leave it, or change
 * course there. Three nested containers each implement both the container and collector
 * interfaces: one records changes, one discards them and is shared as a singleton, and one wraps
 * an info that was built already. The recording container keeps add, remove and course entries as
 * KitchenOrderItemChangeInfo objects and merges kitchen and cooking-status changes per item Id.
 * GetChangesInfo walks all of these and asks each entry what it adds, removes or moves under the
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Kitchen
{
	/// <summary>
	/// Each subclass describes one item's change and answers three questions about it under a
	/// filter; a subclass returns null for any question that does not apply to its kind of change.
	/// </summary>
	internal abstract class KitchenOrderItemChangeInfo
	{
		private readonly IKitchenOrderItemModel item;
		/// <summary>
		/// Read from config once, when the instance is built, and passed to the filter's IsMatch
		/// checks so that deleted products can count as visible.
		/// </summary>
		private readonly bool isShowDeletedProducts;

		protected abstract IKitchenOrderItemModel GetAddedToCookingStatusItem(KitchenFilter filter);

		protected abstract IKitchenOrderItemModel GetChangedCourseItem(KitchenFilter filter);

		/// <summary>
		/// Nullable pair whose First is the cooking status the item leaves, and whose Second is the
		/// item.
		/// </summary>
		protected abstract Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>? GetRemovedFromCookingStatusItem(KitchenFilter filter);

		/// <summary>
		/// Returns a new recording container for each call, so changes from separate batches are
		/// never mixed.
		/// </summary>
		internal static IKitchenOrderItemsChangesContainer GetCollector(KitchenOrderItemsChangeReason reason)
		{
			return new KitchenOrderItemsChangesContainer(reason);
		}

		/// <summary>
		/// Returns the shared singleton that drops every registration; calling GetChangesInfo on it
		/// throws NotSupportedException.
		/// </summary>
		internal static IKitchenOrderItemsChangesContainer GetIgnoringCollector()
		{
			return IgnoringKitchenOrderItemsChangesContainer.Instance;
		}

		/// <summary>
		/// Returns the given info for any filter; any Register call on the result throws.
		/// </summary>
		internal static IKitchenOrderItemsChangesContainer GetChangeContainer(KitchenOrderItemsChangesInfo changesInfo)
		{
			return new ChangeContainer(changesInfo);
		}

		/// <summary>
		/// The constructor is private, so only the nested classes below can derive from this class.
		/// </summary>
		private KitchenOrderItemChangeInfo(IKitchenOrderItemModel item)
		{
			this.item = item;
			isShowDeletedProducts = ServiceFactory.Instance.Config.KitchenSettings.ShowDeletedProductsInKitchenScreen;
		}

		/// <summary>
		/// Turns the single nullable answer into a sequence of zero or one element, so the
		/// container can call AddRange without null checks.
		/// </summary>
		private IEnumerable<IKitchenOrderItemModel> GetAddedToCookingStatusItems(KitchenFilter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			var addedItem = GetAddedToCookingStatusItem(filter);
			if (addedItem == null)
				return Enumerable.Empty<IKitchenOrderItemModel>();

			return addedItem.AsSequence();
		}

		private IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> GetRemovedFromCookingStatusItems(KitchenFilter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			var removedItem = GetRemovedFromCookingStatusItem(filter);
			if (!removedItem.HasValue)
				return Enumerable.Empty<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>>();

			return removedItem.Value.AsSequence();
		}

		private IEnumerable<IKitchenOrderItemModel> GetChangedCourseItems(KitchenFilter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			var changedItem = GetChangedCourseItem(filter);
			if (changedItem == null)
				return Enumerable.Empty<IKitchenOrderItemModel>();

			return changedItem.AsSequence();
		}

		private sealed class IgnoringKitchenOrderItemsChangesContainer : IKitchenOrderItemsChangesContainer, IKitchenOrderItemsChangesCollector
		{
			private IgnoringKitchenOrderItemsChangesContainer()
			{
			}

			public KitchenOrderItemsChangesInfo GetChangesInfo(KitchenFilter filter)
			{
				throw new NotSupportedException();
			}

			public void RegisterAdd(IKitchenOrderItemModel item)
			{
			}

			public void RegisterRemove(IKitchenOrderItemModel item)
			{
			}

			public void RegisterItemKitchen(IKitchenOrderItemModel item, ISectionModel oldKitchen)
			{
			}

			public void RegisterItemCourse(IKitchenOrderItemModel item, int oldCourse)
			{
			}

			public void RegisterItemCookingStatus(IKitchenOrderItemModel item, KitchenProductCookingStatus oldCookingStatus)
			{
			}

			public void RegisterCommentUpdate(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldCookingStatus)
			{
			}

			public void RegisterPriorityChange()
			{
			}

			public static readonly IKitchenOrderItemsChangesContainer Instance = new IgnoringKitchenOrderItemsChangesContainer();
		}

		private sealed class ChangeContainer : IKitchenOrderItemsChangesContainer, IKitchenOrderItemsChangesCollector
		{
			private readonly KitchenOrderItemsChangesInfo changesInfo;

			public ChangeContainer(KitchenOrderItemsChangesInfo changesInfo)
			{
				this.changesInfo = changesInfo;
			}

			/// <summary>
			/// The filter is ignored; the wrapped info is returned unchanged.
			/// </summary>
			public KitchenOrderItemsChangesInfo GetChangesInfo(KitchenFilter filter)
			{
				return changesInfo;
			}

			public void RegisterAdd(IKitchenOrderItemModel item)
			{
				throw new NotSupportedException();
			}

			public void RegisterRemove(IKitchenOrderItemModel item)
			{
				throw new NotSupportedException();
			}

			public void RegisterItemKitchen(IKitchenOrderItemModel item, ISectionModel oldKitchen)
			{
				throw new NotSupportedException();
			}

			public void RegisterItemCourse(IKitchenOrderItemModel item, int oldCourse)
			{
				throw new NotSupportedException();
			}

			public void RegisterItemCookingStatus(IKitchenOrderItemModel item, KitchenProductCookingStatus oldCookingStatus)
			{
				throw new NotSupportedException();
			}

			public void RegisterCommentUpdate(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldCookingStatus)
			{
				throw new NotSupportedException();
			}

			public void RegisterPriorityChange()
			{
				throw new NotSupportedException();
			}
		}

		private sealed class KitchenOrderItemsChangesContainer : IKitchenOrderItemsChangesContainer, IKitchenOrderItemsChangesCollector
		{
			/// <summary>
			/// Together with the list, the set ensures that an item is registered as added or
			/// removed at most once.
			/// </summary>
			private readonly List<KitchenOrderItemChangeInfo> addingsAndRemovings = new List<KitchenOrderItemChangeInfo>();
			private readonly HashSet<IKitchenOrderItemModel> addedOrRemovedItems = new HashSet<IKitchenOrderItemModel>();
			private readonly List<KitchenOrderItemChangeInfo> courseChanges = new List<KitchenOrderItemChangeInfo>();
			/// <summary>
			/// Kitchen and cooking-status changes are merged by item Id. An old-value map holds an
			/// entry only for a property that was registered as changed; GetChanges uses the
			/// current value for any property that has no entry.
			/// </summary>
			private readonly Dictionary<Guid, IKitchenOrderItemModel> idToItem = new Dictionary<Guid, IKitchenOrderItemModel>();
			private readonly Dictionary<Guid, ISectionModel> idToOldKitchen = new Dictionary<Guid, ISectionModel>();
			private readonly Dictionary<Guid, KitchenProductCookingStatus> idToOldCookingStatus = new Dictionary<Guid, KitchenProductCookingStatus>();
			private readonly Dictionary<Guid, int> idToOldCourse = new Dictionary<Guid, int>();

			/// <summary>
			/// Cancellations are recorded here before the separate, unchanged and added-or-removed
			/// checks in RegisterItemCookingStatus, so these checks do not filter them out.
			/// </summary>
			private readonly List<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> cancelledItemsWithOldCookingStatus =
				new List<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>>();

			private readonly List<Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>> updatedCommentsWithOldCookingStatus =
				new List<Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>>();

			private readonly KitchenOrderItemsChangeReason reason;
			/// <summary>
			/// Once RegisterPriorityChange sets this flag, nothing clears it.
			/// </summary>
			private bool hasPriorityChanges;

			public KitchenOrderItemsChangesContainer(KitchenOrderItemsChangeReason reason)
			{
				this.reason = reason;
			}

			/// <summary>
			/// Recorded state is only read here, never consumed, so the same container can be
			/// queried with several filters and give a separate result for each.
			/// </summary>
			public KitchenOrderItemsChangesInfo GetChangesInfo(KitchenFilter filter)
			{
				if (filter == null)
					throw new ArgumentNullException("filter");

				var currentAdded = new List<IKitchenOrderItemModel>();
				var currentAddedNotSeparate = new List<IKitchenOrderItemModel>();
				var currentRemoved = new List<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>>();
				var currentChangedCourse = new List<IKitchenOrderItemModel>();
				foreach (var change in GetChanges())
				{
					// Added items are split by IsSeparate. GetAddedToCookingStatusItems runs twice
					// per change, so the filter is checked twice.
					currentAdded.AddRange(change.GetAddedToCookingStatusItems(filter).Where(i => i.IsSeparate));
					currentAddedNotSeparate.AddRange(change.GetAddedToCookingStatusItems(filter).Where(i => !i.IsSeparate));
					currentRemoved.AddRange(change.GetRemovedFromCookingStatusItems(filter));
					currentChangedCourse.AddRange(change.GetChangedCourseItems(filter));
				}

				// Where is deferred, so it runs over the field list as it is when the result is
				// enumerated. Cancellations are matched against the item's current kitchen and its
				// status before cancellation.
				var currentUpdatedStatuses = cancelledItemsWithOldCookingStatus.Where(pair => filter.IsMatch(pair.Second.Kitchen, pair.First, false, false));
				var currentUpdatedComments = updatedCommentsWithOldCookingStatus.Where(pair => filter.IsMatch(pair.Second.Owner.Kitchen, pair.First, false, false));

				return new KitchenOrderItemsChangesInfo(currentAdded, currentRemoved, currentAddedNotSeparate, currentUpdatedStatuses,
					currentUpdatedComments, currentChangedCourse, hasPriorityChanges, reason, false, filter.HasProductSortModeChanges);
			}

			// Lazy-enumerable.
			private IEnumerable<KitchenOrderItemChangeInfo> GetChanges()
			{
				// Order of the results: add and remove entries first, then course entries, then
				// one merged entry per Id.
				foreach (var change in addingsAndRemovings)
					yield return change;

				foreach (var change in courseChanges)
					yield return change;

				// Fills in the old values that are missing. For example, an item moved from
				// kitchen A to kitchen B with its status unchanged yields
				// ItemPropsChangeInfo(item, A, current status, current course).
				foreach (var pair in idToItem)
				{
					ISectionModel kitchen;
					if (!idToOldKitchen.TryGetValue(pair.Key, out kitchen))
						kitchen = pair.Value.Kitchen;

					KitchenProductCookingStatus cookingStatus;
					if (!idToOldCookingStatus.TryGetValue(pair.Key, out cookingStatus))
						cookingStatus = pair.Value.Status.CookingStatus;

					int course;
					if (!idToOldCourse.TryGetValue(pair.Key, out course))
						course = pair.Value.Course;

					yield return new ItemPropsChangeInfo(pair.Value, kitchen, cookingStatus, course);
				}
			}

			public void RegisterAdd(IKitchenOrderItemModel item)
			{
				if (item == null)
					throw new ArgumentNullException("item");

				// HashSet.Add returns false for an item already present, so registering an item as
				// added and then as removed throws.
				if (!addedOrRemovedItems.Add(item))
					throw new ArgumentException("item already registered as added or removed", "item");

				addingsAndRemovings.Add(new ItemAddInfo(item));
			}

			public void RegisterRemove(IKitchenOrderItemModel item)
			{
				if (item == null)
					throw new ArgumentNullException("item");

				if (!addedOrRemovedItems.Add(item))
					throw new ArgumentException("item already registered as added or removed", "item");

				addingsAndRemovings.Add(new ItemRemoveInfo(item));
			}

			public void RegisterItemKitchen(IKitchenOrderItemModel item, ISectionModel oldKitchen)
			{
				if (item == null)
					throw new ArgumentNullException("item");
				// A call for a non-separate item, a null old kitchen, or the same kitchen
				// reference returns before the duplicate check below, so such calls never throw.
				if (!item.IsSeparate || oldKitchen == null || item.Kitchen == oldKitchen)
					return;

				// Unlike RegisterItemCookingStatus, which skips these items silently, this method
				// throws for an item that is already added or removed.
				if (addedOrRemovedItems.Contains(item))
					throw new ArgumentException("item already registered as added or removed", "item");

				// Indexer assignment overwrites, so when an item is registered more than once, the
				// last old kitchen given is the one kept.
				idToItem[item.Id] = item;
				idToOldKitchen[item.Id] = oldKitchen;
			}

			public void RegisterItemCookingStatus(IKitchenOrderItemModel item, KitchenProductCookingStatus oldCookingStatus)
			{
				if (item == null)
				{
					throw new ArgumentNullException("item");
				}

				// Records only a change into Cancelled. This happens for any item, whether
				// separate or already added or removed.
				if (oldCookingStatus != KitchenProductCookingStatus.Cancelled && item.Status.CookingStatus == KitchenProductCookingStatus.Cancelled)
				{
					cancelledItemsWithOldCookingStatus.Add(new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(oldCookingStatus, item));
				}

				// Non-separate items, calls where the status did not change, and items already
				// added or removed are not merged as property changes.
				if (!item.IsSeparate || item.Status.CookingStatus == oldCookingStatus || addedOrRemovedItems.Contains(item))
					return;

				idToItem[item.Id] = item;
				idToOldCookingStatus[item.Id] = oldCookingStatus;
			}

			public void RegisterItemCourse(IKitchenOrderItemModel item, int oldCourse)
			{
				if (item == null)
					throw new ArgumentNullException("item");

				// Adds one entry per call with no deduplication, so an item registered twice can
				// appear twice in the changed-course list.
				courseChanges.Add(new ItemChangedCourseInfo(item));
			}

			public void RegisterCommentUpdate(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldCookingStatus)
			{
				if (comment == null)
				{
					throw new ArgumentNullException("comment");
				}

				updatedCommentsWithOldCookingStatus.Add(new Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>(oldCookingStatus, comment));
			}

			public void RegisterPriorityChange()
			{
				hasPriorityChanges = true;
			}
		}

		private sealed class ItemAddInfo : KitchenOrderItemChangeInfo
		{
			public ItemAddInfo(IKitchenOrderItemModel item) : base(item) { }

			protected override IKitchenOrderItemModel GetAddedToCookingStatusItem(KitchenFilter filter)
			{
				// A new item is reported only if it matches the filter in its current state.
				if (!filter.IsMatch(item, isShowDeletedProducts, false))
					return null;

				return item;
			}

			protected override IKitchenOrderItemModel GetChangedCourseItem(KitchenFilter filter)
			{
				return null;
			}

			protected override Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>? GetRemovedFromCookingStatusItem(KitchenFilter filter)
			{
				return null;
			}
		}

		private sealed class ItemRemoveInfo : KitchenOrderItemChangeInfo
		{
			public ItemRemoveInfo(IKitchenOrderItemModel item) : base(item) { }

			protected override IKitchenOrderItemModel GetAddedToCookingStatusItem(KitchenFilter filter)
			{
				return null;
			}

			protected override IKitchenOrderItemModel GetChangedCourseItem(KitchenFilter filter)
			{
				return null;
			}

			protected override Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>? GetRemovedFromCookingStatusItem(KitchenFilter filter)
			{
				if (!filter.IsMatch(item, isShowDeletedProducts, false))
					return null;

				// A removed item is reported with its current cooking status as the status it
				// leaves.
				return new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(item.Status.CookingStatus, item);
			}
		}

		private sealed class ItemChangedCourseInfo : KitchenOrderItemChangeInfo
		{
			public ItemChangedCourseInfo(IKitchenOrderItemModel item) : base(item) { }

			protected override IKitchenOrderItemModel GetAddedToCookingStatusItem(KitchenFilter filter)
			{
				return null;
			}

			protected override IKitchenOrderItemModel GetChangedCourseItem(KitchenFilter filter)
			{
				if (!filter.IsMatch(item, isShowDeletedProducts, false))
					return null;

				return item;
			}

			protected override Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>? GetRemovedFromCookingStatusItem(KitchenFilter filter)
			{
				return null;
			}
		}

		private sealed class ItemPropsChangeInfo : KitchenOrderItemChangeInfo
		{
			private readonly ISectionModel oldKitchen;
			private readonly KitchenProductCookingStatus oldCookingStatus;
			private readonly int oldCourse;

			public ItemPropsChangeInfo(IKitchenOrderItemModel item, ISectionModel oldKitchen, KitchenProductCookingStatus oldCookingStatus, int oldCourse)
				: base(item)
			{
				this.oldKitchen = oldKitchen;
				this.oldCookingStatus = oldCookingStatus;
				this.oldCourse = oldCourse;
			}

			protected override IKitchenOrderItemModel GetAddedToCookingStatusItem(KitchenFilter filter)
			{
				// An item is added to the view if it matches now and either its status changed or
				// its old kitchen and status did not match. For example, with the status unchanged
				// and a move from an unmatched kitchen A to a matched kitchen B, this yields true
				// && (false || true), so the item is added.
				if (filter.IsMatch(item, isShowDeletedProducts, false)
					&& (item.Status.CookingStatus != oldCookingStatus
						|| !filter.IsMatch(oldKitchen, oldCookingStatus, isShowDeletedProducts && item.Deleted, false)))
					return item;

				return null;
			}

			protected override Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>? GetRemovedFromCookingStatusItem(KitchenFilter filter)
			{
				// An item is removed if its old kitchen and status matched, and it either no
				// longer matches or its status changed. A status change inside one matching
				// kitchen therefore shows up both as an add under the new status and as a remove
				// under the old one.
				if (filter.IsMatch(oldKitchen, oldCookingStatus, isShowDeletedProducts && item.Deleted, false))
				{
					if (!filter.IsMatch(item, isShowDeletedProducts, false)
						|| item.Status.CookingStatus != oldCookingStatus)
						return new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(oldCookingStatus, item);
				}

				return null;
			}

			protected override IKitchenOrderItemModel GetChangedCourseItem(KitchenFilter filter)
			{
				// A course change is reported only for a non-deleted item that matches the filter
				// and whose course differs from the old course.
				if (filter.IsMatch(item, isShowDeletedProducts, false) && item.Course != oldCourse && !item.Deleted)
					return item;

				return null;
			}
		}
	}
}
