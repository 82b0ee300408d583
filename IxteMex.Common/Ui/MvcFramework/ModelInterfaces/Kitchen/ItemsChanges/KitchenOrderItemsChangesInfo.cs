using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges
{
    /// <summary>
    /// One change of the kitchen items a screen shows: items that came (independent ones are the
    /// items with their separate modifiers, dependent ones the other modifiers), items that left
    /// with the cooking status they left, cancelled items and updated comments with their old
    /// cooking status, and items whose course changed. The sequences are kept as given, so lazy
    /// ones are evaluated when the subscriber reads them.
    /// </summary>
    public sealed class KitchenOrderItemsChangesInfo
    {
        private static readonly IEnumerable<IKitchenOrderItemModel> NoItems = Enumerable.Empty<IKitchenOrderItemModel>();

        private static readonly IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> NoPairs =
            Enumerable.Empty<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>>();

        private readonly IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> removedFromCookingStatusItems;
        private readonly bool isRecallModeSettingsChanged;
        private readonly bool hasOrderDataFilterChanges;

        /// <summary>The given items came to the screen.</summary>
        public KitchenOrderItemsChangesInfo(IEnumerable<IKitchenOrderItemModel> addedIndependentItems, KitchenOrderItemsChangeReason reason)
            : this(addedIndependentItems, NoPairs, reason, false, false, false)
        {
        }

        /// <summary>The given items left the screen, each with the cooking status it left.</summary>
        public KitchenOrderItemsChangesInfo(IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> removedFromCookingStatusItems, KitchenOrderItemsChangeReason reason)
            : this(NoItems, removedFromCookingStatusItems, reason, false, false, false)
        {
        }

        /// <summary>A change of the kitchen filter: items that came and items that left.</summary>
        public KitchenOrderItemsChangesInfo(
            IEnumerable<IKitchenOrderItemModel> addedIndependentItems,
            IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> removedFromCookingStatusItems,
            KitchenOrderItemsChangeReason reason,
            bool isRecallModeSettingsChanged,
            bool hasOrderDataFilterChanges,
            bool hasProductSortModeChanges)
            : this(addedIndependentItems, removedFromCookingStatusItems, NoItems,
                Enumerable.Empty<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>>(),
                Enumerable.Empty<Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>>(),
                NoItems, false, reason, isRecallModeSettingsChanged, hasProductSortModeChanges)
        {
            this.hasOrderDataFilterChanges = hasOrderDataFilterChanges;
        }

        /// <summary>Changes collected while orders were updated.</summary>
        public KitchenOrderItemsChangesInfo(
            IEnumerable<IKitchenOrderItemModel> addedIndependentItems,
            IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> removedFromCookingStatusItems,
            IEnumerable<IKitchenOrderItemModel> addedDependentItems,
            IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> cancelledItems,
            IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>> updatedComments,
            IEnumerable<IKitchenOrderItemModel> itemsWithChangedCourses,
            bool hasPriorityChanges,
            KitchenOrderItemsChangeReason reason,
            bool isRecallModeSettingsChanged,
            bool hasProductSortModeChanges)
        {
            if (addedIndependentItems == null)
                throw new ArgumentNullException(nameof(addedIndependentItems));
            if (removedFromCookingStatusItems == null)
                throw new ArgumentNullException(nameof(removedFromCookingStatusItems));
            if (addedDependentItems == null)
                throw new ArgumentNullException(nameof(addedDependentItems));
            if (cancelledItems == null)
                throw new ArgumentNullException(nameof(cancelledItems));
            if (updatedComments == null)
                throw new ArgumentNullException(nameof(updatedComments));
            if (itemsWithChangedCourses == null)
                throw new ArgumentNullException(nameof(itemsWithChangedCourses));

            AddedIndependentItems = addedIndependentItems;
            this.removedFromCookingStatusItems = removedFromCookingStatusItems;
            AddedDependentItems = addedDependentItems;
            CancelledItems = cancelledItems;
            UpdatedComments = updatedComments;
            ItemsWithChangedCourses = itemsWithChangedCourses;
            HasPriorityChanges = hasPriorityChanges;
            Reason = reason;
            this.isRecallModeSettingsChanged = isRecallModeSettingsChanged;
            HasProductSortModeChanges = hasProductSortModeChanges;
        }

        public KitchenOrderItemsChangeReason Reason { get; }

        public IEnumerable<IKitchenOrderItemModel> AddedIndependentItems { get; }

        public IEnumerable<IKitchenOrderItemModel> AddedDependentItems { get; }

        public IEnumerable<IKitchenOrderItemModel> RemovedIndependentItems => removedFromCookingStatusItems.Select(pair => pair.Second);

        /// <summary>The added independent items, each with the cooking status it came to.</summary>
        public IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> AddedToCookingStatusIndependentItems =>
            WithCookingStatus(AddedIndependentItems);

        /// <summary>The added dependent items, each with the cooking status it came to.</summary>
        public IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> AddedToCookingStatusDependentItems =>
            WithCookingStatus(AddedDependentItems);

        /// <summary>Cancelled items, each with its cooking status before the cancellation.</summary>
        public IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> CancelledItems { get; }

        /// <summary>Updated comments, each with its cooking status before the update.</summary>
        public IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemProductCommentModel>> UpdatedComments { get; }

        public IEnumerable<IKitchenOrderItemModel> ItemsWithChangedCourses { get; }

        public bool HasPriorityChanges { get; }

        public bool HasProductSortModeChanges { get; }

        /// <summary>
        /// True when any item came, left, was cancelled or moved to another course, a comment was
        /// updated, or the priority, sort mode, recall mode settings or order data filter changed.
        /// </summary>
        public bool HasChanges =>
            HasPriorityChanges || HasProductSortModeChanges || isRecallModeSettingsChanged || hasOrderDataFilterChanges ||
            AddedIndependentItems.Any() || AddedDependentItems.Any() || removedFromCookingStatusItems.Any() ||
            CancelledItems.Any() || UpdatedComments.Any() || ItemsWithChangedCourses.Any();

        private static IEnumerable<Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>> WithCookingStatus(IEnumerable<IKitchenOrderItemModel> items)
        {
            return items.Select(item => new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(item.Status.CookingStatus, item));
        }
    }
}
