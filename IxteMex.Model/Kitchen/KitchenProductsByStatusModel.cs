/*
 * Keeps a kitchen screen's list of order-item groups in step with the shared product model, and
 * tracks which group is selected and which rows are scrolled into view. The constructor subscribes
 * to a snapshot of the filtered products followed by their later changes. Each change set is split
 * into additions and removals, which are applied to the groups inside a collection transaction
 * with dependency tracking suspended. The selection is then re-derived, and through the static
 * tracker the visible-count properties are recomputed from FirstVisibleColumnIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IKitchenProductsByStatusModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductsByStatusModel;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Модель экрана кухни с сортировкой и группировкой по статусу
    /// </summary>
    internal sealed class KitchenProductsByStatusModel
        : ScrollableKitchenProductsBaseModel<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>,
            IKitchenProductsByStatusModel
    {
        #region Static fields

        /// <summary>
        /// Shared dependency graph for the visible-count properties; it is bound to each instance
        /// by StartTracking and suspended per instance while groups are edited.
        /// </summary>
        private static readonly DependenciesTracker<KitchenProductsByStatusModel> Tracker;

        /// <summary>
        /// Write key for the read-only SelectedItem property; only code holding it, here the
        /// private setter, can change the value.
        /// </summary>
        private static readonly System.Windows.DependencyPropertyKey SelectedItemPropertyKey;
        public static readonly System.Windows.DependencyProperty SelectedItemProperty;

        #endregion

        static KitchenProductsByStatusModel()
        {
            // Registers SelectedItem with a change callback that moves the IsSelected flag from
            // the old group to the new one.
            SelectedItemPropertyKey = DependencyPropertyHelper<KitchenProductsByStatusModel>
                .RegisterReadOnly<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>(
                    o => o.SelectedItem, SelectedItemChanged_UpdateCache);
            SelectedItemProperty = SelectedItemPropertyKey.DependencyProperty;

            Tracker = new DependenciesTracker<KitchenProductsByStatusModel>();
            // PreviousVisibleProductsCount follows FirstVisibleColumnIndex; Current follows
            // Previous, and Next follows both, so a scroll ripples through all three in that
            // order.
            Tracker.AddDependency(
                PreviousVisibleProductsCountPropertyKey, m => m.CalcPreviousVisibleProductsCount(),
                FirstVisibleColumnIndexProperty
            );
            Tracker.AddDependency(
                NextVisibleProductsCountPropertyKey, m => m.CalcNextVisibleProductsCount(),
                PreviousVisibleProductsCountProperty, CurrentVisibleProductsCountProperty
            );
            Tracker.AddDependency(
                CurrentVisibleProductsCountPropertyKey, m => m.CalcCurrentVisibleProductsCount(),
                PreviousVisibleProductsCountProperty
            );
        }

        public KitchenProductsByStatusModel(IAllKitchenProductsModel allKitchenProducts) : base(allKitchenProducts)
        {
            if (allKitchenProducts == null)
                throw new ArgumentNullException(nameof(allKitchenProducts));

            // Recall mode is switched off before subscribing, so the first snapshot and the
            // recall-status filtering in OnKitchenProductsUpdated see it as off.
            allKitchenProducts.IsRecallMode = false;

            // With Rx Concat, the change stream is subscribed only after the current-state
            // sequence completes, so the snapshot is applied first.
            AddDisposable(allKitchenProducts.GetCurrentStateOfFilteredProductsObservable()
                .Concat(allKitchenProducts.FilteredProductsSetChanged)
                .Subscribe(OnKitchenProductsUpdated));

            StartTracking(Tracker);

            // Set after tracking starts, so the dependent counts are computed for the first time.
            FirstVisibleColumnIndex = 0;
        }

        #region Main methods

        private protected override int CalcCurrentVisibleProductsCount()
        {
            // Only the groups after the ones scrolled past are considered, and at most
            // ScreenHeight of them.
            var visibleGroups = items.Skip(PreviousVisibleProductsCount).Take(ScreenHeight).ToList();

            var screenCapacity = ScreenHeight;
            var count = 0;
            foreach (var group in visibleGroups)
            {
                if (screenCapacity <= 0)
                    break;

                // A compound group with a secondary component takes three rows, any other group
                // takes one. A group is counted while any capacity is left, even if it overruns.
                // With ScreenHeight 4 and groups [compound+secondary, plain, plain], capacity goes
                // 4→1→0, so the result is 2.
                if (group.IsCompound && group.WithSecondaryComponent)
                    screenCapacity -= 3;
                else
                    screenCapacity--;
                count++;
            }
            return count;
        }

        private void OnKitchenProductsUpdated(KitchenOrderItemsChangesInfo e)
        {
            var addedIndependentItems = e.AddedIndependentItems.ToList();
            var removedIndependentItems = e.RemovedIndependentItems.ToList();

            // Items that moved into a cooking status are treated as additions too, and Distinct
            // keeps one entry per item.
            addedIndependentItems = addedIndependentItems
                .Concat(e.AddedToCookingStatusIndependentItems.Select(t => t.Second))
                .Distinct()
                .ToList();

            // When deleted products are shown, a change to an order keeps its deleted items on
            // screen instead of removing them.
            if (AllKitchenProducts.IsShowDeletedProducts && e.Reason == KitchenOrderItemsChangeReason.OrderChanged)
                removedIndependentItems.RemoveAll(item => item.Deleted);

            if (!AllKitchenProducts.IsRecallMode && AllKitchenProducts.IsShowDeletedProducts)
            {
                var recallStatuses = Services.Config.KitchenSettings.ProductRecallStatusesFilter.StatusFilterToKitchenStatus();
                var regularStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter.StatusFilterToKitchenStatus();

                // Any order whose items all carry a recall status, or a status outside the regular
                // filter, is removed from this screen as a whole, including separate items.
                var recallStatusItems = AllKitchenProducts.AllProducts
                    .SelectMany(p => p.WithSeparates())
                    .GroupBy(item => item.Order)
                    .Where(group => group.All(item =>
                        recallStatuses.Contains(item.Status.CookingStatus) ||
                        !regularStatuses.Contains(item.Status.CookingStatus))
                    )
                    .SelectMany(group => group.ToList())
                    .ToList();

                removedIndependentItems = removedIndependentItems.Concat(recallStatusItems).ToList();
            }

            // Additions are applied before removals, so an item in both lists ends up removed.
            if (addedIndependentItems.Count > 0)
                UpdateGroupItems(addedIndependentItems);

            if (removedIndependentItems.Count > 0)
                RemoveGroupItems(removedIndependentItems);
        }

        private void RemoveGroupItems(IEnumerable<IKitchenOrderItemModel> orderItems)
        {            
            using (Tracker.WithoutTrackingOf(this))
            using (this.itemsInternal.InTransaction())
            {
                // The flag stays up while groups change, and UpdateSelection runs only after the
                // transaction has closed.
                this.updatingSelection = true; 

                foreach (var orderItem in orderItems)
                {                    
                    foreach (var group in this.itemsInternal)
                    {
                        // An item is removed from at most one group, so the inner loop stops for
                        // this item once a group holding it is found.
                        if (group.RemoveKitchenOrderItemModel(orderItem)) // если элемнет удален из группы, то переходим к следующему элементу
                            break;
                    }
                }
                RemoveEmptyGroups();
                this.updatingSelection = false;
            }

            // по-внимательнее с этим методом нужно быть, внутри него может экраниться событие этой же модели
            this.UpdateSelection();
        }

        private void UpdateGroupItems(IEnumerable<IKitchenOrderItemModel> orderItems)
        {
            using (Tracker.WithoutTrackingOf(this))
            using (this.itemsInternal.InTransaction())
            {    
                this.updatingSelection = true;

                foreach (var item in orderItems)
                {
                    // If some group already has this item's key, every group gets the item and
                    // decides for itself what to do with it.
                    if (this.itemsInternal.FirstOrDefault(t => t.GroupKey == item.GetGroupKey()) != null)
                    {
                        foreach (var group in this.itemsInternal)
                        {
                            group.Update(item);
                        }
                    }
                    else
                    {
                        // Otherwise the item's old group, if any, is updated first. A new group is
                        // then built around the item, and the old group is removed later if it has
                        // been left empty.
                        var group = this.itemsInternal.FirstOrDefault(t => t.KitchenOrderItemModels.Contains(item));
                        if (group != null)
                            group.Update(item);

                        var newGroup = new KitchenOrderItemsGroupByStatusWithAdditionalInfoModel(item);

                        this.itemsInternal.Add(newGroup);
                    }
                }

                RemoveEmptyGroups();

                this.updatingSelection = false;
            }

            // по-внимательнее с этим методом нужно быть, внутри него может экраниться событие этой же модели
            this.UpdateSelection();
        }

        private void RemoveEmptyGroups()
        {
            // ToList takes a snapshot, so groups can be removed without changing the collection
            // being enumerated.
            foreach (var group in itemsInternal.Where(i => !i.KitchenOrderItemModels.Any()).ToList())         
                this.itemsInternal.Remove(group);            
        }

        private protected override void UpdateSelection()
        {
            if (Items.Count == 0)
            {
                SelectItem(null);
                return;
            }

            if (SelectedItem == null)
            {
                SelectItem(Items.First());
                return;
            }

            // The check is by reference. A selected group that still exists is selected again,
            // which recomputes its index and the scroll position.
            var itemToSelect = Items.FirstOrDefault(item => item == SelectedItem);
            if (itemToSelect != null)
            {
                SelectItem(itemToSelect);
                return;
            }

            // If the selected group is gone, the group that slid into its old index is chosen, or
            // else the last one. For example, if index 2 was removed and two groups remain,
            // Skip(2) is empty, so the last group is chosen.
            var newItemToSelect = Items.Skip(selectedItemIndex).FirstOrDefault() ?? Items.LastOrDefault();
            SelectItem(newItemToSelect);
        }

        public override void ResetSelection()
        {
            SelectItem(Items.FirstOrDefault());
        }

        public override void SelectItem(IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel selectedBlockItem)
        {
            updatingSelection = true;
            SelectedItem = selectedBlockItem;
            selectedItemIndex = Items.IndexOf(SelectedItem);
            // Keeps the selection within a window of ScreenHeight groups starting at
            // FirstVisibleColumnIndex. With ScreenHeight 5, FirstVisibleColumnIndex 0 and index 5,
            // 5−5≥0 holds, so the window starts at 1.
            if (selectedItemIndex < FirstVisibleColumnIndex)
                FirstVisibleColumnIndex = selectedItemIndex;
            else if (selectedItemIndex-ScreenHeight >= FirstVisibleColumnIndex)
                FirstVisibleColumnIndex = selectedItemIndex-ScreenHeight+1;
            updatingSelection = false;
        }

        private void SelectedItemChanged(DpChangedEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel> e)
        {
            // Both casts assume the values are the concrete group class, and any other
            // implementation throws here.
            if (e.OldValue != null)
                ((KitchenOrderItemsGroupByStatusWithAdditionalInfoModel)e.OldValue).IsSelected = false;

            if (e.NewValue != null)
                ((KitchenOrderItemsGroupByStatusWithAdditionalInfoModel)e.NewValue).IsSelected = true;
        }

        /// <summary>
        /// Static bridge needed by the property registration; it forwards the change to the
        /// instance that raised it.
        /// </summary>
        private static void SelectedItemChanged_UpdateCache(KitchenProductsByStatusModel self,
            DpChangedEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel> e)
        {
            self.SelectedItemChanged(e);
        }

        public IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel SelectedItem
        {
            get => (IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel) GetValue(SelectedItemProperty);
            private set => SetValue(SelectedItemPropertyKey, value);
        }
        #endregion
    }
}
