/*
 * Runs delivery-order lifecycle steps and related printing and messaging helpers for the operation
 * service. The steps are cancelling a new delivery, preparing it for sending (billing it), sending
 * it, cancelling a send, and printing delivery bills and order items. Each order operation here
 * takes a lock with GetLockSilent, rejects a failed lock through CheckLock, and validates status,
 * order type and permissions. It then edits a builder from CreateBuilder and persists it with
 * ToBaseOrder().Save or a service call, passing the locked objects. The expected status flow is
 * NEW to WAIT_FOR_COURIER (prepare) to DELIVERING (send), while bill printing is shared through
 * PrintDeliveryBillInternal, whose result tells callers whether to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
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
using IxteMex.Api.V9Preview6.Extensions;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Checks in a fixed order: an existing VatInvoiceInfo, then per-guest
        /// DetailedVatInvoiceInfo in the VAT split modes, and only when IsNeedPrintVatInvoice is
        /// set, the Parameters counterparts. A missing order passes every check as false, so the
        /// method returns false for an unknown id.
        /// </summary>
        private static bool IsOrderHasVatInvoice(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);

            if (order?.VatInvoiceInfo != null)
            {
                return true;
            }

            // Guest-level details only count in VATINVOICE or VATINVOICE_ONLY split modes; a null
            // dictionary counts as no entry for that guest.
            if ((order?.PaymentSplitMode == PaymentSplitMode.VATINVOICE || order?.PaymentSplitMode == PaymentSplitMode.VATINVOICE_ONLY)
                && order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
            {
                return true;
            }

            // The Info checks above apply regardless of this setting; the Parameters checks below
            // only count when the VAT invoice service reports that printing is needed.
            if (!Services.VatInvoice.IsNeedPrintVatInvoice)
            {
                return false;
            }

            if ((order?.PaymentSplitMode == PaymentSplitMode.VATINVOICE || order?.PaymentSplitMode == PaymentSplitMode.VATINVOICE_ONLY)
                && order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
            {
                return true;
            }

            return order?.VatInvoiceParameters != null;
        }

        private static bool IsDeliveryConfirmationActive() {
            // A missing settings singleton is treated the same as confirmation being disabled.
            var confirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            return confirmationSettings != null && confirmationSettings.IsConfirmationEnabled;
        }

        /// <summary>
        /// Must run right after GetLockSilent and before any validation or edit, so a method never
        /// works on an order another session holds.
        /// </summary>
        private static void CheckLock(CashServer.Services.Data.LockInfo.ILockHolder lockHolder) {
            if (!lockHolder.IsSuccessLock) {
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
            }
        }

        /// <summary>
        /// Only NEW or UNCONFIRMED deliveries pass; the status is checked before the permission, so
        /// a wrong-status order reports the status error even to a user without
        /// DELIVERY_CANCEL_DELIVERY_ORDER.
        /// </summary>
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, CashServer.Services.Data.IUser user) {
            if (order.Delivery.Status.NotIn(DeliveryStatus.NEW, DeliveryStatus.UNCONFIRMED)) {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }

            Editors.EditSessionWriter.CheckPermission(user, "cancel delivery", Brarovo.Data.Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        /// <summary>
        /// A deleted cancel cause is rejected before any lock is taken; the order is then removed
        /// through DeleteOrderImpl with the cause, comment and current local time as cancellation
        /// details.
        /// </summary>
        private void CancelNewDelivery(CashServer.Services.Data.IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, String cancelComment) {
            if (cancelCause.Deleted) {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, skipFormerSavedCheck: true);

                var deletionInfo = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deletionInfo);
            }
        }

        /// <summary>
        /// Requires the AT_DELIVERY_CLOSE payment option, a courier (not self-service) order in NEW
        /// status, at least one non-deleted item and all such items printed. It then applies
        /// delivery restrictions and auto-addition, bills the order with a reserved number and
        /// moves it to WAIT_FOR_COURIER.
        /// </summary>
        private void PrepareDeliveryForSending(CashServer.Services.Data.IUser user, IDeliveryOrderEntity order, Boolean throwOnChanges) {
            if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE) {
                throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");
            }

            Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService()) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                        "Only courier orders can be prepared for sending.");                 
                }

                if (order.Delivery.Status != DeliveryStatus.NEW) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                        "Only new deliveries can be prepared for sending.");
                }

                // Deleted items are filtered out first, so an order whose items are all deleted
                // counts as empty.
                var items = order.Items.WhereNotDeleted().ToList();
                if (items.IsEmpty()) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) is empty. " +
                        $"Either cancel the delivery using {nameof(CancelNewDelivery)} method " +
                        "or add products to prepare them for sending.");
                }

                // Printing is verified before the permission check, so unprinted items are
                // reported even to users lacking CAN_APPROVE_DELIVERY.
                if (items.Any(i => !i.Printed())) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) contains non-printed items. " +
                        $"Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
                }

                Editors.EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Brarovo.Data.Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = order.CreateBuilder();

                // The returned delivery service product id (null when no allowed item) is handed
                // to auto-addition; a failed restriction only throws if the user lacks the bypass
                // permission.
                var deliveryServiceProductId = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
                var itemsChanged = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId);
                // The auto-added items are saved before throwing, so a repeated call works on the
                // already updated order instead of losing the additions.
                if (itemsChanged && throwOnChanges) {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(orderBuilder.Id,
                        $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. " +
                        "Call this method again if you are ok with that changes.");
                }

                // Billing precedes the status change, so if it fails the order is not saved as
                // WAIT_FOR_COURIER; the billing error text is carried into EntityUsingException.
                try {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects,
                        reservedNumber: true);
                } catch (BillOperationException ex) {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                }

                orderBuilder.Delivery.Status = DeliveryStatus.WAIT_FOR_COURIER;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
            }
        }

        /// <summary>
        /// Requires a courier order in WAIT_FOR_COURIER with a courier assigned. It fires the delay
        /// prediction event, may print the bill, then stamps LastSendTime and sets DELIVERING
        /// before saving.
        /// </summary>
        private void SendDelivery(CashServer.Services.Data.IUser user, IDeliveryOrderEntity order) {
            Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService()) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                        "Only courier orders can be sent.");                 
                }

                if (order.Delivery.Status != DeliveryStatus.WAIT_FOR_COURIER) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                        "Only waiting deliveries can be sent.");
                }

                Editors.EditSessionWriter.CheckDeliveryCourierAssigned(order);

                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);

                var orderBuilder = order.CreateBuilder();

                // Example: with the option set to MANUALLY and no actual printed bill, the value
                // is true and the bill is printed here; only AT_ORDER_PAYMENT or an already actual
                // bill skips printing.
                var willBePrinted = !order.Delivery.IsPrintedBillActual
                                    && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT;

                if (willBePrinted) {
                    // The boolean result is ignored because the builder is saved below anyway; if
                    // printing throws (for example on unprinted items), sending is aborted before
                    // the status changes.
                    PrintDeliveryBillInternal(user, orderBuilder);
                }

                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.DELIVERING;

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Allowed only under the AT_DELIVERY_CLOSE payment option. The permission is checked
        /// before locking, and courier orders in WAIT_FOR_COURIER, DELIVERING or DELIVERED are
        /// accepted. The status rollback and saving are left to Services.Deliveries.CancelSend with
        /// the held locks.
        /// </summary>
        private void CancelSend(CashServer.Services.Data.IUser user, IDeliveryOrderEntity order) {
            if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE) {
                throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");
            }

            Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");

            Editors.EditSessionWriter.CheckPermission(user, "cancel send", Brarovo.Data.Permission.CAN_APPROVE_DELIVERY);

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService()) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                        "Only courier orders can be cancel.");                 
                }

                if (order.Delivery.Status.NotIn(DeliveryStatus.WAIT_FOR_COURIER, DeliveryStatus.DELIVERING, DeliveryStatus.DELIVERED)) {
                    throw new InvalidOperationException(
                        $"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                        $"Can cancel only in statuses: {DeliveryStatus.WAIT_FOR_COURIER}, {DeliveryStatus.DELIVERING} or {DeliveryStatus.DELIVERED}.");
                }

                Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Manual printing is refused unless the print time option is MANUALLY; automatic modes
        /// print from SendDelivery or PrintOrderItems instead.
        /// </summary>
        private void PrintDeliveryBill(CashServer.Services.Data.IUser user, IDeliveryOrderEntity order) {
            var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;

            if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY) {
                throw new InvalidOperationException(
                    $"Cannot print delivery bill manually, because delivery bill print time option is set to {deliveryBillPrintTimeOption.ToApi()}. " +
                    $"Use {nameof(DeliverySettings.DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
            }

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                // Saving happens only when the service reports that a bill was printed, so a no-op
                // print leaves the order untouched.
                if (PrintDeliveryBillInternal(user, orderBuilder)) {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Validates and prints on a builder without saving; callers decide whether to persist.
        /// DELIVERED, UNDELIVERED and CANCELLED orders are rejected, every included item must
        /// already be printed, and reprinting an actual bill needs CAN_PRINT_BILL_AGAIN.
        /// </summary>
        private bool PrintDeliveryBillInternal(CashServer.Services.Data.IUser user, IDeliveryOrderBuilder order) {
            if (order.Delivery.Status.In(DeliveryStatus.DELIVERED, DeliveryStatus.UNDELIVERED, DeliveryStatus.CANCELLED)) {
                throw new InvalidOperationException(
                    $"Cannot print delivery bill for order #{order.Number} ({order.Id}) " +
                    $"which delivery status is {order.Delivery.Status}.");
            }

            if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed())) {
                throw new InvalidOperationException(
                    $"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. " +
                    $"Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
            }

            if (order.Delivery.IsPrintedBillActual) {
                Editors.EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Brarovo.Data.Permission.CAN_PRINT_BILL_AGAIN);
            }

            return Services.Deliveries.PrintDeliveryBill(order);
        }

        /// <summary>
        /// Shared with other code paths through internal access; actionString only shapes the
        /// permission-failure message.
        /// </summary>
        internal static Guid? CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder,
            CashServer.Services.Data.IUser user, string actionString) {

            var checkResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!checkResult.Allow) {
                Editors.EditSessionWriter.CheckPermission(user, actionString, Brarovo.Data.Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }

            return checkResult.AllowedItem?.DeliveryServiceProductId;
        }

        /// <summary>
        /// Delegates to the delivery service, which decides what to add and the delivery cost; the
        /// callback vets each product before it is added and returns whether items changed, which
        /// callers use to detect modifications.
        /// </summary>
        internal static bool HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, CashServer.Services.Data.IUser user, Guid? deliveryServiceProductId) {
            return Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, (product, section) => {
                // A product without a cooking place type cannot be routed to a kitchen, so
                // auto-adding it is rejected.
                if (product.CookingPlaceType == null) {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductWithNoCookingPlaceType,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) " +
                        $"to order #{orderBuilder.Number} ({orderBuilder}) " +
                        $"because the product doesn't have cooking place type.");
                }

                // The section must resolve a concrete cooking place for the product's type,
                // otherwise the type's settings are treated as invalid.
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null) {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductWithNoCookingPlaceType,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) " +
                        $"to order #{orderBuilder.Number} ({orderBuilder}) " +
                        $"because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                }

                return true;
            });
        }

        /// <summary>
        /// The three message wrappers differ only in severity; whether a message is remembered is
        /// derived solely from expireTime by MessagesHelper.ShouldRemember.
        /// </summary>
        private static void AddErrorMessageImpl(String message, String sender, TimeSpan? expireTime) {
            Services.Messages.AddErrorMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        private static void AddWarningMessageImpl(String message, String sender, TimeSpan? expireTime) {
            Services.Messages.AddWarningMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        private static void AddNotificationMessageImpl(String message, String sender, TimeSpan? expireTime) {
            Services.Messages.AddNotificationMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        /// <summary>
        /// Prints the given cooking items of an order after converting them to the builder's
        /// product items. For delivery orders whose bill print option is AT_COOKING_STARTED, it
        /// also prints the delivery bill right after the items if no actual bill exists.
        /// </summary>
        private void PrintOrderItems(CashServer.Services.Data.IUser user, IBaseOrderEntity order, IReadOnlyCollection<IOrderCookingItem> orderItems) {
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();

                var productItems = Editors.EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList();
                // An empty conversion result is reported against the orderItems argument, even if
                // the caller passed items that failed to match the order.
                if (productItems.IsEmpty()) {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }

                if (productItems.Any(i => i.Deleted)) {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }

                // The order must still be new, accessible to the user and have its order type
                // filled as required on save before anything is printed.
                Editors.EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
                Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.OnSave);

                // Plugin permission denials during printing surface as
                // PrintOperationIllegalException with the checker's reason.
                var permissionChecker = new PluginPermissionChecker(user, reason => new PrintOperationIllegalException(reason));

                var result = Services.Orders.CheckAndPrint(orderBuilder, productItems, permissionChecker, lockHolder.LockedObjects);
                // Any result other than Success aborts, so the delivery bill below is never
                // printed after a failed item print.
                if (result.ResultType != CashServer.Services.Data.ServicePrintResultType.Success) {
                    throw new EntityUsingException(orderBuilder.Id, $"Order item products print operation failed: {result.ErrorMessage}.");
                }

                if (orderBuilder is IDeliveryOrderBuilder deliveryOrder
                    && !deliveryOrder.Delivery.IsPrintedBillActual
                    && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED) {
                    // Saved only when the bill was actually printed, mirroring PrintDeliveryBill.
                    if (PrintDeliveryBillInternal(user, deliveryOrder)) {
                        deliveryOrder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments are required; the printer is identified to PrinterService by its id
        /// paired with its friendly name, and the service's boolean result is returned unchanged.
        /// </summary>
        private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document) {
            if (printer == null) throw new ArgumentNullException(nameof(printer));
            if (document == null) throw new ArgumentNullException(nameof(document));

            return PrinterService.PrintOnPrintingDevice(new KeyValuePair<Guid, String>(printer.Id, printer.FriendlyName), document);
        }
    }
}
