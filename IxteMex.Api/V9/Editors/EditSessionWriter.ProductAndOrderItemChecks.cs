/*
 * Validation helpers for the edit session writer; each one tests a single rule and throws as soon
 * as the rule is broken, otherwise it returns without side effects. One instance method reads the
 * session's cached changed orders and reserves and pairs them up for cross-checks. The remaining
 * methods are static and look only at their arguments, sometimes also consulting restaurant setup,
 * payment services, user sessions or the license through Services and ServiceFactory.Instance.
 * Within each method the checks run top to bottom, so the first broken rule decides which
 * exception type and message the caller gets.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Extensions;
using Gender = IxteMexApiV9::IxteMex.Api.Data.Brd.Gender;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IVersionedEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IVersionedEntity;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;

namespace IxteMex.Api.V9.Editors {
    /// <summary>
    /// This module is responsible for modifying external objects. Objects passed to its methods are converted to internal objects and delegated.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region Checks

        /// <summary>
        /// Collects order–reserve pairs from both sides of the link, so a change to only the order
        /// or only the reserve still has its counterpart checked. Guid.Empty on ReserveId or
        /// OrderId means there is no link, and such entities are skipped. The loop throws on the
        /// first pair that violates a rule.
        /// </summary>
        private void CheckReserveWithOrdersConstraints()
        {
            // Check for valid guests amount between orders and their reserves
            var ordersWithReserves =
                from order in context.CachedEntities.ChangedOrders
                where order.ReserveId != Guid.Empty
                select new {Order = order, Reserve = GetReserve(context.CachedEntities, order.ReserveId)};
            // Mirrors the first query from the reserve side: changed reserves that point to an
            // order, paired with that order looked up from the same cache.
            var reservesWithOrders =
                from reserve in context.CachedEntities.ChangedReserves
                where reserve.OrderId != Guid.Empty
                select new {Order = GetOrder(context.CachedEntities, reserve.OrderId), Reserve = reserve};
            // Union removes duplicate pairs. Anonymous types compare by their Order and Reserve
            // values, so a pair found by both queries is checked only once when both sides compare
            // equal.
            foreach (var pair in ordersWithReserves.Union(reservesWithOrders))
            {
                // Guests are checked before tables, so when both differ the caller sees the
                // guests-count mismatch first.
                CheckReserveGuestsCorrespondsToOrderGuests(pair.Reserve, pair.Order);
                CheckReserveTableCorrespondsToOrderTable(pair.Reserve, pair.Order);
            }
        }

        /// <summary>
        /// The reserve's GuestsCount must equal the order's InitialGuestsAmount. For example, a
        /// reserve for 4 guests linked to an order with 3 throws, and the message shows both
        /// numbers and both ids.
        /// </summary>
        private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrder order)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (reserve.GuestsCount != order.InitialGuestsAmount)
            {
                throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. " +
                    "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.", 
                    reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
            }
        }

        /// <summary>
        /// When the reserved tables and the order's tables differ, the message lists each side
        /// twice, first by table numbers and then by table ids, with each list joined by commas,
        /// e.g. tables 5 and 7 appear as "5,7".
        /// </summary>
        private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrder order)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (reserve.ReservedTables != order.Tables)
            {
                throw new ConstraintViolationException(
                    "Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
                    reserve.Number,
                    reserve.Id,
                    string.Join(",", reserve.ReservedTables.Select(t => t.Num)),
                    string.Join(",", reserve.ReservedTables.Select(t => t.Id)),
                    order.Number,
                    order.Id,
                    string.Join(",", order.Tables.Select(t => t.Num)),
                    string.Join(",", order.Tables.Select(t => t.Id)));
            }
        }

        /// <summary>
        /// Runs four payment type checks in this order: not deleted, enabled, usable for orders,
        /// compatible with this kind of order. The first three all throw with reason
        /// PaymentTypeIsDisabled, and only the message tells them apart. The compatibility failure
        /// carries no reason code. allowHidden defaults to false and is passed unchanged to the
        /// enabled check.
        /// </summary>
        internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrder order, bool allowHidden = false)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentType.Deleted)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.PaymentTypeIsDisabled,
                    "Payment type {0} ({1}) is deleted.",
                    paymentType.Name, paymentType.Id);
            }
            if (!Services.Payment.IsEnabled(paymentType, allowHidden: allowHidden))
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.PaymentTypeIsDisabled,
                    "Using payment type {0} ({1}) is disabled.",
                    paymentType.Name, paymentType.Id);
            }
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.PaymentTypeIsDisabled,
                    "Using payment type {0} ({1}) is disabled for orders.",
                    paymentType.Name, paymentType.Id);
            }
            // Compatibility receives only whether the order is a delivery order, not the order
            // itself, so the result depends on the payment type and that one flag.
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder))
            {
                throw new ConstraintViolationException(
                    "Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
            }
        }

        /// <summary>
        /// Allows a property change only while the delivery status is Unconfirmed or New. Any other
        /// status throws EntityUsingException for the order id. propertyName is used only in the
        /// message.
        /// </summary>
        internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder order, string propertyName)
        {
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
            {
                throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
            }
        }

        /// <summary>
        /// General form of the status gate above, with the allowed statuses supplied by the caller.
        /// Null order or null statuses throw ArgumentNullException before the status is read, and
        /// the error message lists the allowed statuses separated by commas.
        /// </summary>
        internal static void CheckDeliveryInSelectedStatuses(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder order, string propertyName, params Brarovo.CashServer.Services.Data.DeliveryStatus[] statuses)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (statuses == null)
            {
                throw new ArgumentNullException("statuses");
            }
            if (order.Delivery.Status.NotIn(statuses))
            {
                throw new EntityUsingException(order.Id, "Can change property " + propertyName + " only if delivery is in " + string.Join(",", statuses));
            }
        }

        /// <summary>
        /// Optimistic concurrency check for entities that already exist. Only entities that
        /// implement the versioned interface are compared, and any other entity passes unchecked.
        /// The revision carried by the caller's entity must match the front entity's LocalRevision.
        /// For example, an entity sent with revision 5 while the front holds 6 throws
        /// EntityModifiedException, which carries 6.
        /// </summary>
        internal static void CheckExistingEntityStub<TFrontEntity>(IxteMexApiV9::IxteMex.Api.Data.Common.IEntity entity) 
            where TFrontEntity : class, IFrontEntity
        {
            var ve = entity as IVersionedEntity;
            if (ve != null) // If an entity has Revision property, the entity belongs to front. Check whether its modification is allowed.
            {
                var frontEntity = Services.FrontEntities.Get<TFrontEntity>(ve.Id);
                if (frontEntity.LocalRevision != ve.Revision)
                {
                    throw new EntityModifiedException(ve, frontEntity.LocalRevision);
                }
            }
        }

        /// <summary>
        /// A new-entity stub is usable only in the edit session that created it, and only by a
        /// later action. A stub created at action 3 may be used at action 4, but using it at action
        /// 3 itself fails, because the comparison is &gt;=.
        /// </summary>
        internal static void CheckNewEntityStub(IxteMexApiV9::IxteMex.Api.Editors.Stubs.NewEntityStub entityStub, int sessionNumber, int actionNumber)
        {
            if (entityStub.SessionNumber != sessionNumber)
            {
                throw new EntityStubUsingException(string.Format("Entity {0} was created in another edit session.", entityStub.GetType().FullName));
            }
            if (entityStub.ActionNumber >= actionNumber)
            {
                throw new EntityStubUsingException(string.Format("Entity {0} was used before creation.", entityStub.GetType().FullName));
            }
        }

        /// <summary>
        /// A valid product amount lies in [0.001, 999.999] with at most three decimals. Zero and
        /// negative amounts fail the first test. For 1.2345, Math.Round to 3 places gives 1.234,
        /// the difference 0.0005 is not zero, and the amount is rejected. 1.25 passes all three
        /// tests.
        /// </summary>
        internal static void CheckProductAmount(decimal amount)
        {
            if (amount < 0.001m)
            {
                throw new ConstraintViolationException("Product amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
            }
            if (amount > 999.999m)
            {
                throw new ConstraintViolationException("Product amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
            }
            if (amount - Math.Round(amount, 3) != 0)
            {
                throw new ConstraintViolationException("Product amount {0} has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// Whole amounts always pass, since for example 3.000m % 1 is 0. A fractional amount is
        /// rejected when the restaurant mode is DENIED. In WEIGHT_ONLY mode it is rejected only for
        /// products whose UseBalanceForSell is false. Any other mode accepts fractions.
        /// </summary>
        internal static void CheckProductFractionalAmount(IProduct product, decimal amount)
        {
            var fractionalProductAmountMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;

            if (amount % 1 == 0)
            {
                // integer amount
                return;
            }

            // amount is fractional
            if (fractionalProductAmountMode == FractionalProductAmountMode.DENIED)
            {
                throw new ConstraintViolationException("Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1}.",
                    amount, FractionalProductAmountMode.DENIED);
            }

            if (fractionalProductAmountMode == FractionalProductAmountMode.WEIGHT_ONLY && product.UseBalanceForSell == false)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1} and product is not sold by weight.",
                    amount, FractionalProductAmountMode.WEIGHT_ONLY);
            }
        }

        /// <summary>
        /// Rejects the product, with reason ProductNotSupportsCommodityMarks, when it cannot take a
        /// commodity mark.
        /// </summary>
        internal static void CheckProductCanSetMark(IProduct product)
        {
            if (!product.CanSetMark())
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductNotSupportsCommodityMarks,
                    "Product {0}, id {1} can not set commodity mark.", product.Name, product.Id);
            }
        }
        
        /// <summary>
        /// For products that accept marks, every code collection passes. Otherwise the collection
        /// is rejected only if some code has the MarkingCode bit set in its Flags. Codes without
        /// that bit, and an empty collection, pass.
        /// </summary>
        internal static void CheckProductCanSetMarkingCodes(IProduct product, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode> codes)
        {
            if (product.CanSetMark())
            {
                return;
            }
            // products that don't support commodity marks do not currently support other codes as well
            if (codes.Any(code => (code.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags.MarkingCode) != 0))
            {
                // be more descriptive with error message if codes flags themselves seem malformed
                // (this should be enforced in C# API, but third-party code might still try to bypass it)
                throw new ConstraintViolationException($"Product \"{product.Name}\" does not support marking codes, but one or more codes have the MarkingCode flag.");
            }
        }

        /// <summary>
        /// Throws only when all of these hold: the product is marked per unit, the amount is not
        /// exactly 1, the product is not sold by weight, and the multi-quantity marks license is
        /// off. For example, amount 2 of a per-unit-marked piece product fails without that
        /// license, while amount 1 or a weighed product passes. The cheaper product tests run
        /// before the license lookup.
        /// </summary>
        internal static void CheckProductWithCommodityMarkAmount(IProduct product, decimal amount)
        {
            if (!(product.CanSetMarkPerUnit() && amount != 1 && !product.UseBalanceForSell))
            {
                return;
            }

            if (Services.License.IsMultiQtyMarksActive)
            {
                return;
            }

            throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductNotSupportsCommodityMarks,
                "Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.",
                product.Name, product.Id, amount, 1m);
        }

        /// <summary>
        /// Applies only when CanChangeAmountIfMarked is true and the amount grows. Growth is
        /// allowed while it stays within the same whole unit after rounding up. Going from 1.2 to
        /// 1.8 gives ceilings 2 and 2, a difference of 0, so it passes. Going from 1.8 to 2.1 gives
        /// 2 and 3, which throws unless the multi-quantity marks license is active.
        /// </summary>
        internal static void CheckProductWithCommodityMarkChangedAmount(IProduct product, decimal currentAmount, decimal changedAmount)
        {
            var currentAmountTrunc = Math.Ceiling(currentAmount);
            var changedAmountTrunc = Math.Ceiling(changedAmount);
            if (!product.CanChangeAmountIfMarked() || currentAmount >= changedAmount ||
                changedAmountTrunc - currentAmountTrunc <= 0)
            {
                return;
            }

            if (Services.License.IsMultiQtyMarksActive)
            {
                return;
            }

            throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductNotSupportsCommodityMarks,
                "Product {0}, id {1} with commodity mark is unable to change amount from {2} to {3}. Add a new item instead.",
                product.Name, product.Id, currentAmount, changedAmount);
        }

        /// <summary>
        /// Matches combos by Id only. An order with no combos makes All return true, so the check
        /// throws.
        /// </summary>
        public static void CheckOrderContainsCombo(Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo, IBaseOrderBuilder order)
        {
            if (order.Combos.All(c => !c.Id.Equals(combo.Id)))
            {
                throw new ConstraintViolationException($"Order '{order.Id}' does not contain combo '{combo.Id}'.");
            }
        }
        
        /// <summary>
        /// The bounds are decimals but the amount is an int, so in effect only amounts from 1 to
        /// 999 pass. Zero and negative values fail the first test.
        /// </summary>
        internal static void CheckComboAmount(int amount)
        {
            if (amount < 0.001m)
            {
                throw new ConstraintViolationException("Combo amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
            }
            if (amount > 999.999m)
            {
                throw new ConstraintViolationException("Combo amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
            }
        }
        
        /// <summary>
        /// The price must be between 0 and 9999999999.999999999, both ends included. The range
        /// message states the bounds rather than the rejected price. A price in range then goes on
        /// to the currency-settings check under the name "price".
        /// </summary>
        internal static void CheckComboPrice(decimal price)
        {
            if (price < 0 || price > 9999999999.999999999m)
            {
                throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999.999999999m);
            }
            CheckPriceForCurrencySettings(price, "price");
        }

        /// <summary>
        /// The compound amount is split into two equal halves, and each half must be at least 0.001
        /// with at most three decimals. 0.001 gives 0.0005, which is too small. 1.001 gives 0.5005,
        /// which has four decimals and is rejected. 1.002 gives 0.501, which passes. There is no
        /// upper bound here.
        /// </summary>
        internal static void CheckSplittedCompoundItemAmount(decimal amount)
        {
            const int splittingFactor = 2;
            decimal componentAmount = amount / splittingFactor;
            if (componentAmount < 0.001m)
            {
                throw new ConstraintViolationException("Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.", amount, 0.001m);
            }

            if (componentAmount - Math.Round(componentAmount, 3) != 0)
            {
                throw new ConstraintViolationException("Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// Enum.IsDefined rejects values that were cast from integers without a named
        /// OrderItemCourse member. The failure is ArgumentOutOfRangeException rather than a
        /// constraint violation.
        /// </summary>
        internal static void CheckProductCourse(OrderItemCourse course)
        {
            if (!Enum.IsDefined(typeof(OrderItemCourse), course))
            {
                throw new ArgumentOutOfRangeException(nameof(course), course, $"Order item course must be one of the {nameof(OrderItemCourse)} enum values");
            }
        }

        /// <summary>
        /// Delivery orders and fast-food orders accept only OrderItemCourse.Unset. The delivery
        /// test runs first, so an order that meets both conditions gets the delivery message.
        /// </summary>
        internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, string productName, IBaseOrder order)
        {
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder && course != OrderItemCourse.Unset)
            {
                throw new ConstraintViolationException($"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of type DeliveryOrder. " +
                                                       "Delivery orders don't support cooking courses since all order items should be delivered together.");
            }

            if (order.IsFastFoodOrder() && course != OrderItemCourse.Unset)
            {
                throw new ConstraintViolationException($"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in FastFood service mode. " +
                                                       "FastFood orders don't support cooking courses since cooking of all order items should start immediately.");
            }
        }

        /// <summary>
        /// Same named-value test as for course, applied to the client Gender enum, and it throws
        /// ArgumentOutOfRangeException the same way.
        /// </summary>
        internal static void CheckGender(Gender gender)
        {
            if (!Enum.IsDefined(typeof(Gender), gender))
            {
                throw new ArgumentOutOfRangeException(nameof(gender), gender, $"Client gender must be one of the {nameof(Gender)} enum values");
            }
        }

        /// <summary>
        /// A null comment passes, a comment of up to 255 characters passes, and one of 256 or more
        /// throws. The message quotes the whole comment.
        /// </summary>
        internal static void PreCheckDeletionComment(string comment)
        {
            if (comment != null && comment.Length > 255)
            {
                throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).",
                    comment, 255);
            }
        }

        /// <summary>
        /// First validates the removal type itself: it must be available for manual use, it must
        /// have a comment when ReasonRequired is set, and its Account must be present exactly when
        /// its WriteoffType is not None. An inconsistent removal type throws EntityUsingException
        /// for its id. The requested write-off option is then checked against the removal type's
        /// WriteoffType flags.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, Brarovo.CashServer.Services.Data.IRemovalType removalType, IUser user)
        {
            if (!removalType.IsAvailableForManualInFront)
            {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);
            }
            // Whether the comment counts as missing is decided by the IsNullOrWhiteSpace
            // extension, and the check applies only to removal types with ReasonRequired.
            if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
            {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
            }
            if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
            {
                throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: " +
                    "account is null, but some write-off types are available.");
            }
            if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
            {
                throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: " +
                    "account is not null, but there is no available write-off type.");
            }
            // Each option requires its own flag on the removal type. A value outside the named
            // options reaches the default branch and throws InvalidEnumArgumentException.
            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.TracesNotFound:
                    // With traces not found, a user with an open personal session is needed only
                    // when the removal type's write-off type is exactly Waiter; other types pass
                    // without a user.
                    if (removalType.WriteoffType == WriteoffType.Waiter)
                    {
                        if (user == null)
                        {
                            throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.",
                                removalType.Name, WriteoffType.Waiter);
                        }
                        // Because the test above uses ==, a removal type whose WriteoffType
                        // combines Waiter with another flag needs no user here, while the
                        // WrittenOffByUsers branch would still demand one.
                        if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                        {
                            throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                        }
                    }
                    break;
                // Allowed only when the removal type permits no write-off at all, that is when its
                // WriteoffType is exactly None.
                case WriteoffOptions.Type.WithoutWriteoff:
                    if (removalType.WriteoffType != WriteoffType.None)
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                // HasFlag only requires the Cafe bit, so a removal type with Cafe and User accepts
                // both the company and the owner options.
                case WriteoffOptions.Type.WrittenOffByCompany:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                case WriteoffOptions.Type.WrittenOffByOwner:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }
                    break;
                // Unlike the traces-not-found option, this one always needs the Waiter flag and a
                // user with an open personal session, whatever other flags are set.
                case WriteoffOptions.Type.WrittenOffByUsers:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }
                    if (user == null)
                    {
                        throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }
                    if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                    {
                        throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                    }
                    break;
                default:
                    throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int) writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// Compares the internal status with NEW. On failure the message shows the status converted
        /// to its API form next to the expected API status New.
        /// </summary>
        public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.NEW)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(), IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.New);
            }
        }

        /// <summary>
        /// Counterpart of the NEW check: only CLOSED passes, and the message uses API statuses in
        /// the same way.
        /// </summary>
        public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.CLOSED)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(), IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Closed);
            }
        }

        /// <summary>
        /// An item can be deleted this way only if it was printed, is not already deleted, is not a
        /// service order item, and is not a started time-pay service. An unprinted item fails
        /// first, and the message points to DeleteOrderItemProduct. Service order items throw
        /// NotSupportedException rather than a constraint violation. A time-pay item reaches the
        /// last test only if it is not an IServiceOrderItem.
        /// </summary>
        public static void CheckDeletePrintedOrderItem(IRootOrderItem orderItem)
        {
            if (!orderItem.PrintTime.HasValue)
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.",
                    orderItem.GetName(), orderItem.Id);
            }
            if (orderItem.IsDeleted())
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) has already been deleted and cannot be deleted again.", orderItem.GetName(), orderItem.Id);
            }
            if (orderItem is IServiceOrderItem serviceOrderItem)
            {
                throw new NotSupportedException(
                    $"Cannot delete “{serviceOrderItem.GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported.");
            }
            if (orderItem is ITimePayServiceOrderItem timeService && timeService.IsStarted())
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) is running service. Stop service before deleting.", orderItem.GetName(), orderItem.Id);
            }
        }
        #endregion
    }
}
