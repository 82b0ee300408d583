/*
 * Implements the delivery status transitions, item and bill printing, billing, bill cancellation
 * and front-end messages behind the operation service. Most operations follow one pattern. They
 * take a lock on the order with GetLockSilent and stop through CheckLock if the lock failed. They
 * then check status and permissions, create a builder from the entity, change it through Services,
 * and save it with the locked objects before the using block releases the lock. A courier delivery
 * moves from New to Waiting in PrepareDeliveryForSending, which also bills it, and then to OnWay
 * in SendDelivery. DeliveryBillPrintTimeOption decides whether the delivery bill is printed
 * manually, at send time or after cooking items are printed. Every Services.Orders.Bill call here
 * turns a BillOperationException into an EntityUsingException that carries the order id.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using Brarovo.Common;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IxteMexApiV7::IxteMex.Api.Data.Common;
    using IxteMexApiV7::IxteMex.Api.Data.Print;
    using IxteMexApiV7::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMexApiV7::IxteMex.Api.Extensions;
    using IxteMex.Api.Print;
    using IxteMex.Api.V7.Editors;
    using IxteMex.Api.V7.Extensions;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
    using Brarovo.Common.Localization;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Every lock-taking method here calls this first inside its using block, so a failed lock
        /// ends the operation before any check reads, or any save writes, the order.
        /// </summary>
        private static void CheckLock(ILockHolder lockHolder)
        {
            if (!lockHolder.IsSuccessLock)
            {
                throw new EntityAlreadyInUseException(
                    "One or more objects used in edit session are already in use.");
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
        {
            // Only New or Unconfirmed deliveries can be cancelled. A Waiting order, already billed
            // by PrepareDeliveryForSending, throws here with its id. The status check comes before
            // the permission check, so a user without the permission still gets this exception for
            // a wrong-status order.
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
            {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }
            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        /// <summary>
        /// Cancels a delivery by deleting the order through DeleteOrderImpl. The cause, the comment
        /// and the current local time travel to it in DeliveryCancellationParams.
        /// </summary>
        private void CancelNewDelivery(
            IUser user,
            IDeliveryOrderEntity order,
            IDeliveryCancelCause cancelCause,
            string cancelComment)
        {
            // A deleted cancel cause is rejected before any lock is taken, so a bad cause never
            // contends for the order.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }
            using (var lockHolder = GetLockSilent(order))
            {
                // The delivery and deletion checks run only after the lock is confirmed, so they
                // see the same order state that DeleteOrderImpl then works on.
                CheckLock(lockHolder);
                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, true);

                var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deliveryCancellationParams);
            }
        }

        private void PrepareDeliveryForSending([NotNull] IUser user, [NotNull] IDeliveryOrderEntity order, bool throwOnChanges)
        {
            // Only the AT_DELIVERY_CLOSE payment option is supported, compared by reference, so
            // the option values are used as single shared instances. Any other option throws
            // before the order is locked.
            if (!ReferenceEquals(Services.Config.DeliveryPaymentTimeOption, DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE))
            {
                throw new NotSupportedException($"Method {nameof(PrepareDeliveryForSending)} supported only for {nameof(Brarovo.Data.DeliveryPaymentTimeOption)} == BeforeClosing.");
            }
            Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // Pick-up orders are refused. Only courier orders get the Waiting status.
                if (order.IsSelfService())
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");
                }

                if (order.Delivery.Status != DeliveryStatus.New)
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");
                }

                // Deleted items are filtered out first. An order whose items are all deleted
                // therefore counts as empty and fails the next check.
                var items = order.Items.WhereNotDeleted().ToList();

                if (items.IsEmpty())
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");
                }

                // Every remaining item must already be printed. PrintOrderItems is the method
                // named in the message for doing that.
                if (items.Any(i => !i.Printed()))
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
                }

                // The permission is checked only after all state checks pass, so state errors take
                // priority over a missing permission.
                EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = order.CreateBuilder();

                // Returns the delivery service product id from the restriction check, or null.
                // That id is passed on so auto-addition and delivery cost handling can use it.
                var deliveryServiceProductId = CheckDeliveryRestrictions(orderBuilder, user);
                var orderChanged = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId);
                // With throwOnChanges false, the auto-added changes stay in the builder and are
                // billed and saved together with the status change below.
                if (orderChanged && throwOnChanges)
                {
                    // The auto-added changes are saved before throwing, so the caller can inspect
                    // the changed order. A repeated call runs every step again on the saved order.
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(
                        orderBuilder.Id,
                        $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
                }

                try
                {
                    Services.Orders.Bill(
                        orderBuilder,
                        user,
                        ServiceBackgroundRunner.Silent,
                        lockHolder.LockedObjects);
                }
                catch (BillOperationException exception)
                {
                    // On a billing failure the status change and the final save below are skipped,
                    // and the builder is not saved here.
                    throw new EntityUsingException(
                        order.Id,
                        $"Can't bill order. {exception.Message}");
                }

                // The status becomes Waiting only after billing succeeded. The single save then
                // stores the status together with any auto-added changes.
                orderBuilder.Delivery.Status = DeliveryStatus.Waiting;

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
            }
        }

        /// <summary>
        /// Moves a Waiting courier delivery to OnWay. It fails when the order is pick-up, is not
        /// Waiting, or has no courier assigned.
        /// </summary>
        private void SendDelivery([NotNull] IUser user, [NotNull] IDeliveryOrderEntity order)
        {
            Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");
                }

                if (order.Delivery.Status != DeliveryStatus.Waiting)
                {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");
                }

                EditSessionWriter.CheckDeliveryCourierAssigned(order);

                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);

                var orderBuilder = order.CreateBuilder();

                // The delivery bill is printed at send time when it is not yet actual and the
                // option is anything but AT_ORDER_PAYMENT. For example, with MANUALLY and no
                // printed bill, it is printed here. The boolean result is ignored because the save
                // below always runs.
                if (!order.Delivery.IsPrintedBillActual
                    && !ReferenceEquals(Services.Config.DeliverySettings.DeliveryBillPrintTimeOption,
                        DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT))
                {
                    PrintDeliveryBillInternal(user, orderBuilder);
                }

                // The send time is recorded in server local time, just before the OnWay status.
                // Both are stored by the one save that follows.
                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.OnWay;

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Manual printing is allowed only when the option is MANUALLY. Any other option throws
        /// before the lock, and the message names the option in its API form.
        /// </summary>
        private void PrintDeliveryBill(
            IUser user,
            IDeliveryOrderEntity order)
        {
            var deliverySettings = Services.Config.DeliverySettings;
            var billPrintOption = deliverySettings.DeliveryBillPrintTimeOption;
            if (!ReferenceEquals(billPrintOption, DeliveryBillPrintTimeOption.MANUALLY))
            {
                throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {billPrintOption.ToApi()}. Use {nameof(DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                // The order is saved only when the internal print reports a change, so a print
                // that changes nothing writes nothing.
                if (PrintDeliveryBillInternal(user, orderBuilder))
                {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        // Возвращает, нужно ли сохранить заказ.
        private bool PrintDeliveryBillInternal(
            IUser user,
            IDeliveryOrderBuilder order)
        {
            // Delivered, Closed and Cancelled deliveries are refused. Any other delivery status
            // passes this check.
            if (order.Delivery.Status.In(DeliveryStatus.Delivered, DeliveryStatus.Closed, DeliveryStatus.Cancelled))
            {
                throw new InvalidOperationException(
                    $"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
            }

            // Uses the items that Services.Orders.GetIncludedItems returns rather than filtering
            // out deleted items. Any of them that is not yet printed blocks the delivery bill.
            if (Services.Orders.GetIncludedItems(order)
                    .Any(i => !i.Printed()))
            {
                throw new InvalidOperationException(
                    $"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
            }

            // A repeat print, when the bill is already actual, needs CAN_PRINT_BILL_AGAIN. A first
            // print needs no permission here.
            if (order.Delivery.IsPrintedBillActual)
            {
                EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
            }

            return Services.Deliveries.PrintDeliveryBill(order);
        }

        private static Guid? CheckDeliveryRestrictions(
            IDeliveryOrderBuilder orderBuilder,
            IUser user)
        {
            // When the restrictions disallow the delivery, the user must hold the bypass
            // permission. Otherwise CheckPermission throws and nothing is billed.
            var checkResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!checkResult.Allow)
            {
                EditSessionWriter.CheckPermission(user, "send the delivery", Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }

            // The null-conditional yields null when the check result has no allowed item. That
            // null is passed on to auto-addition unchanged.
            return checkResult.AllowedItem?.DeliveryServiceProductId;
        }

        // Возвращает true, если заказ изменился при обработке автодобавления.
        private static bool HandleAutoAddition(
            IDeliveryOrderBuilder orderBuilder,
            IUser user,
            Guid? deliveryServiceProductId)
        {
            // The callback checks each product before it is auto-added. The product must have a
            // cooking place type, and the section must have a cooking place for that type and
            // product. A failing product throws ConstraintViolationException and aborts the whole
            // preparation. Otherwise the callback returns true.
            return Services.Deliveries.HandleAutoAdditionAndDeliveryCost(
                orderBuilder,
                deliveryServiceProductId,
                user,
                (product, section) =>
                {
                    if (product.CookingPlaceType == null)
                    {
                        throw new ConstraintViolationException($"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
                    }

                    if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
                    {
                        throw new ConstraintViolationException($"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                    }

                    return true;
                });
        }

        #region All cafe sessions

        /// <summary>
        /// Returns <see langword="true"/> if all cafe sessions are open.
        /// </summary>
        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        /// <summary>
        /// Returns <see langword="true"/> if all cafe sessions are closed.
        /// </summary>
        private static bool IsAllCafeSessionsClosed()
        {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        #endregion

        private static bool IsMultiCashRegisterConfiguration()
        {
            // The configuration counts as multi-register exactly when the config asks to split
            // orders between cash registers.
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        #region Messages

        /// <summary>
        /// Отображает на Фронте сообщение об ошибке для всех пользователей.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="expireTime">Время, которое будет отображаться сообщение.</param>
        private static void AddErrorMessageImpl(
            string message,
            string sender,
            TimeSpan? expireTime)
        {
            // The remember flag is not a parameter. It is derived from expireTime through
            // MessagesHelper.ShouldRemember, in the same way in all three message methods.
            Services.Messages.AddErrorMessage(
                message,
                sender,
                expireTime,
                MessagesHelper.ShouldRemember(expireTime));
        }

        /// <summary>
        /// Отображает на Фронте предупреждение для всех пользователей.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="expireTime">Время, которое будет отображаться сообщение.</param>
        private static void AddWarningMessageImpl(
            string message,
            string sender,
            TimeSpan? expireTime)
        {
            // Differs from the error variant only in the Services.Messages method it calls.
            Services.Messages.AddWarningMessage(
                message,
                sender,
                expireTime,
                MessagesHelper.ShouldRemember(expireTime));
        }

        /// <summary>
        /// Отображает на Фронте информационное сообщение для всех пользователей.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="expireTime">Время, которое будет отображаться сообщение.</param>
        private static void AddNotificationMessageImpl(
            string message,
            string sender,
            TimeSpan? expireTime)
        {
            // Same shape as the other two: the message level is chosen only by which
            // Services.Messages method is called.
            Services.Messages.AddNotificationMessage(
                message,
                sender,
                expireTime,
                MessagesHelper.ShouldRemember(expireTime));
        }

        #endregion

        /// <summary>
        /// Sends the given cooking items to print. The API items are first converted into items of
        /// this order's builder, so the later checks run on builder items.
        /// </summary>
        private void PrintOrderItems(IUser user, IBaseOrderEntity order, IEnumerable<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                var cookingItems = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList();

                // Emptiness is checked after conversion, so ArgumentException is thrown for an
                // empty input list and for any list whose conversion yields no items.
                if (cookingItems.IsEmpty())
                {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }

                if (cookingItems.Any(product => product.IsDeleted()))
                {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }

                // Items can be printed only while the order status is New. Access and order-type
                // fill requirements for service printing are checked next.
                EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);

                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint);

                // Permission failures reported by plugins during printing surface as
                // PermissionDeniedException.
                var pluginPermissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                var checkAndPrintResult = Services.Orders.CheckAndPrint(
                    orderBuilder,
                    cookingItems.Cast<IRootOrderItemBuilder>().ToList(),
                    pluginPermissionChecker,
                    lockHolder.LockedObjects);
                // Any result other than Success throws, and the service's error message is
                // included in the exception.
                if (checkAndPrintResult.ResultType != ServicePrintResultType.Success)
                {
                    throw new EntityUsingException(
                        orderBuilder.Id,
                        $"Order item products print operation failed: {checkAndPrintResult.ErrorMessage}.");
                }

                // For a delivery order, a successful item print can trigger the delivery bill when
                // the option is AT_COOKING_STARTED and the bill is not actual. Because &&
                // short-circuits, PrintDeliveryBillInternal runs only when the earlier conditions
                // hold. The order is saved only if that print reports a change.
                if (orderBuilder is IDeliveryOrderBuilder deliveryOrder
                    && !deliveryOrder.Delivery.IsPrintedBillActual
                    && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED
                    && PrintDeliveryBillInternal(user, deliveryOrder))
                {
                    deliveryOrder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Bills the order unless it is already in BILL status, then prints the bill. PrintBill
        /// gets true as its last argument for every printer selection mode except ASK_ABOUT_EACH.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);

                // The status is read from the entity before billing. A repeat print is therefore
                // reported to PrintBill as already billed, and Bill is not called again.
                var isAlreadyBilled = order.Status == OrderStatus.BILL;
                if (!isAlreadyBilled)
                {
                    try
                    {
                        Services.Orders.Bill(
                            orderBuilder,
                            user,
                            ServiceBackgroundRunner.Silent,
                            lockHolder.LockedObjects);
                    }
                    catch (BillOperationException exception)
                    {
                        throw new EntityUsingException(
                            order.Id,
                            $"Can't bill order. {exception.Message}");
                    }
                }

                PrintManager.Instance.PrintBill(
                    orderBuilder,
                    user,
                    isAlreadyBilled,
                    printerSelectionMode != PrinterSelectionMode.ASK_ABOUT_EACH);
            }
        }

        /// <summary>
        /// Bills the order and returns the bill cheque text laid out for tapeWidth. Unlike
        /// PrintBillCheque, it calls Bill even when the order is already billed.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);

                // Billing an order already in BILL status requires CAN_PRINT_BILL_AGAIN. The
                // exception lists the permission's code and localized name.
                if (orderBuilder.Status == OrderStatus.BILL && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                {
                    throw new PermissionDeniedException(
                        $"Printing bill cheque for order in status {(IxteMexApiV7::IxteMex.Api.Data.Orders.OrderStatus.BILL)} requires permission {Permission.CAN_PRINT_BILL_AGAIN}",
                        new[] { Permission.CAN_PRINT_BILL_AGAIN.Code },
                        new[] { Permission.CAN_PRINT_BILL_AGAIN.GetLocalName() });
                }

                try
                {
                    Services.Orders.Bill(
                        orderBuilder,
                        user,
                        ServiceBackgroundRunner.Silent,
                        lockHolder.LockedObjects);
                }
                catch (BillOperationException exception)
                {
                    throw new EntityUsingException(
                        order.Id,
                        $"Can't bill order. {exception.Message}");
                }

                return PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }

        /// <summary>
        /// Cancels an order's bill. The config value DoNotAuthorizeBillCancellation is passed as
        /// the authorize argument to both PrecheckCancelBillOperation and
        /// Services.Orders.CancelBill.
        /// </summary>
        private void CancelBill(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                var authorize = Services.Config.DoNotAuthorizeBillCancellation;
                PrecheckCancelBillOperation(user, orderBuilder, authorize);

                // Runs before CancelBill with onClient false and dialogs suppressed. Its returned
                // value is not used here, so CancelBill follows as soon as this call returns.
                Services.CashRegister.PrintBillOnCashRegisterAsync(
                    orderBuilder,
                    user,
                    false /* onClient */,
                    true /* suppressDialogs */);

                Services.Orders.CancelBill(
                    orderBuilder,
                    user,
                    authorize,
                    lockHolder.LockedObjects);
            }
        }
    }
}
