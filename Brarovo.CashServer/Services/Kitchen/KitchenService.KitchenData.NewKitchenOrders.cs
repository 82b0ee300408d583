/*
 * Keeps kitchen orders in step with their base orders: it builds and fills new kitchen orders,
 * refreshes them from base orders, moves cooking items between kitchen orders and advances item
 * statuses on their own once timed intervals run out. A new order goes from GetNewKitchenOrder
 * through InitNewKitchenOrder into UpdateKitchenOrderFromBaseOrder. That method records the
 * statuses, applies the base order, prints cheques for items whose status rose, starts cooking and
 * returns the items that became served. ChangeKitchenProductsStatusIfRequired groups due items by
 * target status and passes each group to SetOrderItemsProcessingStatus. All of them share the
 * data, delayedData and frontEntitiesManager stores.
 */
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.EntityBuilders;
using Brarovo.CashServer.EntityBuilders.Dictionaries;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.EntityBuilders.RootOperation;
using Brarovo.CashServer.Services.Additional;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Core.Health.StatusInfo;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Nomenclature;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.RootOperation;
using Brarovo.CashServer.Services.Data.Stimulsoft;
using Brarovo.CashServer.Services.Data.Stimulsoft.Cheque;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.KitchenOrders;
using Brarovo.CashServer.Services.Nomenclature.Extensions;
using Brarovo.CashServer.UpgradeTool.Core.Additional;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Validation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Wintellect.PowerCollections;
using ILog = log4net.ILog;
using Brarovo.CashServer.Data.Kitchen;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
        {
            private sealed partial class KitchenData
            {
                #region ChangeKitchenProductsStatusIfRequired region

                /// <summary>
                /// Advances the status of separate items (top-level items plus their separate
                /// children) once a timer runs out, skipping deleted and Served ones. Each item
                /// gets two independent checks, cooking auto-complete and the per-status
                /// auto-complete interval, so one item can be queued under two target statuses. The
                /// MultiDictionary is built with duplicates off, so adding the same item twice
                /// under one status keeps a single entry.
                /// </summary>
                private void ChangeKitchenProductsStatusIfRequired([NotNull] KitchenOrderBuilder order,
                                                                          [NotNull] IBaseOrderEntity baseOrder,
                                                                           DateTime now,
                                                                           bool fireAutoFrontEvent)
                {
                    // The peak flag is read once, so every item in this pass uses the same cooking
                    // time.
                    bool isTimePeak = cookingTimeService.IsTimePeakNow();
                    var separateKitchenOrderItems = GetSeparateItemsFrom(order)
                        .Where(orderItem => !orderItem.Deleted &&
                                            orderItem.ProcessingStatus != ProductProcessingStatus.Served)
                        .ToList();

                    if (separateKitchenOrderItems.Count == 0)
                        return;

                    var separateItemsToChangeStatus =
                        new MultiDictionary<ProductProcessingStatus, KitchenOrderItemBuilder>(false);
                    foreach (var orderItem in separateKitchenOrderItems)
                    {
                        // The first check applies only to kitchens with cooking auto-complete and
                        // to items that have an estimated begin time and are not yet Processed or
                        // Served.
                        if (orderItem.Kitchen.IsCookingAutoComplete
                            && orderItem.EstimatedCookingBeginTime != null
                            && !orderItem.ProcessingStatus.In(ProductProcessingStatus.Processed
                                                             , ProductProcessingStatus.Served))
                        {
                            // Example: begin 12:00 with a 15-minute cooking time gives an end of
                            // 12:15, so at now = 12:20 the item is due.
                            var cookingEndTime = orderItem.EstimatedCookingBeginTime + GetCookingTime(orderItem, isTimePeak);
                            if (cookingEndTime < now)
                            {
                                // If the kitchen scenario has an active completed stage, the item
                                // stops at Processed; otherwise it goes straight to Served.
                                var newStatus = orderItem.Kitchen.CookingScenario.CompletedSettings.IsActive
                                                    ? ProductProcessingStatus.Processed
                                                    : ProductProcessingStatus.Served;
                                separateItemsToChangeStatus.Add(newStatus, orderItem);
                            }
                        }

                        // The second check runs for every item whatever the first one decided,
                        // using the cooking status derived from the processing status and the
                        // estimated begin time.
                        var cookingStatus = orderItem.ProcessingStatus.CalculateCookingStatus(orderItem.EstimatedCookingBeginTime);

                        var currentCookingStatusSettings = orderItem.Kitchen.CookingScenario.GetStatusSettings(cookingStatus);
                        // No interval is used when the current status is inactive in the scenario,
                        // and null means the item is not advanced from this status.
                        var timePassedFromStatusChange = currentCookingStatusSettings.IsActive
                            ? orderItem.Kitchen.CookingScenario.GetAutoCompleteInterval(cookingStatus)
                            : null;

                        if (timePassedFromStatusChange != null)
                        {
                            // Example: status began at 12:00 with a 10-minute interval gives
                            // 12:10, so at now = 12:11 the item moves to the next active status.
                            var statusAutoCompleteTime = orderItem.GetCurrentProcessingStatusBeginTime() + timePassedFromStatusChange;
                            if (statusAutoCompleteTime < now)
                            {
                                var nextCookingStatus = orderItem.Kitchen.CookingScenario
                                    .GetNextActiveStatus(cookingStatus).ConvertToProcessingStatus();

                                separateItemsToChangeStatus.Add(nextCookingStatus, orderItem);
                            }
                        }
                    }

                    if (separateItemsToChangeStatus.Count == 0)
                        return;

                    // Groups run in ascending enum order, so an item queued under two statuses
                    // gets the lower one first and ends on the higher one.
                    foreach (var statusOrderItemsPair in separateItemsToChangeStatus.OrderBy(kvp => kvp.Key))
                    {
                        var newStatus = statusOrderItemsPair.Key;
                        var items = statusOrderItemsPair.Value;
                        // Loops over a copy because the loop body adds modifiers to items.
                        foreach (var solidItem in items.ToList())
                        {
                            var cookingItem = solidItem as KitchenOrderCookingItemBuilder;
                            // When a cooking item reaches Processed or Served, its separate
                            // modifier children that are still at a lower status are pulled along
                            // to the same status.
                            if (cookingItem != null && newStatus.In(ProductProcessingStatus.Processed, ProductProcessingStatus.Served))
                            {
                                var parentModifierSolidItems = cookingItem.WithSeparateChildren()
                                                                          .OfType<KitchenOrderModifierItemBuilder>()
                                                                          .Where(i => i.IsSeparate &&
                                                                                      i.ProcessingStatus < newStatus);

                                // The Contains filter keeps a modifier that is already queued from
                                // being added a second time.
                                items.AddRange(parentModifierSolidItems.Where(m => !items.Contains(m)));
                            }
                        }

                        log.Debug(
                            $"{order.ToLogString()}: trying to automatically change (some) products statuses to {newStatus}");
                        // Each item's current status and amount are captured as the starting state
                        // of the change.
                        SetOrderItemsProcessingStatus(items.Select(i => new KitchenOrderItemWithOrders(i,
                                                                                                            order,
                                                                                                            baseOrder,
                                                                                                            i.ProcessingStatus,
                                                                                                            i.GetAmount())).ToArray(),
                                                           newStatus,
                                                           false,
                                                           fireAutoFrontEvent);
                    }
                }

                #endregion

                #region MoveProducts, CopyProducts region
                /// <summary>
                /// Moves cooking items from source to target. The source is taken out of data while
                /// its items change and is added back only if items remain. If none remain, its
                /// base order is dropped from data and the kitchen order is deleted from the front
                /// entities.
                /// </summary>
                private void MoveProducts([NotNull] KitchenOrderBuilder source, [NotNull] KitchenOrderBuilder target, [NotNull] IBaseOrderEntity targetBaseOrder, [NotNull] IReadOnlyCollection<KitchenOrderCookingItemBuilder> products)
                {
                    var sourceBaseOrder = data.TryGetBaseOrderById(source.BaseOrderId);
                    if (sourceBaseOrder != null)
                    {
                        // Delayed item states are keyed by base order id, so they are moved to the
                        // target base order before the products change owner.
                        delayedData.MoveDelayedItemStates(sourceBaseOrder.Id, targetBaseOrder.Id, products.Select(product => product.BaseOrderItemId));
                    }

                    data.Remove(source);
                    source.Items.Remove(products);

                    // Cooking is recalculated for the items left in the source, before the moved
                    // products join the target.
                    if (sourceBaseOrder != null)
                        StartCookingIfRequired(source, sourceBaseOrder, DateTime.Now);

                    target.Items.AddRange(products);

                    if (source.Items.Any())
                    {
                        data.Add(source);
                        Save(source);
                    }

                    else
                    {
                        if (sourceBaseOrder != null)
                        {
                            data.Remove(sourceBaseOrder);
                        }

                        frontEntitiesManager.Delete(frontEntitiesManager.Get<IKitchenOrder>(source.Id));

                        log.DebugFormat("Deleted empty kitchen order [{0}]", source.Id);
                    }
                }
                #endregion

                #region InitNewKitchenOrder, GetNewKitchenOrder, UpdateKitchenOrderFromBaseOrder region

                [NotNull]
                private KitchenOrderBuilder GetNewKitchenOrder([NotNull] IBaseOrderEntity baseOrder)
                {
                    // The enumerable of newly served items that InitNewKitchenOrder returns is
                    // discarded here.
                    var newKitchenOrder = baseOrder.CreateOrder();
                    InitNewKitchenOrder(newKitchenOrder, baseOrder);
                    return newKitchenOrder;
                }

                /// <summary>
                /// One now value is used both for the update and for the forced Served marking. The
                /// returned enumerable is lazy, so its filter runs when the caller enumerates it,
                /// which is after the marking below.
                /// </summary>
                private IEnumerable<KitchenOrderItemBuilder> InitNewKitchenOrder([NotNull] KitchenOrderBuilder newKitchenOrder, [NotNull] IBaseOrderEntity baseOrder)
                {
                    var now = DateTime.Now;
                    var res = UpdateKitchenOrderFromBaseOrder(newKitchenOrder, baseOrder, now);
                    // A storno whose source order is missing or obsolete is considered already
                    // served, so every separate item is marked Served for its full amount.
                    if (IsStornedFromObsoleteOrder(baseOrder, now))
                    {
                        GetSeparateItemsFrom(newKitchenOrder)
                            .ForEach(item => item.SetProcessingStatus(item.GetAmount(), item.ProcessingStatus, ProductProcessingStatus.Served, now));
                    }
                    Save(newKitchenOrder);

                    log.DebugFormat("Created new kitchen order [{0}] by order [{1}]", newKitchenOrder.Id, baseOrder.Id);
                    return res;
                }

                /// <summary>
                /// Returns false when the order has no source info; otherwise returns true when the
                /// source order is missing from the front entities or is obsolete at now.
                /// </summary>
                private bool IsStornedFromObsoleteOrder(IBaseOrder order, DateTime now)
                {
                    if (order.SourceOrderInfo == null)
                    {
                        return false;
                    }
                    var sourceOrder = frontEntitiesManager.TryGet<IBaseOrderEntity>(order.SourceOrderInfo.OrderId);
                    return sourceOrder == null || IsObsoleteOrder(sourceOrder, now);
                }

                /// <summary>
                /// Flattens top-level items and their separate children into a list snapshot.
                /// </summary>
                private static IEnumerable<KitchenOrderItemBuilder> GetSeparateItemsFrom(KitchenOrderBuilder kitchenOrder) => kitchenOrder.Items.WithSeparateChildren().ToList();

                private bool OrderHasKitchenProducts(IBaseOrderEntity baseOrder) => baseOrder.Items.OfType<ICookingOrderItem>().Any(IsKitchenCooking);

                /// <summary>
                /// Resolves stored item ids to the current cooking items of each base order and
                /// calls action once per order. Null keys, orders that are no longer NEW or are
                /// missing, and ids with no matching cooking item are skipped. An order with no
                /// resolved items gets no call.
                /// </summary>
                private void ProcessBaseOrderItemsIfExists([NotNull] MultiDictionary<IBaseOrderEntity, Guid> orderItemsIdsByOrders,
                                                                  [NotNull] Action<IBaseOrderEntity, ICollection<ICookingOrderItem>> action)
                {
                    if (orderItemsIdsByOrders.Count == 0)
                        return;

                    var orderToItems = new ListMultiDictionary<IBaseOrderEntity, ICookingOrderItem>();
                    foreach (var pair in orderItemsIdsByOrders)
                    {
                        var baseOrderEntity = pair.Key;
                        if (baseOrderEntity != null)
                        {
                            // The order is looked up again by id, so action receives the current
                            // entity and not the stored key.
                            var baseOrder = frontEntitiesManager.TryGet<IBaseOrderEntity>((baseOrderEntity).Id);
                            if (baseOrder != null &&
                                baseOrder.Status == OrderStatus.NEW)
                            {
                                // Included items are fetched again for every id; SingleOrDefault
                                // throws if two included items share an id.
                                pair.Value.Select(orderItemId => orderService.GetIncludedItems(baseOrder).SingleOrDefault(item => item.Id == orderItemId) as ICookingOrderItem)
                                          .Where(orderItem => orderItem != null)
                                          .ForEach(orderItem => orderToItems.Add(baseOrder, orderItem));
                            }
                        }
                    }

                    orderToItems.ForEach(kvp => action(kvp.Key, kvp.Value));
                }
                #endregion

                /// <summary>
                /// Applies the base order to the kitchen order and returns the separate items that
                /// are Served and not deleted, and whose served amount is new or changed. Example:
                /// an item served at 2 before and 3 after is returned; one served at 2 both times
                /// is not.
                /// </summary>
                [SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
                private IEnumerable<KitchenOrderItemBuilder> UpdateKitchenOrderFromBaseOrder([NotNull] KitchenOrderBuilder kitchenOrder, [NotNull] IBaseOrderEntity baseOrder, DateTime now)
                {
                    // Assumes BaseOrderItemId is unique among separate items, since ToDictionary
                    // throws on duplicates.
                    var servedSeparateItemIdsToAmountBeforeUpdate = GetSeparateItemsFrom(kitchenOrder)
                                                                         .Where(item => !item.Deleted && item.ProcessingStatus == ProductProcessingStatus.Served)
                                                                         .ToDictionary(item => item.BaseOrderItemId, item => item.GetAmount());

                    // Popping removes the saved statuses of moved items from data, so they are
                    // applied only once, through the item-data callback passed to Update.
                    IDictionary<Guid, KitchenItemProcessingData> movingItemsStatuses = data.PopMovingItemsStatuses(GetAllEntryIds(baseOrder));
                    var ignoreStatusChangeItemIds = delayedData.GetOrderItemIdsWithPendingServedStatusChanges(baseOrder);
                    // Items with pending served changes are left out, so no cheque is printed for
                    // them here. The keys are builder instances, so only items that are the same
                    // object before and after the update are compared.
                    var beforeUpdateStatuses = GetSeparateItemsFrom(kitchenOrder)
                                              .Where(item => !ignoreStatusChangeItemIds.Contains(item.BaseOrderItemId))
                                              .ToDictionary(item => item, item => item.ProcessingStatus);

                    kitchenOrder.Update(kitchenService, configService, baseOrder, IsKitchenCooking, 
                        (itemId, copiedFromId) => GetNewItemProcessingData(itemId, copiedFromId, kitchenOrder, movingItemsStatuses), ignoreStatusChangeItemIds, now);

                    // Cheques and stickers are printed before cooking starts, and only for items
                    // whose status rose during the update.
                    PrintCookingCompleteChequeAndStickerIfRequired(kitchenOrder, beforeUpdateStatuses);

                    StartCookingIfRequired(kitchenOrder, baseOrder, now);

                    return GetSeparateItemsFrom(kitchenOrder)
                           .Where(item => !item.Deleted &&
                                          item.ProcessingStatus == ProductProcessingStatus.Served &&
                                          (!servedSeparateItemIdsToAmountBeforeUpdate.ContainsKey(item.BaseOrderItemId) ||
                                           servedSeparateItemIdsToAmountBeforeUpdate[item.BaseOrderItemId] != item.GetAmount()));
                }

                /// <summary>
                /// Statuses are compared by enum order; items that have no entry in oldStatuses,
                /// such as items added by the update, print nothing.
                /// </summary>
                private void PrintCookingCompleteChequeAndStickerIfRequired([NotNull] KitchenOrderBuilder order, [NotNull] IDictionary<KitchenOrderItemBuilder, ProductProcessingStatus> oldStatuses)
                {
                    foreach (var item in GetSeparateItemsFrom(order))
                    {
                        ProductProcessingStatus oldStatus;
                        if (oldStatuses.TryGetValue(item, out oldStatus))
                        {
                            if (oldStatus < item.ProcessingStatus)
                            {
                                // Both old and new statuses are turned into cooking statuses using
                                // the item's current estimated begin time.
                                PrintCookingCompleteChequeAndStickerIfRequired(order.ToKitchenOrder(), item.ToKitchenOrderItem(), oldStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime), item.ProcessingStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime));
                            }
                        }
                    }
                }
            }
        }
    }
}
