/*
 * Validates the orders and deliveries changed in the current edit session, throwing
 * ConstraintViolationException when a rule is broken, or calling CheckPermission when an edit
 * would put several orders on one table. Each Check entry method reads the changed regular and/or
 * delivery orders from context.CachedEntities and passes each order, or each of its items, to a
 * helper. The table check is the only one that also reads saved orders, through Services.Orders,
 * to tell which tables a changed order newly took. The guest, delivery status and time, delivery
 * type, compound item and modifier checks each look at one changed entity at a time.
 */
extern alias IxteMexApiV8;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.Operations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CrossPlatformUtils.IO;
using Brarovo.Data;
using Brarovo.Data.Models;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V8.Editors {
    /// <summary>
    /// Класс для записи изменений в сессии редактирования.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable {

    #region Проверки

        /// <summary>
        /// Permission is needed only when a changed order moves onto a table that another order
        /// also holds. Adding tables to an order already on a shared table does not by itself
        /// count.
        /// </summary>
        private void CheckMultipleOrdersOnTable() {
            // Only orders with no reserve, or with a waiter set, count as sitting on tables.
            // Reserved orders without a waiter are left out.
            var changedOrdersOnWorkspace = context.CachedEntities.ChangedOrders.Where(
                order => order.ReserveId == Guid.Empty || order.Waiter != null).ToList();
            // With no such changed orders, no table can have become newly occupied, so the saved
            // orders are not loaded.
            if(changedOrdersOnWorkspace.IsEmpty()) {
                return;
            }
            // Saved orders get the same reserve and waiter filter, and closed, deleted and
            // delivery orders are dropped, so both sides compare the same kind of order.
            var notDeletedOrders = Services.Orders.GetAllNotDeletedOrders().Where(
                order => order.Status.NotIn(OrderStatus.DELETED, OrderStatus.CLOSED) && !(order is IDeliveryOrder) &&
                    (order.ReserveId == Guid.Empty || order.Waiter != null)).ToList();
            
            // A changed order with no saved counterpart contributes all its tables; otherwise only
            // the tables it gained. Example: saved on {T1}, changed to {T1, T2}, gives {T2}.
            var newOccupiedTables = changedOrdersOnWorkspace.LeftOuterJoin(notDeletedOrders, order => order.Id, order => order.Id)
                .SelectMany(pair => pair.Second.IsEmpty ? pair.First.Tables : pair.First.Tables.Except(pair.Second.Value.Tables)).ToHashSetImplicit();

            // Removing tables or keeping the same ones cannot create sharing, so the check stops
            // here.
            if(newOccupiedTables.IsEmpty()) {
                return;
            }

            // When both versions exist, the changed one wins, so each order is counted once with
            // its current tables. Saved orders not edited in this session keep their saved tables.
            var occupiedTables = changedOrdersOnWorkspace.FullOuterJoin(notDeletedOrders, order => order.Id, order => order.Id).Select(
                pair => 
                    pair.First.HasValue 
                    ? new { pair.First.Value.Id, Tables = pair.First.Value.Tables }
                    : new { pair.Second.Value.Id, Tables = pair.Second.Value.Tables }
                ).SelectMany(order => order.Tables.Select(table => new Pair<ITable, Guid>(table, order.Id)));
            
            // Counts the orders on each newly occupied table. Example: changed order A gains T2
            // while saved order B still holds T2, so T2 has 2 orders and the flag is set.
            bool orderOnOccupiedTableExists = occupiedTables.Where(
                pair => newOccupiedTables.Contains(pair.First)
                ).Select(pair => pair.First).GroupBy(t => t).Select(group => group.Count()).Any(ordersOnTable => ordersOnTable > 1);

            if(orderOnOccupiedTableExists)
            {
                // The permission is checked only when sharing was found, so ordinary single-order
                // edits need no extra right.
                CheckPermission(context.User, "open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        /// <summary>
        /// Regular and delivery orders share the same guest rule.
        /// </summary>
        private void CheckOrdersHaveGuests() {
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders).ForEach(CheckOrderHasGuests);
        }

        /// <summary>
        /// An order needs at least one guest, and its InitialGuestsAmount may not be below the
        /// guest count. Example: initial 2 with 3 guests throws.
        /// </summary>
        private static void CheckOrderHasGuests(IBaseOrder order) {
            if(order.Guests.Count == 0) {
                throw new ConstraintViolationException(
                    $"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            if(order.InitialGuestsAmount < order.Guests.Count) {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount,
                    order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints() {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        /// <summary>
        /// Closed deliveries are skipped. For the others, ConfirmTime must be set exactly when the
        /// status is not Unconfirmed, and ActualTime exactly when the status is Delivered or later.
        /// </summary>
        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrder deliveryOrder) {
            if(deliveryOrder == null) {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            if(deliveryOrder.Delivery.Status == DeliveryStatus.Closed) {
                return;
            }
            if(deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed && !deliveryOrder.Delivery.ConfirmTime.HasValue) {
                throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
            }
            if(deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed && deliveryOrder.Delivery.ConfirmTime.HasValue) {
                throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
            }
            // The >= and < tests rely on the numeric order of DeliveryStatus: any value at or
            // above Delivered counts as delivered.
            if(deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered && !deliveryOrder.Delivery.ActualTime.HasValue) {
                throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
            }
            if(deliveryOrder.Delivery.Status < DeliveryStatus.Delivered && deliveryOrder.Delivery.ActualTime.HasValue) {
                throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes() {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);
        }

        /// <summary>
        /// Runs four rules in turn. An order type is required, courier delivery needs an address,
        /// pickup may have neither address nor courier, and a delivery in an open status must have
        /// items.
        /// </summary>
        private void CheckDeliveryPropertyAndOrderType(IDeliveryOrder deliveryOrder) {
            if(deliveryOrder == null) {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            IOrderType orderType = deliveryOrder.OrderType;
            if(orderType == null) {
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }
            // The null order type is rejected first, so OrderServiceType is read safely here.
            if(orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null) {
                throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
            }
            if(orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup) {
                if(deliveryOrder.Delivery.Address != null) {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have address.", deliveryOrder.Id);
                }
                if(deliveryOrder.Delivery.Courier != null) {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have courier.", deliveryOrder.Id);
                }
            }

            // The empty-items rule applies only while the status is open, so deliveries in other
            // statuses may be empty.
            if (deliveryOrder.Status.IsOpenStatus() && deliveryOrder.Items.IsEmpty())
            {
                throw new ConstraintViolationException($"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        private void CheckCompoundItemsHavePrimaryComponents() {
            // Gathers compound items from both regular and delivery orders and passes each to
            // CheckPrimaryComponent with true as the second argument.
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders).SelectMany(order => order.Items).OfType<ICompoundOrderItemBuilder>()
                .ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
        }

        private void CheckModifiers() {
            // For each order, missing or out-of-range modifiers are reported before duplicated
            // ones, since the first failure throws.
            foreach(var order in context.CachedEntities.ChangedOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedDeliveryOrders)) {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        private static void CheckMandatoryModifiers(IBaseOrder order) {
            // Deleted items are skipped; only cooking items can carry modifiers here.
            foreach(var item in order.Items.OfType<ICookingOrderItem>().Where(x => !x.IsDeleted())) {
                CheckMandatorySimpleModifiers(item);
                CheckMandatoryGroupModifiers(item);
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static void CheckMandatorySimpleModifiers(ICookingOrderItem item) {
            // A product item is checked against its own bindings. A compound item is checked three
            // times: common modifiers against the common bindings with the compound amount, then
            // each present component against the splittable bindings with that component's amount.
            var orderItem = item as IProductOrderItem;
            if(orderItem != null) {
                CheckMandatorySimpleModifiers(orderItem.ChoiceBindingEntries, orderItem.FixedSimpleModifiers, orderItem.Amount, orderItem.Dish);
                return;
            }
            var compound = item as ICompoundOrderItem;
            // Cooking items that are neither product nor compound have no simple modifier rules.
            if(compound == null) {
                return;
            }
            CheckMandatorySimpleModifiers(compound.CommonModifiers, compound.FixedCommonSimpleModifiers, compound.GetAmount(), compound.PrimaryComponent.Dish);
            CheckMandatorySimpleModifiers(
                compound.PrimaryComponent.Modifiers, compound.FixedSplittableSimpleModifiers, compound.PrimaryComponent.Amount, compound.PrimaryComponent.Dish);
            if(compound.SecondaryComponent != null) {
                CheckMandatorySimpleModifiers(compound.SecondaryComponent.Modifiers, compound.FixedSplittableSimpleModifiers, compound.SecondaryComponent.Amount, compound.SecondaryComponent.Dish);
            }
        }

        private static void CheckMandatorySimpleModifiers(
            IReadOnlyList<IChoiceBindingEntry> modifiers, IReadOnlyList<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish) {
            // Simple modifiers are entries with no parent group that are not deleted. Group
            // children are checked by the group rules instead.
            var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null && !modifier.IsDeleted()).ToList();
            // With the COOKING_PLACE_TYPE override, a binding whose cooking place type differs
            // from the dish's is exempt from both errors below.
            bool allowFiscalGroupOverride = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach(var simpleBinding in simpleBindings) {
                var modifiersForSimple = simpleModifiers.Where(x => x.Dish == simpleBinding.Product).ToList();
                // A binding with a positive minimum and no matching entry is a missing mandatory
                // modifier.
                if(simpleBinding.MinimumAmount > 0 && !modifiersForSimple.Any()) {
                    if(!(simpleBinding.CookingPlaceType != dish.CookingPlaceType && allowFiscalGroupOverride)) {
                        throw new ConstraintViolationException(
                            "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4})."
                            + " Mandatory modifier should have been added within the same edit session.",
                            simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id);
                    }
                }
                // Unless the binding is independent of the parent amount, the total is taken per
                // unit of parent. Example: parent amount 2 and modifier amounts summing to 4 give
                // 2.
                var modifierAmount = simpleBinding.AmountIndependentOfParentAmount
                    ? modifiersForSimple.Sum(x => x.Amount)
                    : modifiersForSimple.Sum(x => x.Amount) / parentAmount;
                // Both bounds are inclusive. A binding with no entries yields 0, which passes when
                // the minimum is 0.
                if(modifierAmount < simpleBinding.MinimumAmount || modifierAmount > simpleBinding.MaximumAmount) {
                    if(!(simpleBinding.CookingPlaceType != dish.CookingPlaceType && allowFiscalGroupOverride)) {
                        throw new ConstraintViolationException(
                            "Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount,
                            modifierAmount, dish.Name, dish.Id);
                    }
                }
            }
        }
        
        // ReSharper disable once SuggestBaseTypeForParameter
        private static void CheckMandatoryGroupModifiers(ICookingOrderItem item) {
            var orderItem = item as IProductOrderItem;
            if(orderItem != null) {
                // A product item is checked against its own group bindings and amount, then the
                // method returns.
                CheckMandatoryGroupModifiers(orderItem.ChoiceBindingEntries, orderItem.FixedGroupModifiers, orderItem.Amount, orderItem.Dish);
                return;
            }
            var compound = item as ICompoundOrderItem;
            if(compound == null) {
                return;
            }
            // For compound items, CheckCompoundOrderItem returns an error text. An empty or null
            // result means the common and splittable group modifiers are valid.
            string error = compound.CheckCompoundOrderItem(compound.FixedCommonGroupModifiers, compound.FixedSplittableGroupModifiers);
            if(!error.IsNullOrEmpty()) {
                // The message names the primary component's dish, which stands for the whole
                // compound item.
                throw new ConstraintViolationException("Compound product “{0}” ({1}) has invalid modifier amount: {2}", compound.PrimaryComponent.Dish.Name, compound.PrimaryComponent.Dish.Id, error);
            }
        }
    #endregion
    }
}
