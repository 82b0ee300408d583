/*
 * Checks the orders and delivery orders changed in the current edit session, read from
 * context.CachedEntities, against order-type, table, guest, delivery-status, address, item,
 * modifier and menu rules. Each check reports a broken rule by throwing an exception, or by
 * demanding a permission from the session user, and none of the code shown modifies the orders.
 * Most checks walk ChangedOrders, ChangedDeliveryOrders or both together, and compare them with
 * saved entities from the services where the rule depends on what was there before.
 * CheckOrderTypeFilledIfRequired is public and static, so it can be used without a writer
 * instance.
 */
#pragma warning disable 108 // new keyword hiding

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        private void CheckOrdersTypes()
        {
            // The check runs only when the setting is NoRequirementAndAssignedAutomatically and at
            // least one non-deleted order type has the DeliveryPickup service type; in every other
            // case it returns without looking at any order.
            if (
                Services.Config.CafeSetup.Instance.OrderTypeFillRequirements !=
                OrderTypeFillRequirements.NoRequirementAndAssignedAutomatically
                || Services.ServerEntities
                    .GetAllNotDeleted((IOrderType orderType) =>
                        orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup).IsEmpty())
            {
                return;
            }

            // Delivery orders are excluded here because CheckDeliveryPropertyAndOrderType requires
            // their type separately; only the first untyped regular order is reported.
            var order = context.CachedEntities.ChangedOrders
                .Where((IBaseOrderBuilder changedOrder) => !(changedOrder is IDeliveryOrder))
                .FirstOrDefault((IBaseOrderBuilder o) => o.OrderType == null);
            if (order != null)
            {
                throw new OrderWithoutTypeException(order.Id,
                    $"Order #{order.Number} ({order.Id}) doesn't have order type, which is mandatory according to the settings. {nameof(IxteMex.Api.Editors.IEditSession.SetOrderType)} should have been called within the same edit session.");
            }
        }

        public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements)
        {
            // Delivery orders and orders that already have a type always pass.
            if (order is IDeliveryOrder || order.OrderType != null)
            {
                return;
            }

            // This relies on the ordering of the enum values: if the configured requirement is at
            // or below the level passed in (for example, equal to it), nothing is enforced. It
            // also passes when no non-deleted DeliveryPickup order type exists.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements <= requirements ||
                Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType =>
                    orderType.OrderServiceType != OrderServiceTypes.DeliveryPickup))
            {
                return;
            }

            throw new OrderWithoutTypeException(order.Id, $"Order type cannot be null.");
        }

        private void CheckMultipleOrdersOnTable()
        {
            // An order counts as sitting on a real table when it has no reservation (ReserveId is
            // Guid.Empty) or when a waiter is assigned. Changed orders are not filtered by status
            // here, unlike the saved ones below.
            var allOpenChangedOrdersWithRealTables = context.CachedEntities.ChangedOrders
                .Where((IBaseOrderBuilder order) => order.ReserveId == Guid.Empty || order.Waiter != null).ToList();
            if (allOpenChangedOrdersWithRealTables.IsEmpty())
            {
                return;
            }

            // Only saved orders that are open (neither CLOSED nor DELETED) and are not deliveries
            // are compared, using the same real-table condition.
            var allOpenSavedOrdersWithRealTables = ServiceFactory.Instance.Orders.GetAllNotDeletedOrders().Where((IBaseOrderEntity order) =>
                order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED) && !(order is IDeliveryOrder) &&
                (order.ReserveId == Guid.Empty || order.Waiter != null)).ToList();
            // For a changed order that is already saved, only the tables added relative to its
            // saved version count as newly occupied; a new order contributes all of its tables.
            // For example, a saved order on tables A and B that is changed to B and C contributes
            // only C.
            var newOccupiedTables = allOpenChangedOrdersWithRealTables.LeftOuterJoin(
                    allOpenSavedOrdersWithRealTables,
                    order => order.Id,
                    order => order.Id)
                .SelectMany(pair =>
                    pair.Second.HasValue
                    ? pair.First.Tables.Except(pair.Second.Value.Tables)
                    : pair.First.Tables)
                .ToHashSetImplicit();
            if (newOccupiedTables.IsEmpty())
            {
                return;
            }
            
            // The full join prefers the changed version of each order and falls back to the saved
            // one, so an order moved away from a table no longer counts there. Each newly occupied
            // table is then counted by the orders on it. For example, changed order 1 moves onto
            // table C while saved order 2 is still on C, so C has 2 orders and the permission is
            // required.
            if (allOpenChangedOrdersWithRealTables.FullOuterJoin(allOpenSavedOrdersWithRealTables,
                        order => order.Id,
                        order => order.Id)
                    .Select(pair =>
                        pair.First.HasValue
                        ? Tuples.Pair(pair.First.Value.Id, pair.First.Value.Tables)
                        : Tuples.Pair(pair.Second.Value.Id, pair.Second.Value.Tables))
                    .SelectMany(order => order.Second.Select(table => Tuples.Pair(table, order.First)))
                    .Where(pair => newOccupiedTables.Contains(pair.First))
                    .GroupBy(pair => pair.First)
                    .Select(group => group.Count())
                    .Any(ordersOnTable => ordersOnTable > 1))
            {
                // This is reached only when a table that has just been occupied ends up holding
                // more than one order.
                CheckPermission(context.User, "open multiple orders on table", Brarovo.Data.Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        private void CheckOrdersHaveGuests()
        {
            // Regular and delivery orders both go through the same guest rules.
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
                .ForEach(CheckOrderHasGuests);
        }

        private static void CheckOrderHasGuests(IBaseOrder order)
        {
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException($"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            // The estimated guest count is an upper bound on the guests actually added; for
            // example, InitialGuestsAmount 2 with 3 guests throws.
            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException(
                    $"Estimated guests count {order.InitialGuestsAmount} is less than added guests count {order.Guests.Count}.");
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            
            // A delivery with an incorrect address skips all confirm-time and actual-time rules.
            if (deliveryOrder.Delivery.Status == DeliveryStatus.IncorrectAddress)
            {
                return;
            }
            
            // Together with the next block, this keeps the rule that ConfirmTime is set exactly
            // when the status is anything other than Unconfirmed.
            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
            {
                if (!deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException(
                        $"Confirm time should be specified for confirmed delivery {deliveryOrder.Id}.");
                }
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
            {
                if (deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException(
                        $"Confirm time should not be specified for unconfirmed delivery {deliveryOrder.Id}.");
                }
            }

            // This relies on status ordering: statuses at or after Delivered require ActualTime,
            // and those before it must not have one.
            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered)
            {
                if (!deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException(
                        $"Actual deliver time should be specified for delivered delivery {deliveryOrder.Id}.");
                }
            }

            if (deliveryOrder.Delivery.Status < DeliveryStatus.Delivered)
            {
                if (deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException(
                        $"Actual deliver time should not be specified for not delivered delivery {deliveryOrder.Id}.");
                }
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);
        }

        private void CheckDeliveryPropertyAndOrderType(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            var orderType = deliveryOrder.OrderType;

            // Unlike regular orders, a delivery always needs an order type, whatever the setting
            // is.
            if (orderType == null)
            {
                throw new ConstraintViolationException($"Delivery ({deliveryOrder.Id}) must have order type.");
            }

            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null)
            {
                throw new ConstraintViolationException($"Delivery by courier ({deliveryOrder.Id}) must have address.");
            }

            // Pickup deliveries must carry neither an address nor a courier.
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup)
            {
                if (deliveryOrder.Delivery.Address != null)
                {
                    throw new ConstraintViolationException(
                        $"Self service delivery ({deliveryOrder.Id}) must not have address.");
                }

                if (deliveryOrder.Delivery.Courier != null)
                {
                    throw new ConstraintViolationException(
                        $"Self service delivery ({deliveryOrder.Id}) must not have courier.");
                }
            }

            // An open delivery with no items is rejected unless its saved version was already
            // empty, so an existing empty delivery can still be edited. A new delivery with no
            // items, or one whose items were all removed, throws.
            if (deliveryOrder.Status.IsOpenStatus() &&
                deliveryOrder.Items.IsEmpty() &&
                !IsSavedEmpty(deliveryOrder))
            {
                throw new ConstraintViolationException(
                    $"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        private bool IsSavedEmpty(IDeliveryOrder order)
        {
            // When nothing is saved under this Id, savedOrder is null and the method returns
            // false.
            var savedOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(order.Id);

            return savedOrder != null && savedOrder.Items.IsEmpty();
        }        

        private void CheckCompoundItemsHavePrimaryComponents()
        {
            // Compound items from all changed orders are checked with isPostCheck set to true.
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
                .SelectMany((IBaseOrderBuilder order) => order.Items)
                .OfType<ICompoundOrderItemBuilder>()
                .ForEach((ICompoundOrderItemBuilder compoundItem) =>
                    CheckPrimaryComponent(compoundItem, isPostCheck: true));
        }

        private void CheckModifiers()
        {
            // For each changed order, mandatory modifiers are checked before duplicated ones.
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        private void CheckOrderItemsAvailability()
        {
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                // These are the ids of root items that belong to RMS combos in this order; such
                // items take a separate availability check instead of the menu check.
                var rmsComboItems = new HashSet<Guid>(order.Combos
                    .Where(c => c.IsRmsCombo)
                    .SelectMany(c => c.OrderRootItemsByGroups.Values));

                // The price category is computed once per order and reused for every item.
                var priceCategory = order.GetPriceCategory();
                // Only product items that are not deleted are checked against the menu.
                foreach (var item in order.Items.OfType<IProductOrderItem>()
                    .Where(x => !x.IsDeleted()))
                {
                    if (rmsComboItems.Contains(item.Id))
                    {
                        CheckRmsComboItemAvailability(item, order);
                        continue;
                    }

                    var size = item.ProductSize;

                    // GetIncludedInMenu is given the dish, its size, the order's restaurant
                    // section, the price category and the order's pricing time.
                    if (!Services.PriceList.GetIncludedInMenu(item.Dish, size, order.RestaurantSection,
                        priceCategory, null, order.PricingTime))
                    {
                        // When the item has a size, the error names that size; both messages cite
                        // the order's first table.
                        if (size != null)
                        {
                            throw new ConstraintViolationException(
                                "Product \"{0}\" ({1}) with size \"{2}\" ({3}) is excluded from menu for order's table {4} ({5}).",
                                item.Dish.Name, item.Dish.Id, size.Name, size.Id, order.Tables.First.Num,
                                order.Tables.First.Id);
                        }

                        throw new ConstraintViolationException(
                            "Product \"{0}\" ({1}) is excluded from menu for order's table {2} ({3}).",
                            item.Dish.Name, item.Dish.Id,
                            order.Tables.First.Num, order.Tables.First.Id);
                    }
                }
            }
        }
    }
}
