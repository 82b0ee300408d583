/*
 * Keeps the cooking and serving state of base order items in step with the kitchen order, and
 * emits item cooking events for items the kitchen has finished.
 * UpdateBaseOrderItemStatusesFromKitchenOrder matches started base order items to kitchen items
 * and hands those not yet marked cooked or served to delayedData. GetNewItemProcessingData picks
 * the processing data for a new kitchen item. IsKitchenCooking tells whether a printed order item
 * has any dish bound for a kitchen. The GenerateItemCookingEvents overloads group processed items
 * by kitchen order, estimate serve times per serve group and queue the resulting events through
 * the update tasks queue manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService
    {
        #region Nested Classes

        private sealed partial class MainCashKitchenService : IKitchenServiceInstance
        {
            private sealed partial class KitchenData
            {
                /// <summary>
                /// Only base items with CookingStartTime set take part. The join is inner on Id ==
                /// BaseOrderItemId, so a base item with no kitchen counterpart is dropped. A base
                /// item matched by several kitchen items appears once per match.
                /// </summary>
                private void UpdateBaseOrderItemStatusesFromKitchenOrder(IBaseOrder baseOrderClone, KitchenOrderBuilder kitchenOrder)
                {
                    var kitchenOrderItemsByBaseOrderItemId = orderService
                        .GetIncludedItems(baseOrderClone)
                        .OfType<ICookingOrderItem>()
                        .Where(orderItem => orderItem.CookingStartTime.HasValue)
                        .Join(kitchenOrder.Items,
                            x => x.Id,
                            y => y.BaseOrderItemId,
                            (x, y) => new { ProductOrderItem = x, KitchenOrderItem = y })
                        .ToList();

                    // Status changes go to the live entity looked up by the clone's Id, not to the
                    // clone. If that entity is no longer present, nothing is updated.
                    var baseOrder = frontEntitiesManager.TryGet<IBaseOrderEntity>(baseOrderClone.Id);
                    if (baseOrder == null)
                    {
                        return;
                    }

                    // With waiter notification on, kitchen items in both Cooking and Processed
                    // status only mark the base item as cooked, and serving is never recorded
                    // here. Otherwise Processed also marks the item as served.
                    if (configService.NotifyWaitersOnCookingComplete)
                    {
                        // For example, a Processed kitchen item whose base item has no
                        // CookingFinishTime is sent to ProcessCookedOrderItems. One whose finish
                        // time is already set is skipped, so repeated updates do not resend it.
                        var notCookedProducts = kitchenOrderItemsByBaseOrderItemId
                            .Where(x => (x.KitchenOrderItem.ProcessingStatus == ProductProcessingStatus.Cooking ||
                                         x.KitchenOrderItem.ProcessingStatus == ProductProcessingStatus.Processed)
                                        && !x.ProductOrderItem.CookingFinishTime.HasValue)
                            .Select(x => x.ProductOrderItem)
                            .ToList();

                        if (notCookedProducts.Count > 0)
                        {
                            delayedData.ProcessCookedOrderItems(baseOrder, notCookedProducts);
                        }
                    }
                    else
                    {
                        // Only kitchen items still in Cooking status are reported as cooked in
                        // this mode.
                        var notCookedProducts = kitchenOrderItemsByBaseOrderItemId
                            .Where(x => x.KitchenOrderItem.ProcessingStatus == ProductProcessingStatus.Cooking &&
                                        !x.ProductOrderItem.CookingFinishTime.HasValue)
                            .Select(x => x.ProductOrderItem)
                            .ToList();

                        // Processed items are reported as served if ServeTime is not set yet. A
                        // Processed item lacking CookingFinishTime is not added to the cooked list
                        // in this mode.
                        var notServedProducts = kitchenOrderItemsByBaseOrderItemId
                            .Where(x => x.KitchenOrderItem.ProcessingStatus == ProductProcessingStatus.Processed &&
                                        !x.ProductOrderItem.ServeTime.HasValue)
                            .Select(x => x.ProductOrderItem)
                            .ToList();

                        // Cooked items are handed over before served ones, and each call is
                        // skipped when its list is empty.
                        if (notCookedProducts.Count > 0)
                        {
                            delayedData.ProcessCookedOrderItems(baseOrder, notCookedProducts);
                        }

                        if (notServedProducts.Count > 0)
                        {
                            delayedData.ProcessServedOrderItem(baseOrder, notServedProducts);
                        }
                    }
                }

                /// <summary>
                /// Lookup order: the item's own id in movingItemsData, then copiedFromId in
                /// movingItemsData, then the kitchen item it was copied from (first among this
                /// kitchen order's separate items, then in data), and finally the default.
                /// </summary>
                private KitchenItemProcessingData GetNewItemProcessingData(
                    Guid itemId,
                    Guid copiedFromId,
                    KitchenOrderBuilder kitchenOrder,
                    IDictionary<Guid, KitchenItemProcessingData> movingItemsData)
                {
                    if (movingItemsData.TryGetValue(itemId, out var result))
                    {
                        return result;
                    }

                    // Guid.Empty means the item was not copied, so no source item is searched for.
                    if (copiedFromId != Guid.Empty)
                    {
                        if (movingItemsData.TryGetValue(copiedFromId, out result))
                        {
                            return result;
                        }

                        // SingleOrDefault throws if more than one separate item of this kitchen
                        // order carries the same BaseOrderItemId.
                        var kitchenOrderItem = GetSeparateItemsFrom(kitchenOrder).SingleOrDefault(x => x.BaseOrderItemId == copiedFromId)
                            ?? data.GetOrderItemById(copiedFromId);
                        if (kitchenOrderItem != null)
                        {
                            return new KitchenItemProcessingData(kitchenOrderItem);
                        }
                    }

                    // Reached when the item is neither moving nor copied from a known kitchen
                    // item.
                    return KitchenItemProcessingData.Default;
                }

                /// <summary>
                /// Throws on null. An item that has not been printed yet never counts as cooked by
                /// the kitchen.
                /// </summary>
                private bool IsKitchenCooking(ICookingOrderItem orderItem)
                {
                    if (orderItem == null)
                    {
                        throw new ArgumentNullException(nameof(orderItem));
                    }

                    if (!orderItem.PrintTime.HasValue)
                    {
                        return false;
                    }

                    switch (orderItem)
                    {
                        // A product counts if its own dish at its cooking place is a kitchen
                        // entry, or if any choice binding entry's dish at that entry's cooking
                        // place is.
                        case IProductOrderItem productOrderItem:
                            return (kitchenService.IsKitchenOrderEntry(productOrderItem.Dish, productOrderItem.CookingPlace) ||
                                    productOrderItem.ChoiceBindingEntries.Any(
                                        cb => kitchenService.IsKitchenOrderEntry(cb.Dish, cb.GetCookingPlace())));

                        // A compound counts if any common modifier, the primary component's dish
                        // or any primary modifier is a kitchen entry. The secondary component's
                        // dish and modifiers are checked only when it exists. Component dishes use
                        // the compound's CookingPlace, while modifiers use their own.
                        case ICompoundOrderItem compoundOrderItem:
                            return (compoundOrderItem.CommonModifiers.Any(
                                        cb => kitchenService.IsKitchenOrderEntry(cb.Dish, cb.GetCookingPlace())) ||
                                    kitchenService.IsKitchenOrderEntry(compoundOrderItem.PrimaryComponent.Dish, compoundOrderItem.CookingPlace) ||
                                    compoundOrderItem.PrimaryComponent.Modifiers.Any(
                                        cb => kitchenService.IsKitchenOrderEntry(cb.Dish, cb.GetCookingPlace()))) ||
                                   (compoundOrderItem.SecondaryComponent != null &&
                                    (kitchenService.IsKitchenOrderEntry(compoundOrderItem.SecondaryComponent.Dish, compoundOrderItem.CookingPlace) ||
                                     compoundOrderItem.SecondaryComponent.Modifiers.Any(
                                         cb => kitchenService.IsKitchenOrderEntry(cb.Dish, cb.GetCookingPlace()))));
                        // Any other order item type is treated as not cooked in the kitchen.
                        default:
                            return false;
                    }
                }

                /// <summary>
                /// Deleted moved products are skipped. The rest are expanded with their included
                /// separate children, and only Processed items are kept before being grouped by
                /// kitchen order.
                /// </summary>
                private void GenerateItemCookingEventsForMovedProducts(IEnumerable<IKitchenOrderCookingItem> movedProducts)
                {
                    var itemsToProcess = movedProducts
                        .Where(p => !p.Deleted)
                        .SelectMany(i => i.WithIncludedSeparateChildren())
                        .Where(item => item.ProcessingStatus == ProductProcessingStatus.Processed);
                    GenerateItemCookingEvents(itemsToProcess);
                }

                /// <summary>
                /// Only separate, undeleted, Processed items that already have a ServeTime qualify.
                /// When none do, no events are generated.
                /// </summary>
                private void GenerateItemCookingEventsIfRequired(IKitchenOrder kitchenOrder, IEnumerable<IKitchenOrderItem> kitchenOrderCookingItems)
                {
                    var readyForServingSeparateItems = kitchenOrderCookingItems
                        .Where(x => x.IsSeparate && !x.Deleted && x.ProcessingStatus == ProductProcessingStatus.Processed && x.ServeTime.HasValue)
                        .ToList();

                    if (readyForServingSeparateItems.Count > 0)
                    {
                        GenerateItemCookingEvents(kitchenOrder, readyForServingSeparateItems);
                    }
                }

                /// <summary>
                /// Each item's kitchen order is found by its base order item id, and each group is
                /// turned into one event batch by the overload below.
                /// </summary>
                private void GenerateItemCookingEvents(IEnumerable<IKitchenOrderItem> items)
                {
                    items
                        .GroupBy(item => data.GetKitchenOrderByItemId(item.BaseOrderItemId).ToKitchenOrder())
                        .ForEach(group => GenerateItemCookingEvents(group.Key, group));
                }

                private void GenerateItemCookingEvents(IKitchenOrder order, IEnumerable<IKitchenOrderItem> items)
                {
                    // Считаем время до выдачи и составляем список ItemCookingEvent
                    var products = new List<IKitchenOrderCookingItem>();
                    // Each modifier is recorded with its parent's serve group, so modifier events
                    // share the parent's estimated serve time.
                    var modifiers = new List<ModifierCookingInfo>();
                    foreach (var item in items)
                    {
                        switch (item)
                        {
                            // Cooking items, both products and compounds, are kept for per-product
                            // events.
                            case IKitchenOrderCookingItem cookingItem:
                                products.Add(cookingItem);
                                break;

                            default:
                                // Any other item is cast to a modifier, and an item of another
                                // type throws InvalidCastException.
                                var modifier = (IKitchenOrderModifierItem)item;
                                var parent = modifier.GetParent(order);
                                var compoundParent = parent as IKitchenOrderCompoundItem;
                                // A modifier is common for two components only when its parent is
                                // a compound with a secondary component and the modifier is in
                                // that compound's CommonModifiers.
                                var isCommonForTwoComponents = compoundParent != null && compoundParent.SecondaryComponent != null && compoundParent.CommonModifiers.Contains(modifier);
                                modifiers.Add(new ModifierCookingInfo(modifier, parent.ServeGroupNumber, isCommonForTwoComponents));
                                break;
                        }
                    }

                    // One estimated serve time is computed per serve group across products and
                    // modifiers. The lookups below index this result, so every group used must be
                    // present in it.
                    var estimatedServeTimeByGroupNumber = GetEstimatedServeTime(order, products.Select(p => p.ServeGroupNumber).Concat(modifiers.Select(x => x.ServeGroupNumber)));

                    var itemCookingEventsWithModifiers = new List<ItemCookingEvent>();

                    foreach (var product in products)
                    {
                        var serveGroupNumber = product.ServeGroupNumber;
                        var estimatedServeTime = estimatedServeTimeByGroupNumber[serveGroupNumber];
                        // Time to serve is taken from the kitchen of the individual item.
                        var timeToServe = GetTimeToServe(product.Kitchen);

                        switch (product)
                        {
                            // A plain product reuses its own sale and cooking event ids.
                            case IKitchenOrderProductItem productItem:
                                itemCookingEventsWithModifiers.Add(
                                    new ItemCookingEvent(order, productItem, serveGroupNumber, estimatedServeTime, timeToServe, productItem.ItemSaleEventId,
                                        productItem.ItemCookingEventId));
                                break;

                            default:
                                // A compound yields one event per component: one for the primary,
                                // plus one more when a secondary component exists.
                                var compoundItem = (IKitchenOrderCompoundItem)product;
                                itemCookingEventsWithModifiers.Add(
                                    new ItemCookingEvent(order, product, compoundItem.PrimaryComponent, serveGroupNumber, estimatedServeTime, timeToServe));
                                if (compoundItem.SecondaryComponent != null)
                                {
                                    itemCookingEventsWithModifiers.Add(
                                        new ItemCookingEvent(order, product, compoundItem.SecondaryComponent, serveGroupNumber, estimatedServeTime, timeToServe));
                                }
                                break;
                        }
                    }

                    foreach (var modifierCookingData in modifiers)
                    {
                        var modifier = modifierCookingData.Modifier;
                        var serveGroupNumber = modifierCookingData.ServeGroupNumber;
                        var estimatedServeTime = estimatedServeTimeByGroupNumber[serveGroupNumber];
                        var timeToServe = GetTimeToServe(modifier.Kitchen);
                        itemCookingEventsWithModifiers.Add(new ItemCookingEvent(
                            order,
                            modifier,
                            serveGroupNumber,
                            estimatedServeTime,
                            timeToServe,
                            modifier.ItemSaleEventId,
                            modifier.ItemCookingEventId));

                        // A modifier shared by both components gets a second event tied to the
                        // secondary item's sale event.
                        if (modifierCookingData.IsCommonForTwoComponents)
                        {
                            // A missing secondary sale event id aborts the whole batch with an
                            // exception, so no events from this order are queued.
                            if (!modifier.ItemSaleEventIdSecondary.HasValue)
                            {
                                throw new InvalidOperationException(
                                    $"Modifier “{modifier.GetDishName()}” ({modifier.Id}/{modifier.BaseOrderItemId}) from order №{order.Number} ({order.Id}/{order.BaseOrderId}) " +
                                    $"is common for two compound item components, but doesn't have secondary item SaleEventId.");
                            }

                            // A missing secondary cooking event id is only logged, and a new Guid
                            // is generated for it below.
                            if (!modifier.ItemCookingEventIdSecondary.HasValue)
                            {
                                log.DebugFormat(
                                    $"Modifier “{modifier.GetDishName()}” ({modifier.Id}/{modifier.BaseOrderItemId}) from order №{order.Number} ({order.Id}/{order.BaseOrderId}) " +
                                    $"is common for two compound item components, but doesn't have secondary item CookingEventId.");
                            }
                            itemCookingEventsWithModifiers.Add(new ItemCookingEvent(order, modifier, serveGroupNumber, estimatedServeTime, timeToServe,
                                modifier.ItemSaleEventIdSecondary.Value, modifier.ItemCookingEventIdSecondary ?? Guid.NewGuid()));
                        }
                    }

                    // All events for the order are converted and queued together in a single call.
                    cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(itemCookingEventsWithModifiers.Select(@event => @event.ConvertTo()).ToList());
                }
            }
        }

        #endregion
    }
}
