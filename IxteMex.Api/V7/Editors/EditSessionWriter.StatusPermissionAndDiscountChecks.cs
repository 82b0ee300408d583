/*
 * Static guard methods that EditSessionWriter, declared partial, calls before it changes an order,
 * reserve, order item, modifier or discount. Each guard returns normally when its rule holds and
 * otherwise throws a typed exception: ConstraintViolationException, ArgumentOutOfRangeException,
 * ArgumentException, NotSupportedException, EntityUsingException or PermissionDeniedException. All
 * permission checks end in CheckPermission overloads that ask IUser.Allowed. Only the
 * bill-cancellation and fiscalization checks call pricing, discount or order services to work out
 * their answer. The guards keep no state, so their order matters only as the caller arranges it.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Attributes;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V7.Editors {
    using IxteMexApiV7::IxteMex.Api;
    using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;
    using Brarovo.Common.Localization;
    #region Utils
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Guards deleting an item that was already printed. The tests run in a fixed order: not
        /// printed, then already deleted, then service item, then running time service. A caller
        /// therefore sees the first rule that fails, and an item matching the service builder
        /// interface gets NotSupportedException before the running-service test is reached.
        /// </summary>
        public static void CheckDeletePrintedOrderItem(IRootOrderItemBuilder orderItem) {
            if (!orderItem.PrintTime.HasValue) {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.",
                    orderItem.GetName(), orderItem.Id);
            }
            if (orderItem.IsDeleted()) {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) has already been deleted and cannot be deleted again.",
                    orderItem.GetName(), orderItem.Id);
            }
            var serviceOrderItem = orderItem as IServiceOrderItemBuilder;
            if (serviceOrderItem != null) {
                throw new NotSupportedException(
                    $"Cannot delete “{serviceOrderItem.GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported."
                );
            }
            // Time-paid services are refused only while started, so a stopped one passes every
            // check here.
            var timeService = orderItem as ITimePayServiceOrderItemBuilder;
            if (timeService != null && timeService.IsStarted()) {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) is running service. Stop service before deleting.",
                    orderItem.GetName(), orderItem.Id);
            }
        }

        /// <summary>
        /// Accepts an open price whose sign matches the dish kind. Sale dishes need 0 or more, and
        /// purchase dishes need 0 or less. CheckPriceForCurrencySettings runs first for both kinds.
        /// For example, a purchase dish with openPrice 5 fails the sign test, while -5 passes it
        /// and is then bounded below at -9999999999.999999999.
        /// </summary>
        public static void CheckOpenPrice(IProductOrderItemBuilder productOrderItem, decimal openPrice) {
            CheckPriceForCurrencySettings(openPrice, "openPrice");
            if (!productOrderItem.Dish.IsForPurchase) {
                if (openPrice < 0) {
                    throw new ArgumentOutOfRangeException("openPrice", openPrice,
                        $"The open price value of the order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) must be greater than or equal to zero.");
                }
                if (openPrice > 9999999999.999999999m) {
                    throw new ConstraintViolationException(
                        $"Order item price cannot be greater then {9999999999.999999999m}.");
                }
            }
            // The bound used here mirrors the sale-dish branch with the sign flipped.
            if (productOrderItem.Dish.IsForPurchase) {
                if (openPrice > 0) {
                    throw new ArgumentOutOfRangeException("openPrice", openPrice,
                        $"The order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) is for purchase therefore open price value must be less than or equal to zero.");
                }
                if (openPrice < -9999999999.999999999m) {
                    throw new ConstraintViolationException(
                        $"Order item price cannot be less then {-9999999999.999999999m}.");
                }
            }
        }

        public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus) {
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// validStatuses is a params array, so callers can allow several statuses in one call.
        /// CheckReserveStatusIsNew passes only New.
        /// </summary>
        public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses) {
            if (reserveStatus.NotIn(validStatuses)) {
                throw new ConstraintViolationException("Cannot apply changes to reserve with “{0}” status.", reserveStatus);
            }
        }
        
        /// <summary>
        /// Only a table-service order that is not bound to a reserve, is in New status and has no
        /// printed items can become a banquet. Each failed rule throws, and the first one that
        /// fails decides the message.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrderBuilder order) {
            if (!order.IsTableServiceOrder()) {
                throw new ArgumentException($"Order of type “{order.GetType()}” cannot be used for banquet.");
            }
            // Guid.Empty means "no reserve", so any other value means the order already belongs to
            // a reserve.
            if (order.ReserveId != Guid.Empty) {
                throw new ArgumentException(
                    $"Order {order.Number} ({order.Id}) is already bound to reserve ({order.ReserveId}). Order cannot be bound to multiple reserves.");
            }
            CheckOrderStatusIsNew(order.Status);
            if (order.Items.Any(item => item.PrintTime.HasValue)) {
                throw new ConstraintViolationException(
                    "Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.",
                    order.Number, order.Id);
            }
        }

        /// <summary>
        /// The decision is left to Services.Orders. A negative answer becomes an ArgumentException
        /// naming the order number and id.
        /// </summary>
        internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order) {
            if (!Services.Orders.CanEditOrderWithFiscalizationError(order)) {
                throw new ArgumentException(
                    $"Order {order.Number} ({order.Id}) cannot be edited. The fiscalization of the order failed or was interrupted.");
            }
        }

        /// <summary>
        /// Open means NEW or BILL. The message turns the statuses into their API names with
        /// ToApiOrderStatus.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus) {
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL)) {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.",
                    orderStatus.ToApiOrderStatus(), OrderStatus.NEW.ToApiOrderStatus(), OrderStatus.BILL.ToApiOrderStatus());
            }
        }

        public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus) {
            if (orderStatus == OrderStatus.DELETED) {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.",
                    orderStatus.ToApiOrderStatus());
            }
        }

        /// <summary>
        /// Stricter than CheckOrderStatusIsNotDeleted because it also rejects CLOSED.
        /// </summary>
        public static void CheckOrderStatusIsNotClosedOrDeleted(OrderStatus orderStatus) {
            if (orderStatus == OrderStatus.CLOSED || orderStatus == OrderStatus.DELETED) {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.",
                    orderStatus.ToApiOrderStatus());
            }
        }

        internal static void CheckOrderIsNotDelivery(IBaseOrder order) {
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder) {
                throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
            }
        }

        /// <summary>
        /// UserType is a flag set, so a user who holds other roles as well as CASH still passes.
        /// </summary>
        internal static void CheckCashier(IUser user) {
            if (!user.Type.HasFlag(UserType.CASH)) {
                throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
            }
        }

        /// <summary>
        /// Like CheckCashier, but requires the WAITER flag before the user can be set as order
        /// waiter.
        /// </summary>
        internal static void CheckOrderWaiterForChanging(IUser waiter) {
            if (!waiter.Type.HasFlag(UserType.WAITER)) {
                throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
            }
        }

        internal static void CheckUserIsNotDeleted(IUser user) {
            if (user.Deleted) {
                throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
            }
        }

        /// <summary>
        /// Rejects a negative sum before the currency-settings check. Zero is allowed.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum) {
            if (paymentSum < 0) {
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.",
                    paymentSum);
            }
            CheckPriceForCurrencySettings(paymentSum, "paymentSum");
        }

        /// <summary>
        /// When item is given, only that entry's flag decides: Case picks the lambda for an order
        /// item or for a choice binding entry. When item is null, the ?. yields null, so ?? falls
        /// back to scanning every included item and its included children. CAN_CANCEL_BILL is
        /// required only if the order flag is set and that test finds a flagged entry.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user,
            Either<IRootOrderItem, IChoiceBindingEntry> item) {
            if (order.BillCancelledWithoutConfirmation) {
                if (item?.Case(i => i.BillCancelledWithoutConfirmation(),
                        e => e.BillCancelledWithoutConfirmation()) ??
                    Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e =>
                        e.BillCancelledWithoutConfirmation())) {
                    CheckPermission(user, "edit orders which bill cancelled without confirmation",
                        Permission.CAN_CANCEL_BILL);
                }
            }
        }

        /// <summary>
        /// Any argument left null is computed here in dependency order. Discounts need the prices,
        /// and taxes need both prices and discounts, so the three assignments must not be
        /// reordered.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user,
            IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
            IOrderTaxes orderTaxes = null) {
            if (order.BillCancelledWithoutConfirmation) {
                orderPrices = orderPrices ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
                discounts = discounts ??
                            ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                orderTaxes = orderTaxes ??
                             ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
                // Each flagged entry's result sum is recomputed without round discounts and
                // compared with ConfirmedResultSum. Any difference means the confirmed amount
                // would change, so CAN_CANCEL_BILL is required.
                foreach (var entry in Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren())
                    .Where(e => e.BillCancelledWithoutConfirmation())) {
                    var sum = Services.Orders.GetOrderEntryResultSum(entry, order, orderPrices,
                        discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
                    if (entry.ConfirmedResultSum != sum) {
                        CheckPermission(user, "edit orders which bill cancelled without confirmation",
                            Permission.CAN_CANCEL_BILL);
                        // One permission check is enough. If it fails it throws, and if it passes,
                        // checking the remaining entries would repeat the same check.
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Exactly one permission rule applies, chosen by precedence: delivery order, then banquet
        /// order without a waiter, then another user's order in a section that does not let waiters
        /// open others' orders, then the general rule. The early returns stop a more specific case
        /// from also being checked against the general rule.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user) {
            if (order is IDeliveryOrderBuilder) {
                CheckPermission(user, "edit delivery orders", Permission.CAN_EDIT_DELIVERY);
                return;
            }
            if (order.ReserveId != Guid.Empty && order.Waiter == null) {
                CheckPermission(user, "edit banquet orders", Permission.CAN_EDIT_RESERVES);
                return;
            }
            // The != compares references, so the user must be the very waiter object on the order
            // to count as its owner.
            if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders) {
                CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
                return;
            }
            // PermissionsCheckMode.Any lets either holding orders or accessing others' tables be
            // enough for ordinary editing.
            CheckPermission(user, PermissionsCheckMode.Any, "edit orders", Permission.CAN_HAVE_ORDERS,
                Permission.CAN_ACCESS_OTHERS_TABLES);
        }

        internal static void CheckReserveEditPermission(IUser user) {
            CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
        }

        /// <summary>
        /// A single-permission shortcut that uses PermissionsCheckMode.All.
        /// </summary>
        internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission) {
            CheckPermission(user, PermissionsCheckMode.All, actionPermissionNeededFor, permission);
        }

        /// <summary>
        /// On failure the message says "all" or "any" to match checkMode and lists the local
        /// permission names. The exception also carries the permission codes and local names as
        /// separate arrays.
        /// </summary>
        internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode,
            string actionPermissionsNeededFor, params Permission[] permissions) {
            if (!user.Allowed(checkMode, permissions)) {
                throw new PermissionDeniedException(
                    $"Access denied. User {user.Name} ({user.Id}) must have {(checkMode == PermissionsCheckMode.All ? "all" : "any")} of {string.Join(", ", permissions.Select(p => p.GetLocalName()))} permissions to {actionPermissionsNeededFor}.",
                    permissions.Select(p => p.Code).ToArray(), permissions.Select(p => p.GetLocalName()).ToArray());
            }
        }

        /// <summary>
        /// Names the denied actions by joining their runtime type names with commas, for example
        /// "AddItem, DeleteItem".
        /// </summary>
        private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions) {
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        /// <summary>
        /// Unlike the overloads above, this one passes null for both the codes and the names arrays
        /// of the exception.
        /// </summary>
        internal static void CheckPermission(IUser user, Permission permission, string actions) {
            if (!user.Allowed(permission)) {
                throw new PermissionDeniedException(
                    $"User {user.Name} ({user.Id}) require permission {permission.GetLocalName()} to perform actions {actions}.",
                    null, null);
            }
        }

        /// <summary>
        /// A null payableAmount means no payable part was given, so nothing is checked. Otherwise
        /// it must lie between 0 and amount inclusive. For example, amount 2 with payableAmount 3
        /// throws, while 2 with 2 passes.
        /// </summary>
        internal static void PreCheckModifierAmount(int amount, int? payableAmount) {
            if (payableAmount == null) {
                return;
            }
            if (payableAmount < 0) {
                throw new ArgumentOutOfRangeException(nameof(payableAmount), payableAmount,
                    "Payable part of the modifier amount must be equal to or greater than zero.");
            }
            if (payableAmount > amount) {
                throw new ArgumentOutOfRangeException(nameof(payableAmount), payableAmount,
                    $"Payable part of the modifier amount cannot be greater than its whole amount ({amount}).");
            }
        }

        /// <summary>
        /// Allows a modifier amount from 1 to 99 inclusive. The message names both the modifier and
        /// its parent product.
        /// </summary>
        internal static void CheckModifierAmount(int amount, ICookingOrderItemBuilder cookingItem, Guid modifierId,
            string modifierName) {
            if (amount <= 0) {
                throw new ArgumentOutOfRangeException("amount", amount,
                    $"Modifier {modifierName} ({modifierId}) amount in product {cookingItem.GetName()} ({cookingItem.Id}) must be greater than zero.");
            }
            if (amount > 99) {
                throw new ArgumentOutOfRangeException("amount", amount,
                    $"Modifier {modifierName} ({modifierId}) amount in product {cookingItem.GetName()} ({cookingItem.Id}) cannot be greater than {99}.");
            }
        }

        /// <summary>
        /// Modifiers whose amount does not follow the parent amount are skipped. For the rest the
        /// total is amount × productAmount. For example, 3 × 33000 = 99000 exceeds 98999.901 and
        /// throws, while 3 × 32999.967 = 98999.901 is allowed because the test is strictly greater.
        /// </summary>
        internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntryBuilder modifier,
            int amount) {
            if (modifier.IsAmountIndependentOfParentAmount()) {
                return;
            }
            var modifierTotalAmount = amount * productAmount;
            if (modifierTotalAmount > 98999.901m) {
                throw new ArgumentOutOfRangeException("amount", amount,
                       $"Total modifier amount cannot be greater than {98999.901m}. " +
                $"Amount of “{modifier.GetEntryName()}” ({modifier.Id}) modifier depends on its parent amount, " +
                $"so total amount is (modifier amount × product amount) = ({amount} × {productAmount}) = {modifierTotalAmount}.");
            }
        }

        /// <summary>
        /// Keeps dates inside the SqlDateTime range so they can be stored as SQL datetime. The
        /// offending value is reported in round-trip "O" format.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName) {
            if (dateTime < SqlDateTime.MinValue.Value) {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    $"Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({SqlDateTime.MinValue.Value:O})");
            }
            if (dateTime > SqlDateTime.MaxValue.Value) {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    $"Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({SqlDateTime.MaxValue.Value:O})");
            }
        }

        /// <summary>
        /// A discount is refused only if it is automatic and can be applied neither manually nor by
        /// card number. Any one manual route makes it acceptable.
        /// </summary>
        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType) {
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber) {
                throw new ConstraintViolationException(
                    "Cannot add discount of type {0} ({1}): discount can be added only automatically.",
                    discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType) {
            if (discountType is IFlyerDiscountType) {
                throw new ConstraintViolationException(
                    "Cannot add discount of type {0} ({1}): flyer discounts are not supported.",
                    discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType) {
            if (discountType is IServiceFeeDiscountType)
            {
                throw new ConstraintViolationException(
                    "Cannot add discount of type {0} ({1}): service fee discounts are not supported.",
                    discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// CheckDiscountIsNotFlexible and CheckDiscountIsFlexible are complementary. A discount
        /// added without a sum must not be flexible, and one added with a sum must be flexible.
        /// </summary>
        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType) {
            if (discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException(
                    "Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.",
                    discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum) {
            if (!discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException(
                    "Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.",
                    discountType.Name, discountType.Id);
            }
            // The sum must lie above 0 and at most 9999999999.999999999, and then also pass the
            // currency-settings check.
            if (sum <= 0) {
                throw new ArgumentOutOfRangeException(nameof(sum), sum, "Discount sum must be greater than zero.");
            }
            if (sum > 9999999999.999999999m) {
                throw new ArgumentOutOfRangeException(nameof(sum), sum,
                    $"Discount sum cannot be greater than {9999999999.999999999m}.");
            }
            CheckPriceForCurrencySettings(sum, nameof(sum));
        }

        /// <summary>
        /// PermissionsCheckMode.All requires both card-related permissions, not just one of them.
        /// </summary>
        internal static void CheckAssignPriceCategoryByCardPermission(IUser user) {
            CheckPermission(user, PermissionsCheckMode.All, "assign price category by card number",
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user) {
            CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        internal static void CheckDeleteExternalPaymentPermission(IUser user) {
            CheckPermission(user, "delete external payment item", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
        }

        /// <summary>
        /// A discount must be active, allowed in the order's restaurant section and allowed for the
        /// order's service type, tested in that order. Each failure throws EntityUsingException
        /// carrying the discount id.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order) {
            if (!discountType.IsActive()) {
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id,
                    discountType.Name);
            }
            if (!discountType.CanApplyFor(order.RestaurantSection)) {
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
                    discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
            }
            if (!discountType.CanApplyFor(order.GetOrderServiceType())) {
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
                    discountType.Id, discountType.Name, order.GetOrderServiceType());
            }
        }
    }
    #endregion
}
