/*
 * Holds the static guard checks for the edit session writer, validating orders, reserves,
 * deliveries, payment types, amounts, prices, write-off options and user permissions. Each check
 * keeps no state and returns nothing: it either returns normally or throws a domain exception such
 * as ConstraintViolationException, EntityUsingException, EntityModifiedException or
 * PermissionDeniedException, or an argument exception. Several checks build on others. The banquet
 * check reuses the order-status check, and combo price and payment sum both end in the shared
 * currency-settings price check. Every permission rule ends in one of the CheckPermission
 * overloads, which format the failure message from the permission local names.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMex.Api.V5.Extensions;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ApiOrderStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.OrderStatus;
using IReserve = Brarovo.CashServer.Services.Data.IReserve;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;

namespace IxteMex.Api.V5.Editors {
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Passes only when the reserve's table collection and the order's table collection compare
        /// equal with !=. The failure message lists both sides' table numbers and ids as
        /// comma-joined strings for diagnosis.
        /// </summary>
        private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrderBuilder order) {
            if(reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }
            if(order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if(reserve.ReservedTables != order.Tables) {
                throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
                    reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)),
                    order.Number, order.Id, string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
            }
        }

        /// <summary>
        /// Runs four checks in a fixed order, so the first failing rule decides the exception:
        /// deleted, then disabled (allowHidden lets hidden types count as enabled), then not valid
        /// for orders at all, then incompatible with this order kind. A delivery builder and any
        /// other order are told apart only by the IDeliveryOrderBuilder type test.
        /// </summary>
        internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrderBuilder order, bool allowHidden = false) {
            if(paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            if(order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if(paymentType.Deleted) {
                throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);
            }
            if(!Services.Payment.IsEnabled(paymentType, allowHidden)) {
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);
            }
            if(!Brarovo.CashServer.Services.ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType)) {
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.", paymentType.Name, paymentType.Id);
            }
            if(!Brarovo.CashServer.Services.ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrderBuilder)) {
                throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ",
                    order.Id, paymentType.Name, paymentType.Id);
            }
        }

        /// <summary>
        /// Only Unconfirmed and New delivery statuses allow the change. propertyName is used only
        /// in the message, and order and its Delivery are dereferenced without a null check.
        /// </summary>
        internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName) {
            if(order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New)) {
                throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
            }
        }

        /// <summary>
        /// Same idea as the Unconfirmed/New check but with a caller-chosen status list. The message
        /// joins the allowed statuses with commas, e.g. passing New and Unconfirmed yields "only if
        /// delivery is in New,Unconfirmed".
        /// </summary>
        internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName, params DeliveryStatus[] statuses) {
            if(order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if(statuses == null) {
                throw new ArgumentNullException(nameof(statuses));
            }
            if(order.Delivery.Status.NotIn(statuses)) {
                throw new EntityUsingException(order.Id, "Can change property " + propertyName + " only if delivery is in " + string.Join(",", statuses));
            }
        }

        /// <summary>
        /// Optimistic concurrency check for stubs of existing entities: only entities that
        /// implement IVersionedEntity are checked, and any other entity passes untouched. The
        /// stored front entity is loaded by id and its SyncRevision must equal the revision the
        /// stub was built from. A mismatch means the entity changed since the client read it and
        /// raises EntityModifiedException carrying the current revision.
        /// </summary>
        internal static void CheckExistingEntityStub<TFrontEntity>(IxteMexApiV5::IxteMex.Api.V5.Data.Common.IEntity entity) 
            where TFrontEntity : class, ISynchronizedFrontEntity {
            if(entity is IxteMexApiV5::IxteMex.Api.V5.Data.Common.IVersionedEntity stub) {
                TFrontEntity realEntity = Services.FrontEntities.Get<TFrontEntity>(entity.Id);
                if(realEntity.SyncRevision != stub.Revision) {
                    throw new EntityModifiedException(stub, realEntity.SyncRevision);
                }
            }
        }

        /// <summary>
        /// A new-entity stub is usable only inside the edit session that created it and only by a
        /// later action. For example, a stub created by action 3 fails when action 3 itself refers
        /// to it (3 &gt;= 3) and passes from action 4 on.
        /// </summary>
        internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber) {
            if(entityStub.SessionNumber != sessionNumber) {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
            }
            if(entityStub.ActionNumber >= actionNumber) {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
            }
        }

        /// <summary>
        /// Accepts amounts from 0.001 to 999.999 inclusive with at most three decimal places.
        /// </summary>
        internal static void CheckProductAmount(decimal amount) {
            if(amount < 0.001m) {
                throw new ConstraintViolationException("Product amount {0} is too small, it cannot be less than {1}.", 
                    amount, 0.001m);
            }
            if(amount > 999.999m) {
                throw new ConstraintViolationException("Product amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
            }
            // Rounding to three places leaves a nonzero remainder only when a fourth or later
            // decimal digit is set: 2.5004 rounds to 2.500, leaving 0.0004, which throws. 1.5000
            // rounds to 1.500, leaving 0, which passes.
            if(amount - Math.Round(amount, 3) != decimal.Zero) {
                throw new ConstraintViolationException("Product amount {0} has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// amount is an int compared with decimal bounds, so the effective range is 1 to 999: 0 is
        /// below 0.001 and fails, and 1000 is above 999.999 and fails. No decimal-place check is
        /// needed for integers.
        /// </summary>
        internal static void CheckComboAmount(int amount) {
            if(amount < 0.001m) {
                throw new ConstraintViolationException(
                    "Combo amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
            }
            if(amount > 999.999m) {
                throw new ConstraintViolationException(
                    "Combo amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
            }
        }

        internal static void CheckComboPrice(decimal price) {
            // Both ends of the range are inclusive, so a price of zero is accepted. The range
            // check comes before the currency-settings check, so out-of-range prices never reach
            // the currency check.
            if(price < decimal.Zero || price > 9999999999999999999m) {
                throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999999999999m);
            }
            CheckPriceForCurrencySettings(price, "price");
        }

        /// <summary>
        /// Validates an amount that will be split into two equal components, checking the half
        /// rather than the whole. For 0.001 the half is 0.0005, below the minimum, so it throws.
        /// For 0.003 the half is 0.0015, which rounds to 0.002 and leaves a remainder, so it
        /// throws. 0.004 gives 0.002 and passes. No upper bound is checked here.
        /// </summary>
        internal static void CheckSplittedCompoundItemAmount(decimal amount) {
            decimal quantityAfterSplit = amount / 2;
            if(quantityAfterSplit < 0.001m) {
                throw new ConstraintViolationException("Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.",
                    amount, 0.001m);
            }
            if(quantityAfterSplit - Math.Round(quantityAfterSplit, 3) != decimal.Zero) {
                throw new ConstraintViolationException("Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.", amount);
            }
        }

        internal static void CheckProductCourse(OrderItemCourse course) {
            // Don't check equality of value with null because parameter cannot be nullable
            if(!Enum.IsDefined(typeof(OrderItemCourse), course)) {
                throw new ArgumentOutOfRangeException(
                    nameof(course), course, 
                    "Order item course must be one of the OrderItemCourse enum values");
            }
        }

        internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, string productName, IBaseOrder order) {
            // Delivery orders are checked before fast-food mode, so a delivery order with a
            // non-Hot course always reports the delivery message. In both cases only the Hot
            // course is allowed.
            if(order is IDeliveryOrder && course != OrderItemCourse.Hot) {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of " +
                    "type DeliveryOrder. Delivery orders don't support cooking courses since all order items " +
                    "should be delivered together.");
            }

            if(order.IsFastFoodOrder() && course != OrderItemCourse.Hot) {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in " +
                    "FastFood service mode. FastFood orders don't support cooking " +
                    "courses since cooking of all order items should start immediately.");
            }
        }

        internal static void CheckGender(IxteMexApiV5::IxteMex.Api.V5.Data.Brd.Gender gender) {
            // Don't check equality of value with null because parameter cannot be nullable
            if(!Enum.IsDefined(typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Brd.Gender), gender)) {
                throw new ArgumentOutOfRangeException(
                    nameof(gender), gender, 
                    "Client gender must be one of the Gender enum values");
            }
        }

        internal static void PreCheckDeletionComment(string comment) {
            // A null comment is allowed. A comment of exactly 255 characters passes and 256 fails.
            if(comment != null && comment.Length > 255) {
                throw new ConstraintViolationException(
                    "Length of order item deletion comment („{0}“) is greater than max comment length ({1}).",
                    comment, 255);
            }
        }

        /// <summary>
        /// The removal type's own fields are validated before the requested option. The type must
        /// be available for manual use, must have a non-blank comment when a reason is required,
        /// and must have an account exactly when its write-off type is not None. Only after that is
        /// the chosen write-off option matched against what the removal type allows.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user) {
            if(!removalType.IsAvailableForManualInFront) {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);
            }
            if(removalType.ReasonRequired && comment.IsNullOrWhiteSpace()) {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
            }
            if(removalType.Account == null && removalType.WriteoffType != Brarovo.CashServer.Services.Data.WriteoffType.None) {
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is null, but some write-off types are available.");
            }
            if(removalType.Account != null && removalType.WriteoffType == Brarovo.CashServer.Services.Data.WriteoffType.None) {
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is not null, but there is no available write-off type.");
            }
            switch(writeoffOptions.WriteoffType) {
                case WriteoffOptions.Type.DoNotSet:
                    // With no option chosen, a user is demanded only when the removal type's
                    // write-off type equals User exactly. A combination of User with other flags
                    // does not enter this branch, and then no user is required.
                    if(removalType.WriteoffType == Brarovo.CashServer.Services.Data.WriteoffType.User) {
                        if(user == null) {
                            throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, Brarovo.CashServer.Services.Data.WriteoffType.User);
                        }
                        if(!Brarovo.CashServer.Services.ServiceFactory.Instance.Users.HasPersonalSession(user)) {
                            throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                        }
                    }
                    break;
                case WriteoffOptions.Type.NoWriteoff:
                    if(removalType.WriteoffType != Brarovo.CashServer.Services.Data.WriteoffType.None) {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                case WriteoffOptions.Type.BusinessAccount:
                    // BusinessAccount, UserAccountDefault and UserAccountSelected are tested as
                    // flags, so a removal type that allows several write-off kinds accepts each of
                    // them. The mapping is Cafe, Waiter and User respectively.
                    if(!removalType.WriteoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.Cafe)) {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                case WriteoffOptions.Type.UserAccountDefault:
                    if(!removalType.WriteoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.Waiter)) {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                case WriteoffOptions.Type.UserAccountSelected:
                    if(!removalType.WriteoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.User)) {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
                    }
                    // An explicitly selected user account also needs that user to have an open
                    // personal session, the same rule as the DoNotSet branch uses.
                    if(user == null) {
                        throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.", removalType.Name, writeoffOptions.WriteoffType);
                    }
                    if(!Brarovo.CashServer.Services.ServiceFactory.Instance.Users.HasPersonalSession(user)) {
                        throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                    }
                    break;
                default:
                    // Any WriteoffOptions.Type value outside the handled cases, such as an integer
                    // cast to the enum, ends here.
                    throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        public static void CheckOrderStatusIsNew(OrderStatus orderStatus) {
            // The message shows the status converted to its API form so clients see their own
            // status names.
            if(orderStatus != OrderStatus.NEW) {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Items can be changed only in order with status “{1}”.", orderStatus.ToApiOrderStatus(), ApiOrderStatus.New);
            }
        }

        /// <summary>
        /// The "new" reserve state is New.
        /// </summary>
        public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus) {
            // Delegates to the general check with New as the single allowed status.
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// The message names only the rejected status and not the allowed ones.
        /// </summary>
        public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses) {
            if(reserveStatus.NotIn(validStatuses)) {
                throw new ConstraintViolationException($"Cannot apply changes to reserve with “{reserveStatus}” status.");
            }
        }

        /// <summary>
        /// Checks run in order: the order must be table-service, must not yet be bound to a reserve
        /// (Guid.Empty means unbound), must be in NEW status, and must have no printed items. The
        /// first two failures are ArgumentException and the later ones
        /// ConstraintViolationException.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrderBuilder order) {
            if(!order.IsTableServiceOrder()) {
                throw new ArgumentException($"Order of type “{order.GetType()}” cannot be used for banquet.");
            }
            if(order.ReserveId != Guid.Empty) {
                throw new ArgumentException($"Order {order.Number} ({order.Id}) is already bound to reserve ({order.ReserveId}). Order cannot be bound to multiple reserves.");
            }
            CheckOrderStatusIsNew(order.Status);
            // Any item with a PrintTime set blocks the conversion, even if all other items are
            // unprinted.
            if(order.Items.Any(item => item.PrintTime != null)) {
                throw new ConstraintViolationException($"Order {order.Number} ({order.Id}) has printed items. Creating banquet from existing order with printed items is disallowed.");
            }
        }

        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus) {
            // Open means NEW or BILL. Any other status rejects changes.
            if(orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL)) {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Items can be changed only in order with status “{1}” or “{2}”.", 
                    orderStatus.ToApiOrderStatus(), ApiOrderStatus.New, ApiOrderStatus.Bill);
            }
        }

        public static void CheckPaymentSum(decimal paymentSum) {
            // Zero is a valid payment sum, while negative sums are rejected before the currency
            // check runs.
            if(paymentSum < 0) {
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            }
            CheckPriceForCurrencySettings(paymentSum, "paymentSum");
        }

        /// <summary>
        /// Does nothing unless the order's bill was cancelled without confirmation. When item is
        /// given, only that root item or choice-binding entry is tested. Otherwise every included
        /// item and its nested children are scanned, and any affected entry triggers the
        /// CAN_CANCEL_BILL requirement.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(
            IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item = null) {
            if(order.BillCancelledWithoutConfirmation) {
                var editsItem = item != null
                    ? item.Case(
                        rootOrderItem => rootOrderItem.BillCancelledWithoutConfirmation(),
                        choiceBindingEntry => choiceBindingEntry.BillCancelledWithoutConfirmation())
                    : Services.Orders.GetIncludedItems(order)
                        .SelectMany(i => i.WithIncludedChildren())
                        .Any(e => e.BillCancelledWithoutConfirmation());

                if(editsItem) {
                    CheckPermission(user, "Access denied. User must have {0} permission to edit orders which bill " +
                       "cancelled without confirmation.", Brarovo.Data.Permission.CAN_CANCEL_BILL);
                }
            }
        }

        /// <summary>
        /// Variant that demands CAN_CANCEL_BILL only when an affected entry's recalculated result
        /// sum differs from its confirmed one, so edits that leave sums unchanged need no extra
        /// permission. Prices and discounts are computed only when the caller does not supply them,
        /// and taxes are always computed from them.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(
            IBaseOrder order,
            IUser user,
            IOrderPrices orderPrices = null,
            IReadOnlyCollection<IAppliedDiscountItem> discounts = null) {
            if(order.BillCancelledWithoutConfirmation) {
                orderPrices = orderPrices ?? Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                discounts = discounts
                    ?? Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices)
                        .ToList();
                var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
                foreach(var entry in Services.Orders.GetIncludedItems(order)
                    .SelectMany(i => i.WithIncludedChildren())
                    .Where(e => e.BillCancelledWithoutConfirmation())) {
                    var resultPrice = Services.Orders.GetOrderEntryResultSum(
                        entry,
                        order,
                        orderPrices,
                        discounts.Where(d => !d.IsRoundDiscount()).ToList(),
                        orderTaxes);
                    if(entry.ConfirmedResultSum != resultPrice) {
                        CheckPermission(user, "Access denied. User must have {0} permission to edit orders which bill " +
                           "cancelled without confirmation.", Brarovo.Data.Permission.CAN_CANCEL_BILL);
                        // CheckPermission throws when permission is missing, so reaching this line
                        // means the user has it. One passing check covers all remaining entries,
                        // and the scan stops.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Branches are tried in order and exactly one permission rule applies. Delivery orders
        /// need CAN_EDIT_DELIVERY. Reserve-bound orders without a waiter (banquets) need
        /// CAN_EDIT_RESERVES. Another waiter's order in a section that forbids opening others'
        /// orders needs CAN_ACCESS_OTHERS_TABLES. In every other case the user needs at least one
        /// of CAN_HAVE_ORDERS or CAN_ACCESS_OTHERS_TABLES.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user) {
            if(order is IDeliveryOrderBuilder) {
                CheckPermission(user, "Access denied. User must have {0} permission to edit delivery orders.",
                    Brarovo.Data.Permission.CAN_EDIT_DELIVERY);
            } else if(order.ReserveId != Guid.Empty && order.Waiter == null) {
                CheckPermission(user, "Access denied. User must have {0} permission to edit banquet orders.",
                    Brarovo.Data.Permission.CAN_EDIT_RESERVES);
            } else if(order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders) {
                CheckPermission(user, "Access denied. User must have {0} permission to edit orders of other " +
                   "users.", Brarovo.Data.Permission.CAN_ACCESS_OTHERS_TABLES);
            } else {
                CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "Access denied. User must have {0} or " +
                    "{1} permission to edit orders.",
                    Brarovo.Data.Permission.CAN_HAVE_ORDERS, Brarovo.Data.Permission.CAN_ACCESS_OTHERS_TABLES);
            }
        }

        /// <summary>
        /// A single permission covers both reserves and banquets.
        /// </summary>
        internal static void CheckReserveEditPermission(IUser user) {
            CheckPermission(user, "Access denied. User must have {0} permission to edit reserves and banquets.", Brarovo.Data.Permission.CAN_EDIT_RESERVES);
        }

        /// <summary>
        /// Single-permission shortcut that uses All mode, which for one permission simply means the
        /// user must hold it.
        /// </summary>
        internal static void CheckPermission(IUser user, string messageFormat, Brarovo.Data.Permission permission) {
            CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, messageFormat, permission);
        }

        /// <summary>
        /// messageFormat placeholders are filled with the permissions' local names in the order
        /// given, so {0} is the first permission and {1} the second. With mode Any, holding one of
        /// the permissions is enough, and with mode All every one is required.
        /// </summary>
        private static void CheckPermission(IUser user, Brarovo.CashServer.Services.PermissionsCheckMode checkMode, string messageFormat, params Brarovo.Data.Permission[] permissions) {
            if(!user.Allowed(checkMode, permissions)) {
                var messageArguments = permissions.Select(p => p.LocalName).ToArray();
                throw new PermissionDeniedException(string.Format(messageFormat, messageArguments));
            }
        }

        /// <summary>
        /// Builds the action list from the runtime type names of the actions, joined with ", ", so
        /// the error names the edit actions that needed the permission.
        /// </summary>
        private static void CheckPermission(IUser user, Brarovo.Data.Permission permission, IEnumerable<IEditActionBase> actions) {
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        /// <summary>
        /// Unlike the format-based overloads, the message is built by concatenation from the action
        /// description and the permission's local name.
        /// </summary>
        internal static void CheckPermission(IUser user, Brarovo.Data.Permission permission, string actions) {
            if(!user.Allowed(permission)) {
                throw new PermissionDeniedException("Actions " + actions + " require permission " + permission.LocalName + ".");
            }
        }

        /// <summary>
        /// Accepts whole modifier amounts from 1 to 99 inclusive, and zero and negatives fail the
        /// first test.
        /// </summary>
        internal static void PreCheckModifierAmount(int amount) {
            if(amount <= decimal.Zero) {
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Modifier amount must be greater than zero.");
            }
            if(amount > 99) {
                throw new ArgumentOutOfRangeException(nameof(amount), amount, string.Format("Modifier amount cannot be greater than {0}.", 99));
            }
        }
    }
}
