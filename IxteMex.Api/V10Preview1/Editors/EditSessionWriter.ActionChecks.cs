/*
 * Validation guards for an edit session: each method checks one rule and returns nothing when the
 * rule holds, or throws a ConstraintViolationException, EntityUsingException, argument exception
 * or similar when it doesn't, so the first failing check ends the call. The only instance method
 * walks the cached changed orders and reserves and cross-checks each linked order and reserve
 * pair. The static checks cover payment types, delivery statuses, new and existing entity stubs,
 * product and combo amounts and prices, courses, genders, deletion comments, write-off options,
 * order statuses and deletion of printed items. Several read shared configuration, licence, user
 * and payment state through Services and ServiceFactory.Instance.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMex.Api.V10Preview1.Extensions;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

    /// <summary>
    /// Сохраняет и отменяет изменения сессии редактирования.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Проверяет, что все заказы в изменениях сессии с привязанным к ним резервом, содержат тот же состав посетителей и столы, что и их резервы.
        /// </summary>
        private void CheckReserveWithOrdersConstraints()
        {
            // Starts from changed orders that carry a reserve id and looks up each reserve in the
            // same cache. The query is lazy, so GetReserve runs only while the loop below
            // enumerates it.
            var changedOrdersWithReservesFromDatabase =
                context.CachedEntities.ChangedOrders // Заказы, к которым привязаны резервы
                .Where(order => order.ReserveId != Guid.Empty)
                .Select(order => new
                    {
                        Order = order,
                        Reserve = GetReserve(context.CachedEntities, order.ReserveId)
                    });

            // Mirrors the query above from the reserve side, so a pair is still checked when only
            // the reserve was changed in this session.
            var changedReservesWithOrdersFromDatabase =
                context.CachedEntities.ChangedReserves // Резервы, уже привязанные к заказам
                .Where(reserve => reserve.OrderId != Guid.Empty)
                .Select(reserve => new
                    {
                        Order = GetOrder(context.CachedEntities, reserve.OrderId),
                        Reserve = reserve
                    });

            // Union on anonymous objects compares them by their Order and Reserve values, so a
            // pair that equals one already reached from the other side is checked only once.
            foreach (var orderWithReserve in changedOrdersWithReservesFromDatabase.Union(changedReservesWithOrdersFromDatabase))
            {
                // If either lookup yielded null, the called check throws ArgumentNullException
                // instead of a constraint error.
                CheckReserveGuestsCorrespondsToOrderGuests(orderWithReserve.Reserve, orderWithReserve.Order);
                CheckReserveTableCorrespondsToOrderTable(orderWithReserve.Reserve, orderWithReserve.Order);
            }
        }

        /// <summary>
        /// Проверяет, что состав посетителе резерва и исходного счёта совпадают.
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
            // Compares the reserve's guest count with the order's initial guest amount, so a
            // reserve of 4 guests fits only an order whose InitialGuestsAmount is 4.
            if (reserve.GuestsCount != order.InitialGuestsAmount)
            {
                throw new ConstraintViolationException(
                    "Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. "
                        + "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
                    reserve.Number,
                    reserve.Id,
                    reserve.GuestsCount,
                    order.Number,
                    order.Id,
                    order.InitialGuestsAmount);
            }
        }

        /// <summary>
        /// Проверяет, что столики резерва и исходного счёта совпадают.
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
            // On a mismatch the message lists each side's table numbers and table ids joined by
            // commas, for example "1,2" and the two ids.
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
        /// Runs four checks in a fixed order, so the first failing one decides the message:
        /// deleted, disabled (hidden types pass only when allowHidden is true), not valid for
        /// orders, then not compatible with the order kind.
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
            // A deleted payment type is rejected before any service is asked about it.
            if (paymentType.Deleted)
            {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.Other, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);
            }
            // allowHidden is passed on to the payment service, which decides whether a hidden type
            // still counts as enabled.
            if (!Services.Payment.IsEnabled(paymentType, allowHidden))
            {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.Other,
                    "Using payment type {0} ({1}) is disabled.",
                    paymentType.Name,
                    paymentType.Id);
            }
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
            {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.Other,
                    "Using payment type {0} ({1}) is disabled for orders.",
                    paymentType.Name,
                    paymentType.Id);
            }
            // Compatibility depends only on whether the order is a delivery order; every other
            // order kind is passed as false.
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder))
            {
                throw new ConstraintViolationException(
                    "Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
            }
        }

        /// <summary>
        /// propertyName is used only in the message; the delivery status alone decides whether the
        /// change is allowed.
        /// </summary>
        internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
        {
            // Only the Unconfirmed and New statuses allow the change; any other status throws
            // EntityUsingException with the order id.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
            {
                throw new EntityUsingException(
                    order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
            }
        }

        /// <summary>
        /// Generalises the check above to any list of statuses given by the caller; the message
        /// names the property and the allowed statuses joined by commas.
        /// </summary>
        internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName, params DeliveryStatus[] statuses)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (statuses == null)
            {
                throw new ArgumentNullException("statuses");
            }
            // Status membership is decided by the NotIn extension over the given array.
            if (order.Delivery.Status.NotIn(statuses))
            {
                throw new EntityUsingException(
                    order.Id,
                    "Can change property " + propertyName + " only if delivery is in " + string.Join(",", statuses));
            }
        }

        /// <summary>
        /// Optimistic concurrency check for an entity the client already had: the revision it
        /// carries must still equal the current local revision.
        /// </summary>
        internal static void CheckExistingEntityStub<TFrontEntity>(IEntity entity) where TFrontEntity : class, IFrontEntity
        {
            // Entities that are not IVersionedEntity carry no revision and pass without a lookup.
            var versionedEntity = entity as IVersionedEntity;
            if (versionedEntity != null)
            {
                // The current copy is fetched by id as TFrontEntity, so the type argument must
                // match the entity's front type.
                var actualEntity = Services.FrontEntities.Get<TFrontEntity>(versionedEntity.Id);
                // For example a stub read at revision 5 while the stored entity is at 6 throws
                // EntityModifiedException carrying the newer revision 6.
                if (actualEntity.LocalRevision != versionedEntity.Revision)
                {
                    throw new EntityModifiedException(versionedEntity, actualEntity.LocalRevision);
                }
            }
        }

        /// <summary>
        /// A stub for an entity created earlier in the same session is valid only in that session
        /// and only after the action that created it.
        /// </summary>
        internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
        {
            // A stub from another session number is rejected, so stubs can't be carried from one
            // session into the next.
            if (entityStub.SessionNumber != sessionNumber)
            {
                throw new EntityStubUsingException(
                    "Entity " + entityStub.GetType().FullName + " was created in another edit session.");
            }
            // Creation must come strictly before use: a stub made in action 3 is accepted in
            // action 4 but rejected in action 3 or earlier.
            if (entityStub.ActionNumber >= actionNumber)
            {
                throw new EntityStubUsingException(
                    "Entity " + entityStub.GetType().FullName + " was used before creation.");
            }
        }

        /// <summary>
        /// Accepts amounts from 0.001 to 999.999 with at most three decimal places; zero and
        /// negative amounts fall under the lower bound.
        /// </summary>
        internal static void CheckProductAmount(decimal amount)
        {
            if (amount < 0.001m)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} is too small, it cannot be less than {1}.",
                    amount,
                    0.001m);
            }
            if (amount > 999.999m)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} is too large, it cannot be greater than {1}.",
                    amount,
                    999.999m);
            }
            // Rounding to three places and subtracting finds extra digits: 1.2345 rounds to 1.234,
            // leaving 0.0005, so it throws, while 1.250 leaves 0 and passes.
            if (amount - Math.Round(amount, 3) != 0)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// Whole amounts always pass; fractional ones are judged by the restaurant's fractional
        /// product amount mode.
        /// </summary>
        internal static void CheckProductFractionalAmount(IProduct product, decimal amount)
        {
            var fractionalProductAmountMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;
            // amount % 1 keeps only the fractional part, so 2.5 gives 0.5 and counts as fractional
            // while 3.0 gives 0.
            bool productHasFractionalAmount = amount % 1 != 0;
            if (!productHasFractionalAmount)
            {
                return;
            }
            // DENIED rejects every fractional amount, whatever the product.
            bool fractionalAmountDenied = fractionalProductAmountMode == FractionalProductAmountMode.DENIED;
            if (fractionalAmountDenied)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1}.",
                    amount,
                    FractionalProductAmountMode.DENIED);
            }
            // WEIGHT_ONLY allows a fraction only for products sold by weight (UseBalanceForSell);
            // any other mode value passes here without a throw.
            var onlyWeightSellingAllowed = fractionalProductAmountMode == FractionalProductAmountMode.WEIGHT_ONLY;
            var productSoldByWeight = product.UseBalanceForSell;
            if (onlyWeightSellingAllowed && !productSoldByWeight)
            {
                throw new ConstraintViolationException(
                    "Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1} and product is not sold by weight.",
                    amount,
                    FractionalProductAmountMode.WEIGHT_ONLY);
            }
        }

        /// <summary>
        /// Rejects the product when CanSetMark reports that it can't take a commodity mark.
        /// </summary>
        internal static void CheckProductCanSetMark(IProduct product)
        {
            if (!product.CanSetMark())
            {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.TriedChangeOrderProductAmountTo0WHENorMarkIsIncompatible,
                    "Product {0}, id {1} can not set commodity mark.",
                    product.Name,
                    product.Id);
            }
        }

        /// <summary>
        /// Marking codes are refused only for products that can't take a mark; other codes on such
        /// products are allowed.
        /// </summary>
        internal static void CheckProductCanSetMarkingCodes(IProduct product, IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemIdentifierCode> codes)
        {
            // A product that can take a mark accepts any code list, so the flags aren't inspected.
            if (product.CanSetMark())
            {
                return;
            }

            // An empty code list passes, because Any finds nothing to reject.
            if (codes.Any(code => code.Flags.HasFlag(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeFlags.MarkingCode)))
            {
                throw new ConstraintViolationException($"Product \"{product.Name}\" does not support marking codes, but one or more codes have the {nameof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeFlags.MarkingCode)} flag.");
            }
        }

        /// <summary>
        /// A product marked per unit must be sold in an amount of exactly 1, unless it is sold by
        /// weight or the licence allows several units per mark.
        /// </summary>
        internal static void CheckProductWithCommodityMarkAmount(IProduct product, decimal amount)
        {
            // Products without a per-unit mark, amount 1 and products sold by weight all leave
            // early, so the licence is read only for the remaining cases.
            if (!product.CanSetMarkPerUnit() || amount == 1 || product.UseBalanceForSell)
            {
                return;
            }
            
            // With the multi-quantity marks licence active, any amount is allowed.
            if (Services.License.IsMultiQtyMarksActive)
            {
                return;
            }

            throw new ConstraintViolationException(
                ConstraintViolationExceptionReason.TriedChangeOrderProductAmountTo0WHENorMarkIsIncompatible,
                "Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.",
                product.Name,
                product.Id,
                amount,
                1m);
        }

        /// <summary>
        /// Stops a marked product from growing into a new whole unit, because each extra unit would
        /// need its own mark; decreases and growth inside the same whole unit are allowed.
        /// </summary>
        internal static void CheckProductWithCommodityMarkChangedAmount(IProduct product, decimal currentAmount, decimal changedAmount)
        {
            // Rounding both amounts up counts whole units: 1.2 to 1.8 gives 2 and 2, a change of
            // 0, so it passes; 1 to 2.5 gives 1 and 3, a change of 2, so it throws without the
            // licence.
            var currentRoundedUp = Math.Ceiling(currentAmount);
            var changedRoundedUp = Math.Ceiling(changedAmount);
            var amountChangeRoundedUp = changedRoundedUp - currentRoundedUp;
            // Returns early for products whose amount may change when marked, for equal or smaller
            // new amounts, and when the whole unit count does not grow.
            if (!product.CanChangeAmountIfMarked() || currentAmount >= changedAmount || amountChangeRoundedUp <= 0)
            {
                return;
            }

            if (Services.License.IsMultiQtyMarksActive)
            {
                return;
            }

            throw new ConstraintViolationException(
                ConstraintViolationExceptionReason.TriedChangeOrderProductAmountTo0WHENorMarkIsIncompatible,
                "Product {0}, id {1} with commodity mark is unable to change amount from {2} to {3}. Add a new item instead.",
                product.Name,
                product.Id,
                currentAmount,
                changedAmount);
        }

        /// <summary>
        /// Проверяет существует ли комбо в заказе
        /// </summary>
        public static void CheckOrderContainsCombo(IOrderCombo combo, IBaseOrderBuilder order)
        {
            // Combos are matched by id; an order with no combos at all makes All true and so
            // always throws.
            if (order.Combos.All(c => !c.Id.Equals(combo.Id)))
            {
                throw new ConstraintViolationException($"Order '{order.Id}' does not contain combo '{combo.Id}'.");
            }
        }

        /// <summary>
        /// The amount is an int compared with decimal bounds, so in effect 1 to 999 pass, while 0,
        /// negatives and 1000 or more throw.
        /// </summary>
        internal static void CheckComboAmount(int amount)
        {
            if (amount < 0.001m)
            {
                throw new ConstraintViolationException(
                    "Combo amount {0} is too small, it cannot be less than {1}.",
                    amount,
                    0.001m);
            }
            if (amount > 999.999m)
            {
                throw new ConstraintViolationException(
                    "Combo amount {0} is too large, it cannot be greater than {1}.",
                    amount,
                    999.999m);
            }
        }

        internal static void CheckComboPrice(decimal price)
        {
            // Accepts prices from 0 up to 9999999999.999999999 inclusive; negative prices throw.
            if (price < 0 || price > 9999999999.999999999m)
            {
                throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999.999999999m);
            }

            // A price in range is then checked against the currency settings, with "price" as the
            // name passed on.
            CheckPriceForCurrencySettings(price, "price");
        }

        /// <summary>
        /// A compound item is split into two equal halves, and each half must itself be a valid
        /// amount of at least 0.001 with at most three decimal places.
        /// </summary>
        internal static void CheckSplittedCompoundItemAmount(decimal amount)
        {
            // For example 0.001 halves to 0.0005 and is too small, 0.003 halves to 0.0015 and has
            // four decimal places, while 0.004 halves to 0.002 and passes.
            var perItemAmount = amount / 2;
            if (perItemAmount < 0.001m)
            {
                throw new ConstraintViolationException(
                    "Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.",
                    amount,
                    0.001m);
            }
            if (perItemAmount - Math.Round(perItemAmount, 3) != 0)
            {
                throw new ConstraintViolationException(
                    "Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.",
                    amount);
            }
        }

        internal static void CheckProductCourse(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse course)
        {
            // Enum.IsDefined rejects any number cast to OrderItemCourse that names no declared
            // member.
            if (!Enum.IsDefined(typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse), course))
            {
                throw new ArgumentOutOfRangeException(
                    "course", course, "Order item course must be one of the OrderItemCourse enum values");
            }
        }

        /// <summary>
        /// Only the Undefined course is allowed for delivery orders and fast food orders; other
        /// orders accept any course here.
        /// </summary>
        internal static void CheckProductCourseAndOrderTypeCompatibility(
            IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse course,
            string productName,
            IBaseOrder order)
        {
            bool courseChangingNotSupported = course != IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse.Undefined;

            // The delivery test comes first, so a delivery order that is also fast food gets the
            // delivery message.
            if (order is IDeliveryOrder && courseChangingNotSupported)
            {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of type DeliveryOrder. "
                    + "Delivery orders don't support cooking courses since all order items should be delivered together.");
            }

            if (order.IsFastFoodOrder() && courseChangingNotSupported)
            {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in FastFood service mode. "
                    + "FastFood orders don't support cooking courses since cooking of all order items should start immediately.");
            }
        }

        /// <summary>
        /// Rejects an integer cast to Gender that matches no declared member.
        /// </summary>
        internal static void CheckGender(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender gender)
        {
            if (!Enum.IsDefined(typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender), gender))
            {
                throw new ArgumentOutOfRangeException(
                    "gender", gender, "Client gender must be one of the Gender enum values");
            }
        }

        /// <summary>
        /// A null comment is allowed; up to 255 characters pass and 256 or more throw.
        /// </summary>
        internal static void PreCheckDeletionComment(string comment)
        {
            if (comment != null && comment.Length > 255)
            {
                throw new ConstraintViolationException(
                    "Length of order item deletion comment („{0}“) is greater than max comment length ({1}).",
                    comment,
                    255);
            }
        }

        /// <summary>
        /// Checks the removal type first, then the consistency of its own settings, and only then
        /// whether the requested write-off option fits it.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user)
        {
            // Removal types not available for manual use in the front are rejected outright.
            if (!removalType.IsAvailableForManualInFront)
            {
                throw new ConstraintViolationException(
                    "Removal type “{0}” ({1}) isn't allowed for usage.",
                    removalType.Name,
                    removalType.Id);
            }

            // ReasonRequired makes the comment mandatory; the IsNullOrWhiteSpace extension decides
            // what counts as missing.
            if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
            {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
            }

            // The two checks below together require that the account is present exactly when the
            // write-off type is not None.
            if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
            {
                // These two consistency errors are EntityUsingException with the removal type id,
                // unlike the ConstraintViolationException used for request errors.
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is null, but some write-off types are available.");
            }
            if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
            {
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is not null, but there is no available write-off type.");
            }

            switch (writeoffOptions.WriteoffType)
            {
                // With no explicit type requested, a removal type whose only option is Waiter
                // still needs a user who has an open personal session. A combined flag value that
                // includes Waiter does not match this equality test.
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type.Default:
                    {
                        if (removalType.WriteoffType == WriteoffType.Waiter)
                        {
                            if (user == null)
                            {
                                throw new ConstraintViolationException(
                                    "Removal type “{0}” has only available write-off type “{1}”, which has no required user.",
                                    removalType.Name,
                                    WriteoffType.Waiter);
                            }
                            if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                            {
                                throw new ConstraintViolationException(
                                    "Selected user “{0}” doesn't have open personal session.",
                                    user.Name);
                            }
                        }
                        // Any other removal type passes Default with no user or session check.
                        break;
                    }

                // Asking for no write-off is allowed only when the removal type's write-off type
                // is exactly None.
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type.NoWriteoff:
                    {
                        if (removalType.WriteoffType != WriteoffType.None)
                        {
                            throw new ConstraintViolationException(
                                "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                                removalType.Name,
                                writeoffOptions.WriteoffType);
                        }

                        break;
                    }

                // AsEmployee needs the Cafe flag in the removal type's write-off type; other flags
                // may be set as well.
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type.AsEmployee:
                    {
                        if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                        {
                            throw new ConstraintViolationException(
                                "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                                removalType.Name,
                                writeoffOptions.WriteoffType);
                        }
                        break;
                    }

                // AsExternalPerson needs the User flag.
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type.AsExternalPerson:
                    {
                        if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
                        {
                            throw new ConstraintViolationException(
                                "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                                removalType.Name,
                                writeoffOptions.WriteoffType);
                        }
                        break;
                    }

                // SelectedEmployee needs the Waiter flag, then a non-null user, then an open
                // personal session for that user, checked in that order.
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type.SelectedEmployee:
                    {
                        if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
                        {
                            throw new ConstraintViolationException(
                                "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                                removalType.Name,
                                writeoffOptions.WriteoffType);
                        }
                        if (user == null)
                        {
                            throw new ConstraintViolationException(
                                "Removal type “{0}” write-off type “{1}” requires a user.",
                                removalType.Name,
                                writeoffOptions.WriteoffType);
                        }
                        if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                        {
                            throw new ConstraintViolationException(
                                "Selected user “{0}” doesn't have open personal session.",
                                user.Name);
                        }
                        break;
                    }

                // A value that matches none of the cases throws InvalidEnumArgumentException with
                // its integer value.
                default:
                    throw new InvalidEnumArgumentException(
                        "writeoffOptions",
                        (int)writeoffOptions.WriteoffType,
                        typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// Only orders in NEW status pass; the message shows the current status converted to its
        /// API form.
        /// </summary>
        public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.NEW)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(),
                    IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.New);
            }
        }

        /// <summary>
        /// Only orders in CLOSED status pass; the message has the same form as the NEW check.
        /// </summary>
        public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.CLOSED)
            {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
                    orderStatus.ToApiOrderStatus(),
                    IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Closed);
            }
        }

        /// <summary>
        /// Rules for deleting a printed item, checked in order: it must be printed, not already
        /// deleted, not a service item, and not a running time-paid service.
        /// </summary>
        public static void CheckDeletePrintedOrderItem(IRootOrderItem orderItem)
        {
            // An item with no print time is sent to the other method named in the message, so
            // unprinted items are never deleted here.
            if (orderItem.PrintTime == null)
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) wasn't printed and cannot be deleted with “{2}” method. Use “{3}” instead.",
                    orderItem.GetName(),
                    orderItem.Id,
                    "DeletePrintedOrderItemProduct",
                    "DeleteOrderItemProduct");
            }
            // Deleting twice is refused, so a repeated request fails instead of doing nothing.
            if (orderItem.IsDeleted())
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) has already been deleted and cannot be deleted again.",
                    orderItem.GetName(),
                    orderItem.Id);
            }
            if (orderItem is IServiceOrderItem)
            {
                // Невозможно удалить распечатанную услугу
                // Даже, если служба реально не запущена или остановлена через Front API,
                // попытка удалить её через существующий метод будет проваливаться
                // и выдавать под конец достаточно странную ошибку
                // Чтобы не вводить пользователя в заблуждение дополнительно выдаём специально оговоренное исключение
                throw new NotSupportedException(
                    $"Cannot delete “{orderItem.GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported.");
            }
            // A started time-paid service must be stopped first; one that is not started passes
            // this check.
            if (orderItem is ITimePayServiceOrderItem && ((ITimePayServiceOrderItem)orderItem).IsStarted())
            {
                throw new ConstraintViolationException(
                    "Order item product {0} ({1}) is running service. Stop service before deleting.",
                    orderItem.GetName(),
                    orderItem.Id);
            }
        }
    }
}
