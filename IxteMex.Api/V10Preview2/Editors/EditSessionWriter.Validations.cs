/*
 * Static guard methods check the preconditions of order, reserve, discount, payment and modifier
 * edits. Each guard either returns without effect or throws ConstraintViolationException,
 * ArgumentException, ArgumentOutOfRangeException, EntityUsingException or
 * PermissionDeniedException, so callers run them before changing anything. The guards keep no
 * state of their own and do not depend on each other's call order. Price-like values go through
 * both fixed range limits and CheckPriceForCurrencySettings. Permission checks all funnel into the
 * CheckPermission overloads, which ask user.Allowed and build the denial message.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Extensions;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// The allowed sign of an open price depends on Dish.IsForPurchase: ordinary items need 0
        /// to 9999999999.999999999, purchase items need -9999999999.999999999 to 0. Zero passes in
        /// both cases, and the currency check runs first whatever the sign.
        /// </summary>
        public static void CheckOpenPrice(IProductOrderItem productOrderItem, decimal openPrice)
        {
            CheckPriceForCurrencySettings(openPrice, nameof(openPrice));

            if (!productOrderItem.Dish.IsForPurchase)
            {
                if (openPrice < decimal.Zero)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(openPrice), openPrice,
                        $"The open price value of the order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) must be greater than or equal to zero.");
                }

                // The upper bound allows ten integer digits and nine fractional digits; going past
                // it raises ConstraintViolationException, not the ArgumentOutOfRangeException used
                // for the sign rule.
                if (openPrice > 9999999999.999999999m)
                {
                    throw new ConstraintViolationException(
                        $"Order item price cannot be greater then {9999999999.999999999m}.");
                }
            }

            // This tests the same flag as the branch above, so exactly one of the two branches
            // runs. For example, a purchase item with openPrice 5 fails here, while -5 passes both
            // checks in this branch.
            if (productOrderItem.Dish.IsForPurchase)
            {
                if (openPrice > decimal.Zero)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(openPrice), openPrice,
                        $"The order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) is for purchase therefore open price value must be less than or equal to zero.");
                }

                if (openPrice < -9999999999.999999999m)
                {
                    throw new ConstraintViolationException(
                        $"Order item price cannot be less then {-9999999999.999999999m}.");
                }
            }
        }

        public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
        {
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// Throws when the reserve status is not among the statuses passed in, and shows the
        /// rejected status in the message.
        /// </summary>
        public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses)
        {
            if (reserveStatus.NotIn(validStatuses))
            {
                throw new ConstraintViolationException($"Cannot apply changes to reserve with “{reserveStatus}” status.");
            }
        }

        /// <summary>
        /// The checks run in this order: the order must be a table service order, it must not be
        /// bound to a reserve, its status must be new, and none of its items may be printed. The
        /// first failing check throws.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrder order)
        {
            if (!order.IsTableServiceOrder())
            {
                throw new ArgumentException($"Order of type “{order.GetType()}” cannot be used for banquet.");
            }

            // Guid.Empty in ReserveId marks an order that is not yet bound to any reserve.
            if (order.ReserveId != Guid.Empty)
            {
                throw new ArgumentException(
                    $"Order {order.Number} ({order.Id}) is already bound to reserve ({order.ReserveId}). Order cannot be bound to multiple reserves.");
            }

            CheckOrderStatusIsNew(order.Status);

            // One item with a PrintTime is enough to reject the order; an order with no items
            // passes.
            if (order.Items.Any(item => item.PrintTime != null))
            {
                throw new ConstraintViolationException(
                    "Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.",
                    order.Number, order.Id);
            }
        }

        /// <summary>
        /// The services layer decides whether an order with a fiscalization error may still be
        /// edited; this guard only turns a refusal into ArgumentException.
        /// </summary>
        internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order)
        {
            if(!Services.Orders.CanEditOrderWithFiscalizationError(order))
                throw new ArgumentException($"Order {order.Number} ({order.Id}) cannot be edited. The fiscalization of the order failed or was interrupted.");
        }

        /// <summary>
        /// Does check of order status is open.
        /// </summary>
        /// <exception cref="ConstraintViolationException">If order has not “<see cref="Brarovo.CashServer.Services.Data.OrderStatus.Bill"/>”,
        /// “<see cref="Brarovo.CashServer.Services.Data.OrderStatus.New"/>” status.</exception>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
        {
            // Only Bill and New count as open; every other status is rejected and shown in its API
            // form.
            if (orderStatus.NotIn(OrderStatus.BILL, OrderStatus.NEW))
            {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.",
                    orderStatus.ToApiOrderStatus(), IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.New, IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.Bill);
            }
        }

        /// <summary>
        /// Does check of order status is open or closed.
        /// </summary>
        /// <exception cref="ConstraintViolationException">If order has not “<see cref="Brarovo.CashServer.Services.Data.OrderStatus.Bill"/>”,
        /// “<see cref="Brarovo.CashServer.Services.Data.OrderStatus.New"/>” or “<see cref="Brarovo.CashServer.Services.Data.OrderStatus.Closed"/>” status.</exception>
        public static void CheckOrderStatusIsOpenOrClosed(OrderStatus orderStatus)
        {
            // Same as the open check, except that Closed is also accepted.
            if (orderStatus.NotIn(OrderStatus.BILL, OrderStatus.NEW, OrderStatus.CLOSED))
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”, “{2}”or “{3}”.",
                    orderStatus.ToApiOrderStatus(), IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.New, IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.Bill, IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.Closed);
            }
        }

        public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus)
        {
            // Only Deleted is rejected; every other status passes.
            if (orderStatus == OrderStatus.DELETED)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status.",
                    orderStatus.ToApiOrderStatus());
            }
        }

        public static void CheckOrderStatusIsNotClosedOrDeleted(OrderStatus orderStatus)
        {
            // Only Closed and Deleted are rejected, so statuses such as Bill or New pass.
            if (orderStatus == OrderStatus.CLOSED || orderStatus == OrderStatus.DELETED)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status.",
                    orderStatus.ToApiOrderStatus());
            }
        }

        internal static void CheckOrderIsNotDelivery(IBaseOrder order)
        {
            // The test uses the runtime type, so any object that implements IDeliveryOrder is
            // refused.
            if (order is IDeliveryOrder)
                throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
        }

        internal static void CheckCashier(IUser user)
        {
            // HasFlag requires only the CASH bit, so users with other type flags as well still
            // pass.
            if (!user.Type.HasFlag(UserType.CASH))
                throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
        }

        internal static void CheckOrderWaiterForChanging(IUser waiter)
        {
            // As with cashiers, only the WAITER bit is tested in the user's type flags.
            if (!waiter.Type.HasFlag(UserType.WAITER))
                throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
        }

        internal static void CheckUserIsNotDeleted(IUser user)
        {
            // EntityUsingException carries the user's Id along with the message.
            if (user.Deleted)
                throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
        }

        public static void CheckPaymentSum(decimal paymentSum)
        {
            // Negative sums are rejected before the currency check runs; zero is allowed.
            if (paymentSum < decimal.Zero)
            {
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            }

            CheckPriceForCurrencySettings(paymentSum, nameof(paymentSum));
        }

        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item)
        {
            // Orders without the flag need no check at all.
            if (!order.BillCancelledWithoutConfirmation)
            {
                return;
            }

            // With a given item, Case picks the lambda for the root item or the modifier entry and
            // tests only that entry. Without an item, every included item and its included
            // children are scanned, and the result is true when any of them is marked.
            var billCancelledWithoutConfirmationValue = item != null
                ? item.Case<bool>(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation())
                : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation());

            // The CAN_CANCEL_BILL permission is needed only when the entries checked above are
            // marked.
            if (billCancelledWithoutConfirmationValue)
            {
                CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            }
        }

        /// <summary>
        /// Unlike the check above, this one asks for the permission only when a marked entry's
        /// recalculated result sum differs from its confirmed sum. For example, a confirmed sum of
        /// 100 against a recalculated 90 requires CAN_CANCEL_BILL, while equal sums pass with no
        /// check.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(
            IBaseOrder order,
            IUser user,
            IOrderPrices orderPrices = null,
            IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
            IOrderTaxes orderTaxes = null)
        {
            if (!order.BillCancelledWithoutConfirmation)
            {
                return;
            }

            // Callers may pass prices, discounts and taxes they have already computed. Missing
            // values are calculated here, prices first, because discounts are derived from them.
            orderPrices = orderPrices ?? Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            // ToList enumerates the discount result once, so the filter inside the loop reuses the
            // list instead of repeating the discount calculation for each entry.
            discounts = discounts ?? Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

            foreach (var orderEntry in Services.Orders
                .GetIncludedItems(order)
                .SelectMany(i => i.WithIncludedChildren())
                .Where(e => e.BillCancelledWithoutConfirmation()))
            {
                // Round discounts are left out of each entry's recalculated result sum.
                var resultSum = Services.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices,
                    discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
                
                if (orderEntry.ConfirmedResultSum != resultSum)
                {
                    // The first mismatch settles the matter, so the loop stops after one
                    // permission check.
                    CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
                    return;
                }
            }
        }

        /// <summary>
        /// Delivery orders need only CAN_EDIT_DELIVERY. Reserve or banquet orders without a waiter
        /// need CAN_EDIT_RESERVES. Another user's order in a section that forbids opening others'
        /// orders needs CAN_ACCESS_OTHERS_TABLES. Any other case needs either CAN_HAVE_ORDERS or
        /// CAN_ACCESS_OTHERS_TABLES.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user)
        {
            if (order is IDeliveryOrder)
            {
                CheckPermission(user, "edit delivery orders", Permission.CAN_EDIT_DELIVERY);
                return;
            }

            if (order.ReserveId != Guid.Empty && order.Waiter == null)
            {
                CheckPermission(user, "edit reserve or banquet orders", Permission.CAN_EDIT_RESERVES);
            }
            else if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
            {
                CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
            }
            else
            {
                // Any mode lets a user with only CAN_ACCESS_OTHERS_TABLES edit orders, even
                // without CAN_HAVE_ORDERS.
                CheckPermission(user, PermissionsCheckMode.Any, "edit orders",
                    Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
            }
        }

        internal static void CheckReserveEditPermission(IUser user)
        {
            CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
        }

        internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission)
        {
            // A single required permission is checked in All mode.
            CheckPermission(user, PermissionsCheckMode.All, actionPermissionNeededFor, permission);
        }

        /// <summary>
        /// The denial message names the mode ("all" or "any") and the permissions' local names. The
        /// exception also carries the permission codes and local names as arrays.
        /// </summary>
        internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string actionPermissionsNeededFor, params Permission[] permissions)
        {
            if (user.Allowed(checkMode.ToBrarovoType(), permissions))
            {
                return;
            }

            throw new PermissionDeniedException(
                $"Access denied. User {user.Name} ({user.Id}) must have {(checkMode == PermissionsCheckMode.All ? "all" : "any")} of {string.Join(", ", permissions.Select(p => p.LocalName))} permissions to {actionPermissionsNeededFor}.",
                permissions.Select(p => p.Code).ToArray(), permissions.Select(p => p.LocalName).ToArray());
        }

        private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions)
        {
            // The actions appear in the message by their runtime type names, joined with commas.
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        /// <summary>
        /// Checks one permission and names the given actions in the denial message, unlike the
        /// mode-based overload, which names a purpose.
        /// </summary>
        internal static void CheckPermission(IUser user, Permission permission, string actions)
        {
            if (user.Allowed(permission))
            {
                return;
            }

            throw new PermissionDeniedException(
                $"User {user.Name} ({user.Id}) require permission {permission.LocalName} to perform actions {actions}.");
        }

        internal static void PreCheckModifierAmount(int amount, int? payableAmount)
        {
            // A null payable part means there is nothing to check.
            if (!payableAmount.HasValue)
            {
                return;
            }

            // The payable part must lie between 0 and the whole amount. For example, amount 3 with
            // payable 4 fails the second check, while payable 3 passes.
            if (payableAmount < 0)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    "Payable part of the modifier amount must be equal to or greater than zero.");
            }
        
            if (payableAmount > amount)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    $"Payable part of the modifier amount cannot be greater than its whole amount ({amount}).");
            }
        }

        /// <summary>
        /// Checks modifier amount.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <param name="cookingItem">The cooking  item.</param>
        /// <param name="modifierId">The modifier id.</param>
        /// <param name="modifierName">The modifier name.</param>
        /// <exception cref="ConstraintViolationException">Modifier amount less or equal 0.</exception> 
        /// <exception cref="ConstraintViolationException">Modifier amount more than max.</exception> 
        internal static void CheckModifierAmount(int amount, ICookingOrderItemBuilder cookingItem, Guid modifierId, string modifierName)
        {
            // The allowed range is 1 to 99, with both ends inclusive.
            if (amount <= 0)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    $"Modifier {modifierName} ({modifierId}) amount in product {cookingItem.GetName()} ({cookingItem.Id}) must be greater than zero.");
            }

            if (amount > 99)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    $"Modifier {modifierName} ({modifierId}) amount in product {cookingItem.GetName()} ({cookingItem.Id}) cannot be greater than {99}.");
            }
        }

        internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntry modifier, int amount)
        {
            // Modifiers whose amount does not scale with the product amount skip the total limit.
            if (modifier.IsAmountIndependentOfParentAmount())
                return;

            // The total is the modifier amount times the product amount. For example, 99 × 1000.5
            // = 99049.5, which is above 98999.901 and is rejected, while 99 × 999 = 98901 passes.
            var totalModifierAmount = amount * productAmount;

            if (totalModifierAmount > 98999.901m)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    $"Total modifier amount cannot be greater than {98999.901m}. " +
                    $"Amount of “{modifier.GetEntryName()}” ({modifier.Id}) modifier depends on its parent amount, " +
                    $"so total amount is (modifier amount × product amount) = ({amount} × {productAmount}) = {totalModifierAmount}.");
            }
        }
        /// <summary>
        /// Both ends of the SqlDateTime range are inclusive. Dates are shown in the round-trip "O"
        /// format so the rejected value is reported exactly.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
        {
            if (dateTime < SqlDateTime.MinValue.Value)
            {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    $"Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({SqlDateTime.MinValue.Value:O})");
            }

            if (dateTime > SqlDateTime.MaxValue.Value)
            {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    $"Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({SqlDateTime.MaxValue.Value:O})");
            }
        }

        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType)
        {
            // Only a discount that is automatic and can be applied neither manually nor by card
            // number is rejected.
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber)
            {
                throw new ConstraintViolationException(
                    $"Cannot add discount of type {discountType.Name} ({discountType.Id}): discount can be added only automatically.");
            }
        }

        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType)
        {
            if (discountType is IFlyerDiscountType)
            {
                throw new ConstraintViolationException(
                    $"Cannot add discount of type {discountType.Name} ({discountType.Id}): flyer discounts are not supported.");
            }
        }

        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType)
        {
            if (discountType is IServiceFeeDiscountType)
            {
                throw new ConstraintViolationException(
                    $"Cannot add discount of type {discountType.Name} ({discountType.Id}): service fee discounts are not supported.");
            }
        }

        /// <summary>
        /// This check and CheckDiscountIsFlexible are opposites, so a flexible sum discount must be
        /// added with a sum and any other discount without one.
        /// </summary>
        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType)
        {
            if (discountType.DiscountByFlexibleSum())
            {
                throw new ConstraintViolationException(
                    $"Cannot add discount of type {discountType.Name} ({discountType.Id}): flexible sum discounts should be added with sum.");
            }
        }

        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum)
        {
            if (!discountType.DiscountByFlexibleSum())
            {
                throw new ConstraintViolationException(
                    $"Cannot add discount of type {discountType.Name} ({discountType.Id}): only flexible sum discounts can be added with sum.");
            }

            // The sum is validated only after the type is known to accept one.
            CheckDiscountSumIsValid(sum);
        }

        /// <summary>
        /// Valid sums lie above zero and at most 9999999999.999999999; a sum in that range must
        /// also pass the currency check.
        /// </summary>
        internal static void CheckDiscountSumIsValid(decimal sum)
        {
            // Discount sum cannot be zero.
            if (sum <= decimal.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(sum), sum, "Discount sum must be greater than zero.");
            }
            
            // Check if discount sum too high.
            if (sum > 9999999999.999999999m)
            {
                throw new ArgumentOutOfRangeException(nameof(sum), sum, $"Discount sum cannot be greater than {9999999999.999999999m}.");
            }

            CheckPriceForCurrencySettings(sum, nameof(sum));
        }

        internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
        {
            // All mode means the user needs both card-related permissions, not just one.
            CheckPermission(user, PermissionsCheckMode.All, "assign price category by card number",
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user)
        {
            CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        internal static void CheckDeleteExternalPaymentPermission(IUser user)
        {
            CheckPermission(user, "delete external payment item", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
        }

        /// <summary>
        /// Checks run in order: the discount type is active, then it is allowed in the order's
        /// restaurant section, then it fits the order's service type. An inactive type raises
        /// EntityUsingException, while the other two raise ConstraintViolationException.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
        {
            if (!discountType.IsActive())
            {
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active.",
                    discountType.Id,
                    discountType.Name);
            }

            if (!discountType.CanApplyFor(order.RestaurantSection))
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
                    discountType.Id,
                    discountType.Name,
                    order.RestaurantSection.Name,
                    order.RestaurantSection.Id);
            }

            if (!discountType.CanApplyFor(order.GetOrderServiceType()))
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation,
                    "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
                    discountType.Id,
                    discountType.Name,
                    order.GetOrderServiceType());
            }
        }

        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
        {
            // The null test must come first, because the checks after it read members of Type.
            if (discountCard.Type == null)
            {
                throw new EntityUsingException(discountCard.Id,
                    "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");
            }

            // The type must be both a card type and applicable by card number.
            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
            {
                throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                    discountCard.Type.Id, discountCard.Type.Name);
            }

            // Finally, the given card number must match this card entry.
            if (!discountCard.IsMatch(cardNumber))
            {
                throw new EntityUsingException(discountCard.Id, "Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id);
            }
        }

        public static void CheckPaymentItemCustomData(string customData)
        {
            // The limit is inclusive, so custom data exactly 5000 characters long is accepted.
            const int maxLength = 5000;

            if (customData.NullSafeLength() > maxLength)
            {
                throw new ArgumentException("Object to store is too large.", nameof(customData));
            }
        }

        public static void CheckPredefinedPrice(decimal? predefinedPrice)
        {
            // A null predefined price means none was given and is always accepted.
            if (predefinedPrice == null)
            {
                return;
            }

            // Valid prices run from 0 to 9999999999.999999999. A price in that range must still
            // pass the currency check.
            if (predefinedPrice.Value < decimal.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, "Predefined price cannot be negative.");
            }

            if (predefinedPrice.Value > 9999999999.999999999m)
            {
                throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, $"Predefined price cannot be greater than {9999999999.999999999m}");
            }

            CheckPriceForCurrencySettings(predefinedPrice.Value, nameof(predefinedPrice));
        }
    }
}
