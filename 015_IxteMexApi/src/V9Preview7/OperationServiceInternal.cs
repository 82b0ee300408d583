/*
 * Private helpers behind the operation service's order and delivery calls, plus thin wrappers for
 * user messages and device printing. Most editing helpers follow the same order: take a lock with
 * GetLockSilent, reject the call through CheckLock if the lock failed, validate status and
 * permissions, then edit a builder from CreateBuilder and save it with the locked objects.
 * Delivery orders move from New to Waiting in PrepareDeliveryForSending, which also bills them,
 * and from Waiting to Sent in SendDelivery. CancelSend and CancelNewDelivery handle the cancel
 * paths. Bill printing is shared through PrintDeliveryBillInternal, which validates and prints but
 * leaves saving to its callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview7.Extensions;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Private static methods

        /// <summary>
        /// Returns true if the order has VAT invoice data. An id that resolves to no order yields
        /// false, because every check is null-conditional.
        /// </summary>
        private static bool IsOrderHasVatInvoice(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (order?.VatInvoiceInfo != null)
                return true;
            // In split-payment modes, invoice data can be stored per guest in a dictionary keyed
            // by guest id. A null dictionary counts as no entry.
            if (order?.PaymentSplitMode == PaymentSplitMode.BySum || order?.PaymentSplitMode == PaymentSplitMode.ByItems)
            {
                if (order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
                    return true;
            }
            // Invoice parameters, either per guest or for the whole order, only count when the VAT
            // invoice service reports that printing is needed.
            if (Services.VatInvoice.IsNeedPrintVatInvoice)
            {
                if (order?.PaymentSplitMode == PaymentSplitMode.BySum || order?.PaymentSplitMode == PaymentSplitMode.ByItems)
                {
                    if (order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
                        return true;
                }
                if (order?.VatInvoiceParameters != null)
                    return true;
            }
            return false;
        }

        private static bool IsDeliveryConfirmationActive()
        {
            var settings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            // A missing settings singleton is treated as confirmation being disabled.
            return settings != null && settings.IsConfirmationEnabled;
        }

        /// <summary>
        /// Called right after GetLockSilent in each editing helper, so nothing is checked or
        /// changed on objects that could not be locked.
        /// </summary>
        private static void CheckLock(ILockHolder lockHolder)
        {
            if (!lockHolder.IsSuccessLock)
            {
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
            }
        }

        /// <summary>
        /// The status check runs before the permission check. An order that is not New or
        /// Unconfirmed is therefore rejected with the delivery-specific exception whatever the
        /// user's rights.
        /// </summary>
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
        {
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
            {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }

            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, String cancelComment)
        {
            // A deleted cancel cause is rejected before any lock is taken.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                CheckDeliveryCanBeCanceled(order, user);
                // The order must also pass the general order-deletion checks, because the
                // cancellation itself goes through DeleteOrderImpl.
                CheckOrderCanBeDeleted(order, user, true);

                // The cancel cause, the comment and the current local time travel together into
                // the deletion.
                var cancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, cancellationParams);
            }
        }

        /// <summary>
        /// Moves a New courier delivery to Waiting: it checks items and permissions, applies
        /// auto-addition, bills the order, then saves. With throwOnChanges set, auto-added changes
        /// are saved and reported by exception instead of being billed.
        /// </summary>
        private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges)
        {
            if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
            {
                throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");
            }

            Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");
                }

                if (order.Delivery.Status != DeliveryStatus.New)
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");
                }

                // Deleted items are ignored, so an order whose items are all deleted counts as
                // empty.
                var includeItems = order.Items.WhereNotDeleted().ToList();

                if (includeItems.IsEmpty())
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");
                }

                // Every remaining item must already be printed before the order can be billed.
                if (includeItems.Any(x => !x.Printed()))
                { 
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
                }

                EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = order.CreateBuilder();

                // The restriction check also yields the delivery service product id, if an allowed
                // item exists, which auto-addition uses next.
                Guid? deliveryServiceProductId = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");

                bool isOrderChanged = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId);
                // The changes are saved before the exception is thrown. A repeated call therefore
                // starts from the already changed order, and the caller can inspect the additions
                // first.
                if (isOrderChanged && throwOnChanges)
                {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(orderBuilder.Id,
                        $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
                }

                try
                {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                }
                catch (BillOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                }

                // Waiting is set only after billing succeeded, and it is saved together with the
                // bill changes.
                orderBuilder.Delivery.Status = DeliveryStatus.Waiting;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
            }
        }

        /// <summary>
        /// Moves a Waiting courier delivery to Sent. A courier must be assigned, and the delivery
        /// bill is printed first when it is not yet current.
        /// </summary>
        private void SendDelivery(IUser user, IDeliveryOrderEntity order)
        {
            Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");
                }

                if (order.Delivery.Status != DeliveryStatus.Waiting)
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");
                }

                EditSessionWriter.CheckDeliveryCourierAssigned(order);

                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);

                var orderBuilder = order.CreateBuilder();

                // For example, with the MANUALLY or AT_COOKING_STARTED option and no current bill,
                // the bill is printed here. With AT_ORDER_PAYMENT it is never printed at send
                // time.
                if (!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
                {
                    PrintDeliveryBillInternal(user, orderBuilder);
                }

                // The send time and the Sent status are saved in one save, along with any
                // bill-print changes made to the same builder.
                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.Sent;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Returns a Waiting, Sent or Delivered courier delivery from the sent path through
        /// Services.Deliveries.CancelSend.
        /// </summary>
        private void CancelSend(IUser user, IDeliveryOrderEntity order)
        {
            if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
            {
                throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");
            }

            Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");

            // The permission check comes before locking, so a user without the right fails without
            // taking any lock.
            EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be cancel.");
                }

                if (order.Delivery.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.Sent, DeliveryStatus.Delivered))
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Can cancel only in statuses: {DeliveryStatus.Waiting}, {DeliveryStatus.Sent} or {DeliveryStatus.Delivered}.");
                }

                Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Manual bill printing, allowed only when the print-time option is MANUALLY. Other options
        /// print the bill automatically in SendDelivery or PrintOrderItems.
        /// </summary>
        private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order)
        {
            var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
            if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY)
            {
                throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {deliveryBillPrintTimeOption.ToApi()}. Use {nameof(Services.Config.DeliverySettings.DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                // The order is saved only when printing reports true.
                if (PrintDeliveryBillInternal(user, orderBuilder))
                {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Checks status, printed items and reprint permission, then prints. It never saves;
        /// SendDelivery, PrintDeliveryBill and PrintOrderItems save the builder themselves.
        /// </summary>
        private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order)
        {
            if (order.Delivery.Status.In(DeliveryStatus.Delivered, DeliveryStatus.Closed, DeliveryStatus.Deleted))
            {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
            }

            // Uses the order service's view of included items, rather than the raw item list, to
            // require that all of them are printed.
            if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed()))
            {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
            }

            // A bill that is already current may be printed again only by a user with the reprint
            // permission.
            if (order.Delivery.IsPrintedBillActual)
            {
                EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
            }

            return Services.Deliveries.PrintDeliveryBill(order);
        }

        /// <summary>
        /// When the restriction check disallows the delivery, the user is checked for the bypass
        /// permission under actionString. The result is the allowed item's delivery service product
        /// id, or null when there is no allowed item.
        /// </summary>
        internal static Guid? CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder, IUser user, string actionString)
        {
            var res = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!res.Allow)
            {
                EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }
            return res.AllowedItem?.DeliveryServiceProductId;
        }

        internal static bool HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, IUser user, Guid? deliveryServiceProductId)
        {
            // This validator returns true or throws; it never returns false. A product needs a
            // cooking place type, and the section must resolve a cooking place for that type and
            // product.
            Func<IProduct, IRestaurantSection, bool> isSettingsRight = (product, section) =>
            {
                if (product.CookingPlaceType == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.CookingPlaceTypeSettingsAreInvalid,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
                }
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.CookingPlaceTypeSettingsAreInvalid,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                }
                return true;
            };
            // The validator is passed to the delivery service, which applies auto-addition and
            // delivery cost and reports whether the order changed.
            return Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, isSettingsRight);
        }

        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            // The three message wrappers differ only in severity. Each passes expireTime both as
            // the expiry and, through ShouldRemember, as the remember flag.
            Services.Messages.AddErrorMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddWarningMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddNotificationMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        /// <summary>
        /// Prints the given cooking items of an order. When the order is a delivery and the bill is
        /// set to print when cooking starts, the delivery bill is printed too.
        /// </summary>
        private void PrintOrderItems(IUser user, IBaseOrderEntity order, IReadOnlyCollection<IOrderCookingItem> orderItems)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                // Items are converted against the builder. An empty result is reported against the
                // orderItems argument.
                var products = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList();
                if (products.IsEmpty())
                {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }

                if (products.Any(x => x.Deleted))
                {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }

                // These checks require a New order, order access rights and an order type where
                // start of service needs one.
                EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.OnStartService);

                var permissionChecker = new PluginPermissionChecker(user, CheckPermissionErrorMessage);
                // Blocking is not checked here, and permissions go through the plugin checker. Any
                // result other than Success becomes an EntityUsingException that carries the
                // printer's error message.
                var printResult = Services.Orders.CheckAndPrint(orderBuilder, products, permissionChecker, lockHolder.LockedObjects, checkBlocking: false);
                if (printResult.ResultType != ServicePrintResultType.Success)
                {
                    throw new EntityUsingException(orderBuilder.Id, "Order item products print operation failed: " + printResult.ErrorMessage + ".");
                }

                // The conditions short-circuit in order. The bill is printed only for a delivery
                // whose bill is not current under the AT_COOKING_STARTED option, and the builder
                // is saved only when that print returns true.
                if (orderBuilder is IDeliveryOrderBuilder deliveryBuilder &&
                    !deliveryBuilder.Delivery.IsPrintedBillActual &&
                    Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED &&
                    PrintDeliveryBillInternal(user, deliveryBuilder))
                {
                    deliveryBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Both arguments are required. The device is identified to the printer service by its id
        /// and friendly name.
        /// </summary>
        private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document)
        {
            if (printer == null) {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            return PrinterService.PrintOnPrintingDevice(new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName), document);
        }

        #endregion
    }
}
