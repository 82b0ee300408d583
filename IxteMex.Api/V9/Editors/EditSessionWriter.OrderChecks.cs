/*
 * Validates the orders and delivery orders changed in an edit session before they are saved. Each
 * check reads the changed collections in context.CachedEntities and throws
 * ConstraintViolationException or OrderWithoutTypeException at the first order that breaks a rule.
 * The table check is different: instead of throwing, it asks CheckPermission for the right to open
 * several orders on one table. The checks cover order types, guests, table occupancy, delivery
 * statuses and times, delivery address and courier rules, compound items, modifiers and whether
 * items are on the menu.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using Permission = Brarovo.Data.Permission;

namespace IxteMex.Api.V9.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
    {
        private void CheckOrdersTypes()
        {
            // Returns early when the settings require no order type and no DeliveryPickup order
            // type exists. Delivery orders are excluded below because
            // CheckDeliveryPropertyAndOrderType requires their type on its own.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements == OrderTypeFillRequirements.NotRequired && Services.ServerEntities.GetAllNotDeleted<IOrderType>(orderType => orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup).IsEmpty())
            {
                return;
            }
            // Only the first changed non-delivery order without a type is reported, so the
            // exception names a single order even when several lack a type.
            var order = context.CachedEntities.ChangedOrders
                       .Where(order => !(order is IDeliveryOrder))
                       .FirstOrDefault(o => o.OrderType == null);
            if (order != null)
            {
                throw new OrderWithoutTypeException(order.Id, $"Order #{order.Number} ({order.Id}) doesn't have order type, which is mandatory according to the settings. {nameof(IxteMexApiV9::IxteMex.Api.Editors.IEditSession.SetOrderType)} should have been called within the same edit session.");
            }
        }


        /// <summary>
        /// The requirements argument sets how strict the caller is, and the comparison below
        /// depends on the order of the enum values. When the configured level is above the
        /// argument, the order must have a type.
        /// </summary>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements)
        {
            // Delivery orders always pass here because CheckDeliveryPropertyAndOrderType enforces
            // their type, and orders that already have a type always pass.
            if (order is IDeliveryOrder || order.OrderType != null)
            {
                return;
            }
            // Skipping the check needs two things: the configured requirement is at or below the
            // level passed in, and no order type with DeliveryPickup service exists. If any such
            // type exists, a non-delivery order must always have a type.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements <= requirements && Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(
                    orderType => orderType.OrderServiceType != OrderServiceTypes.DeliveryPickup))
            {
                return;
            }
            throw new OrderWithoutTypeException(order.Id, "Order type cannot be null.");
        }

        /// <summary>
        /// Asks for the multiple-orders permission only when a changed order takes a table it did
        /// not hold before and that table then carries more than one order. Orders count only when
        /// their ReserveId is empty or they have a waiter.
        /// </summary>
        private void CheckMultipleOrdersOnTable()
        {
            var changedOrdersWithTables = context.CachedEntities.ChangedOrders
                                                 .Where(order => order.ReserveId == Guid.Empty || order.Waiter != null)
                                                 .ToList();
            if (changedOrdersWithTables.IsEmpty())
            {
                return;
            }
            // Closed orders, deleted orders and delivery orders do not count as
            // occupying a table.
            var rawOrders = ServiceFactory.Instance.Orders.GetAllNotDeletedOrders()
                                          .Where(order => order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED)
                                                       && !(order is IDeliveryOrder)
                                                       && (order.ReserveId == Guid.Empty || order.Waiter != null))
                                          .ToList();
            // The left join pairs each changed order with its stored copy by Id. A stored order
            // adds only the tables it did not have before, and a new order adds all of its tables.
            // For example, stored {T1} changed to {T1, T2} yields {T2}.
            var newOccupiedTables = changedOrdersWithTables
                                    .LeftOuterJoin(rawOrders, order => order.Id, order => order.Id)
                                    .SelectMany(pair => pair.Second.HasValue ? pair.First.Tables.Except(pair.Second.Value.Tables) : pair.First.Tables)
                                    .ToHashSetImplicit();
            // When changed orders only keep or drop tables they already held, no table is newly
            // occupied and no permission is needed.
            if (newOccupiedTables.IsEmpty())
            {
                return;
            }
            // The full outer join keeps the changed version of an order when there is one and the
            // stored version otherwise, so each order is counted once with its current tables. For
            // example, changed order A adds T2 while stored order B already sits on T2, so the T2
            // group has 2 orders and the permission is checked.
            if (changedOrdersWithTables
                .FullOuterJoin(rawOrders, order => order.Id, order => order.Id)
                .Select(pair => pair.First.HasValue
                                    ? new { pair.First.Value.Id, pair.First.Value.Tables }
                                    : new { pair.Second.Value.Id, pair.Second.Value.Tables })
                .SelectMany(order => order.Tables.Select(table => Tuples.Pair(table, order.Id)))
                .Where(pair => newOccupiedTables.Contains(pair.First))
                .GroupBy(pair => pair.First, pair => pair.Second)
                .Select(group => group.Count())
                .Any(ordersOnTable => ordersOnTable > 1))
            {
                CheckPermission(context.User, "open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        private void CheckOrdersHaveGuests()
        {
            // Regular and delivery orders are checked alike, and the first failing order stops the
            // session.
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders).ForEach(CheckOrderHasGuests);
        }

        private static void CheckOrderHasGuests(IBaseOrder order)
        {
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException($"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            // The estimated guest count may equal or exceed the number of guests added, but not be
            // lower. For example, an estimate of 2 with 3 guests throws, while 3 with 3 passes.
            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrder deliveryOrder)
        {
            // The guard is needed because the method is passed directly as a ForEach delegate.
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            // A delivery with an incorrect address skips every confirm-time and actual-time rule.
            if (deliveryOrder.Delivery.Status == DeliveryStatus.IncorrectAddress)
            {
                return;
            }
            // Every status other than Unconfirmed and IncorrectAddress counts as confirmed and needs
            // ConfirmTime.
            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
            {
                // Уже подтверждённая
                if (!deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
                }
            }
            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
            {
                // Неподтверждённая
                if (deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
                }
            }
            // This relies on the order of the DeliveryStatus values: Delivered and every status
            // after it count as delivered and need ActualTime. The check below covers all earlier
            // statuses.
            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered)
            {
                // Уже доставлен (отвезена)
                if (!deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
                }
            }
            if (deliveryOrder.Delivery.Status < DeliveryStatus.Delivered)
            {
                // Ещё не отвезена
                if (deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
                }
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);
        }

        /// <summary>
        /// Enforces the rules tied to the service type. Every delivery needs an order type, courier
        /// deliveries need an address, and pickup deliveries may have neither an address nor a
        /// courier.
        /// </summary>
        private void CheckDeliveryPropertyAndOrderType(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            var orderType = deliveryOrder.OrderType;
            if (orderType == null)
            {
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null)
            {
                throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
            }
            // The pickup checks run separately from the courier check, so an order type with some
            // other service type skips both.
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup)
            {
                if (deliveryOrder.Delivery.Address != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have address.", deliveryOrder.Id);
                }
                if (deliveryOrder.Delivery.Courier != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have courier.", deliveryOrder.Id);
                }
            }
            // An open delivery with no items is rejected unless its saved copy was already empty.
            // A stored delivery that is already empty may stay empty, but one that had items
            // cannot be emptied, and a new empty delivery always fails.
            if (deliveryOrder.Status.IsOpenStatus() && deliveryOrder.Items.IsEmpty() && !IsSavedEmpty(deliveryOrder))
            {
                throw new ConstraintViolationException($"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        /// <summary>
        /// Looks up the stored copy of the delivery. TryGet gives null for a delivery that was
        /// never saved, so such a delivery counts as not saved empty.
        /// </summary>
        private bool IsSavedEmpty(IDeliveryOrder order)
        {
            var rawOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(order.Id);
            return rawOrder != null && rawOrder.Items.IsEmpty();
        }

        /// <summary>
        /// Items are taken from every changed regular and delivery order without filtering out
        /// deleted ones. Every compound item is passed to CheckPrimaryComponent with the same flag.
        /// </summary>
        private void CheckCompoundItemsHavePrimaryComponents()
        {
            context.CachedEntities.ChangedOrders
                .Concat(context.CachedEntities.ChangedDeliveryOrders)
                .SelectMany(order => order.Items)
                .OfType<ICompoundOrderItemBuilder>()
                .ForEach(compoundItem =>
                {
                    CheckPrimaryComponent(compoundItem, true);
                });
        }

        /// <summary>
        /// For each order, mandatory modifiers are checked before duplicated ones, so the first
        /// error raised for an order comes from the mandatory check.
        /// </summary>
        private void CheckModifiers()
        {
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        /// <summary>
        /// Items that belong to an RMS combo are checked by the combo rules. Every other
        /// non-deleted product item must be included in the menu for the order's section and price
        /// category at its pricing time.
        /// </summary>
        private void CheckOrderItemsAvailability()
        {
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                // Collects the ids of root items in every RMS combo of the order, so that those
                // items can be told apart from standalone items.
                var itemIdsInRmsCombos = new HashSet<Guid>(order.Combos.Where(c => c.IsRmsCombo).SelectMany(c => c.OrderRootItemsByGroups.Values));
                var priceCategory = order.GetPriceCategory();
                foreach (var item in order.Items.OfType<IProductOrderItem>().Where(x => !x.IsDeleted()))
                {
                    if (itemIdsInRmsCombos.Contains(item.Id))
                    {
                        CheckRmsComboItemAvailability(item, order);
                    }
                    else
                    {
                        var productSize = item.ProductSize;
                        if (!ServiceFactory.Instance.PriceList.GetIncludedInMenu(item.Dish, productSize, order.RestaurantSection, priceCategory, null, order.PricingTime))
                        {
                            // A sized product gets a message naming the size. Because that throw
                            // leaves the method, the plain message below is reached only when the
                            // item has no size.
                            if (productSize != null)
                            {
                                throw new ConstraintViolationException(
                                    "Product \"{0}\" ({1}) with size \"{2}\" ({3}) is excluded from menu for order's table {4} ({5}).",
                                    item.Dish.Name,
                                    item.Dish.Id,
                                    productSize.Name,
                                    productSize.Id,
                                    order.Tables.First.Num,
                                    order.Tables.First.Id);
                            }
                            // Both messages name only the order's first table, even when the order
                            // spans several tables.
                            throw new ConstraintViolationException(
                                "Product \"{0}\" ({1}) is excluded from menu for order's table {2} ({3}).",
                                item.Dish.Name,
                                item.Dish.Id,
                                order.Tables.First.Num,
                                order.Tables.First.Id);
                        }
                    }
                }
            }
        }
    }
}
