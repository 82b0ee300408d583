/*
 * Static precondition checks run by the edit session before it changes reserves, orders, order
 * items, deliveries, payments and write-offs. Each method either returns normally or throws a
 * typed exception describing the first rule that failed: ConstraintViolationException,
 * EntityUsingException, EntityModifiedException, EntityStubUsingException, NotSupportedException
 * or an argument exception. None of them keeps state. Some ask services through Services or
 * ServiceFactory.Instance, for payment availability, document rules, stored front entities, open
 * personal sessions and included order items. A few build on one another:
 * CheckOrderIsValidForBanquet reuses CheckOrderStatusIsNew, and the price and sum checks end with
 * CheckPriceForCurrencySettings.
 */
namespace IxteMex.Api.V8Preview1.Editors
{
    #region

    using System;
    using System.ComponentModel;
    using System.Linq;

    using Unity;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Subscriptions;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMex.Api.Data.Brd;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.V8Preview1.Extensions;
    using Brarovo.Framework.Common;

    using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

    #endregion

    /// <summary>
    /// Класс, осуществляющий единичную сессию редактирования данных в инфраструктуре сервера кассовой системы
    /// на основе запросов и объектов, принимаемых/возвращаемых в API кассы.
    /// </summary>
    sealed internal partial class EditSessionWriter : IDisposable
    {
        #region Methods

