/*
 * Validates the orders and deliveries changed in the current edit session against cafe settings,
 * stored data and per-order rules. Each check reads the session's cached changed orders or
 * delivery orders and stops the write by throwing a constraint exception. The table check is the
 * exception: when a table ends up shared, it asks for the user's permission instead. The table and
 * delivery-item checks compare session state with stored orders or front entities, so they see the
 * difference between what the session changes and what already exists.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable
    {
        private void CheckOrdersTypes()
        {
            // Returns early unless the setting is exactly Always and at least one non-deleted
            // order type has the Common service type, since without such a type an order could
            // never be given one.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.Always
                || Services.ServerEntities.GetAllNotDeleted<IOrderType>(orderType => orderType.OrderServiceType == OrderServiceTypes.Common).IsEmpty())
            {
                return;
            }
            // Delivery orders are left out here because their order type is enforced separately by
            // CheckDeliveryPropertyAndOrderType. Only the first untyped order is reported.
            var orderWithoutType = context.CachedEntities.ChangedOrders
                                          .Where(order => !(order is IDeliveryOrder))
                                          .FirstOrDefault(o => o.OrderType == null);
            if (orderWithoutType != null)
            {
                throw new OrderWithoutTypeException(orderWithoutType.Id, $"Order #{orderWithoutType.Number} ({orderWithoutType.Id}) doesn't have order type, which is mandatory according to the settings. SetOrderType should have been called within the same edit session.");
            }
        }

        /// <summary>
        /// Проверяет, что не будет ситуации, когда требуется тип заказа, но тип не проставлен.
        /// </summary>
        /// <param name="order">Заказ из сессии.</param>
        /// <param name="requirements">Требования для сессии в которой выполняется метод.</param>
        /// <exception cref="OrderWithoutTypeException">Невыполнено условие, что требуется тип заказа но он не задан.</exception>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements)
        {
            // Deliveries and already typed orders pass at once, so settings and order types are
            // read only for an untyped ordinary order.
            if (order is IDeliveryOrder || order.OrderType != null)
            {
                return;
            }
            var settings = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance;
            // Relies on the numeric order of the enum: a type is required when the configured
            // level is at or below the level passed in for this session.
            var requiredByType = settings.OrderTypeFillRequirements <= requirements;
            // The double negation means "some non-deleted order type has the Common service type";
            // with no order types at all, All returns true and this becomes false, so nothing is
            // required.
            var requiredByOrderType = !Services.ServerEntities
                                                .GetAllNotDeleted<IOrderType>()
                                                .All(orderType => orderType.OrderServiceType != OrderServiceTypes.Common);

            // Throws only when both the setting and the existence of a Common order type demand a
            // type.
            if (!requiredByType || !requiredByOrderType)
            {
                return;
            }
            throw new OrderWithoutTypeException(order.Id, "Order type cannot be null.");
        }

        private void CheckMultipleOrdersOnTable()
        {
            // Keeps orders without a reserve or with a waiter assigned, so reserve-only entries
            // that have no waiter never count as occupying a table.
            var orders = context.CachedEntities.ChangedOrders
                                .Where(order => order.ReserveId == Guid.Empty || order.Waiter != null)
                                .ToList();
            if (orders.IsEmpty())
            {
                return;
            }
            // Open stored orders, not deleted or closed and not deliveries, filtered the same way
            // so both sides of the joins are comparable.
            var orderEntities = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetAllNotDeletedOrders()
                                     .Where(order => order.Status.NotIn(OrderStatus.DELETED, OrderStatus.CLOSED)
                                                    && !(order is IDeliveryOrder) && (order.ReserveId == Guid.Empty || order.Waiter != null))
                                     .ToList();

            // Tables each changed order newly takes: all of its tables if it has no stored
            // version, otherwise only those its stored version lacked. Example: stored on T1,
            // changed to T1 and T2, gives T2.
            var newOccupiedTables =
                orders.LeftOuterJoin(orderEntities, order => order.Id, order => order.Id)
                      .SelectMany(pair => pair.Second.IsEmpty ? pair.First.Tables : pair.First.Tables.Except(pair.Second.Value.Tables))
                      .ToHashSetImplicit();

            // An order that only keeps or drops tables never triggers the permission check, even
            // if it already shares a table.
            if (newOccupiedTables.IsEmpty())
            {
                return;
            }
            // Merges session and stored orders by id, taking the session's tables when both exist,
            // and flattens them into (table, order id) pairs.
            var tablesWithOrders = orders.FullOuterJoin(orderEntities, order => order.Id, order => order.Id)
                                         .Select(pair => !pair.First.HasValue
                                                             ? new {order = pair.Second.Value.Id, pair.Second.Value.Tables}
                                                             : new {order = pair.First.Value.Id, pair.First.Value.Tables})
                                         .SelectMany(order => order.Tables.Select(table => new Pair<ITable, Guid>(table, order.order)));

            // Counts orders per newly occupied table. Example: changed order A moves onto T2 where
            // stored order B sits, so T2 has 2 and permission is needed.
            var hasExistingOrderOnTable = tablesWithOrders.Where(pair => newOccupiedTables.Contains(pair.First))
                                                          .GroupBy(pair => pair.First)
                                                          .Select(group => group.Count())
                                                          .Any(ordersOnTable => ordersOnTable > 1);
            if (hasExistingOrderOnTable)
            {
                CheckPermission(context.User, "open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }
        
        /// <summary>
        /// Covers both ordinary and delivery orders changed in the session.
        /// </summary>
        private void CheckOrdersHaveGuests()
        {
            context.CachedEntities.ChangedOrders
                   .Concat(context.CachedEntities.ChangedDeliveryOrders)
                   .ForEach(CheckOrderHasGuests);
        }

        private static void CheckOrderHasGuests([NotNull] IBaseOrder order)
        {
            // The guest count must be at least one and must not exceed InitialGuestsAmount.
            // Example: an estimate of 2 with 3 added guests throws.
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException($"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        /// <summary>
        /// Enforces that ConfirmTime is present exactly when the delivery is not Unconfirmed, and
        /// ActualTime exactly when the status is Delivered or later.
        /// </summary>
        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            // Cancelled deliveries skip every time rule below, whatever times they carry.
            if (deliveryOrder.Delivery.Status == DeliveryStatus.Cancelled)
            {
                return;
            }
            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed && !deliveryOrder.Delivery.ConfirmTime.HasValue)
            {
                throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
            }
            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed && deliveryOrder.Delivery.ConfirmTime.HasValue)
            {
                throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
            }
            // Uses the enum's numeric order, so any status ordered after Delivered also needs an
            // actual time.
            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered && !deliveryOrder.Delivery.ActualTime.HasValue)
            {
                throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
            }
            if (deliveryOrder.Delivery.Status < DeliveryStatus.Delivered && deliveryOrder.Delivery.ActualTime.HasValue)
            {
                throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);
        }

        /// <summary>
        /// Checks the order type, address and courier for each delivery, and rejects open
        /// deliveries that have no items.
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
                // Unlike ordinary orders, a delivery needs an order type regardless of the cafe
                // setting.
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null)
            {
                throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
            }
            // Pickup deliveries must carry neither address nor courier; other service types get no
            // address or courier checks here.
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
            // An open delivery with no items is allowed only when its stored version was already
            // empty, so a new empty delivery, or emptying a stored one, is rejected.
            if (deliveryOrder.Status.IsOpenStatus() && deliveryOrder.Items.IsEmpty() && !IsSavedEmpty(deliveryOrder))
            {
                throw new ConstraintViolationException($"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        private bool IsSavedEmpty(IDeliveryOrder order)
        {
            // TryGet yields null for a delivery not yet saved, so this returns false for a new
            // delivery.
            var deliveryOrderEntity = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(order.Id);
            return deliveryOrderEntity != null && deliveryOrderEntity.Items.IsEmpty();
        }

        private void CheckCompoundItemsHavePrimaryComponents()
        {
            // Applies the primary component check to every compound item across ordinary and
            // delivery orders changed in the session.
            context.CachedEntities.ChangedOrders
                   .Concat(context.CachedEntities.ChangedDeliveryOrders)
                   .SelectMany(order => order.Items)
                   .OfType<ICompoundOrderItemBuilder>()
                   .ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
        }

        private void CheckModifiers()
        {
            // For each changed order, mandatory modifiers are checked before duplicated ones, so a
            // missing modifier is reported first.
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
                // Collects the ids of root items that belong to combos flagged as RMS combos.
                // These items get the RMS availability check instead of the menu check.
                var rmsComboRootItemIds = new HashSet<Guid>(order.Combos
                                                                 .Where(x => x.IsRmsCombo)
                                                                 .SelectMany(x => x.OrderRootItemsByGroups.Values));

                // The price category is resolved once per order and reused for every item's menu
                // lookup.
                var priceCategory = order.GetPriceCategory();
                // Deleted product items are skipped, so removing an excluded product lets the
                // order pass.
                foreach (var item in order.Items.OfType<IProductOrderItem>().Where(x => !x.IsDeleted()))
                {
                    if (rmsComboRootItemIds.Contains(item.Id))
                    {
                        // не даём создать блюда, которых нет в соответствии с конфигурацией в RMS. Навигаторы обмениваются блюдами через RMS, 
                        // а в RMS нельзя подключить навигатор, ссылающийся на блюда, отсуствующие в соответствии с RMS-конфигурацией
                        CheckRmsComboItemAvailability(item, order);
                        // An RMS combo root item does not also get the price list menu check
                        // below.
                        continue;
                    }

                    var size = item.ProductSize;

                    // The dish counts as on the menu if the price list includes it for this size,
                    // section, price category and pricing time.
                    if (!Services.PriceList.GetIncludedInMenu(item.Dish, size, order.RestaurantSection, priceCategory, null, order.PricingTime))
                    {
                        // The message names the size when the item has one; either way only the
                        // order's first table appears in the message.
                        if (size != null)
                        {
                            throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductExcludedFromTable,
                                "Product \"{0}\" ({1}) with size \"{2}\" ({3}) is excluded from menu for order's table {4} ({5}).",
                                item.Dish.Name, item.Dish.Id, size.Name, size.Id, order.Tables.First.Num, order.Tables.First.Id);
                        }
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductExcludedFromTable,
                            "Product \"{0}\" ({1}) is excluded from menu for order's table {2} ({3}).",
                            item.Dish.Name, item.Dish.Id, order.Tables.First.Num, order.Tables.First.Id);
                    }
                }
            }
        }
    }
}
