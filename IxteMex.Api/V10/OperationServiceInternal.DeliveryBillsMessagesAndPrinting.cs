namespace IxteMex.Api.V10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Common;

    using IxteMex.Api.Data.Orders;
    using Exceptions;
    using Extensions;
    using IxteMex.Api.Extensions;
    using Brarovo.Data;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Editors;
    using Brarovo.CashServer.Services.EntityBuilders;

    using Brarovo.Framework.Common;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        // A repeat of CancelNewDelivery, CancelSend, CheckDeliveryCanBeCanceled and 5 more: the copy in OperationServiceInternal.MenusAndDeliveries.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_MENUS_AND_DELIVERIES
        private static bool IsOrderHasVatInvoice(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (order?.VatInvoiceInfo != null)
            {
                return true;
            }

            // Split-by-guest orders keep VAT invoice info per guest, so any guest entry counts
            // even when the order-level info is null.
            if ((order?.PaymentSplitMode == PaymentSplitMode.ByGuest || order?.PaymentSplitMode == PaymentSplitMode.ByGuestEqual)
                && order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
            {
                return true;
            }
            // The stored invoice info above counts regardless of this setting; pending invoice
            // parameters count only while VAT invoice printing is needed.
            if (!Services.VatInvoice.IsNeedPrintVatInvoice)
            {
                return false;
            }
            if ((order?.PaymentSplitMode == PaymentSplitMode.ByGuest || order?.PaymentSplitMode == PaymentSplitMode.ByGuestEqual)
                && order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
            {
                return true;
            }
            // A null order reaches here and yields false, since every check above uses
            // null-conditional access.
            return order?.VatInvoiceParameters != null;
        }

        private static bool IsDeliveryConfirmationActive()
        {
            var deliveryConfirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            return deliveryConfirmationSettings != null && deliveryConfirmationSettings.IsConfirmationEnabled;
        }

        private static void CheckLock(ILockHolder lockHolder)
        {
            if (!lockHolder.IsSuccessLock)
            {
                const string Format = "One or more objects used in edit session are already in use.";
                throw new EntityAlreadyInUseException(Format);
            }
        }

        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
        {
            // Undefined status is accepted along with New; any other status blocks cancellation
            // before the permission check runs.
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Undefined))
            {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }
            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause,
            string cancelComment)
        {
            // A deleted cancel cause is refused before any lock is taken.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);

                CheckDeliveryCanBeCanceled(order, user);
                // Deleting the order is how a new delivery is cancelled, so the order-deletion
                // rules apply as well as the delivery ones.
                CheckOrderCanBeDeleted(order, user, true);
                var deliveryCancellationParams =
                    new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deliveryCancellationParams);
            }
        }

        private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges)
        {
            // Preparing a delivery exists only when payment happens at delivery close; other
            // payment modes do not use the WaitForSending step.
            if (Services.Config.DeliveryPaymentTimeOption != Brarovo.Data.DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
            {
                throw new NotSupportedException(string.Format("Method {0} supported only for DeliveryPaymentTimeOption == BeforeClosing.", nameof(PrepareDeliveryForSending)));
            }
            Log.Debug(string.Format("Preparing delivery order #{0} ({1}) for sending...", order.Number, order.Id));
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);
                if (order.IsSelfService())
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) type is pick up ({2}). Only courier orders can be prepared for sending.", order.Number, order.Id, order.OrderType.Name));
                }
                if (order.Delivery.Status != DeliveryStatus.New)
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) delivery status is {2}. Only new deliveries can be prepared for sending.", order.Number, order.Id, order.Delivery.Status));
                }
                // Deleted items are ignored, so an order whose items are all deleted counts as
                // empty.
                var items = order.Items.WhereNotDeleted().ToList();
                if (items.IsEmpty())
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) is empty. Either cancel the delivery using {2} method or add products to prepare them for sending.", order.Number, order.Id, nameof(CancelNewDelivery)));
                }
                // Every remaining item must already be printed to the kitchen before billing.
                if (items.Any(i => !i.Printed()))
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) contains non-printed items. Print them using {2} method before preparing delivery for sending.", order.Number, order.Id, nameof(PrintOrderItems)));
                }
                EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = (IDeliveryOrderBuilder)order.CreateBuilder();
                // Restriction check runs before auto-addition because its product id and cost feed
                // HandleAutoAddition; a failed restriction passes only for a user holding
                // CAN_BYPASS_DELIVERY_RESTRICTIONS.
                var (deliveryServiceProductId, deliveryCost) = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
                var hasChanges = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId, deliveryCost);
                // When the caller asked to be told about changes, the auto-added products are
                // saved first and then the call fails, so a repeated call finds nothing new to add
                // and goes on to bill.
                if (hasChanges && throwOnChanges)
                {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(orderBuilder.Id, string.Format("Order #{0} ({1}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.", orderBuilder.Number, orderBuilder));
                }
                try
                {
                    // Billing runs under the same locked objects as the later save; a
                    // BillOperationException is rethrown as EntityUsingException and the status
                    // stays New.
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                }
                catch (BillOperationException ex)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                }

                // Status moves to WaitForSending only after billing has succeeded, which is the
                // state SendDelivery requires.
                orderBuilder.Delivery.Status = DeliveryStatus.WaitForSending;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                Log.Debug(string.Format("Order #{0} ({1}) is now waiting for sending", order.Number, order.Id));
            }
        }

        private void SendDelivery(IUser user, IDeliveryOrderEntity order)
        {
            Log.Debug(string.Format("Sending delivery order #{0} ({1})...", order.Number, order.Id));
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);
                if (order.IsSelfService())
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) type is pick up ({2}). Only courier orders can be sent.", order.Number, order.Id, order.OrderType.Name));
                }
                if (order.Delivery.Status != DeliveryStatus.WaitForSending)
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) delivery status is {2}. Only waiting deliveries can be sent.", order.Number, order.Id, order.Delivery.Status));
                }
                // Sending requires an assigned courier; this check runs before any changes are
                // made to the order.
                EditSessionWriter.CheckDeliveryCourierAssigned(order);
                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);
                var orderBuilder = order.CreateBuilder();
                // The bill is printed here only when it is out of date and the setting is not
                // AT_ORDER_PAYMENT, because in that mode it was printed at payment.
                if (!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
                {
                    PrintDeliveryBillInternal(user, orderBuilder);
                }
                // Send time is stamped in local time together with the Send status, and both are
                // written in one save.
                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.Send;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        private void CancelSend(IUser user, IDeliveryOrderEntity order)
        {
            // The payment option is read from DeliverySettings here, while
            // PrepareDeliveryForSending reads it from Config directly.
            if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != Brarovo.Data.DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
            {
                throw new NotSupportedException(string.Format("Method {0} supported only for DeliveryPaymentTimeOption == BeforeClosing.", nameof(CancelSend)));
            }
            Log.Debug(string.Format("Canceling send delivery #{0} ({1})...", order.Number, order.Id));
            // Permission is checked before locking, unlike the other operations, so a denied user
            // never takes the lock.
            EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);
                if (order.IsSelfService())
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) type is pick up ({2}). Only courier orders can be cancel.", order.Number, order.Id, order.OrderType.Name));
                }
                // A Finish delivery can still be rolled back here, along with WaitForSending and
                // Send.
                if (order.Delivery.Status.NotIn(DeliveryStatus.WaitForSending, DeliveryStatus.Send, DeliveryStatus.Finish))
                {
                    throw new InvalidOperationException(string.Format("Order #{0} ({1}) delivery status is {2}. Can cancel only in statuses: {3}, {4} or {5}.", order.Number, order.Id, order.Delivery.Status, DeliveryStatus.WaitForSending, DeliveryStatus.Send, DeliveryStatus.Finish));
                }
                Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
            }
        }