        /// <summary>
        /// Requires both arguments to be non-null. It then demands that the reserve's GuestsCount
        /// equal the order's InitialGuestsAmount. For example, a reserve for 4 guests against an
        /// order started with 3 throws, and the message names the two methods that can bring the
        /// counts into line.
        /// </summary>
        static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrderBuilder order)
        {
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            if (order == null)
                throw new ArgumentNullException("order");

            if(reserve.GuestsCount != order.InitialGuestsAmount)
            {
                throw new ConstraintViolationException(
                    "Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. " +
                    "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
                    reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
            }
        }

        /// <summary>
        /// Both arguments must be non-null. When the != comparison of ReservedTables and
        /// order.Tables reports a difference, the exception message lists each side's table numbers
        /// and ids as comma-joined strings.
        /// </summary>
        static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrderBuilder order)
        {
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            if (order == null)
                throw new ArgumentNullException("order");

            if(reserve.ReservedTables != order.Tables)
            {
                throw new ConstraintViolationException(
                    "Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
                    reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)), order.Number, order.Id, string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
            }
        }
        
        /// <summary>
        /// The checks run in a fixed order and the first failure wins: deleted type, then disabled
        /// type, then type not valid for orders, then type incompatible with the kind of order. A
        /// deleted or disabled type raises EntityUsingException carrying the payment type id.
        /// allowHidden is passed straight to Payment.IsEnabled.
        /// </summary>
        internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrderBuilder order, bool allowHidden = false)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            if (order == null)
                throw new ArgumentNullException("order");

            if (paymentType.Deleted)
                throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);

            if (!Services.Payment.IsEnabled(paymentType, allowHidden))
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.",
                    paymentType.Name, paymentType.Id);

            if (!ServiceFactory.Instance.Documents.IsPaymentTypeValidForOrders(paymentType))
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.",
                    paymentType.Name, paymentType.Id);

            // Compatibility depends only on whether the order builder is a delivery builder; no
            // other property of the order is passed here.
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrderBuilder))
                throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
        }

        /// <summary>
        /// Unlike the other checks, order is not null-checked here. propertyName is used only in
        /// the error message.
        /// </summary>
        internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
        {
            // Было решено, что разрешим вносить изменения в заявки только двух статусов — Unconfirmed и New.
            // Такой порядок считаем простым для понимания.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
                throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
        }

        /// <summary>
        /// A general form of the delivery status check: any status listed in the params array is
        /// accepted. The message joins the accepted statuses with commas.
        /// </summary>
        internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName, params DeliveryStatus[] statuses)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (statuses == null)
                throw new ArgumentNullException("statuses");
            
            if (order.Delivery.Status.NotIn(statuses))
                throw new EntityUsingException(order.Id, "Can change property " + propertyName + 
                    " only if delivery is in " + string.Join(",", statuses));
        }

        /// <summary>
        /// Проверяет заглушку существующего объекта перед его использованием в методах редактирования.
        /// </summary>
        internal static void CheckExistingEntityStub<TFrontEntity>(IEntity entity)
            where TFrontEntity : class, ISynchronizedFrontEntity
        {
            // Entities that are not IVersionedEntity pass without any check, so only versioned
            // stubs are guarded against concurrent modification.
            var versionedEntity = entity as IVersionedEntity;
            if (versionedEntity != null)
            {
                // Проверяем, что ревизия отредактированной сущности совпадает с текущей ревизией сущности в кассовой системе.
                TFrontEntity deprecatedEntity = Services.FrontEntities.Get<TFrontEntity>(versionedEntity.Id);
                // For example, a stub read at revision 5 while the stored front entity is now at 6
                // throws EntityModifiedException, which carries the current revision 6.
                if (deprecatedEntity.SyncRevision != versionedEntity.Revision)
                {
                    throw new EntityModifiedException(versionedEntity, deprecatedEntity.SyncRevision);
                }
            }
        }

        /// <summary>
        /// A new-entity stub may only be used in the session that created it, and only by a later
        /// action. ActionNumber must be strictly less than the current actionNumber, so a stub made
        /// at action 3 fails when used at action 3 and passes at action 4.
        /// </summary>
        internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
        {
            if (entityStub.SessionNumber != sessionNumber)
            {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
            }
            if (entityStub.ActionNumber >= actionNumber)
            {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
            }
        }

        /// <summary>
        /// Accepts amounts from 0.001 to 999.999 inclusive with at most three decimal places. For
        /// example, 1.0001 passes the range checks, but Math.Round gives 1.000, so the difference
        /// is 0.0001 and it throws.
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
        /// The amount is an int but is compared with decimal bounds. In effect only 1 to 999 pass:
        /// 0 and negatives are below 0.001, and 1000 is above 999.999.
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

        internal static void CheckComboPrice(decimal price)
        {
            // Zero is allowed. Only after the range check passes is the price handed to the
            // currency-settings check under the name "price".
            if (price < 0 || price > 9999999999999999999m) // exactly 19 digits
            {
                throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999999999999m);
            }

            CheckPriceForCurrencySettings(price, "price");
        }

        /// <summary>
        /// Validates the amount each of two equal components would get, not the amount itself. For
        /// 0.002 the half is 0.001 and it passes. For 0.001 the half of 0.0005 is below the
        /// minimum. For 0.003 the half of 0.0015 has four decimal places, so it throws.
        /// </summary>
        internal static void CheckSplittedCompoundItemAmount(decimal amount)
        {
            decimal half = amount / 2;
            if (half < 0.001m)
            {
                throw new ConstraintViolationException("Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.", amount, 0.001m);
            }

            if (half - Math.Round(half, 3) != 0)
            {
                throw new ConstraintViolationException("Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// Enum.IsDefined rejects integers cast to OrderItemCourse that have no named member, and
        /// reports them as ArgumentOutOfRangeException rather than a constraint violation.
        /// </summary>
        internal static void CheckProductCourse(OrderItemCourse course)
        {
            if (!Enum.IsDefined(typeof(OrderItemCourse), course))
            {
                throw new ArgumentOutOfRangeException("course", course, "Order item course must be one of the OrderItemCourse enum values");
            }
        }

        /// <summary>
        /// Only OrderItemCourse.Normal is allowed for delivery orders and for fast-food orders. The
        /// delivery rule is checked first, so a delivery order gets the delivery message even if it
        /// would also count as fast food.
        /// </summary>
        internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, string productName, IBaseOrder order)
        {
            if ((order is IDeliveryOrder) && (course != OrderItemCourse.Normal))
            {
                throw new ConstraintViolationException(
                    string.Format(
                        "Cannot use course {0} for product {1} in order №{2} ({3}) of type {4}. " +
                        "Delivery orders don't support cooking courses since all order items should be delivered together.",
                        course,
                        productName,
                        order.Number,
                        order.Id,
                        "DeliveryOrder"
                        )
                    );
            }

            if (order.IsFastFoodOrder() && (course != OrderItemCourse.Normal))
            {
                throw new ConstraintViolationException(
                    string.Format(
                        "Cannot use course {0} for product {1} in order №{2} ({3}) in FastFood service mode. " +
                        "FastFood orders don't support cooking courses since cooking of all order items should start immediately.",
                        course,
                        productName,
                        order.Number,
                        order.Id
                        )
                    );
            }
        }

        /// <summary>
        /// Same named-member rule as the course check, applied to client gender.
        /// </summary>
        internal static void CheckGender(Gender gender)
        {
            if (!Enum.IsDefined(typeof(Gender), gender))
            {
                throw new ArgumentOutOfRangeException("gender", gender, "Client gender must be one of the Gender enum values");
            }
        }
        
        /// <summary>
        /// A null comment is accepted. A comment of exactly 255 characters passes, and 256 or more
        /// throws with the full comment in the message.
        /// </summary>
        internal static void PreCheckDeletionComment(string comment)
        {
            if(comment != null && comment.Length > 255)
                throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).", comment, 255);
        }


        /// <summary>
        /// First validates the removal type itself. It must be available for manual use, must have
        /// a non-blank comment when a reason is required, and must have consistent fields: an
        /// account only when some write-off type is allowed, and no account when the write-off type
        /// is None. Only then is the requested write-off option matched against the removal type.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user)
        {
            if (!removalType.IsAvailableForManualInFront)
                throw new ConstraintViolationException(
                    "Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);

            if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
                throw new ConstraintViolationException(
                    "Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);

            if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name +
                    "” fields are inconsistent: account is null, but some write-off types are available.");

            if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name +
                    "” fields are inconsistent: account is not null, but there is no available write-off type.");

            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.None:
                    // This is an equality test, not HasFlag. The user is demanded only when
                    // ToGuestFromWaiter is the removal type's sole write-off type, and that user
                    // must have an open personal session.
                    if (removalType.WriteoffType == WriteoffType.ToGuestFromWaiter)
                    {
                        if (user == null)
                            throw new ConstraintViolationException(
                                "Removal type “{0}” has only available write-off type “{1}”, which has no required user.",
                                removalType.Name, WriteoffType.ToGuestFromWaiter);
                        if (!ServiceFactory.Instance.PersonalSessions.Has(user))
                            throw new ConstraintViolationException(
                                "Selected user “{0}” doesn't have open personal session.", user.Name);
                    }
                    break;
                case WriteoffOptions.Type.FromCashier:
                    // Writing off from the cashier is allowed only for removal types that permit
                    // no write-off type at all.
                    if (removalType.WriteoffType != WriteoffType.None)
                        throw new ConstraintViolationException(
                            "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    break;
                case WriteoffOptions.Type.InAccount:
                    // The option cases below use HasFlag, so a removal type whose WriteoffType
                    // combines several values allows each of them.
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.InAccount))
                        throw new ConstraintViolationException(
                            "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    break;
                case WriteoffOptions.Type.ToGuestFromCashier:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.ToGuestFromCashier))
                        throw new ConstraintViolationException(
                            "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    break;
                case WriteoffOptions.Type.ToGuestFromWaiter:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.ToGuestFromWaiter))
                        throw new ConstraintViolationException(
                            "Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    // Here the chosen user must also have an open personal session.
                    if (!ServiceFactory.Instance.PersonalSessions.Has(user))
                        throw new ConstraintViolationException(
                            "Selected user “{0}” doesn't have open personal session.", user.Name);
                    break;
                // Any value outside the five known option types is rejected with
                // InvalidEnumArgumentException.
                default:
                    throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// Compares the internal OrderStatus. The message shows both the actual and the required
        /// status in their API form.
        /// </summary>
        public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.New)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.", orderStatus.ToApiOrderStatus(), Data.Orders.OrderStatus.New);
        }

        /// <summary>
        /// Same pattern as CheckOrderStatusIsNew, but the only accepted status is Closed.
        /// </summary>
        public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.Closed)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.", orderStatus.ToApiOrderStatus(), Data.Orders.OrderStatus.Closed);
        }
        
        /// <summary>
        /// Guards the printed-item deletion path, checked in this order. The item must have a print
        /// time, must not be deleted already, and must not be a service item, which raises
        /// NotSupportedException. If it is a time-pay service item, it must not be running.
        /// </summary>
        public static void CheckDeletePrintedOrderItem(IRootOrderItemBuilder orderItem)
        {
            if (!orderItem.PrintTime.HasValue)
            {
                throw new ConstraintViolationException("Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.", orderItem.GetName(), orderItem.Id);
            }

            if (orderItem.IsDeleted())
            {
                throw new ConstraintViolationException("Order item product {0} ({1}) has already been deleted and cannot be deleted again.", orderItem.GetName(), orderItem.Id);
            }

            IServiceOrderItemBuilder serviceOrderItem = orderItem as IServiceOrderItemBuilder;
            if (serviceOrderItem != null)
                throw new NotSupportedException(string.Format("Cannot delete “{0}” ({1}). Deleting printed service order items is not supported.", serviceOrderItem.GetName(), orderItem.Id));

            ITimePayServiceOrderItemBuilder timePayServiceOrderItem = orderItem as ITimePayServiceOrderItemBuilder;
            if (timePayServiceOrderItem != null && timePayServiceOrderItem.IsStarted())
            {
                throw new ConstraintViolationException("Order item product {0} ({1}) is running service. Stop service before deleting.", orderItem.GetName(), orderItem.Id);
            }
        }

        /// <summary>
        /// Runs the currency-settings check first. After that, ordinary items need a price from 0
        /// to 9999999999999999999, and items for purchase need a price from -9999999999999999999 to
        /// 0. For example, -50 passes for a purchase item, while 50 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void CheckOpenPrice(IProductOrderItemBuilder productOrderItem, decimal openPrice)
        {
            //note: Все проверки, выполняемые в кассовом сервере при добавлении открытой позиции, должны быть реализованы здесь

            CheckPriceForCurrencySettings(openPrice, "openPrice");

            if (!productOrderItem.Dish.IsForPurchase)
            {
                if (openPrice < 0)
                {
                    throw new ArgumentOutOfRangeException("openPrice", openPrice, String.Format("The open price value of the order item '{0}' ({1}) must be greater than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
                }

                if (openPrice > 9999999999999999999m)
                {
                    throw new ConstraintViolationException(string.Format("Order item price cannot be greater then {0}.", 9999999999999999999m));
                }
            }

            if (productOrderItem.Dish.IsForPurchase)
            {
                if (openPrice > 0)
                {
                    throw new ArgumentOutOfRangeException("openPrice", openPrice, String.Format("The order item '{0}' ({1}) is for purchase therefore open price value must be less than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
                }

                if (openPrice < -9999999999999999999m)
                {
                    throw new ConstraintViolationException(string.Format("Order item price cannot be less then {0}.", -9999999999999999999m));
                }
            }
        }

        /// <summary>
        /// A shorthand for CheckReserveStatusIs that accepts only New.
        /// </summary>
        public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
        {
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// Throws unless reserveStatus is one of validStatuses.
        /// </summary>
        public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses)
        {
            if (reserveStatus.NotIn(validStatuses))
                throw new ConstraintViolationException(string.Format("Cannot apply changes to reserve with “{0}” status.", reserveStatus));
        }

        /// <summary>
        /// An order can become a banquet only if all of these hold, checked in order. It is a
        /// table-service order, it is not yet bound to a reserve (ReserveId is Guid.Empty), its
        /// status is New, and none of its items has been printed. The first two failures raise
        /// ArgumentException rather than a constraint violation.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrderBuilder order)
        {
            if (!order.IsTableServiceOrder())
            {
                throw new ArgumentException(string.Format("Order of type “{0}” cannot be used for banquet.", order.GetType()));
            }
            if (order.ReserveId != Guid.Empty)
            {
                throw new ArgumentException(string.Format("Order {0} ({1}) is already bound to reserve ({2}). Order cannot be bound to multiple reserves.", order.Number, order.Id, order.ReserveId));
            }
            CheckOrderStatusIsNew(order.Status);
            if (order.Items.Any(item => item.PrintTime.HasValue))
            {
                throw new ConstraintViolationException("Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.", order.Number, order.Id);
            }
        }

        /// <summary>
        /// Open means New or Bill; every other status throws.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
        {
            if (orderStatus.NotIn(OrderStatus.New, OrderStatus.Bill))
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.", orderStatus.ToApiOrderStatus(), Data.Orders.OrderStatus.New, Data.Orders.OrderStatus.Bill);
        }

        /// <summary>
        /// Any status other than Deleted passes.
        /// </summary>
        public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus)
        {
            if (orderStatus == OrderStatus.Deleted)
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
        }

        /// <summary>
        /// Zero is accepted. Negative sums throw before the currency-settings check runs.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum)
        {
            if (paymentSum < 0) throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            CheckPriceForCurrencySettings(paymentSum, "paymentSum");
        }

        /// <summary>
        /// Checks bill cancelled without confirmation permission
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item)
        {
            // Does nothing unless the order carries the flag. When item is given, only that root
            // item or choice binding entry is inspected, through Case. When item is null, every
            // included item and its included children are scanned. If any of them is flagged, the
            // user must hold CAN_CANCEL_BILL.
            if (order.BillCancelledWithoutConfirmation)
            {
                bool billCancelledWithoutConfirmation = item != null
                    ? item.Case(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation())
                    : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation());
                if (billCancelledWithoutConfirmation)
                    CheckPermission(user, @"Access denied. User must have {0} permission to edit orders which bill cancelled without confirmation.",
                        Permission.CAN_CANCEL_BILL);
            }
        }
        #endregion
    }
}
