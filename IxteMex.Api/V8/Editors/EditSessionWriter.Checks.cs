/*
 * Validation guards run before order, combo, item, write-off, reserve and permission edits are
 * applied. Each method reads its arguments, and some also query license, order, price-list,
 * discount or user services. It then returns quietly or throws, usually
 * ConstraintViolationException, or an argument, not-supported, enum or entity-using exception for
 * particular cases. No state is kept between calls. Several checks call each other: price checks
 * end in CheckPriceForCurrencySettings, the banquet check reuses CheckOrderStatusIsNew, and the
 * access and bill-cancellation checks go through CheckPermission. A check must therefore run
 * before the change it guards.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashEmulation;
using Brarovo.CashServer.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Requests;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.Orders;
using Brarovo.CashServer.Services.GiftCards;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Settings;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Data.Brd;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.ComponentModel;
using Brarovo.Framework.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using Permission = Brarovo.Data.Permission;
using Gender = IxteMexApiV8::IxteMex.Api.Data.Brd.Gender;

namespace IxteMex.Api.V8.Editors
{
    using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
    using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;
    // ReSharper disable EntityNameCapturedOnly.Local
    internal sealed partial class EditSessionWriter
    {
        #region Checks
        /// <summary>
        /// Passes when the product cannot take a mark per unit, when the amount is exactly 1, or
        /// when it sells from balance. Otherwise it passes only if the multi-quantity marks license
        /// is active. For example, a per-unit-marked product with amount 2 and no such license
        /// throws, and the message reports 1 as the required amount.
        /// </summary>
        [Pure]
        internal static void CheckProductWithCommodityMarkAmount(IProduct product, decimal amount)
        {
            if (!product.CanSetMarkPerUnit() || amount == 1 || product.UseBalanceForSell)
                return;

            if (Services.License.IsMultiQtyMarksActive)
                return;

            throw new ConstraintViolationException("Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.", product.Name, product.Id, amount, 1);
        }

        /// <summary>
        /// Both amounts are rounded up to whole units, so a change is rejected only when it raises
        /// the number of whole marked units. For example, 1.2 → 1.8 gives ceilings 2 and 2, a
        /// difference of 0, so it passes. 1 → 1.5 gives 1 and 2, so it throws unless the
        /// multi-quantity marks license is active. Any decrease, such as 2 → 1, returns at the
        /// first condition.
        /// </summary>
        [Pure]
        internal static void CheckProductWithCommodityMarkChangedAmount(IProduct product, decimal currentAmount, decimal changedAmount)
        {
            var currentAmountCeil = Math.Ceiling(currentAmount);
            var changedAmountCeil = Math.Ceiling(changedAmount);

            if (!product.CanChangeAmountIfMarked() || currentAmount >= changedAmount || changedAmountCeil - currentAmountCeil <= 0)
                return;

            if (Services.License.IsMultiQtyMarksActive)
                return;

            throw new ConstraintViolationException("Product {0}, id {1} with commodity mark is unable to change amount from {2} to {3}. Add a new item instead.", 
                product.Name, product.Id, currentAmount, changedAmount);
        }

        /// <summary>
        /// Matches combos by Id. An order with no combos at all makes All return true, so the check
        /// throws for it.
        /// </summary>
        public static void CheckOrderContainsCombo(Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo, IBaseOrderBuilder order)
        {
            if (order.Combos.All(c => !c.Id.Equals(combo.Id)))
                throw new ConstraintViolationException($"Order '{order.Id}' does not contain combo '{combo.Id}'.");
        }

        [Pure]
        internal static void CheckComboAmount(int amount)
        {
            // The bounds are inclusive, so 0.001m and 999.999m themselves are
            // accepted.
            if (amount < 0.001m)
                throw new ConstraintViolationException("Combo amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);

            if (amount > 999.999m)
                throw new ConstraintViolationException("Combo amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
        }

        /// <summary>
        /// The range [0, 9999999999.999999999] is inclusive at both ends. The currency-settings
        /// check runs only after the range passes, so an out-of-range price never reaches it.
        /// </summary>
        [Pure]
        internal static void CheckComboPrice(decimal price)
        {
            if ((price < 0) || (price > 9999999999.999999999m))
                throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999.999999999m);

            CheckPriceForCurrencySettings(price, "price");
        }

        /// <summary>
        /// The amount is split into two equal components, and each half must be at least 0.001 and
        /// have no more than three decimal places.
        /// </summary>
        [Pure]
        internal static void CheckSplittedCompoundItemAmount(decimal amount)
        {
            const int splittedCompoundItemAmountRatio = 2;

            var minAmount = amount / splittedCompoundItemAmountRatio;
            var countingComponentAmountPrecision = 3;

            // Example: amount 0.001 gives a half of 0.0005, which is below 0.001 and is rejected
            // here before the precision test.
            if (minAmount < 0.001m)
                throw new ConstraintViolationException("Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.", amount, 0.001m);

            // A half that differs from itself rounded to three places has extra digits. For
            // example, 0.005 gives 0.0025, which rounds to 0.002, so it throws. 1.002 gives 0.501,
            // which is unchanged by rounding, so it passes.
            if (minAmount - Math.Round(minAmount, countingComponentAmountPrecision) != 0)
                throw new ConstraintViolationException("Compound item amount {0} is invalid for two components, because amount of each component has more than {1} decimal places.", amount, countingComponentAmountPrecision);
        }

        /// <summary>
        /// Enum.IsDefined catches integers cast into OrderItemCourse that match no declared member,
        /// such as (OrderItemCourse)99.
        /// </summary>
        [Pure]
        internal static void CheckProductCourse(OrderItemCourse course)
        {
            if (!Enum.IsDefined(typeof(OrderItemCourse), course))
                throw new ArgumentOutOfRangeException(nameof(course), course, "Order item course must be one of the OrderItemCourse enum values");
        }

        /// <summary>
        /// Only OrderItemCourse.None is accepted for delivery orders and fast-food orders. The
        /// delivery test comes first, so an order that is both gets the delivery message.
        /// </summary>
        [Pure]
        internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, [Pure]string productName, [Pure]IBaseOrder order)
        {
            if (order is IDeliveryOrder && course != OrderItemCourse.None)
            {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of type {nameof(IDeliveryOrder)}. " +
                    "Delivery orders don't support cooking courses since all order items should be delivered together.");
            }

            if (order.IsFastFoodOrder() && course != OrderItemCourse.None)
            {
                throw new ConstraintViolationException($"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in FastFood service mode. " +
                                                       "FastFood orders don't support cooking courses since cooking of all order items should start immediately.");
            }
        }

        /// <summary>
        /// Rejects Gender values that are not declared members of the enum, the same way the course
        /// check does.
        /// </summary>
        [Pure]
        internal static void CheckGender(Gender gender)
        {
            if (!Enum.IsDefined(typeof (Gender), gender))
                throw new ArgumentOutOfRangeException(nameof(gender), gender, "Client gender must be one of the Gender enum values");

        }

        /// <summary>
        /// A null comment is allowed. Exactly 255 characters passes, and 256 or more throws, with
        /// the whole comment placed in the message.
        /// </summary>
        [Pure]
        internal static void PreCheckDeletionComment([Pure] string comment)
        {
            if (comment != null && comment.Length > 255)
            {
                throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).", comment, 255);
            }
        }

        /// <summary>
        /// The checks run in a fixed order. First the removal type must be allowed for manual front
        /// use. Next a required reason needs a non-blank comment. Then Account and WriteoffType
        /// must agree, so either there is no account and WriteoffType is None, or there is an
        /// account and WriteoffType is not None. Only after that is the requested write-off option
        /// matched against what the removal type allows.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, [Pure] Brarovo.CashServer.Services.Data.IRemovalType removalType, IUser user)
        {
            if (!removalType.IsAvailableForManualInFront)
                throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);

            var hasRequiredReason = removalType.ReasonRequired;
            if (hasRequiredReason && comment.IsNullOrWhiteSpace())
                throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);

            if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
                throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: account is null, but some write-off types are available.");

            if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
                throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: account is not null, but there is no available write-off type.");

            switch (writeoffOptions.WriteoffType)
            {
                // With no explicit option, a user with an open personal session is still needed
                // when the removal type's only write-off type is exactly Waiter. Any other value
                // passes this case unchecked.
                case WriteoffOptions.Type.None:
                    if (removalType.WriteoffType == WriteoffType.Waiter)
                    {
                        if (user == null)
                            throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, WriteoffType.Waiter);

                        if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                            throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                    }

                    break;

                // Unlike the other cases, this one compares with equality rather than HasFlag, so
                // it passes only when WriteoffType is exactly Cafe.
                case WriteoffOptions.Type.ChargeToAccount:
                    if (removalType.WriteoffType != WriteoffType.Cafe)
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);

                    break;

                // This case and the ones after it test single flags of the removal type's
                // WriteoffType with HasFlag.
                case WriteoffOptions.Type.ChargeToAccountWithoutProductSum:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.ChargeToAccountWithoutProductSum))
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);

                    break;

                case WriteoffOptions.Type.ChargeToAccountWithoutCategoryIncome:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.ChargeToAccountWithoutCategoryIncome))
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);

                    break;

                // A personal-session charge needs three things in this order: the Waiter flag, a
                // non-null user, and an open personal session for that user.
                case WriteoffOptions.Type.ChargeToPersonalSession:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);

                    if (user == null)
                        throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.", removalType.Name, writeoffOptions.WriteoffType);

                    if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                        throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);

                    break;

                // Any WriteoffOptions.Type value that is not handled above is reported with its
                // integer value.
                default:
                    throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// The message shows the current status converted to its API form, next to the one accepted
        /// status.
        /// </summary>
        public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.NEW)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(), OrderStatus.NEW);
        }

        public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.CLOSED)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(), OrderStatus.CLOSED);
        }

        /// <summary>
        /// A printed item that is not yet deleted can be removed here. Unprinted items must use the
        /// ordinary delete method instead. Service items are not supported, and a started time-pay
        /// service must be stopped before it can be deleted.
        /// </summary>
        public static void CheckDeletePrintedOrderItem(IRootOrderItem orderItem)
        {
            if (!orderItem.PrintTime.HasValue)
                throw new ConstraintViolationException("Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.", orderItem.GetName(), orderItem.Id);

            if (orderItem.IsDeleted())
                throw new ConstraintViolationException("Order item product {0} ({1}) has already been deleted and cannot be deleted again.", orderItem.GetName(), orderItem.Id);

            var serviceOrderItem = orderItem as IServiceOrderItem;
            if (serviceOrderItem != null)
                throw new NotSupportedException($"Cannot delete “{serviceOrderItem.GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported.");

            var timePayServiceOrderItem = orderItem as ITimePayServiceOrderItem;
            if (timePayServiceOrderItem != null && timePayServiceOrderItem.IsStarted())
                throw new ConstraintViolationException("Order item product {0} ({1}) is running service. Stop service before deleting.", orderItem.GetName(), orderItem.Id);
        }

        /// <summary>
        /// The currency-settings check runs before the sign and range check, so a value that fails
        /// both is reported by the currency check.
        /// </summary>
        public static void CheckOpenPrice(IProductOrderItem productOrderItem, decimal openPrice)
        {
            CheckPriceForCurrencySettings(openPrice, "openPrice");
            CheckOpenPriceSign(openPrice, productOrderItem);
        }

        /// <summary>
        /// Dishes for purchase mirror the range of ordinary dishes. An ordinary dish accepts 0 to
        /// 9999999999.999999999, and a dish for purchase accepts -9999999999.999999999 to 0. For
        /// example, -5 throws ArgumentOutOfRangeException for an ordinary dish but passes for a
        /// purchase dish. Zero passes for both.
        /// </summary>
        internal static void CheckOpenPriceSign(decimal openPrice, IProductOrderItem productOrderItem)
        {
            if (openPrice < 0 && !productOrderItem.Dish.IsForPurchase)
                throw new ArgumentOutOfRangeException(nameof(openPrice), openPrice, $"The open price value of the order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) must be greater than or equal to zero.");

            if (openPrice > 9999999999.999999999m && !productOrderItem.Dish.IsForPurchase)
                throw new ConstraintViolationException($"Order item price cannot be greater then {9999999999.999999999m}.");

            if (openPrice > 0 && productOrderItem.Dish.IsForPurchase)
                throw new ArgumentOutOfRangeException(nameof(openPrice), openPrice, $"The order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) is for purchase therefore open price value must be less than or equal to zero.");

            if (openPrice < -9999999999.999999999m && productOrderItem.Dish.IsForPurchase)
                throw new ConstraintViolationException($"Order item price cannot be less then {-9999999999.999999999m}.");
        }

        /// <summary>
        /// Shorthand for CheckReserveStatusIs with New as the only accepted status.
        /// </summary>
        public static void CheckReserveStatusIsNew(Brarovo.CashServer.Services.Data.ReserveStatus reserveStatus)
        {
            CheckReserveStatusIs(reserveStatus, Brarovo.CashServer.Services.Data.ReserveStatus.New);
        }

        /// <summary>
        /// Accepts the status when it is among the listed valid statuses and throws otherwise.
        /// </summary>
        public static void CheckReserveStatusIs(Brarovo.CashServer.Services.Data.ReserveStatus reserveStatus, params Brarovo.CashServer.Services.Data.ReserveStatus[] validStatuses)
        {
            if (reserveStatus.NotIn(validStatuses))
                throw new ConstraintViolationException($"Cannot apply changes to reserve with “{reserveStatus}” status.");
        }

        /// <summary>
        /// To become a banquet, the order must be a table-service order, must not be bound to any
        /// reserve (ReserveId equal to Guid.Empty), must be in NEW status, and must have no printed
        /// item. The first two failures throw ArgumentException, and the others throw
        /// ConstraintViolationException.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrder order)
        {
            if (!order.IsTableServiceOrder())
                throw new ArgumentException($"Order of type “{order.GetType()}” cannot be used for banquet.");

            if (order.ReserveId != Guid.Empty)
                throw new ArgumentException($"Order {order.Number} ({order.Id}) is already bound to reserve ({order.ReserveId}). Order cannot be bound to multiple reserves.");

            CheckOrderStatusIsNew(order.Status);

            if (order.Items.Any(item => item.PrintTime != null))
                throw new ConstraintViolationException($"Order {order.Number} ({order.Id}) has printed items. Creating banquet from existing order with printed items is disallowed.");
        }

        /// <summary>
        /// The decision is left to the order service, and this method only turns a negative answer
        /// into an ArgumentException.
        /// </summary>
        internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order)
        {
            if (!Services.Orders.CanEditOrderWithFiscalizationError(order))
                throw new ArgumentException($"Order {order.Number} ({order.Id}) cannot be edited. The fiscalization of the order failed or was interrupted.");
        }


        /// <summary>
        /// Open means NEW or BILL. CLOSED and DELETED orders are rejected.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
        {
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.",
                    orderStatus.ToApiOrderStatus(), OrderStatus.NEW, OrderStatus.BILL);
        }

        /// <summary>
        /// Widens the open check to also accept CLOSED.
        /// </summary>
        public static void CheckOrderStatusIsOpenOrClosed(OrderStatus orderStatus)
        {
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED))
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”, “{2}”or “{3}”.",
                    orderStatus.ToApiOrderStatus(), OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED);
        }

        /// <summary>
        /// Every status except DELETED passes.
        /// </summary>
        public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus)
        {
            if (orderStatus == OrderStatus.DELETED)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
        }

        /// <summary>
        /// Zero passes. Negative sums are rejected before the currency-settings check runs.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum)
        {
            if (paymentSum < 0)
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            CheckPriceForCurrencySettings(paymentSum, "paymentSum");
        }

        /// <summary>
        /// Applies only when the order's bill was cancelled without confirmation. When an item or
        /// choice-binding entry is given, only that one is tested, through whichever branch of the
        /// Either it holds. When it is null, every included item and its included children are
        /// scanned. Any flagged entry requires CAN_CANCEL_BILL.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item)
        {
            if (order.BillCancelledWithoutConfirmation)
            {
                bool hasWithoutConfirmationItems = item != null ? item.Case(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation()) : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation());
                if (hasWithoutConfirmationItems)
                    CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            }
        }

        /// <summary>
        /// Like the check above, but a flagged entry only needs CAN_CANCEL_BILL when its
        /// recalculated result sum differs from its confirmed result sum. Callers can pass prices,
        /// discounts and taxes they already have, to avoid computing them again.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user, IOrderPrices orderPrices = null, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> discounts = null, IOrderTaxes orderTaxes = null)
        {
            if (order.BillCancelledWithoutConfirmation)
            {
                // The computations run in this order because discounts need the prices, and taxes
                // need both prices and discounts.
                orderPrices = orderPrices ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
                discounts = discounts ?? ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                orderTaxes = orderTaxes ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);

                // Round discounts are left out of the discount list used to recalculate each
                // entry's result sum. The query is deferred, so Any below stops recalculating at
                // the first entry whose sum changed.
                var éligibleChanges = from entry in Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren())
                    where entry.BillCancelledWithoutConfirmation()
                    let calculatedResultSum = Services.Orders.GetOrderEntryResultSum(entry, order, orderPrices, (discounts.Where(d => !d.IsRoundDiscount())).ToList(), orderTaxes)
                    where entry.ConfirmedResultSum != calculatedResultSum
                    select entry;

                if (éligibleChanges.Any())
                    CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            }
        }

        /// <summary>
        /// The first matching branch decides the permission. Delivery orders need
        /// CAN_EDIT_DELIVERY. Reserve or banquet orders without a waiter need CAN_EDIT_RESERVES. A
        /// user who is not the waiter, in a section where waiters cannot open others' orders, needs
        /// CAN_ACCESS_OTHERS_TABLES. Every other case passes both CAN_HAVE_ORDERS and
        /// CAN_ACCESS_OTHERS_TABLES with PermissionsCheckMode.All.
        /// </summary>
        public static void CheckOrderAccessPermissions([Pure]IBaseOrder order, IUser user)
        {
            if (order is IDeliveryOrder)
            {
                CheckPermission(user, "edit delivery orders", Permission.CAN_EDIT_DELIVERY);
            }
            else if (order.ReserveId != Guid.Empty && order.Waiter == null)
            {
                CheckPermission(user, "edit reserve or banquet orders", Permission.CAN_EDIT_RESERVES);
            }
            else if (user != order.Waiter && !order.RestaurantSection.WaiterCanOpenOthersOrders)
            {
                CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
            }
            else
            {
                CheckPermission(user, PermissionsCheckMode.All, "edit orders", Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
            }
        }

        /// <summary>
        /// The reserve and banquet counterpart of the access checks above, requiring
        /// CAN_EDIT_RESERVES.
        /// </summary>
        internal static void CheckReserveEditPermission(IUser user)
        {
            CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
        }

        /// <summary>
        /// Single-permission overload that forwards with PermissionsCheckMode.Any. The action text
        /// is used to describe what the permission is needed for.
        /// </summary>
        internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission)
        {
            CheckPermission(user, PermissionsCheckMode.Any, actionPermissionNeededFor, permission);
        }
        #endregion
    }
    // ReSharper restore EntityNameCapturedOnly.Local
}