#endif

        private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order)
        {
            var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
            // Manual printing is allowed only in MANUALLY mode; the other modes print the bill
            // automatically from SendDelivery or PrintOrderItems.
            if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY)
            {
                throw new InvalidOperationException(string.Format("Cannot print delivery bill manually, because delivery bill print time option is set to {0}. Use {1} to check how should delivery bill be printed — manually or automatically.", deliveryBillPrintTimeOption.ToApi(), nameof(DeliveryBillPrintTimeOption)));
            }
            
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();
                // The order is saved only when the print reports a change, so a print that returns
                // false leaves nothing to save.
                if (PrintDeliveryBillInternal(user, orderBuilder))
                {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order)
        {
            // Bills are refused for closed or cancelled deliveries whatever the print time option.
            var deliveryBillCannotBePrintedStatuses = new[] { DeliveryStatus.Closed, DeliveryStatus.Cancelled };
            if (order.Delivery.Status.In(deliveryBillCannotBePrintedStatuses))
            {
                throw new InvalidOperationException(string.Format("Cannot print delivery bill for order #{0} ({1}) which delivery status is {2}.", order.Number, order.Id, order.Delivery.Status));
            }
            if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed()))
            {
                throw new InvalidOperationException(string.Format("Cannot print delivery bill for order #{0} ({1}) with non-printed items. Print items using {2} before printing delivery bill.", order.Number, order.Id, nameof(PrintOrderItems)));
            }
            // Printing an already current bill again is a reprint and needs CAN_PRINT_BILL_AGAIN.
            if (order.Delivery.IsPrintedBillActual)
            {
                EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
            }
            return Services.Deliveries.PrintDeliveryBill(order);
        }

        internal static (Guid? deliveryServiceProductId, decimal? deliveryCost) CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder, IUser user, string actionString)
        {
            var checkConditionResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!checkConditionResult.Allow)
            {
                EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }
            return (checkConditionResult.DeliveryServiceProductId, checkConditionResult.DeliveryCost);
        }

        internal static bool HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, IUser user, Guid? deliveryServiceProductId, decimal? deliveryCost)
        {
            // Used as a validator: it returns true or throws, so a product without a usable
            // cooking place stops auto-addition instead of being skipped silently.
            Func<IProduct, IRestaurantSection, bool> checkProductAddition = (IProduct product, IRestaurantSection section) =>
            {
                if (product.CookingPlaceType == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.CookingPlaceInvalid,
                        string.Format("Cannot auto-add product “{0}” ({1}) to order #{2} ({3}) because the product doesn't have cooking place type.", product.Name, product.Id, orderBuilder.Number, orderBuilder));
                }
                // A cooking place type is not enough; the order's section must resolve a cooking
                // place for this product and type.
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.CookingPlaceInvalid,
                        string.Format("Cannot auto-add product “{0}” ({1}) to order #{2} ({3}) because “{4}” cooking place type settings are invalid.", product.Name, product.Id, orderBuilder.Number, orderBuilder, product.CookingPlaceType.Name));
                }
                return true;
            };
            var hasChanges = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(
                orderBuilder, deliveryServiceProductId, user, checkProductAddition);
            if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
            {
                // Web delivery cost is applied only when a web restrictions provider exists; |=
                // keeps a change reported by the first step.
                hasChanges |= Services.Deliveries.HandleDeliveryCostForWeb(
                    orderBuilder, deliveryServiceProductId, deliveryCost, user, checkProductAddition);
            }
            return hasChanges;
        }

        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            // Whether the message is remembered depends only on its expiry time.
            Services.Messages.AddErrorMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddWarningMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddNotificationMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
        }

        private void PrintOrderItems(IUser user, IBaseOrderEntity order, IReadOnlyCollection<IOrderCookingItem> orderItems)
        {
            var lockHolder = GetLockSilent(order);
            using (lockHolder)
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();
                // Items are matched to this order's builder before validation, so emptiness and
                // deletion are checked on the converted list.
                var convertedItems = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList<IRootOrderItemBuilder>();
                if (convertedItems.IsEmpty())
                {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }
                if (convertedItems.Any(i => i.IsDeleted()))
                {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }
                EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Products);

                var printingPermissionChecker = new PluginPermissionChecker(user, s => new PermissionDeniedException(s));
                var printResult = Services.Orders.CheckAndPrint(orderBuilder, convertedItems, printingPermissionChecker,
                    lockHolder.LockedObjects, false);
                if (printResult.ResultType != ServicePrintResultType.Success)
                {
                    throw new EntityUsingException(orderBuilder.Id, "Order item products print operation failed: " + printResult.ErrorMessage + ".");
                }
                var deliveryBuilder = orderBuilder as IDeliveryOrderBuilder;
                // For deliveries set to AT_COOKING_STARTED, the bill is printed right after a
                // successful kitchen print if it is not already current; non-delivery orders skip
                // this.
                if (deliveryBuilder != null && !deliveryBuilder.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED && PrintDeliveryBillInternal(user, deliveryBuilder))
                {
                    deliveryBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        private bool PrintOnPrintingDevice(IxteMex.Api.Data.Device.IPrintingDeviceInfo printer, IxteMex.Api.Data.Print.Document document)
        {
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // The printer is passed on as its id paired with its friendly name.
            return PrinterService.PrintOnPrintingDevice(
                new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName),
                document);
        }
    }
}
