/*
 * Printing and billing operations on orders: delivery bills, kitchen printing of order items, bill
 * cheques and their text, bill cancellation, delayed cooking start, and error, warning and
 * notification messages. Each order operation follows the same shape: take a silent lock on the
 * order, check it, create a builder, run validations that throw on the first violation, then call
 * the service layer with the lock's LockedObjects. Delivery bill printing is shared through
 * PrintDeliveryBillInternal, reached from PrintDeliveryBill when the print-time option is MANUALLY
 * and from PrintOrderItems when it is AT_COOKING_STARTED. PrintBillCheque and BillOrder both run
 * PrecheckBillOperation before billing.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Common.Async;

using ApiExceptions = IxteMexApiV10::IxteMex.Api.Exceptions;
using ApiPrintData = IxteMexApiV10::IxteMex.Api.Data.Print;
using ApiOrders = IxteMexApiV10::IxteMex.Api.Data.Orders;
using BuildersCommon = Brarovo.CashServer.Services.EntityBuilders.Common;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class OperationServiceInternal
    {
        /// <summary>
        /// Prints a delivery bill on explicit request. Any print-time option other than MANUALLY is
        /// rejected with InvalidOperationException, because under AT_COOKING_STARTED the bill is
        /// printed from PrintOrderItems instead.
        /// </summary>
        private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order)
        {
            var option = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
            if (option != DeliveryBillPrintTimeOption.MANUALLY)
            {
                throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {option.ToApi()}. Use {nameof(IxteMexApiV10::IxteMex.Api.Data.Organization.IDeliverySettings.DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
            }

            // The lock is taken and checked before the builder is created, and its LockedObjects
            // are passed to Save, so the change is written under the same lock.
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                IDeliveryOrderBuilder bld = order.CreateBuilder();
                // The order is saved only when the service's PrintDeliveryBill returns true; on
                // false nothing is saved here.
                if (PrintDeliveryBillInternal(user, bld))
                {
                    bld.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Shared validation and print step for delivery bills. It returns the service result and
        /// leaves saving to the caller. The checks run in order: delivery status, unprinted items,
        /// then the reprint permission.
        /// </summary>
        private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order)
        {
            // CookingCompleted, Delivered and Closed are rejected; every other delivery status
            // passes this check.
            if (Brarovo.Framework.Common.ObjectExtensions.In(order.Delivery.Status, Brarovo.CashServer.Services.Data.DeliveryStatus.CookingCompleted, Brarovo.CashServer.Services.Data.DeliveryStatus.Delivered, Brarovo.CashServer.Services.Data.DeliveryStatus.Closed))
            {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
            }
            // Every included item must already be printed, so PrintOrderItems has to cover the
            // whole order before the bill can be printed.
            if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed()))
            {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
            }
            // A printed bill that is still actual makes this a repeat print, which needs
            // CAN_PRINT_BILL_AGAIN. A first print, or one after the bill stopped being actual,
            // needs no extra permission here.
            if (order.Delivery.IsPrintedBillActual)
            {
                Editors.EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
            }
            return Services.Deliveries.PrintDeliveryBill(order);
        }

        /// <summary>
        /// When the service reports that delivery is not allowed, only a user with
        /// CAN_BYPASS_DELIVERY_RESTRICTIONS can go on. actionString names the action in the
        /// permission error. The product id and cost are returned whether or not Allow was true,
        /// for use with HandleAutoAddition.
        /// </summary>
        internal static (Guid? DeliveryServiceProductId, decimal? DeliveryCost) CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder, IUser user, string actionString)
        {
            var checkConditionResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!checkConditionResult.Allow)
            {
                Editors.EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }
            return (checkConditionResult.DeliveryServiceProductId, checkConditionResult.DeliveryCost);
        }

        /// <summary>
        /// Applies automatic product additions and the delivery cost, returning true when either
        /// service step returns true. The web cost step runs only when a web delivery restrictions
        /// provider is present.
        /// </summary>
        internal static bool HandleAutoAddition([NotNull] IDeliveryOrderBuilder orderBuilder, IUser user, Guid? deliveryServiceProductId, decimal? deliveryCost)
        {
            // This validator never returns false. It returns true only when the product has a
            // cooking place type and the section has a matching cooking place; otherwise it throws
            // ConstraintViolationException with reason OrderItemCookingPlaceTypeIsNotSet.
            Func<IProduct, IRestaurantSection, bool> validateCookingForProduct = (product, section) =>
            {
                if (product.CookingPlaceType is null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.OrderItemCookingPlaceTypeIsNotSet, $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
                }
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) is null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.OrderItemCookingPlaceTypeIsNotSet, $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                }
                return true;
            };
            
            var autoAdditionCostResult = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, validateCookingForProduct);
            if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
            {
                // The bool |= operator always evaluates its right side, so the web cost step runs
                // even when the first step already returned true.
                autoAdditionCostResult |= Services.Deliveries.HandleDeliveryCostForWeb(orderBuilder, deliveryServiceProductId, deliveryCost, user, validateCookingForProduct);
            }

            return autoAdditionCostResult;
        }

        /// <summary>
        /// The three message helpers differ only in severity. In each, the remember flag is derived
        /// from expireTime by MessagesHelper.ShouldRemember.
        /// </summary>
        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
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
        /// Sends the given cooking items to print. The API items are converted into root item
        /// builders of this order and validated before the service prints them. A delivery bill may
        /// then be printed as well.
        /// </summary>
        private void PrintOrderItems(IUser user, IBaseOrderEntity order, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                var products = Editors.EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).
                    ToList<IRootOrderItemBuilder>();

                // An empty converted list raises ArgumentException naming orderItems, before any
                // status or permission check.
                if (products.IsEmpty())
                {
                    throw new ArgumentException("Products list is empty.", nameof(orderItems));
                }
                if (products.Any(product => product.IsDeleted()))
                {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }
                // Status, access and order-type checks come after item validation, and any of them
                // that throws stops the method before CheckAndPrint is reached.
                Editors.EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
                Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Products);

                // Permission failures during printing come back as PermissionDeniedException.
                var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                var printResult = Services.Orders.CheckAndPrint(orderBuilder, products, permissionChecker, lockHolder.LockedObjects);
                // Any result other than Success becomes an EntityUsingException that carries the
                // service's error message.
                if (printResult.ResultType != ServicePrintResultType.Success)
                {
                    throw new EntityUsingException(orderBuilder.Id, $"Order item products print operation failed: {printResult.ErrorMessage}.");
                }

                // The && chain short-circuits, so PrintDeliveryBillInternal runs only for a
                // delivery order whose printed bill is not actual and when the option is
                // AT_COOKING_STARTED. If other included items are still unprinted, that call
                // throws at this point, after CheckAndPrint has already run. The order is saved
                // only when it returns true.
                if (orderBuilder is IDeliveryOrderBuilder deliveryOrderBuilder &&
                    !deliveryOrderBuilder.Delivery.IsPrintedBillActual &&
                    Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED &&
                    PrintDeliveryBillInternal(user, deliveryOrderBuilder))
                {
                    deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Both arguments are required. The printer's id and friendly name are passed to
        /// PrinterService as one key-value pair, and its boolean result is returned unchanged.
        /// </summary>
        private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, ApiPrintData.Document document)
        {
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            return PrinterService.PrintOnPrintingDevice(
                new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName),
                document);
        }

        /// <summary>
        /// Bills the order unless it is already in BILL status, then prints the bill. The
        /// alreadyBilled flag is passed to PrintBill, and the last argument is true for every
        /// selection mode except CURRENT_KKM.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);

                // The status is read from the entity rather than the builder. When it is already
                // BILL, billing is skipped and only printing happens.
                var alreadyBilled = order.Status == OrderStatus.BILL;
                if (!alreadyBilled)
                {
                    try
                    {
                        Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                    }
                    catch (BillOperationException e)
                    {
                        // A billing failure is rethrown as EntityUsingException for the order id,
                        // with the service message after a fixed prefix.
                        throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                    }
                }

                PrintManager.Instance.PrintBill(orderBuilder, user, alreadyBilled, printerSelectionMode != PrinterSelectionMode.CURRENT_KKM);
            }
        }

        /// <summary>
        /// Returns the bill cheque text for the given tape width instead of printing it. Unlike
        /// PrintBillCheque, it calls Bill even when the order is already in BILL status, but in
        /// that case the user needs CAN_PRINT_BILL_AGAIN.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);

                if (orderBuilder.Status == OrderStatus.BILL && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                {
                    throw new PermissionDeniedException($"Printing bill cheque for order in status {(IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.Bill)} requires permission {Permission.CAN_PRINT_BILL_AGAIN}", new[] { Permission.CAN_PRINT_BILL_AGAIN.Code }, new[] { Permission.CAN_PRINT_BILL_AGAIN.LocalName });
                }

                try
                {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                }
                catch (BillOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                }

                return PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }

        /// <summary>
        /// The DoNotAuthorizeBillCancellation setting is read once and given to both the precheck
        /// and the service. When it is true, the precheck skips the CAN_CANCEL_BILL requirement.
        /// </summary>
        private void CancelBill(IUser user, IBaseOrderEntity order)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();

                var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
                PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);

                // Print bill on cash register to avoid orders mismatch in cash machine and IxteMex.Api object model.
                Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);

                // The cancellation runs under the same lock, with its LockedObjects passed to the
                // service.
                Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Validation shared by both billing paths, returning nothing and throwing at the first
        /// failure. The order is: open status, non-delivery order, ownership, CAN_PRINT_BILL, then
        /// access, content, marks, printing, banquet, waiter, order type and cancelled-bill sums.
        /// </summary>
        private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder)
        {
            Editors.EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
            }

            // A user who is the order's waiter or in the same waiter team passes. Anyone else
            // needs CAN_PRINT_OTHERS_TABLES_BILL. The next check requires CAN_PRINT_BILL in every
            // case.
            if (!(user == orderBuilder.Waiter
                  || WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter)
                  || user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)))
            {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.", new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code }, new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName });
            }

            if (!user.Allowed(Permission.CAN_PRINT_BILL))
            {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.", new[] { Permission.CAN_PRINT_BILL.Code }, new[] { Permission.CAN_PRINT_BILL.LocalName });
            }

            // The order access check runs only when the user is the order's waiter. Team members
            // and users with the others-tables permission skip it.
            if (user == orderBuilder.Waiter)
            {
                Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            }

            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
            }

            // The first not-deleted product without a commodity mark blocks billing, and its log
            // string goes into the error.
            var notSummarizedNotPrintedProduct = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            if (notSummarizedNotPrintedProduct != null)
            {
                throw new ConstraintViolationException($"Cannot print bill cheque for order ({orderBuilder.ToLogString()}) with unscanned product's mark ({notSummarizedNotPrintedProduct.ToLogString()}).");
            }

            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
            }

            // Guid.Empty means the order has no reserve. A banquet reserve must be in Pay status,
            // while non-banquet reserves pass without a status check.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                IReserveEntity banquet = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (banquet.IsBanquet && banquet.Status != Brarovo.CashServer.Services.Data.ReserveStatus.Pay)
                {
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", banquet.Status.ToApiReserveStatus());
                }
            }

            if (orderBuilder.Waiter == null)
            {
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
            }

            Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Bill);
            
            // The check on bills cancelled without confirmation and their result sums runs last,
            // so every earlier rule has already passed when it is reached.
            Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user);
        }

        /// <summary>
        /// Cancelling needs a non-delivery order in exactly BILL status. Unlike the bill precheck,
        /// the order access check here applies to every user, not only to the waiter.
        /// </summary>
        private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
        {
            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
            }

            if (orderBuilder.Status != OrderStatus.BILL)
            {
                throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
            }

            // Example: with the unconfirmed-cancellation setting true, a user without
            // CAN_CANCEL_BILL passes. With it false, the same user is rejected.
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
            {
                throw new PermissionDeniedException($"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.", new[] { Permission.CAN_CANCEL_BILL.Code }, new[] { Permission.CAN_CANCEL_BILL.LocalName });
            }

            Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

            // An order with a fiscalization error cannot have its bill cancelled.
            Editors.EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

            // As in the bill precheck, only a banquet reserve must be processed.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                // The banquet rule matches the bill precheck: a banquet reserve not in Pay status
                // blocks the cancellation.
                IReserveEntity banquet = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (banquet.IsBanquet && banquet.Status != Brarovo.CashServer.Services.Data.ReserveStatus.Pay)
                {
                    throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {banquet.Status.ToApiReserveStatus()}.");
                }
            }

            if (orderBuilder.Waiter is null)
            {
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
            }
        }

        /// <summary>
        /// Starts delayed cooking for items that are already printed. The serve cheque is printed
        /// before the service starts cooking, so a printing exception leaves cooking unstarted.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem> products)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // The status is checked on the entity before the builder is created. The
                // empty-list check then comes before the permission check.
                Editors.EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                var cookingItems = Editors.EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).
                    ToList();
                if (cookingItems.Count == 0)
                {
                    throw new ArgumentException("Products list is empty", nameof(products));
                }

                Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                if (cookingItems.Any(x => x.IsDeleted()))
                {
                    throw new ConstraintViolationException("One or more products are deleted.");
                }

                // A null PrintTime marks an item that was never printed, and an item with a
                // CookingStartTime cannot be started again.
                if (cookingItems.Any(x => x.PrintTime == null))
                {
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
                }

                if (cookingItems.Any(x => x.CookingStartTime != null))
                {
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
                }

                // Only courses 2 through 20 inclusive are accepted. For example, course 1 or 21 is
                // rejected, while courses 2 and 20 pass.
                if (cookingItems.Any(x => x.Course < 2
                                          || x.Course > 20))
                {
                    throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", 20);
                }

                // The printer counter comes from the builder, and the cooking start is applied
                // under the same lock's LockedObjects.
                PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
            }
        }
    }
}
