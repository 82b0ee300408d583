/*
 * Static guard methods for edit-session changes, each testing one precondition (prices, order or
 * reserve status, user role, permissions, modifier amounts, date range, discount type, card match)
 * and throwing a ConstraintViolationException, an ArgumentException-family exception, an
 * EntityUsingException or a PermissionDeniedException when it fails. Several are built from the
 * others: price and sum checks end in CheckPriceForCurrencySettings, and every permission rule
 * goes through a CheckPermission overload that asks user.Allowed. The methods hold no state of
 * their own. The two bill-cancelled checks read prices, discounts and taxes through
 * ServiceFactory.Instance and Services.Orders.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

using ApiOrderStatus = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus;

namespace IxteMex.Api.V9.Editors {

    internal sealed partial class EditSessionWriter : IDisposable {
        #region CheckMethods

        /// <summary>
        /// Runs the currency-settings check first for any sign, then applies a sign rule chosen by
        /// Dish.IsForPurchase. Ordinary items need 0 ≤ price ≤ ProductPriceUpperBound, while
        /// purchase items need ProductPriceLowerBound ≤ price ≤ 0. Zero passes both branches; for
        /// example, -5 on a purchase item clears the sign test and is then compared with the lower
        /// bound.
        /// </summary>
        public static void CheckOpenPrice([NotNull] IProductOrderItem productOrderItem, decimal openPrice) {
            CheckPriceForCurrencySettings(openPrice, "openPrice");
            if (!productOrderItem.Dish.IsForPurchase) {
                if (openPrice < 0) {
                    throw new ArgumentOutOfRangeException("openPrice", openPrice,
                        String.Format("The open price value of the order item '{0}' ({1}) must be greater than or equal to zero.",
                            productOrderItem.GetName(), productOrderItem.Dish.Id));
                }
                if (openPrice > ValidationHelper.ProductPriceUpperBound) {
                    throw new ConstraintViolationException(String.Format("Order item price cannot be greater then {0}.",
                        ValidationHelper.ProductPriceUpperBound));
                }
            }
            // This condition is the complement of the first branch, so exactly one of the two rule
            // sets applies to a given item.
            if (productOrderItem.Dish.IsForPurchase) {
                if (openPrice > 0) {
                    throw new ArgumentOutOfRangeException(
                        "openPrice", openPrice,
                        String.Format("The order item '{0}' ({1}) is for purchase therefore open price value must be less than or equal to zero.",
                            productOrderItem.GetName(), productOrderItem.Dish.Id));
                }
                if (openPrice < ValidationHelper.ProductPriceLowerBound) {
                    throw new ConstraintViolationException(String.Format("Order item price cannot be less then {0}.",
                        ValidationHelper.ProductPriceLowerBound));
                }
            }
        }

        /// <summary>
        /// Shorthand for CheckReserveStatusIs with New as the only accepted status.
        /// </summary>
        public static void CheckReserveStatusIsNew(Brarovo.CashServer.Services.Data.ReserveStatus reserveStatus) {
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// Any status not among validStatuses is rejected, and the offending status is passed as a
        /// format argument into the exception message.
        /// </summary>
        public static void CheckReserveStatusIs(Brarovo.CashServer.Services.Data.ReserveStatus reserveStatus, params Brarovo.CashServer.Services.Data.ReserveStatus[] validStatuses) {
            if (reserveStatus.NotIn(validStatuses))
                throw new ConstraintViolationException("Cannot apply changes to reserve with “{0}” status.", reserveStatus);
        }

        /// <summary>
        /// Rules for turning an existing order into a banquet, tested in order so the first failure
        /// decides the exception. The order must be a table-service order, must not already be
        /// bound to a reserve (ReserveId equal to Guid.Empty), must pass CheckOrderStatusIsNew, and
        /// must have no printed items.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrder order) {
            if (!order.IsTableServiceOrder())
                throw new ArgumentException(string.Format("Order of type “{0}” cannot be used for banquet.", order.GetType()));
            if (order.ReserveId != Guid.Empty)
                throw new ArgumentException(string.Format("Order {0} ({1}) is already bound to reserve ({2}). Order cannot be bound to multiple reserves.",
                    order.Number, order.Id, order.ReserveId));
            CheckOrderStatusIsNew(order.Status);
            // An item counts as printed when its PrintTime is non-null; an order with no items
            // passes.
            if (order.Items.Any(item => (item.PrintTime != null)))
                throw new ConstraintViolationException(
                    "Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.", order.Number, order.Id);
        }

        /// <summary>
        /// The decision comes entirely from Services.Orders.CanEditOrderWithFiscalizationError. A
        /// refusal is reported as an ArgumentException, not as a constraint violation.
        /// </summary>
        internal static void CheckOrderHasNoFiscalizationError([NotNull] IBaseOrder order) {
            if (!Services.Orders.CanEditOrderWithFiscalizationError(order)) {
                throw new ArgumentException(
                    String.Format("Order {0} ({1}) cannot be edited. The fiscalization of the order failed or was interrupted.",
                        order.Number, order.Id));
            }
        }

        /// <summary>
        /// Open means New or Bill; Closed is rejected here.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus) {
            // Closed, Deleted and every other status outside New and Bill fail. The message shows
            // the status in its API form through ToApiOrderStatus.
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.",
                    orderStatus.ToApiOrderStatus(), ApiOrderStatus.New, ApiOrderStatus.Bill);
        }

        /// <summary>
        /// Looser than CheckOrderStatusIsOpen: only Closed and Deleted are refused, and any other
        /// status passes.
        /// </summary>
        public static void CheckOrderStatusIsNotClosedOrDeleted(OrderStatus orderStatus) {
            if (orderStatus == OrderStatus.CLOSED || orderStatus == OrderStatus.DELETED)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
        }

        internal static void CheckOrderIsNotDelivery(IBaseOrder order) {
            if (order is IDeliveryOrder)
                throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
        }

        /// <summary>
        /// HasFlag tests a single bit, so a user typed with several roles passes as long as the
        /// cashier flag is among them.
        /// </summary>
        internal static void CheckCashier(IUser user) {
            if (!user.Type.HasFlag(UserType.CASH))
                throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
        }

        /// <summary>
        /// As with the cashier check, the waiter flag only has to be one of the user's type flags.
        /// </summary>
        internal static void CheckOrderWaiterForChanging(IUser waiter) {
            if (!waiter.Type.HasFlag(UserType.WAITER))
                throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
        }

        /// <summary>
        /// Carries the user Id in the EntityUsingException so the caller can tell which entity was
        /// refused.
        /// </summary>
        internal static void CheckUserIsNotDeleted(IUser user) {
            if (user.Deleted)
                throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
        }

        /// <summary>
        /// This also accepts Closed.
        /// </summary>
        public static void CheckOrderStatusIsOpenOrClosed(OrderStatus orderStatus) {
            // Widens CheckOrderStatusIsOpen by also admitting Closed, so only statuses such as
            // Deleted are refused.
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED)) {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”, “{2}”" +
                    "or “{3}”.",
                    orderStatus.ToApiOrderStatus(), ApiOrderStatus.New, ApiOrderStatus.Bill, ApiOrderStatus.Closed);
            }
        }

        /// <summary>
        /// The loosest status guard here: Deleted is the only status rejected, so Closed orders
        /// pass.
        /// </summary>
        public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus) {
            if (orderStatus == OrderStatus.DELETED)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
        }

        /// <summary>
        /// The sign test runs before the currency check, so a negative sum reports the sign error.
        /// A zero payment is allowed.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum) {
            if (paymentSum < 0)
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            CheckPriceForCurrencySettings(paymentSum, "paymentSum");
        }

        /// <summary>
        /// Does anything only when the order carries the BillCancelledWithoutConfirmation flag.
        /// With an item given, only that root item or choice-binding entry is tested, through
        /// Either.Case. With item null, every included item and its included children are scanned.
        /// CAN_CANCEL_BILL is demanded only if a bill-cancelled entry is found.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item) {
            if (order.BillCancelledWithoutConfirmation) {
                var hasBillCancelledItems = item != null
                    ? item.Case(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation())
                    : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation());
                if (hasBillCancelledItems) CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            }
        }

        /// <summary>
        /// Stricter variant: a bill-cancelled entry needs CAN_CANCEL_BILL only if its current
        /// result sum differs from ConfirmedResultSum. Callers may pass prices, discounts and taxes
        /// they already have; anything left null is computed here.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user,
            IOrderPrices orderPrices = null,
            IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
            IOrderTaxes orderTaxes = null) {
            if (order.BillCancelledWithoutConfirmation) {
                // Order matters here: discounts are derived from prices, and taxes from both
                // prices and discounts.
                if (orderPrices == null) orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
                if (discounts == null) discounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                if (orderTaxes == null) orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
                var billCancelledItems = Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Where(e => e.BillCancelledWithoutConfirmation());
                // The first mismatching entry triggers the permission check and the loop stops, so
                // permission is checked at most once. If every sum matches, no permission is
                // needed.
                foreach (var entry in billCancelledItems) {
                    // Round discounts are filtered out before the entry sum is computed, so
                    // rounding alone never counts as a change against ConfirmedResultSum.
                    var resultSum = Services.Orders.GetOrderEntryResultSum(entry, order, orderPrices, discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
                    if (entry.ConfirmedResultSum != resultSum) {
                        CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The first matching case decides which permission is required. Delivery orders need
        /// CAN_EDIT_DELIVERY. Reserve or banquet orders with no waiter need CAN_EDIT_RESERVES.
        /// Another waiter's order in a section whose WaiterCanOpenOthersOrders is false needs
        /// CAN_ACCESS_OTHERS_TABLES. Everything else needs either CAN_HAVE_ORDERS or
        /// CAN_ACCESS_OTHERS_TABLES.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user) {
            if (order is IDeliveryOrder) CheckPermission(user, "edit delivery orders", Permission.CAN_EDIT_DELIVERY);
            else if (order.ReserveId != Guid.Empty && order.Waiter == null) CheckPermission(user, "edit reserve or banquet orders", Permission.CAN_EDIT_RESERVES);
            else if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
                CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
            else CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "edit orders", new[] { Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES });
        }

        /// <summary>
        /// Uses the same permission as the reserve branch of CheckOrderAccessPermissions, but
        /// applies it unconditionally.
        /// </summary>
        internal static void CheckReserveEditPermission(IUser user) {
            CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
        }

        /// <summary>
        /// A single permission checked in All mode, so the user must simply hold it.
        /// </summary>
        internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission) {
            CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, actionPermissionNeededFor, permission);
        }

        /// <summary>
        /// In All mode every listed permission is required; in Any mode one is enough, so a user
        /// holding only CAN_HAVE_ORDERS passes the Any check for CAN_HAVE_ORDERS and
        /// CAN_ACCESS_OTHERS_TABLES. The exception text names the mode and the permissions'
        /// LocalName values, and the exception also receives separate arrays of permission codes
        /// and names.
        /// </summary>
        internal static void CheckPermission(IUser user, Brarovo.CashServer.Services.PermissionsCheckMode checkMode, string actionPermissionsNeededFor, params Permission[] permissions) {
            if (!user.Allowed(checkMode, permissions))
                throw new PermissionDeniedException(
                    String.Format("Access denied. User {0} ({1}) must have {2} of {3} permissions to {4}.", user.Name, user.Id,
                        checkMode == Brarovo.CashServer.Services.PermissionsCheckMode.All ? "all" : "any", String.Join(", ", permissions.Select(p => p.LocalName)),
                        actionPermissionsNeededFor),
                    permissions.Select(p => p.Code).ToArray(), permissions.Select(p => p.LocalName).ToArray());
        }

        /// <summary>
        /// Describes the actions by their runtime type names joined with commas; two actions of
        /// types A and B produce "A, B".
        /// </summary>
        private static void CheckPermission(IUser user, Permission permission, [NotNull] IEnumerable<IEditActionBase> actions) {
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        /// <summary>
        /// Uses the single-permission Allowed overload and a shorter message that does not carry
        /// code or name arrays.
        /// </summary>
        internal static void CheckPermission(IUser user, Permission permission, string actions) {
            if (!user.Allowed(permission))
                throw new PermissionDeniedException($"User {user.Name} ({user.Id}) require permission {permission.LocalName} to perform actions {actions}.");
        }

        /// <summary>
        /// A null payableAmount means nothing to check. Otherwise it must lie in 0..amount
        /// inclusive; for example, amount 3 with payable 4 throws. The amount itself is not
        /// validated here.
        /// </summary>
        internal static void PreCheckModifierAmount(int amount, int? payableAmount) {
            if (!payableAmount.HasValue) return;
            if (payableAmount < 0) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.SumCanBeOnlyGreaterThanZero,
                    "Payable part of the modifier amount must be equal to or greater than zero.");
            }
            if (payableAmount > amount) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.SumCanBeOnlyGreaterThanZero,
                    String.Format("Payable part of the modifier amount cannot be greater than its whole amount ({0}).", amount));
            }
        }

        /// <summary>
        /// The amount must lie in 1..ModifierAmountUpperBound, so zero and negative amounts are
        /// refused.
        /// </summary>
        internal static void CheckModifierAmount(int amount, ICookingOrderItemBuilder cookingItem, Guid modifierId, string modifierName) {
            if (amount <= 0)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.SumCanBeOnlyGreaterThanZero,
                    string.Format("Modifier {0} ({1}) amount in product {2} ({3}) must be greater than zero.",
                        modifierName, modifierId, cookingItem.GetName(), cookingItem.Id));
            if (amount > ValidationHelper.ModifierAmountUpperBound)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.SumCanBeOnlyGreaterThanZero,
                    string.Format("Modifier {0} ({1}) amount in product {2} ({3}) cannot be greater than {4}.",
                        modifierName, modifierId, cookingItem.GetName(), cookingItem.Id, ValidationHelper.ModifierAmountUpperBound));
        }

        /// <summary>
        /// Modifiers whose amount does not depend on the parent amount are skipped. For the rest,
        /// the int amount is promoted to decimal and multiplied by the product amount; for example,
        /// 2 × 1.5 = 3, which is then compared with PositionAmountUpperBound.
        /// </summary>
        internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntry modifier, int amount) {
            if (modifier.IsAmountIndependentOfParentAmount()) return;
            var totalModifierAmount = amount * productAmount;
            if (totalModifierAmount > ValidationHelper.PositionAmountUpperBound)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.SumCanBeOnlyGreaterThanZero,
                    string.Format("Total modifier amount cannot be greater than {0}. ", ValidationHelper.PositionAmountUpperBound) +
                    string.Format("Amount of “{0}” ({1}) modifier depends on its parent amount, ", modifier.GetEntryName(), modifier.Id) +
                    string.Format("so total amount is (modifier amount × product amount) = ({0} × {1}) = {2}.", amount, productAmount, totalModifierAmount));
        }

        /// <summary>
        /// Keeps values inside the SQL Server datetime range given by SqlDateTime.MinValue and
        /// MaxValue. default(DateTime) lies below that range and is rejected. The offending value
        /// is reported in round-trip "O" format.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName) {
            if (dateTime < SqlDateTime.MinValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    String.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})",
                        SqlDateTime.MinValue.Value));
            if (dateTime > SqlDateTime.MaxValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
                    String.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})",
                        SqlDateTime.MaxValue.Value));
        }

        /// <summary>
        /// Refuses only types that are automatic while being neither manual nor applicable by card
        /// number. An automatic type that can be applied by card therefore passes.
        /// </summary>
        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType) {
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DiscountTypeShouldBeManual,
                    "Cannot add discount of type {0} ({1}): discount can be added only automatically.",
                    discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// A plain type test: any discount type implementing IFlyerDiscountType is refused.
        /// </summary>
        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType) {
            if (discountType is IFlyerDiscountType) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.",
                    discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Same pattern as the flyer check, applied to IServiceFeeDiscountType.
        /// </summary>
        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType) {
            if (discountType is IServiceFeeDiscountType) {
                throw new ConstraintViolationException(String.Format(
                    "Cannot add discount of type {0} ({1}): service fee discounts are not supported.",
                    discountType.Name, discountType.Id));
            }
        }

        /// <summary>
        /// Pairs with CheckDiscountIsFlexible: adding a discount without a sum is allowed only for
        /// types that are not flexible-sum.
        /// </summary>
        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType) {
            if (discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.",
                    discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// A discount with a sum must be flexible-sum, and the sum is then validated separately.
        /// </summary>
        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum) {
            if (!discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.",
                    discountType.Name, discountType.Id);
            }
            CheckDiscountSumIsValid(sum);
        }

        internal static void CheckDiscountSumIsValid(decimal sum) {
            // Zero is rejected along with negative sums, unlike payment sums and predefined
            // prices.
            if (sum <= 0)
                throw new ArgumentOutOfRangeException("sum", sum, "Discount sum must be greater than zero.");
            // The upper limit has ten integer digits and nine fractional digits; the value is
            // inclusive.
            if (sum > 9999999999.999999999m)
                throw new ArgumentOutOfRangeException("sum", sum,
                    String.Format("Discount sum cannot be greater than {0}.", 9999999999.999999999m));
            CheckPriceForCurrencySettings(sum, "sum");
        }

        internal static void CheckAssignPriceCategoryByCardPermission(IUser user) {
            // All mode: both the guest-card and the card-number permission are needed.
            CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, "assign price category by card number", Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user) {
            CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        internal static void CheckDeleteExternalPaymentPermission(IUser user) {
            CheckPermission(user, "delete external payment item", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
        }

        /// <summary>
        /// Checked in order: active, allowed in the order's restaurant section, and allowed for the
        /// order's service type. An inactive type raises an EntityUsingException; the other two
        /// raise constraint violations with the DiscountOrderIncompatibility reason.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order) {
            if (!discountType.IsActive())
                throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.",
                    discountType.Id, discountType.Name);
            if (!discountType.CanApplyFor(order.RestaurantSection))
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DiscountOrderIncompatibility,
                    "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
                    discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
            if (!discountType.CanApplyFor(order.GetOrderServiceType()))
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DiscountOrderIncompatibility,
                    "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
                    discountType.Id, discountType.Name, order.GetOrderServiceType());
        }

        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber) {
            // The null Type test comes first, because the following checks dereference
            // discountCard.Type.
            if (discountCard.Type == null)
                throw new EntityUsingException(discountCard.Id, $"Cannot add discount by card {discountCard.Card} because it hasn't associated discount type.");
            // The card's type must be a card type and also allow application by card number;
            // failing either test refuses the card.
            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                throw new EntityUsingException(discountCard.Id,
                    String.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                        discountCard.Type.Id, discountCard.Type.Name));
            // Only after the type checks is the supplied number matched against the card through
            // IsMatch.
            if (!discountCard.IsMatch(cardNumber))
                throw new EntityUsingException(discountCard.Id,
                    String.Format("Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id));
        }

        [UsedImplicitly]
        public static void CheckPaymentItemCustomData([CanBeNull] string customData) {
            // customData may be null per its annotation; strings longer than 5000 characters are
            // refused.
            if (customData.NullSafeLength() > 5000)
                throw new ArgumentException("Object to store is too large.", "customData");
        }

        public static void CheckPredefinedPrice(decimal? predefinedPrice) {
            // Null means no predefined price and is accepted. Otherwise the value must lie in
            // 0..9999999999.999999999 inclusive, zero allowed, before the currency-settings check
            // runs.
            if (!predefinedPrice.HasValue) return;
            if (predefinedPrice.Value < 0)
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be negative.");
            if (predefinedPrice.Value > 9999999999.999999999m)
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice,
                    String.Format("Predefined price cannot be greater than {0}", 9999999999.999999999m));
            CheckPriceForCurrencySettings(predefinedPrice.Value, "predefinedPrice");
        }

        #endregion
    }
}
