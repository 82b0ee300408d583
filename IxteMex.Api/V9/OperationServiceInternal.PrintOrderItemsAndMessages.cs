extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedRpcLib.Extra;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Dictionaries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Menus;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderServices;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.Data.Units;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Integration;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.Telemetry;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.Banks;
using Brarovo.Data.Dictionaries;
using Brarovo.Data.HallPlan;
using Brarovo.Data.ListFilters;
using Brarovo.Data.OperAccess;
using Brarovo.Data.OperationsHistory;
using Brarovo.Data.Outage;
using Brarovo.Data.Payments;
using Brarovo.Data.Sales;
using Brarovo.Data.SalesSchemaHacker;
using Brarovo.Data.ServerConfig.RemoteControl;
using Brarovo.Data.Units;
using Brarovo.Data.WorkShiftsReport;
using Brarovo.Framework.Data;
using Brarovo.Framework.Printing.Framework;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V10;
using IxteMex.Api.V10Preview1;
using IxteMex.Api.V10Preview2;
using IxteMex.Api.V4;
using IxteMex.Api.V5;
using IxteMex.Api.V6;
using IxteMex.Api.V8;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Telemetry;
using IOrderCookingItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    /// <summary>
    /// For internal use only.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IxteMexApiV9::IxteMex.Api.V9.IOperationServiceInternal {

        private void PrintOrderItems(Brarovo.CashServer.Services.Data.IUser user,
                                     IBaseOrderEntity order,
                                     IReadOnlyCollection<IOrderCookingItem> orderItems) {
            // Every operation below runs while holding the order lock, and changes are saved
            // through the holder's locked objects.
            using (ILockHolder holder = GetLockSilent(order)) {
                CheckLock(holder);
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                // Converts the requested cooking items into builders of this order; an empty
                // result is rejected before any status or permission check.
                var products = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList<IRootOrderItemBuilder>();
                if (products.IsEmpty()) {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }
                if (products.Any(product => product.IsDeleted())) {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }
                EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.FillOnServicePrint);
                var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                // The final false is passed through to CheckAndPrint as is; any result other than
                // Success aborts with the service's error message.
                ServicePrintResult servicePrintResult = Services.Orders.CheckAndPrint(orderBuilder, products, permissionChecker, holder.LockedObjects, false);
                if (servicePrintResult.ResultType != ServicePrintResultType.Success) {
                    throw new EntityUsingException(orderBuilder.Id, $"Order item products print operation failed: {servicePrintResult.ErrorMessage}.");
                }
                var deliveryOrderBuilder = orderBuilder as IDeliveryOrderBuilder;
                // A delivery bill is printed here only when the stored bill is out of date and the
                // settings ask for printing when cooking starts.
                if (deliveryOrderBuilder != null && !deliveryOrderBuilder.Delivery.IsPrintedBillActual) {
                    if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED
                        && PrintDeliveryBillInternal(user, deliveryOrderBuilder)) {
                        // The order is saved only when the delivery bill print succeeded, using
                        // the locked objects of the held lock.
                        deliveryOrderBuilder.ToBaseOrder().Save(holder.LockedObjects);
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments are required; the printer is addressed by its id and friendly name.
        /// </summary>
        private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document) {
            if (printer == null) throw new ArgumentNullException(nameof(printer));
            if (document == null) throw new ArgumentNullException(nameof(document));

            return PrinterService.PrintOnPrintingDevice(
                new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName),
                document);
        }

