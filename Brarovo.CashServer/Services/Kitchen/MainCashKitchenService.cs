/*
 * Queues kitchen state changes for order items (start cooking, serve, pack for delivery) and order
 * processing statuses that could not be written to an order at once, and applies them later when
 * the order can be locked. Item requests enter through ApplyOrderItemsState, which either writes
 * them directly with TryMarkItems or stores them in NonProcessedItems. TryProcessItems and
 * TryProcessOrders later replay the stored entries for one order and drop them after a successful
 * pass. NonProcessedItems and NonProcessedOrders each keep an in-memory index over a
 * KitchenDelayedData object and call its Save after each change, and their constructors rebuild
 * the index from it. The public methods guard the item index with indexSyncObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Wintellect.PowerCollections;
namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService
    {
        private sealed partial class MainCashKitchenService
        {
            private sealed partial class KitchenData
            {
                private sealed partial class DelayedData
                {
                    public void StartDelayedCooking(IBaseOrderEntity orderClone, ICollection<ICookingOrderItem> orderItems)
                    {
                        // The live order is looked up by the clone's id, so the status check below
                        // sees the current state and not the clone's. This check runs without the
                        // order lock, which is why TryMarkItems checks the status again after
                        // locking.
                        var order = frontEntitiesManager.TryGet<IBaseOrderEntity>(orderClone.Id);
                        if (order == null || order.Status != OrderStatus.NEW)
                        {
                            // если такого заказа не существует или он уже закешан/закрыт, просто игнорируем
                            // по-хорошему такое не должно произойти, но обработаем
                            return;
                        }

                        // применим статус всем таким же позициям заказа
                        ApplyOrderItemsState(order, orderItems, KitchenStateToSet.StartCooking);
                    }

                    /// <summary>
                    /// Moves pending item states from one order to another, for example when items
                    /// change orders. It does nothing if the source order has no pending entries.
                    /// </summary>
                    public void MoveDelayedItemStates(Guid sourceOrderId, Guid targetOrderId, IEnumerable<Guid> orderItemIds)
                    {
                        lock (indexSyncObject)
                        {
                            // This check and the move run under the same index lock, so no other
                            // index change can happen between them.
                            if (!nonProcessedItems.ContainsOrder(sourceOrderId))
                            {
                                // список исходного заказа нас не интересует - их статусов в списке нет
                                return;
                            }

                            // если был - перенесем все сохраненные (отложенные) статусы для указанных позиций
                            // в целевой заказ
                            nonProcessedItems.MoveItems(sourceOrderId, targetOrderId, orderItemIds);
                        }
                    }

                    /// <summary>
                    /// Returns the ids of items in this order that still have a queued ServeItem or
                    /// PackDeliveryItem state. It returns an empty set when nothing is pending for
                    /// the order.
                    /// </summary>
                    public HashSet<Guid> GetOrderItemIdsWithPendingServedStatusChanges(IBaseOrderEntity order)
                    {
                        lock (indexSyncObject)
                        {
                            if (!nonProcessedItems.ContainsOrder(order.Id))
                            {
                                // Callers get a new empty set rather than null, so they can test
                                // membership without a null check.
                                return new HashSet<Guid>();
                            }

                            return nonProcessedItems.GetItemsByOrderId(order.Id)
                                .Where(x => x.State.In(KitchenStateToSet.ServeItem, KitchenStateToSet.PackDeliveryItem))
                                .Select(x => x.OrderItemId)
                                .ToHashSetImplicit();
                        }
                    }

                    /// <summary>
                    /// Either writes the requested state to the order now or queues it. The whole
                    /// decision runs under indexSyncObject, so two callers cannot both find the
                    /// order missing from the queue and both write directly.
                    /// </summary>
                    private void ApplyOrderItemsState(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems, KitchenStateToSet state)
                    {
                        lock (indexSyncObject)
                        {
                            // Once an order has queued entries, later requests for it are queued
                            // too instead of being written directly. This keeps them behind the
                            // earlier entries rather than ahead of them.
                            if (nonProcessedItems.ContainsOrder(order.Id))
                            {
                                // если по каким-то причинам заказ пометки уже есть в списке копившихся, то обновляем его и выходим
                                nonProcessedItems.Add(order.Id, orderItems, state);
                                return;
                            }

                            // Each incoming item becomes one KitchenItemsDelayedStateToSet
                            // carrying this order's id and the requested state. A false result
                            // means only that the order lock was busy, and then the same request
                            // is stored for a later retry.
                            if (!TryMarkItems(order, orderItems.Select(item => new KitchenItemsDelayedStateToSet(item.Id, order.Id, state))))
                            {
                                // не смогли сразу применить изменения - сохраним их в список для обработки позднее
                                nonProcessedItems.Add(order.Id, orderItems, state);
                            }
                        }
                    }

                    /// <summary>
                    /// Replays every queued entry for the order. The entries are removed only when
                    /// TryMarkItems reports success, and that includes the case where the order is
                    /// no longer NEW.
                    /// </summary>
                    private void TryProcessItems(IBaseOrderEntity order)
                    {
                        if (TryMarkItems(order, nonProcessedItems.GetItemsByOrderId(order.Id)))
                        {
                            nonProcessedItems.RemoveOrder(order.Id);
                        }
                    }

                    /// <summary>
                    /// Applies the queued processing status for the order. GetOrderProcessingStatus
                    /// reads a Dictionary indexer, so the order must already be in
                    /// nonProcessedOrders, or the read throws KeyNotFoundException.
                    /// </summary>
                    private void TryProcessOrders(IBaseOrderEntity order)
                    {
                        if (TryMarkOrder(order, nonProcessedOrders.GetOrderProcessingStatus(order.Id)))
                        {
                            nonProcessedOrders.RemoveOrder(order.Id);
                        }
                    }

                    /// <summary>
                    /// Returns false only when the order lock cannot be taken, and true in every
                    /// other case, including when nothing changed. Callers treat true as "done" and
                    /// drop the queued entries.
                    /// </summary>
                    private bool TryMarkItems(IBaseOrderEntity order, IEnumerable<KitchenItemsDelayedStateToSet> sourceItemIds)
                    {
                        // получаем блокировку на заказ - заказ начнет редактирование после этого.
                        // если блокировку сразу получить не удастся, просто ждем пока это сделает другой объект 

                        using (var lockInfo = order.GetNewLockSilent())
                        {
                            // A false IsSuccessLock means another holder has the order. Returning
                            // false keeps the entries queued.
                            if (!lockInfo.IsSuccessLock)
                            {
                                // кто-то занят заказом уже, возможно редактирует его. 
                                // Отложенный чейнч будет рассмотрен позже, когда будет достаточно блокировки от кого-нибудь
                                return false;
                            }

                            // Returning true here makes callers discard the entries, because an
                            // order that is no longer NEW is not updated.
                            if (order.Status != OrderStatus.NEW)
                            {
                                // вдруг состояние изменилось, пока стояли в очереди на применение 
                                return true;
                            }

                            // Changes are made on a builder and saved as a whole only if some pass
                            // below touched an item. One timestamp serves all items in this call,
                            // so items marked together get identical times.
                            var orderBuilder = order.CreateBuilder();
                            var now = DateTime.Now;
                            // The peak-time flag is read once and passed to every
                            // SetCookingStarted call in this pass.
                            var isTimePeak = cookingTimeService.IsTimePeakNow();

                            var needToSaveOrder = false;

                            var cookedStateChanged = false;
                            var packedStateChanged = false;
                            var servedStateChanged = false;

                            // sourceItemIds is materialized once because each pass below
                            // enumerates it again for every order item.
                            var itemIds = sourceItemIds.ToList();
                            // Only builders that implement ICookingOrderItemBuilder take part.
                            // Queued ids that no longer match an item of the order are ignored
                            // without error.
                            var orderItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>().ToList();

                            // проставляем или обновляем только существующим позициям заказа.
                            // если позиции нет уже, или она была изменена, текущая не сохраненная пометка будет неактуальной

                            // новые позиции, приготовление которых ещё не начато
                            orderItems
                                .Where(item => !item.CookingStartTime.HasValue)
                                .Where(item => itemIds.Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    // Do sets the flags only for the items this pass matched. The
                                    // flags choose the order-level recalculations done before
                                    // saving.
                                    needToSaveOrder = true;
                                    cookedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    // This pass ignores the requested state, so any queued state
                                    // (StartCooking, ServeItem or PackDeliveryItem) first starts
                                    // cooking on an item that has not started.
                                    orderService.SetCookingStarted(item, now, isTimePeak, false);
                                });

                            // передвигаем позиции в "не готовы"
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && item.CookingFinishTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State == KitchenStateToSet.StartCooking)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    cookedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetCookingFinishTime(item, null, true);
                                });

                            // новые "готовые" позиции (или сразу "отданные" позиции)
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && !item.CookingFinishTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State != KitchenStateToSet.StartCooking)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    cookedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetCookingFinishTime(item, now, false);
                                });

                            // возвращаем время передачи (возможно, вообще это лишнее)
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && item.ServeTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State == KitchenStateToSet.StartCooking)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    servedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetServeTime(item, null, true);
                                });

                            // передаем готовы позиции, если ранее не выдавали
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && !item.ServeTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State == KitchenStateToSet.ServeItem)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    servedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetServeTime(item, now, false);
                                });

                            // упаковка, только для доставки
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && !item.PackedTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State == KitchenStateToSet.PackDeliveryItem)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    packedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetPackedTime(item, now);
                                });

                            // возвращаем время упаковки (возможно, вообще это лишнее)
                            orderItems
                                .Where(item => item.CookingStartTime.HasValue && item.PackedTime.HasValue)
                                .Where(item => itemIds.Where(x => x.State == KitchenStateToSet.StartCooking)
                                .Select(x => x.OrderItemId).Contains(item.Id))
                                .Do(item =>
                                {
                                    needToSaveOrder = true;
                                    packedStateChanged = true;
                                })
                                .ForEach(item =>
                                {
                                    orderService.SetPackedTime(item, null);
                                });

                            // Nothing is saved when no pass matched, for example when every queued
                            // id refers to an item that was removed.
                            if (needToSaveOrder)
                            {
                                if (cookedStateChanged)
                                {
                                    // Order-level delivery times are recalculated from the item
                                    // times only for the kinds of change that happened.
                                    orderService.SetDeliveryCookingFinishTime(orderBuilder);
                                }

                                if (packedStateChanged)
                                {
                                    orderService.SetDeliveryPackedTime(orderBuilder);
                                }

                                if (servedStateChanged)
                                {
                                    // A serve change triggers both the cooking-finish and packed
                                    // recalculations.
                                    orderService.SetDeliveryCookingFinishTime(orderBuilder);
                                    orderService.SetDeliveryPackedTime(orderBuilder);
                                }

                                // The save uses the objects locked by lockInfo and runs inside the
                                // using block, so it happens while the order is still locked.
                                orderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
                            }
                        }

                        return true;
                    }

                    /// <summary>
                    /// Сохраняет статус оформления заказа в заказе
                    /// </summary>
                    private static bool TryMarkOrder(IBaseOrderEntity order, OrderProcessingStatus? orderProcessingStatus)
                    {
                        // Unlike TryMarkItems, this method rejects a null order explicitly.
                        if (order == null)
                        {
                            throw new ArgumentNullException(nameof(order));
                        }

                        // получаем блокировку на заказ - заказ начнет редактирование после этого.
                        // если блокировку сразу получить не удастся, просто ждем пока это сделает другой объект 

                        using (var lockInfo = order.GetNewLockSilent())
                        {
                            if (!lockInfo.IsSuccessLock)
                            {
                                // кто-то занят заказом уже, возможно редактирует его. 
                                // Отложенный чейнч будет рассмотрен позже, когда будет достаточно блокировки от кого-нибудь
                                return false;
                            }

                            if (order.Status != OrderStatus.NEW)
                            {
                                // вдруг состояние изменилось, пока стояли в очереди на применение 
                                return true;
                            }

                            // A null status is a valid value to store. The order is rebuilt and
                            // saved only when the stored status differs, but the method returns
                            // true either way.
                            if (order.ProcessingStatus != orderProcessingStatus)
                            {
                                var orderBuilder = order.CreateBuilder();
                                orderBuilder.ProcessingStatus = orderProcessingStatus;

                                orderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
                            }

                            return true;
                        }
                    }

                    /// <summary>
                    /// Indexes pending item states by order id over the Items list of a
                    /// KitchenDelayedData object. Each mutation updates both the index and that
                    /// list and then calls Save.
                    /// </summary>
                    private sealed class NonProcessedItems
                    {
                        private readonly KitchenDelayedData data;
                        /// <summary>
                        /// A PowerCollections MultiDictionary created with duplicate values
                        /// disallowed. Its indexer returns a live collection of the values for a
                        /// key, so changes made through that collection also change the dictionary.
                        /// </summary>
                        private readonly MultiDictionary<Guid, KitchenItemsDelayedStateToSet> orderIdToItemIds = new MultiDictionary<Guid, KitchenItemsDelayedStateToSet>(false);

                        internal NonProcessedItems(KitchenDelayedData data)
                        {
                            this.data = data;

                            // The index is rebuilt from the saved entries, so entries stored
                            // before a restart are grouped by their OrderId again.
                            foreach (var item in data.Items)
                            {
                                orderIdToItemIds.Add(item.OrderId, item);
                            }
                        }

                        internal IEnumerable<KitchenItemsDelayedStateToSet> GetItemsByOrderId(Guid orderId)
                        {
                            // Returns the live value collection for the order, not a copy.
                            return orderIdToItemIds[orderId];
                        }

                        internal bool ContainsOrder(Guid orderId)
                        {
                            return orderIdToItemIds.ContainsKey(orderId);
                        }

                        internal void RemoveOrder(Guid orderId)
                        {
                            // Saved entries are removed by item id and not by order id. Every
                            // saved entry for any of the order's items is dropped, whatever order
                            // it was saved under. Save runs before the index key is removed.
                            orderIdToItemIds[orderId].ForEach(itemId => data.Items.RemoveAll(i => i.OrderItemId == itemId.OrderItemId));

                            data.Save();
                            orderIdToItemIds.Remove(orderId);
                        }

                        internal void Add(Guid orderId, ICollection<ICookingOrderItem> items, KitchenStateToSet state)
                        {
                            // existingStates is the live value collection, so adding to it in the
                            // loop below adds to the index under orderId.
                            var existingStates = orderIdToItemIds[orderId];

                            // если все позиции с таким же состраянием уже запланированы, то выходим
                            if (items.All(item => existingStates.Any(i => item.Id == i.OrderItemId && i.State == state)))
                            {
                                return;
                            }

                            // Otherwise an entry is added for every item, including items that
                            // already had a matching one. For example, with A already queued as
                            // ServeItem and B new, both A and B get ServeItem entries.
                            foreach (var item in items)
                            {
                                var newItemState =  new KitchenItemsDelayedStateToSet(item.Id, orderId, state);
                                existingStates.Add(newItemState);
                                data.Items.Add(newItemState);
                            }

                            // One Save covers all entries added in this call.
                            data.Save();
                        }

                        internal void MoveItems(Guid sourceOrderId, Guid targetOrderId, IEnumerable<Guid> orderItemIds)
                        {
                            var sourceOrderItemStates = orderIdToItemIds[sourceOrderId];

                            // The join keeps the source entries whose item id is in orderItemIds.
                            // ToList takes a snapshot, because the loop below removes from
                            // sourceOrderItemStates and must not enumerate it at the same time.
                            var existingItemStates = sourceOrderItemStates.Join(
                                    orderItemIds, 
                                    state => state.OrderItemId, 
                                    orderItemId => orderItemId, 
                                    (state, _) => state
                                )
                                .ToList();

                            // If none of the listed items has a pending entry in the source order,
                            // nothing changes and Save is not called.
                            if (existingItemStates.Count == 0)
                            {
                                return;
                            }

                            foreach (var existingItemState in existingItemStates)
                            {
                                sourceOrderItemStates.Remove(existingItemState);
                                // Persisted entries for the item outside the target order are
                                // removed. Each state is then added back with the target order
                                // id.
                                data.Items.RemoveAll(i => i.OrderItemId == existingItemState.OrderItemId && i.OrderId != targetOrderId);

                                var modifiedItemState = new KitchenItemsDelayedStateToSet(existingItemState.OrderItemId, targetOrderId, existingItemState.State);

                                // The moved entry is a new object with the target order id and the
                                // same state, added both to the index and to the saved list.
                                orderIdToItemIds.Add(targetOrderId, modifiedItemState);
                                data.Items.Add(modifiedItemState);
                            }

                            // When every entry of the source order has moved, its key is removed,
                            // so ContainsOrder returns false for it afterwards.
                            if (sourceOrderItemStates.Count == 0)
                            {
                                // с этим заказом нечего больше делать, позиции перенесены
                                orderIdToItemIds.Remove(sourceOrderId);
                            }

                            // One Save at the end covers every removal and addition made in the
                            // loop.
                            data.Save();
                        }
                    }

                    private sealed partial class NonProcessedOrders
                    {
                        private readonly KitchenDelayedData data;
                        /// <summary>
                        /// Holds at most one pending processing status per order, and a null status
                        /// is a valid value. Keys use GuidComparer.Default.
                        /// </summary>
                        private readonly Dictionary<Guid, OrderProcessingStatus?> orderIdToDelayedStatus = new Dictionary<Guid, OrderProcessingStatus?>(GuidComparer.Default);

                        internal NonProcessedOrders(KitchenDelayedData data)
                        {
                            this.data = data ?? throw new ArgumentNullException(nameof(data));

                            // Saved entries are read in sequence, and a later entry for the same
                            // order overwrites an earlier one. The last one read wins.
                            data.Orders.ForEach(order =>
                                {
                                    orderIdToDelayedStatus[order.OrderId] = order.OrderProcessingStatus;
                                }
                            );
                        }

                        internal OrderProcessingStatus? GetOrderProcessingStatus(Guid orderId)
                        {
                            return orderIdToDelayedStatus[orderId];
                        }

                        internal bool ContainsOrder(Guid orderId)
                        {
                            return orderIdToDelayedStatus.ContainsKey(orderId);
                        }

                        /// <summary>
                        /// The in-memory value is replaced, while the saved list gets one more
                        /// entry on each call. Because the constructor keeps the last entry read
                        /// for an order, a reload returns the latest value as long as the list
                        /// keeps insertion order.
                        /// </summary>
                        internal void AddOrReplace(Guid orderId, OrderProcessingStatus? orderProcessingStatus)
                        {
                            orderIdToDelayedStatus[orderId] = orderProcessingStatus;
                            data.Orders.Add(new KitchenOrderDelayedStatus(orderId, orderProcessingStatus));

                            data.Save();
                        }
                    }
                }
            }
        }
    }
}
