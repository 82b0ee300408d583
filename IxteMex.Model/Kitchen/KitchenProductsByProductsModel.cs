/*
 * Keeps a sorted, selectable list of kitchen order items, each shown through a wrapper that
 * carries additional info, and updates it from change sets published by the all-products model.
 * Each change set goes to OnKitchenProductsUpdated, which maintains the uiItems cache of wrappers
 * and gathers the items whose place in the list may have changed. UpdateItems then adds or removes
 * those items in one batch and re-sorts with a comparer for the current mode, and UpdateSelection
 * chooses an item to keep selected. SelectItem moves FirstVisibleColumnIndex so the selection
 * stays in view, and a static dependency tracker recomputes the previous, current and next visible
 * counts from that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Model.Kitchen.Helpers;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using Brarovo.Framework.Common.ObjectPaths;
using Wintellect.PowerCollections;

namespace IxteMex.Model.Kitchen
{
    internal sealed class KitchenProductsByProductsModel :
        ScrollableKitchenProductsBaseModel<IKitchenOrderItemIndependentWithAdditionalInfoModel>, IKitchenProductsByProductsModel
    {
        
        public KitchenProductsByProductsModel(IAllKitchenProductsModel allKitchenProducts)
            : base(allKitchenProducts)
        {
            // Concat processes the snapshot of the current filtered products first;
            // FilteredProductsSetChanged is subscribed only after that snapshot sequence
            // completes, so the first call builds the initial list.
            AddDisposable(allKitchenProducts.GetCurrentStateOfFilteredProductsObservable()
                                            .Concat(allKitchenProducts.FilteredProductsSetChanged)
                                            .Subscribe(OnKitchenProductsUpdated));

            // Registers this instance with the shared tracker, so the visible-count properties are
            // recomputed when the properties they depend on change.
            StartTracking(Tracker);

            FirstVisibleColumnIndex = 0;
        }

        /// <summary>
        /// Counts how many items after the ones already scrolled past fit into ScreenHeight rows.
        /// An item whose compound model has a secondary component takes 3 rows and any other item
        /// takes 1; for example, with ScreenHeight 5 and items plain, compound, plain, plain, the
        /// rows left go 5, 4, 1, 0, and the result is 3.
        /// </summary>
        private protected override int CalcCurrentVisibleProductsCount()
        {
            // Taking ScreenHeight items is enough, because every item uses at least one row.
            var currentRangeProducts = items.Skip(PreviousVisibleProductsCount).Take(ScreenHeight).ToList();
            var availableHeight = ScreenHeight;
            var result = 0;
            foreach (var item in currentRangeProducts)
            {
                // The check runs before the subtraction, so the last counted item may only partly
                // fit; with ScreenHeight 2 and a compound item first, the result is still 1.
                if (availableHeight <= 0)
                    break;
                if (item.CompoundModel?.SecondaryComponent != null)
                {
                    availableHeight -= 3;
                }
                else
                {
                    availableHeight--;
                }

                result++;
            }

            return result;
        }

        private void OnKitchenProductsUpdated(KitchenOrderItemsChangesInfo e)
        {
            // Wrappers are created only for items not yet cached; cached items are left out here
            // so they are not appended to the list a second time in UpdateItems.
            var added_ui_OrderItemIndependent_Models = e.AddedIndependentItems.ToList();
            added_ui_OrderItemIndependent_Models.RemoveAll(item => uiItems.ContainsKey(item));
            added_ui_OrderItemIndependent_Models.ForEach(item => GetExistingOrNewFor(item));
            
            // New modifiers refresh the additional info of their owning item; owners without a
            // wrapper are dropped first, so no new wrappers are created for them.
            var updatedUICookingIndependentItems =
                e.AddedDependentItems.OfType<IKitchenOrderItemModifierModel>()
                    .Select(i => i.Owner)
                    .ToList();
            updatedUICookingIndependentItems.RemoveAll(item => !uiItems.ContainsKey(item));
            updatedUICookingIndependentItems.ForEach(item => GetExistingOrNewFor(item).UpdateAdditionalInfo());

            // Comment changes and cancelled modifiers also refresh their owner; Distinct makes
            // each owner refresh once, and only owners that already have a wrapper are touched.
            e.UpdatedComments
                .Select(comment => comment.Second.Owner)
                .Concat(
                    e.CancelledItems.Select(pair => pair.Second)
                        .OfType<IKitchenOrderItemModifierModel>()
                        .Select(pair => pair.Owner)
                )
                .Distinct()
                .Where(i => uiItems.ContainsKey(i))
                .ForEach(i => GetExistingOrNewFor(i).UpdateAdditionalInfo());

            // Dropping a removed item from the cache makes UpdateItems find no wrapper for it and
            // remove it from the visible list.
            List<IKitchenOrderItemModel> updated_Ui_OrderItemIndependent_Models =
                e.RemovedIndependentItems.ToList();

            // On a filter change while deleted products are shown, deleted items are left out of
            // the removal list, so they keep their wrappers and stay in the list.
            if (AllKitchenProducts.IsShowDeletedProducts && e.Reason == KitchenOrderItemsChangeReason.FilterChanged)
            {
                updated_Ui_OrderItemIndependent_Models.RemoveAll(item => item.Deleted);
            }

            updated_Ui_OrderItemIndependent_Models.ForEach(removedItem => uiItems.Remove(removedItem));

            var toBeUpdated = updated_Ui_OrderItemIndependent_Models.Concat(added_ui_OrderItemIndependent_Models).ToList();

            // Outside recall mode with deleted products shown, whole orders are dropped from the
            // list when each of their items has a status in the recall filter or outside the
            // regular filter. For example, an order whose two items both match that test is
            // removed entirely, but if one item has a regular status that is not a recall status,
            // the whole order stays.
            if (!AllKitchenProducts.IsRecallMode && AllKitchenProducts.IsShowDeletedProducts)
            {
                var recallStatuses = Services.Config.KitchenSettings.ProductRecallStatusesFilter.StatusFilterToKitchenStatus();
                var regularStatuses =
                    Services.Config.KitchenSettings.ProductRegularStatusesFilter.StatusFilterToKitchenStatus();

                var deletedItemsToBeUpdated = AllKitchenProducts.AllProducts
                    .SelectMany(p => p.WithSeparates())
                    .GroupBy(item => item.Order)
                    .Where(group => group.All(item => recallStatuses.Contains(item.Status.CookingStatus) || !regularStatuses.Contains(item.Status.CookingStatus)))
                    .SelectMany(group => group).ToList();
                deletedItemsToBeUpdated.ForEach(item => uiItems.Remove(item));
                toBeUpdated = toBeUpdated.Concat(deletedItemsToBeUpdated).ToList();
            }

            // A reorder is forced when priorities or the sort mode changed, or when items moved
            // into a cooking status, even if no wrapper was added.
            UpdateItems(toBeUpdated, e.HasPriorityChanges || e.HasProductSortModeChanges || e.AddedToCookingStatusIndependentItems.Any());
        }

        /// <summary>
        /// Each changed item with a cached wrapper is appended to the list, and every other changed
        /// item has all its entries removed. The list is sorted only when something was appended or
        /// a reorder was asked for, because removals alone do not break the existing order.
        /// </summary>
        private void UpdateItems(IEnumerable<IKitchenOrderItemModel> changedItems, bool needToReorder)
        {
            // Tracking is paused and the list edits are grouped in a transaction, so the dependent
            // visible counts are not recomputed after each single add or remove; updatingSelection
            // stays raised until the rebuild ends.
            using (Tracker.WithoutTrackingOf(this))
            using (itemsInternal.InTransaction())
            {
                updatingSelection = true;
                var changed = false;
                foreach (var item in changedItems)
                {
                    if (uiItems.TryGetValue(item, out var uiItem))
                    {
                        itemsInternal.Add(uiItem);
                        changed = true;
                    }
                    else
                    {
                        itemsInternal.RemoveAll(e => e.OrderItem.Equals(item));
                    }
                }
                if (needToReorder || changed)
                {
                    // The comparer is chosen on each call, so a change of recall mode or of the
                    // configured sort mode takes effect at the next update.
                    var comparer = AllKitchenProducts.IsRecallMode
                        ? ItemsComparer.RecallMode
                        : ItemsComparer.CreateComparerForRegularMode(Services.Config.KitchenSettings.ProductSortMode == KitchenProductSortMode.FastCode);

                    Algorithms.SortInPlace(itemsInternal, comparer);
                }

                updatingSelection = false;
            }

            UpdateSelection();
        }

        /// <summary>
        /// Picks a selection after the list changes. An empty list clears it, and no selection
        /// picks the first item. If an item with the same order item Id is still listed, its
        /// current wrapper is selected. Otherwise the item now at the old index is chosen, or the
        /// last one if the list got shorter; for example, if the item at index 4 was removed and 3
        /// items are left, index 2 is selected.
        /// </summary>
        private protected override void UpdateSelection()
        {
            if (Items.Count == 0)
            {
                SelectItem((IKitchenOrderItemIndependentWithAdditionalInfoModel)null);
                return;
            }

            if (SelectedItem == null)
            {
                SelectItem(Items.First());
                return;
            }

            var matchingSelectedOrderItem = Items.FirstOrDefault(item => item.OrderItem.Id == SelectedItem.OrderItem.Id);
            if (matchingSelectedOrderItem != null)
            {
                SelectItem(matchingSelectedOrderItem);
                return;
            }

            var newItem = Items.Skip(selectedItemIndex).FirstOrDefault() ?? Items.LastOrDefault();
            SelectItem(newItem);
        }

        /// <summary>
        /// Creates a wrapper only on first request and caches it, so each order item has one
        /// wrapper for as long as it stays in uiItems.
        /// </summary>
        private IKitchenOrderItemIndependentWithAdditionalInfoModel GetExistingOrNewFor(IKitchenOrderItemModel item)
        {
            if (uiItems.TryGetValue(item, out var uiOrderItemModel))
                return uiOrderItemModel;
            uiOrderItemModel = item.GetUIWrapperWithAdditionalInfo();
            uiItems.Add(item, uiOrderItemModel);
            return uiOrderItemModel;
        }

        /// <summary>
        /// Scrolls by item positions, not by rows. With ScreenHeight 10 and FirstVisibleColumnIndex
        /// 0, selecting index 12 gives 12 - 10 &gt;= 0, so the window starts at 3 and index 12
        /// becomes its last item; selecting index 9 leaves the window unchanged.
        /// </summary>
        public override void SelectItem(IKitchenOrderItemIndependentWithAdditionalInfoModel selectedBlockItem)
        {
            updatingSelection = true;
            SelectedItem = selectedBlockItem;
            selectedItemIndex = items.IndexOf(SelectedItem);
            if (selectedItemIndex < FirstVisibleColumnIndex)
            {
                FirstVisibleColumnIndex = selectedItemIndex;
            }
            else if (selectedItemIndex - ScreenHeight >= FirstVisibleColumnIndex)
            {
                FirstVisibleColumnIndex = selectedItemIndex - ScreenHeight + 1;
            }

            updatingSelection = false;
        }

        /// <summary>
        /// Order items without a cached wrapper are ignored, so selecting an item that is not
        /// listed does nothing.
        /// </summary>
        public void SelectItem(IKitchenOrderItemModel selectedOrderItem)
        {
            if (uiItems.TryGetValue(selectedOrderItem, out var uiOrderItemModel))
                SelectItem(uiOrderItemModel);
        }

        /// <summary>
        /// Keeps the IsSelected flags of the old and new wrappers in step with SelectedItem. The
        /// casts throw InvalidCastException for any wrapper that is not a
        /// KitchenOrderItemIndependentWithAdditionalInfoModel.
        /// </summary>
        private void SelectedItemChanged(DpChangedEventArgs<IKitchenOrderItemIndependentWithAdditionalInfoModel> e)
        {
            if (e.OldValue != null)
                ((KitchenOrderItemIndependentWithAdditionalInfoModel)e.OldValue).IsSelected = false;
            if (e.NewValue != null)
                ((KitchenOrderItemIndependentWithAdditionalInfoModel)e.NewValue).IsSelected = true;
        }

        /// <summary>
        /// Static change callback registered with the dependency property; it forwards the change
        /// to the instance that raised it.
        /// </summary>
        private static void SelectedItemChanged_UpdateCache(KitchenProductsByProductsModel self, DpChangedEventArgs<IKitchenOrderItemIndependentWithAdditionalInfoModel> e)
        {
            self.SelectedItemChanged(e);
        }

        /// <summary>
        /// Shared by all instances and set up once in the static constructor.
        /// </summary>
        private static readonly DependenciesTracker<KitchenProductsByProductsModel> Tracker;
        /// <summary>
        /// Maps each order item to its single wrapper. Whether an entry exists decides if
        /// UpdateItems adds an item to the list or removes it.
        /// </summary>
        private readonly Dictionary<IKitchenOrderItemModel, IKitchenOrderItemIndependentWithAdditionalInfoModel> uiItems = new Dictionary<IKitchenOrderItemModel, IKitchenOrderItemIndependentWithAdditionalInfoModel>();

        /// <summary>
        /// Read-only property, so only this class can set it through the key; every change runs
        /// SelectedItemChanged_UpdateCache.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedItemPropertyKey =
            DependencyPropertyHelper<KitchenProductsByProductsModel>.RegisterReadOnly<IKitchenOrderItemIndependentWithAdditionalInfoModel>(
                o => o.SelectedItem, SelectedItemChanged_UpdateCache);
        public static readonly DependencyProperty SelectedItemProperty = SelectedItemPropertyKey.DependencyProperty;

        /// <summary>
        /// The dependency chain is FirstVisibleColumnIndex, then the previous count, then the
        /// current count, and then the next count, which also uses the previous count. Scrolling
        /// therefore recomputes all three counts in that order.
        /// </summary>
        static KitchenProductsByProductsModel()
        {
            Tracker = new DependenciesTracker<KitchenProductsByProductsModel>();
            Tracker.AddDependency(
                PreviousVisibleProductsCountPropertyKey,
                m => m.CalcPreviousVisibleProductsCount(),
                FirstVisibleColumnIndexProperty);

            Tracker.AddDependency(
                NextVisibleProductsCountPropertyKey,
                m => m.CalcNextVisibleProductsCount(),
                PreviousVisibleProductsCountProperty,
                CurrentVisibleProductsCountProperty);

            Tracker.AddDependency(
                CurrentVisibleProductsCountPropertyKey,
                m => m.CalcCurrentVisibleProductsCount(),
                PreviousVisibleProductsCountProperty);
        }

        public IKitchenOrderItemIndependentWithAdditionalInfoModel SelectedItem
        {
            get => (IKitchenOrderItemIndependentWithAdditionalInfoModel)GetValue(SelectedItemProperty);
            private set => SetValue(SelectedItemPropertyKey, value);
        }

        /// <summary>
        /// The private constructor limits subclasses to the two nested comparers. Compare orders
        /// items by the mode-specific keys first, then by order (number, open time, Id), then by
        /// position within the order.
        /// </summary>
        private abstract class ItemsComparer: IComparer<IKitchenOrderItemIndependentWithAdditionalInfoModel>
        {
            protected abstract int CompareItemsByModeSpecificProperties(IKitchenOrderItemModel x, IKitchenOrderItemModel y);

            private ItemsComparer(){}

            internal static IComparer<IKitchenOrderItemIndependentWithAdditionalInfoModel> CreateComparerForRegularMode(bool useFastCodeSorting)
            {
                return new RegularModeItemsComparer(useFastCodeSorting);
            }
            
            internal static readonly IComparer<IKitchenOrderItemIndependentWithAdditionalInfoModel> RecallMode = new RecallModeItemsComparer();
            
            public int Compare(IKitchenOrderItemIndependentWithAdditionalInfoModel x, IKitchenOrderItemIndependentWithAdditionalInfoModel y)
            {
                var xItem = x.OrderItem;
                var yItem = y.OrderItem;
                var comparingRes = CompareItemsByModeSpecificProperties(xItem, yItem);
                if (comparingRes != 0)
                    return comparingRes;
                comparingRes = CompareItemsByOrder(xItem, yItem);

                return comparingRes != 0 ? comparingRes : CompareItemsOfSameOrder(xItem, yItem);
            }

            private static int CompareItemsByOrder(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                var compareRes = x.Order.Number.CompareTo(y.Order.Number);
                if (compareRes != 0)
                    return compareRes;
                compareRes = x.Order.OrderOpenTime.CompareTo(y.Order.OrderOpenTime);
                if (compareRes != 0)
                    return compareRes;
                return x.Order.Id.CompareTo(y.Order.Id);
            }

            /// <summary>
            /// Any item that is not a cooking is treated as a modifier. A cooking and its own
            /// modifier compare as equal owners, and the result is forced to put the cooking first
            /// (-1 or 1), so modifiers always follow the cooking they belong to.
            /// </summary>
            private static int CompareItemsOfSameOrder(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                var xCooking = x as IKitchenOrderItemCookingModel;
                var yCooking = y as IKitchenOrderItemCookingModel;
                var xModifier = x as IKitchenOrderItemModifierModel;
                var yModifier = y as IKitchenOrderItemModifierModel;
                if (xCooking != null)
                {
                    // compare two cookings
                    if (yCooking != null)
                        return CompareCookingsOfSameOrder(xCooking, yCooking);
                    // compare x cooking and y modifier
                    var compareRes = CompareCookingsOfSameOrder(xCooking, yModifier.Owner);
                    return compareRes == 0 ? -1 : compareRes;
                }
                else // (xModifier != null)
                {
                    // compare x modifier and y cooking
                    if (yCooking != null)
                    {
                        var compareRes = CompareCookingsOfSameOrder(xModifier.Owner, yCooking);
                        return compareRes == 0 ? 1 : compareRes;
                    }
                    // compare two modifiers
                    return CompareModifiersOfSameOrder(xModifier, yModifier);
                }
            }

            /// <summary>
            /// Cookings are ordered by rank, then by kitchen name with ordinal comparison, then by
            /// Id, so two distinct cookings never compare as equal.
            /// </summary>
            private static int CompareCookingsOfSameOrder(IKitchenOrderItemCookingModel x, IKitchenOrderItemCookingModel y)
            {
                var compareRes = x.OrderRank.CompareTo(y.OrderRank);
                if (compareRes != 0)
                    return compareRes;
                compareRes = string.Compare(x.GetKitchenName(), y.GetKitchenName(), StringComparison.Ordinal);
                return compareRes != 0 ? compareRes : x.Id.CompareTo(y.Id);
            }

            /// <summary>
            /// Modifiers are compared by owner first, which keeps them grouped under their cooking,
            /// and then by their own rank, name and Id.
            /// </summary>
            private static int CompareModifiersOfSameOrder(IKitchenOrderItemModifierModel x, IKitchenOrderItemModifierModel y)
            {
                var compareRes = CompareCookingsOfSameOrder(x.Owner, y.Owner);
                if (compareRes != 0)
                    return compareRes;
                compareRes = x.OrderRank.CompareTo(y.OrderRank);
                if (compareRes != 0)
                    return compareRes;
                compareRes = string.Compare(x.Product.KitchenName, y.Product.KitchenName, StringComparison.Ordinal);
                return compareRes != 0 ? compareRes : x.Id.CompareTo(y.Id);
            }

            /// <summary>
            /// The arguments are reversed, so the most recently updated items come first: first by
            /// update tick, then by status change time.
            /// </summary>
            private sealed class RecallModeItemsComparer : ItemsComparer
            {
                protected override int CompareItemsByModeSpecificProperties(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
                {
                    var compareRes = y.LastStatusUpdateTick.CompareTo(x.LastStatusUpdateTick);
                    if (compareRes != 0)
                        return compareRes;
                    return y.LastStatusChangeTime().CompareTo(x.LastStatusChangeTime());
                }
            }

            /// <summary>
            /// Arguments reversed in the first three keys put higher values first. Top-priority
            /// orders come first, then higher cooking priority, then course 1. Fast code is
            /// compared only when that sort mode is on; otherwise compareRes is still 0 and the
            /// next check passes through. After that, items not in Cooking1 come before Cooking1
            /// items, then items with less time left, then items with lower order rank.
            /// </summary>
            private sealed class RegularModeItemsComparer : ItemsComparer
            {
                private readonly bool useFastCodeSorting;

                public RegularModeItemsComparer(bool useFastCodeSorting)
                {
                    this.useFastCodeSorting = useFastCodeSorting;
                }

                protected override int CompareItemsByModeSpecificProperties(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
                {
                    var compareRes = y.Order.IsTopCookingPriority.CompareTo(x.Order.IsTopCookingPriority);
                    if (compareRes != 0)
                        return compareRes;
                    compareRes = y.Order.CookingPriority.CompareTo(x.Order.CookingPriority);
                    if (compareRes != 0)
                        return compareRes;
                    compareRes = (y.Course == Course.COURSE_1).CompareTo(x.Course == Course.COURSE_1);
                    if (compareRes != 0)
                        return compareRes;
                    if (useFastCodeSorting)
                        compareRes = KitchenModelHelper.FastCodeComparer.Compare(x.FastCode, y.FastCode);
                    if (compareRes != 0)
                        return compareRes;
                    compareRes = (x.Status.CookingStatus == KitchenProductCookingStatus.Cooking1).CompareTo(
                        y.Status.CookingStatus == KitchenProductCookingStatus.Cooking1);
                    if (compareRes != 0)
                        return compareRes;
                    compareRes = x.TimeLeft.CompareTo(y.TimeLeft);
                    if (compareRes != 0)
                        return compareRes;
                    compareRes = x.GetOrderRank().CompareTo(y.GetOrderRank());
                    return compareRes;
                }
            }
        }
    }
}
