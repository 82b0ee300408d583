/*
 * Builds API views of closed orders and changes the processing status of kitchen order items for
 * API callers. GetPastOrder loads a stored past order and projects it, with its items, payments,
 * card transactions and referenced entities, into an API PastOrder, returning null when nothing is
 * found or the server call fails. ChangeKitchenOrderItemsProcessingStatus resolves the requested
 * ids against the kitchen order's whole item tree and rejects bad input before calling the kitchen
 * service. It then fires status-changed events and, unless the order is local on the main cash,
 * waits briefly for the updated order to arrive. GetAvailableKitchenStatuses turns a section's
 * cooking scenario statuses into API status infos with their display names.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data.Orders;
using Brarovo.Data.PaymentTransactions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Config;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlRpc.Marshalling.Registration;
using Brarovo.Framework.Services;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Orders;
using IOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder;
using IxteMex.Api.V7.Extensions;
using Brarovo.Telemetry;
using IDelivery = IxteMexApiV7::IxteMex.Api.Data.Orders.IDelivery;
using PastOrder = IxteMex.Api.V7.Data.Orders.PastOrder;
using PastOrderItem = IxteMex.Api.V7.Data.Orders.PastOrderItem;
using PastOrderPayment = IxteMex.Api.V7.Data.Orders.PastOrderPayment;
using PastOrderHrsTransaction = IxteMex.Api.V7.Data.Orders.PastOrderHrsTransaction;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using Brarovo.Framework.Serialization.XmlRpc.Extensions;
using System.Diagnostics;
using Brarovo.BancCards;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data.Kitchen;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
    using EntityEventType = Brarovo.CashServer.Services.EntityEventType;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns null both when the order is not found and when the server cannot be reached.
        /// Every projected object is built with a fresh Guid.NewGuid(), so that value differs on
        /// each call for the same order.
        /// </summary>
        internal static PastOrder GetPastOrder(Guid orderId, int orderNumber)
        {
            try
            {
                // The lookup takes both the id and the order number.
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId, orderNumber);
                if (pastOrder == null) {
                    Log.InfoFormat("Could not find past order by id: {0}, number: {1}", orderId, orderNumber);
                    return null;
                }

                // A single projector is shared by all nested conversions of this order.
                var projector = new Projector();
                // FiscalChequeNumber takes the last stored cheque number, or null when there is
                // none: [101, 102] gives 102, and [] gives null because of the cast to int?. Of
                // the referenced entities, only OrderType and ProductSize are checked for null
                // before their ids are read.
                return new PastOrder(Guid.NewGuid()) {
                    CloseTime = pastOrder.CloseTime,
                    Number = pastOrder.Number,
                    OpenTime = pastOrder.OpenTime,
                    CafeSessionNumber = pastOrder.CafeSessionNumber,
                    CafeSessionOpenTime = pastOrder.CafeSessionOpenTime,
                    FiscalChequeNumber = pastOrder.FiscalChequeNumbers.Cast<int?>().LastOrDefault(),
                    TableNumber = pastOrder.TableNumber,
                    OrderType = pastOrder.OrderType == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IOrderType>(pastOrder.OrderType.Id)),
                    Cashier = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(pastOrder.Cashier.Id)),
                    CashRegister = projector.CreateFrom(Services.ServerEntities.TryGet<ICashRegister>(pastOrder.CashRegister.Id)),
                    Waiter = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(pastOrder.Waiter.Id)),
                    RestaurantSection = projector.CreateFrom(Services.ServerEntities.Get<IRestaurantSection>(pastOrder.RestaurantSection.Id)),
                    Items = pastOrder.Items
                        .Select(item =>
                            new PastOrderItem(Guid.NewGuid()) {
                                Amount = item.Amount,
                                IsMainDish = item.IsMainDish,
                                Price = item.Price,
                                SumWithDiscounts = item.SumWithDiscounts,
                                SumWithoutDiscounts = item.SumWithoutDiscounts,
                                Product = projector.CreateFrom(Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(item.Product.Id)),
                                ProductSize = item.ProductSize == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(item.ProductSize.Id))
                            }).ToList(),
                    Payments = pastOrder.Payments
                        .Select(payment =>
                            new PastOrderPayment(Guid.NewGuid()) {
                                IsPrepay = payment.IsPrepay(),
                                Sum = payment.Sum,
                                PaymentType = projector.CreateFrom(Services.ServerEntities.TryGet<IPaymentType>(payment.PaymentType.Id))
                            })
                        .ToList(),
                    CardTransactions = pastOrder.CardTransactions
                        .Select(transaction =>
                            new PastOrderHrsTransaction(Guid.NewGuid()) {
                                GuestHrsIdentifier = transaction.GuestHrsIdentifier,
                                GuestName = transaction.GuestName,
                                RoomNumber = transaction.RoomNumber
                            }).ToList()
                };
            }
            catch(BrarovoServiceException)
            {
                // Only BrarovoServiceException is turned into a null result; any other exception
                // propagates to the caller.
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0} and specified order number: {1}.", orderId, orderNumber);
                return null;
            }
        }

        /// <summary>
        /// Returns false when the kitchen service reports no change and true otherwise. Throws
        /// ArgumentException for empty or null-containing input, EntityNotFoundException for an
        /// unknown id, and ConstraintViolationException for deleted or non-separate items.
        /// </summary>
        internal static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            // Either list may be empty on its own, but at least one must have an element.
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty())
            {
                throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
            }
            if (cookingItems.Contains(null))
            {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }
            if (separateModifiers.Contains(null))
            {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }

            // Order items are flattened with all their children, so a modifier nested under a
            // product still matches its id. Ids with no matching item come back paired with an
            // empty Second.
            var leftOuterJoin = cookingItems.Select(cookingItem => cookingItem.Id).Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
                .LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()), id => id, item => item.Id)
                .ToList();
            // Casting to Guid? makes FirstOrDefault return null when every id matched, instead of
            // Guid.Empty.
            var missingId = leftOuterJoin.Where(p => p.Second.IsEmpty).Select(p => (Guid?) p.First).FirstOrDefault();
            if (missingId.HasValue)
            {
                // The reported entity type depends on which list held the missing id. An id found
                // in cookingItems is reported as a cooking item, otherwise as a modifier item.
                throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem) : typeof(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem));
            }

            // Value can be read without a check because the step above guarantees that every id
            // matched.
            var itemsToSet = leftOuterJoin.Select(p => p.Second.Value).ToList();
            var deletedItem = itemsToSet.FirstOrDefault(i => i.Deleted);
            if (deletedItem != null)
            {
                throw new ConstraintViolationException($"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");
            }

            // The IsSeparate check covers every resolved item, cooking items included. Any single
            // item with IsSeparate false rejects the whole call before anything is changed.
            var separateModifierItem = itemsToSet.FirstOrDefault(i => !i.IsSeparate);
            if (separateModifierItem != null)
            {
                throw new ConstraintViolationException($"Modifier “{separateModifierItem.GetDishName()}” ({separateModifierItem.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");
            }

            Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {itemsToSet.Join(", ", i => i.Id.ToString())}");

            // Each item is sent with its base order item id and its current revision, together
            // with its amount and status as seen now.
            var itemIdsAndRevisions = itemsToSet
                .Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
                .ToArray();
            // Result blocks the calling thread until the kitchen service task finishes. A null
            // result means nothing was changed.
            var changedItems = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, itemIdsAndRevisions, newStatus.FromApi()).Result;
            if (changedItems == null)
            {
                Log.Debug("Could not change status of the kitchen order items");
                return false;
            }

            // The events are built from the ItemIdAndRevision values captured before the call,
            // paired with the new status.
            var statusInfos = itemIdsAndRevisions.Select(info => (info.ItemId, info.ProcessingStatus));
            EventsHelper.FireStatusChangedEvents(order, statusInfos, newStatus.FromApi(), null);

            // A local order on the main cash returns at once, without waiting for an updated copy.
            if (!order.IsRemote && Services.MainCash.IsMainCash)
            {
                return true;
            }

            // The subject is merged into the entity update stream, so a copy fetched after the
            // wait can go through the same revision check. The pipeline keeps update events for
            // this order id and joins its flattened items with changedItems by base item id. It
            // completes once any item's revision is at least the one the service returned, for
            // example 5 against 5. Wait gives up after one second, and the method returns true
            // whether or not a matching update arrived.
            using (var ordersStream = new Subject<IKitchenOrder>())
            {
                // Waiting for the updated version of the order from CashServer.
                Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
                    .Where(e => e.EventType == EntityEventType.Updated)
                    .Select(e => e.Entity)
                    .Where(updatedOrder => updatedOrder.Id == order.Id)
                    .Merge(ordersStream)
                    .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                    .Select(updatedItems => updatedItems.Join(changedItems, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1)
                    .ToTask()
                    .Wait(TimeSpan.FromSeconds(1));

                // After the wait, the current front copy of the order is pushed through the
                // pipeline, and the subject is then completed before it is disposed.
                var updatedOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
                if (updatedOrder != null)
                {
                    ordersStream.OnNext(updatedOrder);
                }
                ordersStream.OnCompleted();
                return true;
            }
        }

        /// <summary>
        /// Each status available for the section's cooking scenario becomes a KitchenStatusInfo
        /// holding its API value and the name the scenario gives it.
        /// </summary>
        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSection)
            => GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario).Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x))).ToList();
    }
}