#if REPEAT_OF_OperationServiceInternal_PrintBillCheque // a repeat: OperationServiceInternal.PrintBillCheque is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        private void PrintBillCheque(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode) {
            using (ILockHolder holder = GetLockSilent(order)) {
                CheckLock(holder);
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                PrecheckBillOperation(user, orderBuilder);
                // The status is read from the entity before billing, so a second call on an
                // already billed order skips Bill and only reprints, with alreadyBilled passed to
                // the print manager.
                bool alreadyBilled = order.Status == OrderStatus.Bill;
                if (!alreadyBilled) {
                    try {
                        Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, holder.LockedObjects);
                    }
                    catch (BillOperationException e) {
                        throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
                    }
                }
                // The last flag is false only for AskBillWithoutCashRegister; every other
                // selection mode passes true.
                PrintManager.Instance.PrintBill(orderBuilder, user, alreadyBilled, printerSelectionMode != PrinterSelectionMode.AskBillWithoutCashRegister);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_BillOrder // a repeat: OperationServiceInternal.BillOrder is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        private string BillOrder(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order, int tapeWidth) {
            using (ILockHolder holder = GetLockSilent(order)) {
                CheckLock(holder);
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                PrecheckBillOperation(user, orderBuilder);
                // Unlike PrintBillCheque, this path bills again even in Bill status, so reprinting
                // requires CAN_PRINT_BILL_AGAIN on top of the prechecks.
                if (orderBuilder.Status == OrderStatus.Bill && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)) {
                    throw new PermissionDeniedException($"Printing bill cheque for order in status {OrderStatus.Bill} requires permission {Permission.CAN_PRINT_BILL_AGAIN}", new[] {Permission.CAN_PRINT_BILL_AGAIN.Code}, new[] {Permission.CAN_PRINT_BILL_AGAIN.LocalName});
                }
                try {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, holder.LockedObjects);
                }
                catch (BillOperationException e) {
                    throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
                }
                // Returns the bill text formatted for the given tape width instead of sending it
                // to a printer.
                return PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CancelBill // a repeat: OperationServiceInternal.CancelBill is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        private void CancelBill(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order) {
            using (ILockHolder holder = GetLockSilent(order)) {
                CheckLock(holder);
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                // When the config skips authorization of bill cancellation, the CAN_CANCEL_BILL
                // check in the precheck is bypassed and the same flag is passed on to the
                // cancellation itself.
                bool isUnconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
                PrecheckCancelBillOperation(user, orderBuilder, isUnconfirmedBillCancellation);
                // The bill is sent to the cash register asynchronously before the order's bill
                // state is cancelled in the same locked scope.
                Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
                Services.Orders.CancelBill(orderBuilder, user, isUnconfirmedBillCancellation, holder.LockedObjects);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrecheckBillOperation // a repeat: OperationServiceInternal.PrecheckBillOperation is built in OperationServiceInternal.BillAndPayOrder.cs
        /// <summary>
        /// Order of checks: status, order kind, waiter and billing permissions, content, marks,
        /// kitchen printing, banquet state, waiter, order type, then earlier unconfirmed
        /// cancellation.
        /// </summary>
        private void PrecheckBillOperation(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderBuilder orderBuilder) {
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            if (orderBuilder is IDeliveryOrderBuilder) {
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
            }
            // Billing another waiter's order is allowed for the same waiter team or with
            // CAN_PRINT_OTHERS_TABLES_BILL; CAN_PRINT_BILL is still required in every case.
            if (user != orderBuilder.Waiter
                && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter)
                && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
                                                    new[] {Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code},
                                                    new[] {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName});
            }
            if (!user.Allowed(Permission.CAN_PRINT_BILL)) {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
                                                    new[] {Permission.CAN_PRINT_BILL.Code},
                                                    new[] {Permission.CAN_PRINT_BILL.LocalName});
            }
            // Order access permissions are checked only when the user is the order's own waiter;
            // team members and privileged users skip this check.
            if (user == orderBuilder.Waiter) {
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            }
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
            }
            // Any not deleted product still lacking a scanned commodity mark blocks the bill; only
            // the first such product is named in the message.
            IProductOrderItemBuilder productWithoutCommodityMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            if (productWithoutCommodityMark != null) {
                throw new ConstraintViolationException(
                    "Cannot print bill cheque for order (" +
                    orderBuilder.ToLogString() +
                    ") with unscanned product's mark (" +
                    productWithoutCommodityMark.ToLogString() +
                    ").");
            }
            // Every included item must have been printed to the kitchen before a bill can be
            // printed.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
            }
            // An empty reserve id means the order has no reserve; a linked banquet must be
            // Confirmed before billing.
            if (orderBuilder.ReserveId != Guid.Empty) {
                IReserveEntity reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserveEntity.IsBanquet && reserveEntity.Status != ReserveStatus.Confirmed) {
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserveEntity.Status.ToApiReserveStatus());
                }
            }
            // The waiter null check runs after the comparisons above, which compare with the
            // waiter and pass it to the team helper as is.
            if (orderBuilder.Waiter == null) {
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
            }
            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Bill);
            // The three trailing arguments are passed as null here; no result sums are supplied at
            // precheck time.
            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null, null);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrecheckCancelBillOperation // a repeat: OperationServiceInternal.PrecheckCancelBillOperation is built in OperationServiceInternal.BillAndPayOrder.cs
        /// <summary>
        /// Cancelling a bill is allowed only for a non-delivery order in Bill status without a
        /// fiscalization error.
        /// </summary>
        private void PrecheckCancelBillOperation(Brarovo.CashServer.Services.Data.IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation) {
            if (orderBuilder is IDeliveryOrderBuilder) {
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
            }
            if (orderBuilder.Status != OrderStatus.Bill) {
                throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
            }
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL)) {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
                                                    new[] {Permission.CAN_CANCEL_BILL.Code},
                                                    new[] {Permission.CAN_CANCEL_BILL.LocalName});
            }
            EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);
            // A linked banquet must be Confirmed before its bill can be cancelled.
            if (orderBuilder.ReserveId != Guid.Empty) {
                IReserveEntity reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserveEntity.IsBanquet && reserveEntity.Status != ReserveStatus.Confirmed) {
                    throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserveEntity.Status.ToApiReserveStatus()}.");
                }
            }
            if (orderBuilder.Waiter == null) {
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StartProductsCooking // a repeat: OperationServiceInternal.StartProductsCooking is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        private void StartProductsCooking(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products) {
            using (ILockHolder holder = GetLockSilent(order)) {
                CheckLock(holder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                List<ICookingOrderItemBuilder> cookingItembuilders = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
                if (cookingItembuilders.Count == 0) {
                    throw new ArgumentException("Products list is empty", nameof(products));
                }
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                if (cookingItembuilders.Any(x => x.IsDeleted())) {
                    throw new ConstraintViolationException("One or more products are deleted.");
                }
                // Only items that already have a print time may start cooking; the kitchen ticket
                // must come first through PrintOrderItemProducts.
                if (cookingItembuilders.Any(x => !x.PrintTime.HasValue)) {
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
                }
                // Cooking can start only once per item; any item with a cooking start time fails
                // the whole batch.
                if (cookingItembuilders.Any(x => x.CookingStartTime.HasValue)) {
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
                }
                // Delayed cooking start applies only to courses 2 through 20 inclusive; a course
                // of 1 or 21 is rejected for the whole request, so no item starts cooking unless
                // every item is in range.
                var maxAllowedCourse = 20;
                if (cookingItembuilders.Any(x => x.Course < 2 || x.Course > maxAllowedCourse)) {
                    throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", maxAllowedCourse);
                }
                // The serve cheque is printed before cooking is started, so if printing throws, no
                // item gets a cooking start time and the call can be retried.
                PrintManager.Instance.PrintProductsServeCheque(order, cookingItembuilders, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItembuilders, true, holder.LockedObjects);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintBanquet // a repeat: OperationServiceInternal.PrintBanquet is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        /// <summary>
        /// A banquet cheque needs an Open banquet reserve that has an order with at least one
        /// included item.
        /// </summary>
        private void PrintBanquet(Brarovo.CashServer.Services.Data.IUser user, IReserveEntity reserve) {
            using (ILockHolder holder = GetLockSilent(reserve)) {
                CheckLock(holder);
                if (reserve.Status != ReserveStatus.Open) {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
                }
                if (!reserve.IsBanquet) {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
                }
                if (reserve.OrderId == Guid.Empty) {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
                }
                // The order is fetched by id without taking its lock; only the reserve is locked
                // here.
                IBaseOrderEntity orderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                if (Services.Orders.GetIncludedItems(orderEntity).IsEmpty()) {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
                }
                PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintTableReservedCheque // a repeat: OperationServiceInternal.PrintTableReservedCheque is built in OperationServiceInternal.OrderPrintingAndPayment.cs
        /// <summary>
        /// This method takes no lock and checks only that the reserve is Open; the user argument is
        /// not used.
        /// </summary>
        private static void PrintTableReservedCheque(Brarovo.CashServer.Services.Data.IUser user, IReserve reserve) {
            if (reserve.Status != ReserveStatus.Open) {
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
            }
            PrintManager.Instance.PrintTablesReserveInfo(reserve);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ProceedBeforeOrderPayment // a repeat: OperationServiceInternal.ProceedBeforeOrderPayment is built in OperationServiceInternal.BillAndPayOrder.cs
        /// <summary>
        /// With no handlers registered the payment always proceeds; otherwise it proceeds only when
        /// no handler reports errors.
        /// </summary>
        private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token) {
            if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers) {
                return true;
            }
            Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call {nameof(Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors)} for order #{order.Number} ({order.Id}).");
            return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token);
        }
#endif

        private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime) {
            // The last argument, from ShouldRemember on expireTime, decides whether the message is
            // remembered.
            Services.Messages.AddWarningMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime) {
            // Same call shape as the warning message; whether it is remembered again comes from
            // expireTime.
            Services.Messages.AddNotificationMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }
    }
}
