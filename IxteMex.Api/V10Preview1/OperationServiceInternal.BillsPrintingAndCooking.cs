/*
 * Carries out the billing, kitchen-printing, cooking-start and banquet or reserve cheque
 * operations of the operation service. Most operations follow one pattern: take a lock on the
 * order or reserve with GetLockSilent, check it with CheckLock, make a builder from the entity,
 * and run a chain of checks that throw ConstraintViolationException, PermissionDeniedException or
 * ArgumentException. Only after all checks pass do they call the order services or PrintManager,
 * passing the lock's LockedObjects so that saves happen under the held lock. Bill printing and
 * bill text generation share PrecheckBillOperation, and cancelling a bill has its own
 * PrecheckCancelBillOperation.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Data;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns true when either delivery handler reports that it changed the order. The
        /// cooking-place check is built once and handed to both handlers.
        /// </summary>
        internal static bool HandleAutoAddition([NotNull] IDeliveryOrderBuilder orderBuilder, [CanBeNull] IUser user, Guid? deliveryServiceProductId, decimal? deliveryCost)
        {
            // Validator passed to the delivery services for each product they auto-add. It never
            // returns false: it either throws or returns true, so any product that cannot be
            // cooked in the given section aborts the whole operation.
            Func<IProduct, IRestaurantSection, bool> requiredCookingPlaceProvider = (product, section) =>
            {
                // A product without a cooking place type cannot be matched to a cooking place at
                // all, so this is tested before the section lookup below.
                if (product.CookingPlaceType == null)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductWithoutCookingPlaceType,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");

                // The type exists, but the section has no cooking place for this type and product,
                // so the type's settings are reported as invalid.
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductWithoutCookingPlaceType,
                        $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                return true;
            };

            // Auto-addition and delivery cost are always handled. The web-specific cost pass below
            // runs only when a web restrictions provider is registered.
            var orderModified = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, requiredCookingPlaceProvider);

            if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
            {
                // The compound |= always evaluates the right-hand call, so the web cost handler
                // runs even when the first handler already modified the order. The result is true
                // if either call returned true.
                orderModified |= Services.Deliveries.HandleDeliveryCostForWeb(orderBuilder, deliveryServiceProductId, deliveryCost, user, requiredCookingPlaceProvider);
            }

            return orderModified;
        }

        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            // The three message helpers differ only in severity. Each passes the same expiry to
            // MessagesHelper.ShouldRemember to decide the last argument.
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

        /// <summary>
        /// Sends the requested items of a new order to their kitchen printers. For a delivery
        /// order, it may also print the delivery bill when settings say bills print at cooking
        /// start.
        /// </summary>
        private void PrintOrderItems(IUser user, IBaseOrderEntity order, IReadOnlyCollection<IOrderCookingItem> orderItems)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                // The lock is checked before the builder is created, so every later read and the
                // final save work on the locked state.
                CheckLock(lockHolder);

                var builder = order.CreateBuilder();

                // Converts the API cooking items into builder items of this order's builder. An
                // empty result means none of the requested items resolved, and it is rejected
                // before any status or permission check.
                var modifiedOrderItems = EditSessionWriter.ConvertOrderCookingItems(orderItems, builder).ToList<IRootOrderItemBuilder>();

                if (modifiedOrderItems.IsEmpty())
                    throw new ArgumentException("Products list is empty.", "orderItems");

                // Deleted items are rejected as a whole batch, so nothing is printed if even one
                // of them is deleted.
                if (modifiedOrderItems.Any(product => product.IsDeleted()))
                    throw new ConstraintViolationException("Cannot print deleted items.");

                // The order must still be new. Access and order-type requirements for products are
                // checked only after that.
                EditSessionWriter.CheckOrderStatusIsNew(builder.Status);
                EditSessionWriter.CheckOrderAccessPermissions(builder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(builder, OrderTypeFillRequirements.Products);

                // Denials from printer plugins surface as PermissionDeniedException for the API
                // caller.
                var printerPermissionChecker = new PluginPermissionChecker(user,
                    message => new PermissionDeniedException(message));

                // Any result other than Success becomes an exception carrying the printer's error
                // message.
                var printResult = Services.Orders.CheckAndPrint(builder, modifiedOrderItems, printerPermissionChecker, lockHolder.LockedObjects, false);
                if (printResult.ResultType != ServicePrintResultType.Success)
                    throw new EntityUsingException(builder.Id, "Order item products print operation failed: " + printResult.ErrorMessage + ".");

                // The bill is reprinted only when three things hold: the builder is a delivery,
                // its printed bill is no longer actual, and the configured print time is
                // AT_COOKING_STARTED.
                if (builder is IDeliveryOrderBuilder deliveryOrderBuilder &&
                    !deliveryOrderBuilder.Delivery.IsPrintedBillActual &&
                    Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
                {
                    if (PrintDeliveryBillInternal(user, deliveryOrderBuilder))
                    {
                        // The order is saved only when PrintDeliveryBillInternal reports true. The
                        // save uses the locked objects already held by this method.
                        deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the arguments explicitly, even though they are annotated NotNull. It then
        /// hands the printer's id and friendly name, with the document's markup, to PrinterService
        /// and returns its result.
        /// </summary>
        private bool PrintOnPrintingDevice([NotNull] IPrintingDeviceInfo printer, [NotNull] Document document)
        {
            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            return PrinterService.PrintOnPrintingDevice(new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName), document.Markup);
        }

        /// <summary>
        /// Bills the order first if it is not already in BILL status, then prints the bill cheque
        /// through PrintManager.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var local = order.CreateBuilder();

                PrecheckBillOperation(user, local);

                // The status is read from the entity before billing, so the print call below can
                // tell a first bill from a repeated one even after local has been billed.
                var wasBilled = order.Status == OrderStatus.BILL;

                if (!wasBilled)
                {
                    try
                    {
                        // Billing failures are rethrown as EntityUsingException tied to the
                        // order's id, with the service's message appended.
                        Services.Orders.Bill(local, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                    }
                    catch (global::Brarovo.CashServer.Services.Exceptions.BillOperationException e)
                    {
                        throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                    }
                }

                // The last argument is true for every printer selection mode except
                // CURRENT_STATION.
                IxteMex.Api.PrintManager.Instance.PrintBill(local, user, wasBilled, printerSelectionMode != PrinterSelectionMode.CURRENT_STATION);
            }
        }

        /// <summary>
        /// Bills the order and returns the bill cheque text formatted for the given tape width,
        /// instead of printing it.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var local = order.CreateBuilder();

                PrecheckBillOperation(user, local);

                // When the order already has a bill, returning the text again needs
                // CAN_PRINT_BILL_AGAIN on top of the checks in PrecheckBillOperation.
                if (local.Status == OrderStatus.BILL && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                    throw new PermissionDeniedException(
                        $"Printing bill cheque for order in status {OrderStatus.BILL.ToApiOrderStatus()} requires permission {Permission.CAN_PRINT_BILL_AGAIN}",
                        new[] { Permission.CAN_PRINT_BILL_AGAIN.Code }, new[] { Permission.CAN_PRINT_BILL_AGAIN.LocalName });

                // Unlike PrintBillCheque, this method calls Bill without first checking whether
                // the order is already billed.
                try
                {
                    Services.Orders.Bill(local, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                }
                catch (global::Brarovo.CashServer.Services.Exceptions.BillOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                }

                return IxteMex.Api.PrintManager.Instance.GetBillChequeText(local, user, tapeWidth);
            }
        }

        /// <summary>
        /// Cancels the bill of an order in BILL status, after checks that depend on the configured
        /// DoNotAuthorizeBillCancellation setting.
        /// </summary>
        private void CancelBill(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var local = order.CreateBuilder();

                // When this setting is on, the CAN_CANCEL_BILL permission check in the precheck is
                // skipped, and the same flag is passed on to the cancellation service.
                var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;

                PrecheckCancelBillOperation(user, local, unconfirmedBillCancellation);

                // The cash register print is requested before the cancellation itself is recorded.
                Services.CashRegister.PrintBillOnCashRegisterAsync(local, user, false, true);

                Services.Orders.CancelBill(local, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Shared check chain for billing an order; it throws on the first failed rule. The
        /// permission checks come before the content checks, so a user without rights gets a
        /// permission error even for an empty order.
        /// </summary>
        private void PrecheckBillOperation(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderBuilder orderBuilder)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

            if (orderBuilder is IDeliveryOrderBuilder)
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");

            // A user who is not the waiter and not in the waiter's team needs
            // CAN_PRINT_OTHERS_TABLES_BILL. The waiter and team members skip this check.
            if (user != orderBuilder.Waiter && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter)
                && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
                    new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code }, new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName });

            // CAN_PRINT_BILL is required of every user, including the waiter.
            if (!user.Allowed(Permission.CAN_PRINT_BILL))
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
                    new[] { Permission.CAN_PRINT_BILL.Code }, new[] { Permission.CAN_PRINT_BILL.LocalName });

            // The generic order access check runs only when the user is the order's waiter.
            if (user == orderBuilder.Waiter)
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

            // Only included items count, so an order whose items are all excluded is treated as
            // empty.
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");

            // Only the first undeleted product without a scanned commodity mark is named in the
            // error.
            var productWithoutMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            if (productWithoutMark != null)
                throw new ConstraintViolationException("Cannot print bill cheque for order (" + orderBuilder.ToLogString() + ") with unscanned product's mark (" + productWithoutMark.ToLogString() + ").");

            // Every item must already have been sent to the kitchen with PrintOrderItems before
            // the bill can be printed.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");

            // An empty ReserveId means no linked reservation. A linked plain reserve passes, and
            // only a banquet must be in Pay status.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay)
                    throw new ConstraintViolationException(
                        $"Cannot print bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
            }

            // This null check comes after the waiter comparisons above and after the content
            // checks.
            if (orderBuilder.Waiter == null)
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");

            // Order-type requirements here are those for Bill, not for Products as in
            // PrintOrderItems.
            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Bill);

            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(
                orderBuilder, user);
        }

        /// <summary>
        /// Check chain for bill cancellation. It takes the read-only order view and throws on the
        /// first failed rule.
        /// </summary>
        private void PrecheckCancelBillOperation(Brarovo.CashServer.Services.Data.IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
        {
            if (orderBuilder is IDeliveryOrderBuilder)
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");

            if (orderBuilder.Status != OrderStatus.BILL)
                throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");

            // The permission is needed only when cancellation must be authorized. With
            // DoNotAuthorizeBillCancellation on, any user may proceed to the access check.
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
            { 
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
                    new[] { Permission.CAN_CANCEL_BILL.Code }, new[] { Permission.CAN_CANCEL_BILL.LocalName });
            }

            EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

            // An order with a fiscalization error cannot have its bill cancelled.
            EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

            // As with billing, cancelling is blocked only for a linked banquet that is not active.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay)
                    throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
            }

            // As in PrecheckBillOperation, the waiter is required last, after all other rules.
            if (orderBuilder.Waiter == null)
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
        }

        /// <summary>
        /// Starts delayed cooking for specific items that were already printed. It prints a serve
        /// cheque for them and then marks their cooking as started.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // The status is checked on the entity before the builder is made, unlike in
                // PrintOrderItems.
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                var builder = order.CreateBuilder();

                // An empty converted list is an argument error, raised before the access check.
                var requestedProducts = EditSessionWriter.ConvertOrderCookingItems(products, builder).ToList();
                if (requestedProducts.Count == 0)
                    throw new ArgumentException("Products list is empty", "products");

                EditSessionWriter.CheckOrderAccessPermissions(builder, user);

                if (requestedProducts.Any(x => x.IsDeleted()))
                    throw new ConstraintViolationException("One or more products are deleted.");

                // A null PrintTime means the item has not gone to the kitchen yet, so cooking
                // cannot start.
                if (requestedProducts.Any(x => x.PrintTime == null))
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");

                if (requestedProducts.Any(x => x.CookingStartTime != null))
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");

                // Only courses 2 through 20 are allowed. For example, course 1 or course 21 is
                // rejected for the whole batch.
                if (requestedProducts.Any(x => x.Course < 2 || x.Course > 20))
                    throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [{0}; {1}] only.", 2, 20);
                
                // The serve cheque is printed before cooking is started. A printing failure
                // therefore leaves cooking unstarted.
                IxteMex.Api.PrintManager.Instance.PrintProductsServeCheque(order, requestedProducts, Services.Orders.CreatePrinterCounter(builder));

                Services.Orders.StartProductsCooking(builder, requestedProducts, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// As V10's: starts cooking of the course's items already printed to the kitchen whose
        /// cooking has not started; the same course range as StartProductsCooking.
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse course)
        {
            // The enum value is used directly as the course number and is checked before the lock
            // is taken, so an invalid course never locks the order.
            var courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 20)
                throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", courseNumber, 20);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var builder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(builder, user);

                // Selects items of this course that are not deleted, have been printed and have no
                // cooking start yet. Items that fail any of these are skipped silently rather than
                // rejected.
                var requestedProducts = builder.Items.OfType<ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && x.CookingStartTime == null)
                    .ToList();
                // Raised when the course has no eligible items, including when all of its items
                // have already started cooking.
                if (requestedProducts.Count == 0)
                    throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

                IxteMex.Api.PrintManager.Instance.PrintProductsServeCheque(order, requestedProducts, Services.Orders.CreatePrinterCounter(builder));
                Services.Orders.StartProductsCooking(builder, requestedProducts, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Prints the preliminary cheque of a banquet. The lock is taken on the reserve, and its
        /// linked order is read only to check that it has items.
        /// </summary>
        private void PrintBanquet(IUser user, IReserveEntity reserve)
        {
            using(var lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                // Only a reserve in New status qualifies, and this is checked before whether it is
                // a banquet at all.
                if (reserve.Status != ReserveStatus.New)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.",
                        reserve.Status);

                if (!reserve.IsBanquet)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");

                // A banquet needs a linked order; an empty OrderId means none.
                if (reserve.OrderId == Guid.Empty)
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");

                var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);

                // As in billing, only included items count toward a non-empty order.
                if (Services.Orders.GetIncludedItems(order).IsEmpty())
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");

                IxteMex.Api.PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
            }
        }

        /// <summary>
        /// Prints the table reservation info for a reserve in New status. It takes no lock and
        /// makes no other check.
        /// </summary>
        private static void PrintTableReservedCheque(IUser user, IReserve reserve)
        {
            if (reserve.Status != ReserveStatus.New)
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.",
                    reserve.Status);
            
            IxteMex.Api.PrintManager.Instance.PrintTablesReserveInfo(reserve);
        }

        /// <summary>
        /// Returns true when payment may go ahead: either no before-payment handlers are
        /// registered, or the handlers reported no errors.
        /// </summary>
        private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token)
        {
            // Without handlers the notification is skipped entirely, and nothing is logged.
            if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
                return true;

            Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call {nameof(Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors)} for order #{order.Number} ({order.Id}).");

            // The handlers report whether errors occurred, so the result is inverted. The order id
            // and the caller's locked-objects token are passed, with null as the last argument.
            return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token, null);
        }
    }
}
