/*
 * Validates the orders and delivery orders changed in the current edit session, as part of the
 * EditSessionWriter class. Most checks walk context.CachedEntities.ChangedOrders,
 * ChangedDeliveryOrders or both, and throw OrderWithoutTypeException or
 * ConstraintViolationException at the first broken rule. CheckMultipleOrdersOnTable instead
 * compares the changed orders with the not-deleted orders from the orders service and asks for a
 * permission when a table becomes shared. CheckOrderTypeFilledIfRequired is public and static, and
 * checks one order against a requirement level passed by the caller.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Edit session writer.
    /// </summary>
    /// <seealso cref="IDisposable" />
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Delivery orders are excluded here because CheckDeliveryPropertyAndOrderType requires
        /// their type separately, and only the first typeless order is reported.
        /// </summary>
        private void CheckOrdersTypes() {
            // The check applies only when the setting is Always and at least one not-deleted order
            // type has service type Common; in every other case it returns without looking at
            // orders.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.Always ||
                Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>(
                    orderType => orderType.OrderServiceType == OrderServiceTypes.Common).IsEmpty())
                return;

            var orderWithoutType = context.CachedEntities.ChangedOrders
                .Where(order => !(order is IDeliveryOrder))
                .FirstOrDefault(o => o.OrderType == null);
            if (orderWithoutType != null) {
                throw new OrderWithoutTypeException(
                    orderWithoutType.Id,
                    $"Order #{orderWithoutType.Number} ({orderWithoutType.Id}) doesn't have order type, which is mandatory according to the settings. {nameof(IxteMexApiV10::IxteMex.Api.Editors.IEditSession.SetOrderType)} should have been called within the same edit session.");
            }
        }

        /// <summary>
        /// Returns at once for delivery orders and for orders that already have a type. The enum
        /// comparison keeps the check active only while the configured level is not greater than
        /// requirements. For example, a configured level equal to requirements goes on, and a
        /// higher one returns. It also returns when no not-deleted order type has service type
        /// Common, and throws otherwise.
        /// </summary>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements) {
            if (order is IDeliveryOrder || order.OrderType != null) return;

            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > requirements
                || Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
                    .All(orderType => orderType.OrderServiceType != OrderServiceTypes.Common)) return;

            throw new OrderWithoutTypeException(order.Id, "Order type cannot be null.");
        }

        private void CheckMultipleOrdersOnTable() {
            // An order counts as occupying its tables when it has no reservation (ReserveId is
            // Guid.Empty) or has a waiter assigned.
            var savedOccupiedOrders = context.CachedEntities.ChangedOrders
                .Where(order => order.ReserveId == Guid.Empty || order.Waiter != null)
                .ToList();

            if (savedOccupiedOrders.IsEmpty()) return;
            
            // Stored counterpart set: open, non-delivery orders that satisfy the same occupancy
            // condition.
            List<IBaseOrderEntity> saved = ServiceFactory.Instance.Orders.GetAllNotDeletedOrders()
                .Where(order => order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED)
                    && !(order is IDeliveryOrder) && (order.ReserveId == Guid.Empty || order.Waiter != null))
                .ToList();
            
            // Collects tables each changed order takes that its stored version did not hold, or
            // all its tables when no stored version exists. For example, a changed order on tables
            // A and B, stored on A, adds only B. Keeping an existing shared table therefore never
            // asks for the permission.
            var newOccupiedTables = savedOccupiedOrders.LeftOuterJoin(saved, order => order.Id, order => order.Id)
                .SelectMany(pair => pair.Second.IsEmpty ? pair.First.Tables : pair.First.Tables.Except(pair.Second.Value.Tables))
                .ToHashSetImplicit();
            
            if (newOccupiedTables.IsEmpty()) return;

            // The full outer join lists every order once by Id, using the changed version's tables
            // when there is one and the stored tables otherwise. It then keeps only (table, order
            // id) pairs for the newly occupied tables.
            var tablesPairs = savedOccupiedOrders.FullOuterJoin(saved, order => order.Id, order => order.Id)
                .Select(pair => pair.First.HasValue ? new { pair.First.Value.Id, pair.First.Value.Tables } : new { pair.Second.Value.Id, pair.Second.Value.Tables })
                .SelectMany(order => order.Tables.Select(table => Tuples.Pair(table, order.Id)))
                .Where(pair => newOccupiedTables.Contains(pair.First))
                .ToList();
            
            // Counts orders per newly occupied table. For example, table B held by the changed
            // order and by another stored order gives a count of 2, which triggers the permission
            // check below.
            var ordersOnTables = tablesPairs.GroupBy(pair => pair.First)
                .Select(group => group.Count());
                
            if (ordersOnTables.Any(ordersOnTable => ordersOnTable > 1)) {
                CheckPermission(context.User, "open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        private void CheckOrdersHaveGuests() =>
            context.CachedEntities.ChangedOrders
                .Concat(context.CachedEntities.ChangedDeliveryOrders)
                .ForEach(CheckOrderHasGuests);

        /// <summary>
        /// Each order needs at least one guest, and InitialGuestsAmount may not be below the number
        /// added. For example, an estimate of 2 with 3 guests throws.
        /// </summary>
        private static void CheckOrderHasGuests(IBaseOrder order) {
            if (order.Guests.Count == 0) {
                throw new ConstraintViolationException(
                    $"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            if (order.InitialGuestsAmount < order.Guests.Count) {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints() =>
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);

        /// <summary>
        /// Cancelled deliveries skip every time rule. New deliveries must not have ConfirmTime, and
        /// all other statuses must have it. The Delivered rules use ordered comparisons, so
        /// Delivered and every later status require ActualTime, while earlier statuses must leave
        /// it empty.
        /// </summary>
        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrder deliveryOrder) {
            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Cancelled) return;
            if(deliveryOrder.Delivery.Status != DeliveryStatus.New) {
                if (!deliveryOrder.Delivery.ConfirmTime.HasValue)
                    throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.New) {
                if (deliveryOrder.Delivery.ConfirmTime.HasValue)
                    throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
            }

            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered) {
                if (!deliveryOrder.Delivery.ActualTime.HasValue)
                    throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
            }

            if (deliveryOrder.Delivery.Status < DeliveryStatus.Delivered) {
                if (deliveryOrder.Delivery.ActualTime.HasValue)
                    throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes() =>
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);

        /// <summary>
        /// Every delivery needs an order type. Courier deliveries need an address, and pickup
        /// deliveries may have neither an address nor a courier.
        /// </summary>
        private void CheckDeliveryPropertyAndOrderType(IDeliveryOrder deliveryOrder) {
            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));

            var orderType = deliveryOrder.OrderType;

            if (orderType == null) {
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null) {
                throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
            }
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup) {
                if (deliveryOrder.Delivery.Address != null) {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have address.",
                                                           deliveryOrder.Id);
                }
                if (deliveryOrder.Delivery.Courier != null) {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have courier.",
                                                           deliveryOrder.Id);
                }
            }
            // An open delivery without items is rejected unless its stored version is also empty.
            // A stored delivery that had items cannot be emptied, and a new delivery that was
            // never stored cannot be saved empty.
            if (deliveryOrder.Status.IsOpenStatus() && deliveryOrder.Items.IsEmpty() && !IsSavedEmpty(deliveryOrder)) {
                throw new ConstraintViolationException(
                    $"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        /// <summary>
        /// Returns false when nothing with this id is stored, so unsaved deliveries never count as
        /// saved-empty.
        /// </summary>
        private bool IsSavedEmpty(IDeliveryOrder order) {
            var saved = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(order.Id);
            return saved != null && saved.Items.IsEmpty();
        }

        /// <summary>
        /// Runs the primary-component check with isPostCheck set for every compound item in all
        /// changed orders, both regular and delivery.
        /// </summary>
        private void CheckCompoundItemsHavePrimaryComponents() =>
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
                .SelectMany(order => order.Items)
                .OfType<ICompoundOrderItemBuilder>()
                .ForEach(compoundItem => CheckPrimaryComponent(compoundItem, isPostCheck: true));

        /// <summary>
        /// For each changed order, mandatory modifiers are checked first and duplicated ones
        /// second.
        /// </summary>
        private void CheckModifiers() {
            foreach(var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)) {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        /// <summary>
        /// Deleted product items are ignored. Items that are roots of combos flagged IsRmsCombo go
        /// through CheckRmsComboItemAvailability. Every other item must be included in the menu for
        /// the order's section, price category and pricing time, or an exception is thrown.
        /// </summary>
        private void CheckOrderItemsAvailability() {
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)) {
                // Ids of the root items of the order's combos flagged IsRmsCombo, used to route
                // those items away from the price-list lookup.
                var rmsItemsIds = new HashSet<Guid>(order.Combos
                                                         .Where(c => c.IsRmsCombo)
                                                         .SelectMany(c => c.OrderRootItemsByGroups.Values));
                var priceCategory = order.GetPriceCategory();
                foreach (var item in order.Items.OfType<IProductOrderItem>().Where(x => !x.IsDeleted())) {
                    if (rmsItemsIds.Contains(item.Id)) {
                        CheckRmsComboItemAvailability(item, order);
                        continue;
                    }

                    var productSize = item.ProductSize;

                    if (ServiceFactory.Instance.PriceList.GetIncludedInMenu(item.Dish, productSize, order.RestaurantSection, priceCategory, null, order.PricingTime)) continue;

					// Items without a size get a message that leaves the size out. Both messages
					// name only the order's first table.
					if (productSize == null) {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductNotificallyExcludedFromMenu,
                                                               "Product \"{0}\" ({1}) is excluded from menu for order's table {2} ({3}).",
                                                               item.Dish.Name, item.Dish.Id, order.Tables.First.Num, order.Tables.First.Id);
                    }
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductNotificallyExcludedFromMenu,
                                                               "Product \"{0}\" ({1}) with size \"{2}\" ({3}) is excluded from menu for order's table {4} ({5}).",
                                                               item.Dish.Name, item.Dish.Id, productSize.Name, productSize.Id, order.Tables.First.Num, order.Tables.First.Id);
                }
            }
        }
    }
}
