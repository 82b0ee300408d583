/*
 * Keeps kitchen-side order data in step with changes: external key/value data on kitchen orders
 * and their items is added, updated or removed, item amounts are changed through the base order,
 * kitchen orders are regrouped, and item or order processing statuses are set. Each public or
 * internal method takes the shared syncObj lock, so the builder changes, the Save call and any
 * event generation run as one step. After an external data change, the touched builders are
 * invalidated and saved, and then GenerateItemCookingEventsIfRequired receives snapshots of the
 * affected items. Amount changes go the other way: the base order is locked, rebuilt, passed to
 * ProcessUpdate and saved, and only then are kitchen revisions read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService
    {
        private sealed partial class MainCashKitchenService : KitchenService.IKitchenServiceInstance, IDisposable
        {
            private sealed partial class KitchenData
            {
                /// <summary>
                /// Removes one external data key from one item of the kitchen order linked to a
                /// base order, then saves and raises cooking events for that item only.
                /// </summary>
                public void DeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key)
                {
                    // The null check runs before the lock is taken, so a null key throws without
                    // touching any state.
                    if (key == null) throw new ArgumentNullException(nameof (key));
                    lock (this.syncObj)
                    {
                        KitchenOrderBuilder orderByBaseOrderId = this.data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
                        // A base order with no kitchen order is not an error; the call does
                        // nothing.
                        if (orderByBaseOrderId == null) return;
                        // The search covers child items as well as top-level ones. Single throws
                        // if no item, or more than one item, has this base order item id.
                        KitchenOrderItemBuilder singleItem = orderByBaseOrderId.Items.WithAllChildren().Single<KitchenOrderItemBuilder>(i => i.BaseOrderItemId == baseOrderItemId);
                        // A key that is absent leaves the item unchanged, so nothing is saved and
                        // no events are raised.
                        if (!singleItem.ExternalData.Remove(key)) return;
                        singleItem.Invalidate();
                        Save(orderByBaseOrderId);
                        // Snapshots are built after Save, so event generation sees the item
                        // without the removed key.
                        this.GenerateItemCookingEventsIfRequired(orderByBaseOrderId.ToKitchenOrder(), new IKitchenOrderItem[] { singleItem.ToKitchenOrderItem() });
                    }
                }

                /// <summary>
                /// Merges external data into a kitchen order and into any of its items in one
                /// locked step, with a single Save at the end. Either dictionary may be null, and
                /// that part is then skipped.
                /// </summary>
                public void ComplexAddOrUpdateOrderAndItemsExternalData(
                  Guid baseOrderId,
                  IDictionary<string, ExternalDataItem> orderExternalData,
                  IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData)
                {
                    lock (this.syncObj)
                    {
                        KitchenOrderBuilder orderByBaseOrderId = this.data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
                        if (orderByBaseOrderId == null) return;
                        // save records any change at all, and changeOrder records an order-level
                        // change. generateEventsForItems collects changed items only while the
                        // order itself is unchanged, because an order-level change makes the save
                        // step raise events for every separate item instead.
                        bool save = false;
                        bool changeOrder = false;
                        List<KitchenOrderCookingItemBuilder> generateEventsForItems = new List<KitchenOrderCookingItemBuilder>();
                        if (orderExternalData != null)
                        {
                            foreach (KeyValuePair<string, ExternalDataItem> extItem in (IEnumerable<KeyValuePair<string, ExternalDataItem>>) orderExternalData)
                            {
                                // The loop runs over every entry, so a later entry is still
                                // applied after an earlier one has reported a change.
                                if (TryAddOrUpdateExternalData(orderByBaseOrderId.ExternalData, extItem.Key, extItem.Value.Data, extItem.Value.IsPublic))
                                    changeOrder = true;
                            }
                            if (changeOrder)
                            {
                                save = true;
                                orderByBaseOrderId.Invalidate();
                            }
                        }
                        if (itemsExternalData != null)
                        {
                            foreach (KeyValuePair<Guid, IDictionary<string, ExternalDataItem>> itemExternalData in (IEnumerable<KeyValuePair<Guid, IDictionary<string, ExternalDataItem>>>) itemsExternalData)
                            {
                                // Items are matched only among the order's top-level cooking
                                // items, not among their children. Single throws if the base order
                                // item id does not match exactly one of them.
                                KitchenOrderCookingItemBuilder singleItem = orderByBaseOrderId.Items.Single<KitchenOrderCookingItemBuilder>(i => i.BaseOrderItemId == itemExternalData.Key);
                                bool changeItem = false;
                                foreach (KeyValuePair<string, ExternalDataItem> extItem in itemExternalData.Value)
                                {
                                    if (TryAddOrUpdateExternalData(singleItem.ExternalData, extItem.Key, extItem.Value.Data, extItem.Value.IsPublic))
                                        changeItem = true;
                                }
                                if (changeItem)
                                {
                                    singleItem.Invalidate();
                                    save = true;
                                    // When the order changed, recording the item is skipped, since
                                    // all items are covered anyway.
                                    if (!changeOrder) generateEventsForItems.Add(singleItem);
                                }
                            }
                        }
                        // With no change anywhere, nothing is saved and no events are raised.
                        if (!save) return;
                        this.ComplexOrderExternalDataSave(orderByBaseOrderId, changeOrder, generateEventsForItems);
                    }
                }

                /// <summary>
                /// Mirror of ComplexAddOrUpdateOrderAndItemsExternalData for removal. Keys given
                /// per order and per item are removed, and a single save plus event generation
                /// follows if anything was actually removed.
                /// </summary>
                public void ComplexDeleteOrderAndItemsExternalData(
                  Guid baseOrderId,
                  HashSet<string> orderExternalDataKeys,
                  IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
                {
                    lock (this.syncObj)
                    {
                        KitchenOrderBuilder orderByBaseOrderId = this.data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
                        if (orderByBaseOrderId == null) return;
                        bool anyChanged = false;
                        bool changeOrder = false;
                        List<KitchenOrderCookingItemBuilder> generateEventsForItems = new List<KitchenOrderCookingItemBuilder>();
                        if (orderExternalDataKeys != null)
                        {
                            // Keys that are not present are ignored, so a set made up only of
                            // unknown keys leaves changeOrder false.
                            foreach (string validationCode in orderExternalDataKeys)
                            {
                                if (orderByBaseOrderId.ExternalData.Remove(validationCode))
                                    changeOrder = true;
                            }
                            if (changeOrder)
                            {
                                anyChanged = true;
                                orderByBaseOrderId.Invalidate();
                            }
                        }
                        if (itemsExternalDataKeys != null)
                        {
                            foreach (KeyValuePair<Guid, HashSet<string>> itemsExternalDataKey in (IEnumerable<KeyValuePair<Guid, HashSet<string>>>) itemsExternalDataKeys)
                            {
                                // Items are looked up the same way as when adding: top-level
                                // cooking items only, exactly one match required or Single throws.
                                KitchenOrderCookingItemBuilder singleItem = orderByBaseOrderId.Items.Single<KitchenOrderCookingItemBuilder>(i => i.BaseOrderItemId == itemsExternalDataKey.Key);
                                bool changeItem = false;
                                foreach (string key in itemsExternalDataKey.Value)
                                {
                                    if (singleItem.ExternalData.Remove(key))
                                        changeItem = true;
                                }
                                if (changeItem)
                                {
                                    singleItem.Invalidate();
                                    anyChanged = true;
                                    if (!changeOrder) generateEventsForItems.Add(singleItem);
                                }
                            }
                        }
                        if (!anyChanged) return;
                        this.ComplexOrderExternalDataSave(orderByBaseOrderId, changeOrder, generateEventsForItems);
                    }
                }

                /// <summary>
                /// Shared tail of both complex external data methods. It saves the kitchen order
                /// first, then generates cooking events. For example, if order-level data changed,
                /// every item returned by GetSeparateItemsFrom is passed on, even though the item
                /// list may be empty. Otherwise only the items collected by the caller are passed
                /// on.
                /// </summary>
                private void ComplexOrderExternalDataSave(
                  KitchenOrderBuilder kitchenOrder,
                  bool orderChanged,
                  IEnumerable<KitchenOrderCookingItemBuilder> itemsForGenerateItemCookingEvents)
                {
                    Save(kitchenOrder);
                    this.GenerateItemCookingEventsIfRequired(kitchenOrder.ToKitchenOrder(), orderChanged ? GetSeparateItemsFrom(kitchenOrder).Select<KitchenOrderItemBuilder, IKitchenOrderItem>(i => i.ToKitchenOrderItem()) : itemsForGenerateItemCookingEvents.Select<KitchenOrderCookingItemBuilder, IKitchenOrderItem>(i => i.ToKitchenOrderItem()));
                }

                /// <summary>
                /// Changes amounts of kitchen items by editing their base orders. First the
                /// requested items are grouped by base order. Then each group is applied under a
                /// lock on that base order. The result holds the base order item id and revision of
                /// each changed item and of its children.
                /// </summary>
                public ItemIdAndRevision[] SetOrderItemsAmount(
                  IEnumerable<KeyValuePair<Guid, decimal>> itemsIdWithAmount,
                  IUser user)
                {
                    if (itemsIdWithAmount == null) throw new ArgumentNullException(nameof (itemsIdWithAmount));
                    if (user == null) throw new ArgumentNullException(nameof (user));
                    lock (this.syncObj)
                    {
                        Dictionary<Guid, List<Pair<KitchenOrderItemBuilder, Decimal>>> itemsByBaseOrderId = new Dictionary<Guid, List<Pair<KitchenOrderItemBuilder, Decimal>>>();
                        foreach (KeyValuePair<Guid, Decimal> keyValuePair in itemsIdWithAmount)
                        {
                            Decimal amount = keyValuePair.Value;
                            // Unknown item ids are skipped silently and do not appear in the
                            // result.
                            KitchenOrderItemBuilder orderItemById = this.data.GetOrderItemById(keyValuePair.Key);
                            if (orderItemById != null)
                            {
                                Guid baseOrderId = this.data.GetKitchenOrderByItemId(orderItemById.BaseOrderItemId).BaseOrderId;
                                // Example: items X and Y of order A and item Z of order B produce
                                // two groups, {A: X, Y} and {B: Z}. Each base order is then
                                // locked, rebuilt and saved once, not once per item.
                                if (!itemsByBaseOrderId.ContainsKey(baseOrderId))
                                    itemsByBaseOrderId.Add(baseOrderId, new List<Pair<KitchenOrderItemBuilder, Decimal>>(1)
                                    {
                                        Tuples.Pair<KitchenOrderItemBuilder, Decimal>(orderItemById, amount)
                                    });
                                else
                                    itemsByBaseOrderId[baseOrderId].Add(Tuples.Pair<KitchenOrderItemBuilder, Decimal>(orderItemById, amount));
                            }
                        }
                        List<ItemIdAndRevision> andRevisionList = new List<ItemIdAndRevision>();
                        foreach (KeyValuePair<Guid, List<Pair<KitchenOrderItemBuilder, Decimal>>> keyValuePair in itemsByBaseOrderId)
                        {
                            bool anyAmountChanged = false;
                            // A group whose base order cannot be found is skipped.
                            IBaseOrderEntity baseOrderById = this.data.TryGetBaseOrderById(keyValuePair.Key);
                            if (baseOrderById != null)
                            {
                                // The lock is taken without throwing. If it cannot be taken, the
                                // whole group is skipped and none of its items appear in the
                                // result. The using block releases the lock on every path,
                                // including the continue statements below.
                                using (ILockHolder<IBaseOrderEntity> newLockSilent = baseOrderById.GetNewLockSilent<IBaseOrderEntity>())
                                {
                                    if (newLockSilent.IsSuccessLock)
                                    {
                                        // Amounts change only while the base order is NEW. Groups
                                        // in other statuses are skipped, which keeps the status
                                        // check in ChangeOrderItemAmount from throwing here.
                                        if (baseOrderById.Status == OrderStatus.NEW)
                                        {
                                            IBaseOrderBuilder builder = baseOrderById.CreateBuilder();
                                            List<Guid> guidList = new List<Guid>();
                                            foreach (Pair<KitchenOrderItemBuilder, Decimal> pair in keyValuePair.Value)
                                            {
                                                KitchenOrderItemBuilder kitchenOrderItem = pair.First;
                                                Decimal newAmount = pair.Second;
                                                // The explicit cast throws InvalidCastException if
                                                // the matching root item is not a product item. A
                                                // missing item gives null and is skipped.
                                                IProductOrderItemBuilder itemBuilder = (IProductOrderItemBuilder) builder.Items.SingleOrDefault<IRootOrderItemBuilder>(item => item.Id == kitchenOrderItem.BaseOrderItemId);
                                                if (itemBuilder != null)
                                                {
                                                    // ChangeOrderItemAmount throws if the product cannot
                                                    // change its amount after cooking, and that
                                                    // exception leaves this method.
                                                    this.ChangeOrderItemAmount(baseOrderById, itemBuilder, newAmount, user);
                                                    anyAmountChanged = true;
                                                    guidList.Add(kitchenOrderItem.BaseOrderItemId);
                                                    // Only product kitchen items carry this flag. For
                                                    // other kinds of kitchen item, only the base order
                                                    // item amount is changed.
                                                    if (kitchenOrderItem is KitchenOrderProductItemBuilder orderProductItemBuilder) orderProductItemBuilder.CookedDishAmountChanged = true;
                                                }
                                            }
                                            if (anyAmountChanged)
                                            {
                                                IBaseOrderEntity baseOrder = builder.ToBaseOrder();
                                                // ProcessUpdate runs on the rebuilt base order
                                                // before it is saved under the locks held by
                                                // newLockSilent.
                                                this.ProcessUpdate(baseOrder);
                                                baseOrder.Save(newLockSilent.LockedObjects);
                                                // The kitchen order is fetched again and items are
                                                // found by base order item id, so the returned
                                                // revisions come from the kitchen data as it stands
                                                // after the update, not from the builders gathered
                                                // in the first phase.
                                                KitchenOrderBuilder updatedKitchenOrder = this.data.GetKitchenOrderByBaseOrderId(baseOrder.Id);
                                                foreach (KitchenOrderCookingItemBuilder cookingItemBuilder in guidList.Select<Guid, KitchenOrderCookingItemBuilder>(updatedBaseOrderItemId => updatedKitchenOrder.Items.Single<KitchenOrderCookingItemBuilder>(item => item.BaseOrderItemId == updatedBaseOrderItemId)))
                                                    andRevisionList.AddRange(cookingItemBuilder.WithAllChildren().Select<KitchenOrderItemBuilder, ItemIdAndRevision>(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, new ValueTuple<Decimal, ProductProcessingStatus>?())));
                                                continue;
                                            }
                                            continue;
                                        }
                                        continue;
                                    }
                                }
                            }
                        }
                        return andRevisionList.ToArray();
                    }
                }

                /// <summary>
                /// Changes one product item's amount and reports the difference to front events.
                /// The price list cost sum is computed before and after the change, so the event
                /// carries the cost delta.
                /// </summary>
                private void ChangeOrderItemAmount(
                  IBaseOrderEntity order,
                  IProductOrderItemBuilder orderItemProduct,
                  Decimal amount,
                  IUser user)
                {
                    if (order == null) throw new ArgumentNullException(nameof (order));
                    if (orderItemProduct == null) throw new ArgumentNullException(nameof (orderItemProduct));
                    if (user == null) throw new ArgumentNullException(nameof (user));
                    // Guard checks run first, so a rejected change alters nothing and fires no
                    // event.
                    if (!orderItemProduct.CanChangeCookedDishAmount)
                        throw new InvalidOperationException(string.Format("Product “{0}” ({1}) cannot change amount after cooking.", orderItemProduct.GetName(), orderItemProduct.Dish.Id));
                    if (order.Status != OrderStatus.NEW)
                        throw new ArgumentException("Order status is " + order.Status.ToString());
                    Decimal oldAmount = orderItemProduct.Amount;
                    Decimal oldCostSum = this.priceListService.CalculateOrGetFixedPriceInfos(order).GetCostSum();
                    this.orderService.ChangeCookingItemAmount(orderItemProduct, amount);
                    Decimal newCostSum = this.priceListService.CalculateOrGetFixedPriceInfos(order).GetCostSum();
                    // Example: going from 3 to 1 fires FireDeletedNewItems with amount 2 and cost
                    // old sum minus new sum. Going from 1 to 3 fires FireNewItemAddedToOrder with
                    // amount 2 and cost new sum minus old sum. An unchanged amount takes the else
                    // branch with zero deltas.
                    if (oldAmount > amount)
                        this.frontEventsService.FireDeletedNewItems(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(orderItemProduct), oldAmount - amount, oldCostSum - newCostSum, user);
                    else
                        this.frontEventsService.FireNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(orderItemProduct), amount - oldAmount, newCostSum - oldCostSum);
                }

                /// <summary>
                /// Sets or clears the group of a kitchen order. The parent is given as a base order
                /// id and stored as the parent's kitchen order id, and a null parent clears the
                /// group.
                /// </summary>
                public void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId)
                {
                    lock (this.syncObj)
                    {
                        KitchenOrderBuilder orderByBaseOrderId1 = this.data.TryGetKitchenOrderByBaseOrderId(currentBaseOrderId);
                        if (orderByBaseOrderId1 == null) return;
                        Guid? nullable = new Guid?();
                        if (parentBaseOrderId.HasValue)
                        {
                            KitchenOrderBuilder orderByBaseOrderId2 = this.data.TryGetKitchenOrderByBaseOrderId(parentBaseOrderId.Value);
                            // If the parent base order has no kitchen order, the current group is
                            // left as it is rather than cleared.
                            if (orderByBaseOrderId2 == null) return;
                            nullable = new Guid?(orderByBaseOrderId2.Id);
                        }
                        Guid? groupKitchenOrderId = orderByBaseOrderId1.GroupKitchenOrderId;
                        Guid? nullable1 = nullable;
                        // Equal when both are null or both hold the same id. No Save happens in
                        // that case.
                        if ((groupKitchenOrderId.HasValue == nullable1.HasValue ? (groupKitchenOrderId.HasValue ? (groupKitchenOrderId.GetValueOrDefault() == nullable1.GetValueOrDefault() ? 1 : 0) : 1) : 0) != 0) return;
                        orderByBaseOrderId1.GroupKitchenOrderId = nullable;
                        Save(orderByBaseOrderId1);
                    }
                }

                /// <summary>
                /// Validates every requested item before changing anything. A missing item, or a
                /// stale revision on an item that is not already in newStatus, makes the method
                /// return null with no changes made. Valid requests go to the overload with the
                /// fourth argument false.
                /// </summary>
                internal ItemIdAndRevision[] SetOrderItemsProcessingStatus(
                  ItemIdAndRevision[] itemsInfo,
                  ProductProcessingStatus newStatus,
                  bool needDelayToPrint = false)
                {
                    lock (this.syncObj)
                    {
                        KitchenService.MainCashKitchenService.KitchenData.KitchenOrderItemWithOrders[] items = new KitchenService.MainCashKitchenService.KitchenData.KitchenOrderItemWithOrders[itemsInfo.Length];
                        HashSet<KitchenOrderBuilder> kitchenOrderBuilderSet = new HashSet<KitchenOrderBuilder>();
                        for (Int32 index = 0; index < itemsInfo.Length; ++index)
                        {
                            KitchenOrderItemBuilder orderItemById = this.data.GetOrderItemById(itemsInfo[index].ItemId);
                            if (orderItemById == null) return null;
                            // Example: an item at revision 5 requested with revision 4 is accepted
                            // if its status already equals newStatus, and rejected if it does not.
                            if (orderItemById.Revision != itemsInfo[index].Revision && orderItemById.ProcessingStatus != newStatus)
                                return null;
                            KitchenOrderBuilder orderByItemId = this.data.GetKitchenOrderByItemId(orderItemById.BaseOrderItemId);
                            // The base order may be null here, and it is passed on as it is.
                            IBaseOrderEntity baseOrderById = this.data.TryGetBaseOrderById(orderByItemId.BaseOrderId);
                            items[index] = new KitchenOrderItemWithOrders(orderItemById, orderByItemId, baseOrderById, itemsInfo[index].ProcessingStatus, itemsInfo[index].Amount);
                            // Only orders with at least one item whose status actually changes get
                            // their LastKdsChangeTime updated and saved.
                            if (orderItemById.ProcessingStatus != newStatus)
                                kitchenOrderBuilderSet.Add(orderByItemId);
                        }
                        ItemIdAndRevision[] processingStatus = this.SetOrderItemsProcessingStatus(items, newStatus, needDelayToPrint, false);
                        if (kitchenOrderBuilderSet.Count > 0)
                        {
                            // A single timestamp is taken, so every order touched in one call gets
                            // the same LastKdsChangeTime.
                            DateTime now = DateTime.Now;
                            foreach (KitchenOrderBuilder orderBuilder in kitchenOrderBuilderSet)
                            {
                                orderBuilder.LastKdsChangeTime = now;
                                Save(orderBuilder);
                            }
                        }
                        return processingStatus;
                    }
                }

                /// <summary>
                /// Sets the manual processing status of a kitchen order, with null clearing it. The
                /// change is saved and then passed to delayedData for the base order.
                /// </summary>
                public void SetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus)
                {
                    lock (this.syncObj)
                    {
                        // This lookup does not use the Try form, unlike the other methods here.
                        KitchenOrderBuilder orderByBaseOrderId = this.data.GetKitchenOrderByBaseOrderId(baseOrderId);
                        OrderProcessingStatus? manualStatus = orderByBaseOrderId.ManualStatus;
                        OrderProcessingStatus? nullable1 = newStatus;
                        // Returns when both are null or both hold the same status, so repeated
                        // calls neither save nor notify.
                        if ((manualStatus.GetValueOrDefault() == nullable1.GetValueOrDefault() ? (manualStatus.HasValue == nullable1.HasValue ? 1 : 0) : 0) != 0) return;
                        orderByBaseOrderId.ManualStatus = newStatus;
                        this.log.Debug(string.Format("Processing manual status for {0}. New manual status: {1}.", orderByBaseOrderId.ToLogString(), newStatus));
                        Save(orderByBaseOrderId);
                        IBaseOrderEntity baseOrder = this.frontEntitiesManager.TryGet<IBaseOrderEntity>(baseOrderId);
                        // If the base order is not in the front entities manager, the manual
                        // status is still saved but delayedData is not told.
                        if (baseOrder == null) return;
                        this.delayedData.ProcessSetOrderProcessingStatus(baseOrder, newStatus);
                    }
                }
            }
        }
    }
}
