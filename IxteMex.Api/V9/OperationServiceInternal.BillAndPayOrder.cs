/*
 * Bills, reprints and cancels bills for orders, starts delayed cooking of printed kitchen items,
 * prints banquet and table reserve cheques, and pays orders for the V9 operation service. Most
 * operations take a silent lock on the order or reserve, run CheckLock, create an order builder
 * and run a precheck that throws a constraint or permission exception on the first failed rule.
 * Only then do they call order, cash register and print services, passing the holder's
 * LockedObjects while the lock is still held. Payment first asks before-payment notification
 * handlers. It then validates and either pays locally under the lock or sends the request to the
 * main cash after the lock is released.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Localization;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Common.AsyncPrinting;
using Brarovo.Common.Localization;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Data;
using Brarovo.Data.Orders;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Wcf.Contracts;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Serialization;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using Payment = IxteMexApiV9::IxteMex.Api.Data.Payments.Payment;
using Brarovo.Framework.Services;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region private-common-methods

        #region PrintBillCheque

        /// <summary>
        /// Prints the bill cheque and bills the order first if it is not already billed.
        /// billedBefore is read before Bill changes the status, so PrintBill can tell a reprint
        /// from a first print. forceRePrint is false only for CashierChoice and true for every
        /// other printer selection mode.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode) 
        {
            // The lock covers the status read, billing and printing, so all three steps see the
            // same order; CheckLock runs on the holder before anything reads or changes the order.
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                // The precheck runs before any billing call, so a failed rule leaves the order
                // status unchanged.
                PrecheckBillOperation(user, orderBuilder);

                // Example: an order already in BILL skips the Bill call and is printed with
                // billedBefore true; an order in any other status is billed first and printed with
                // billedBefore false.
                bool billedBefore = order.Status == OrderStatus.BILL;
                if (!billedBefore)
                {
                    try
                    {
                        Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null, null, null, needPrintProducts: true);
                    }
                    catch (BillOperationException ex)
                    {
                        // The billing failure is rethrown as an EntityUsingException tied to the
                        // order id, with the original message after a fixed prefix.
                        throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                    }
                }

                bool forceRePrint = printerSelectionMode != PrinterSelectionMode.CashierChoice;
                PrintManager.Instance.PrintBill(orderBuilder, user, billedBefore, forceRePrint);
            }
        }

        #endregion

        #region BillOrder

        /// <summary>
        /// Bills the order and returns the bill cheque text laid out for tapeWidth instead of
        /// printing it. Unlike PrintBillCheque, it calls Bill even for an order already in BILL.
        /// That case needs CAN_PRINT_BILL_AGAIN in addition to the precheck permissions.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {
            string billChequeText;
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                PrecheckBillOperation(user, orderBuilder);

                // The rebill check reads the builder's status after the precheck. The message
                // reports the API's Bill status value, not the service enum.
                if (orderBuilder.Status == OrderStatus.BILL
                    && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                {
                    const string exceptionMessageFormat = @"Printing bill cheque for order in status {0} requires permission {1}";
                    throw new PermissionDeniedException(
                        string.Format(exceptionMessageFormat,
                                      IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Bill,
                                      Permission.CAN_PRINT_BILL_AGAIN),
                        new[] { Permission.CAN_PRINT_BILL_AGAIN.Code },
                        new[] { Permission.CAN_PRINT_BILL_AGAIN.LocalName });
                }

                try
                {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null, null, null, needPrintProducts: true);
                }
                catch (BillOperationException ex)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                }

                // The text is built inside the lock and after Bill, so it reflects the billed
                // state of this same builder.
                billChequeText = PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
            // The text is declared outside the using block, so it is returned after the lock has
            // been released.
            return billChequeText;
        }

        #endregion

        #region CancelBill

        /// <summary>
        /// Cancels the bill of an order. The DoNotAuthorizeBillCancellation setting feeds both the
        /// precheck, where it removes the permission requirement, and the CancelBill call, which
        /// receives it as an unconfirmed cancellation.
        /// </summary>
        private void CancelBill(IUser user, IBaseOrderEntity order)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                bool unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
                PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);

                // Печатаем чек на ККТ, чтобы бумажный чек совпал с электронным по номерам.
                Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);

                // The cash register print is started without awaiting its result, and the
                // cancellation then runs under the same lock with the locked objects passed on.
                Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
            }
        }

        #endregion

        #region Precheck Operations

        #region BillOrder

        /// <summary>
        /// Runs the billing rules in a fixed order, and the first failed rule throws. They cover
        /// open status, non-delivery order, rights over another waiter's table, the print-bill
        /// permission and owner access. Then come a non-empty order, scanned commodity marks, all
        /// items printed, banquet status, a present waiter, a filled order type and the final sums
        /// check. Both PrintBillCheque and BillOrder call it before billing.
        /// </summary>
        private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
            }

            // Example: the order's waiter or a member of the same waiter team passes without
            // CAN_PRINT_OTHERS_TABLES_BILL; any other user needs that permission.
            if (user != orderBuilder.Waiter && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
            {
                var permissionName = Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName;
                throw new PermissionDeniedException(
                    "Access denied. User must have " + permissionName + " permission to bill others orders.",
                    new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code },
                    new[] { permissionName });
            }

            if (!user.Allowed(Permission.CAN_PRINT_BILL))
            {
                var permissionName = Permission.CAN_PRINT_BILL.LocalName;
                throw new PermissionDeniedException(
                    "Access denied. User must have " + permissionName + " permission to bill order.",
                    new[] { Permission.CAN_PRINT_BILL.Code },
                    new[] { permissionName });
            }

            // Order access permissions are checked only when the user is the order's own waiter.
            if (user == orderBuilder.Waiter)
            {
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            }

            // Emptiness is judged by the items the order service reports as included, not by the
            // builder's raw item list.
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
            }

            // Only the first non-deleted product without a commodity mark is named in the message.
            var dishOrderItemWithoutMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();

            if (dishOrderItemWithoutMark != null) 
            {
                throw new ConstraintViolationException("Cannot print bill cheque for order (" + orderBuilder.ToLogString() + ") with unscanned product's mark (" + dishOrderItemWithoutMark.ToLogString() + ").");
            }

            // Every item must already be printed to the kitchen before a bill can be printed.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
            }

            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                // A plain table reserve does not block billing; only a banquet that is not in Pay
                // does.
                if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay)
                {
                    // The exception receives the format string and the reserve status converted to
                    // the API value.
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus());
                }
            }

            if (orderBuilder.Waiter == null)
            {
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
            }

            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Bill);

            // Runs last and gets null prices and discounts here, whereas the payment path passes
            // freshly calculated ones.
            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, orderPrices: null, discounts: null);
        }

        #endregion

        #region CancelBill

        /// <summary>
        /// Checks whether a bill may be cancelled. Only non-delivery orders in BILL status qualify.
        /// CAN_CANCEL_BILL is required unless unconfirmed cancellation is configured. Then come
        /// access permissions, the absence of a fiscalization error, a Pay status for a linked
        /// banquet and a present waiter, and the first failure throws.
        /// </summary>
        private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
        {
            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
            }

            if (orderBuilder.Status != OrderStatus.BILL)
            {
                throw new ConstraintViolationException(string.Format("Cannot cancel bill for order in status {0}.", orderBuilder.Status));
            }

            // Example: when unconfirmedBillCancellation is true, a user without CAN_CANCEL_BILL
            // still passes this check.
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
            {
                var permissionName = Permission.CAN_CANCEL_BILL.LocalName;
                throw new PermissionDeniedException(
                    "Access denied. User must have " + permissionName + " permission to cancel bill.",
                    new[] { Permission.CAN_CANCEL_BILL.Code },
                    new[] { permissionName });
            }

            EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

            EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                // As in the billing check, a linked banquet must be in Pay; other reserves need not.
                if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay)
                {
                    throw new ConstraintViolationException(string.Format("Cannot cancel bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus()));
                }
            }

            if (orderBuilder.Waiter == null)
            {
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
            }
        }

        #endregion

        #region StartProductsCooking

        /// <summary>
        /// Starts delayed cooking for the requested products after printing their serve cheque. Any
        /// single invalid item rejects the whole request. Each item must be non-deleted, printed,
        /// not yet started and in a course from 2 to 20.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products)
        {
            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                var orderBuilder = order.CreateBuilder();

                // Conversion can give deleted items; those are rejected below.
                var apiCookingItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
                // The count is taken after conversion, so the check applies to what the conversion
                // produced, not to the caller's list.
                if (apiCookingItems.Count == 0)
                {
                    throw new ArgumentException("Products list is empty", nameof(products));
                }

                // Access permissions are checked only after the empty-list check, so an empty list
                // is reported as an argument error first.
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                if (apiCookingItems.Any(x => x.IsDeleted()))
                {
                    throw new ConstraintViolationException("One or more products are deleted.");
                }

                // A PrintTime of DateTime.MinValue marks a converted item that has not been
                // printed yet.
                if (apiCookingItems.Any(x => x.PrintTime == DateTime.MinValue))
                {
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
                }

                if (apiCookingItems.Any(x => x.CookingStartTime != null))
                {
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
                }

                // Example: courses 1 and 21 are rejected; courses 2 and 20 are accepted.
                if (apiCookingItems.Any(x => x.Course < 2 || x.Course > 20))
                {
                    throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", 20);
                }

                // The serve cheque is printed before cooking is marked as started, using a printer
                // counter created by the order service for this builder.
                PrintManager.Instance.PrintProductsServeCheque(order, apiCookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, apiCookingItems, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Starts cooking of a course's products already printed to the kitchen whose cooking has not started
        /// (V10's): courses 2 through 20, as for the products.
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse course)
        {
            // The course enum is cast to its number, and the range is checked before the lock is
            // taken, so an invalid course fails without locking. Example: course 1 throws; course
            // 2 goes on.
            int courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 20)
            {
                throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", courseNumber, 20);
            }
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                // Unlike StartProductsCooking, items of the course that are deleted, unprinted or
                // already started are skipped instead of rejecting the call.
                var cookingItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && x.CookingStartTime == null)
                    .ToList();
                if (cookingItems.Count == 0)
                {
                    // The call throws only when no item of the course qualifies at all.
                    throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);
                }
                PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
            }
        }

        #endregion

        #region PrintBanquet

        /// <summary>
        /// Prints the preliminary banquet cheque. The reserve must be in New status, be a banquet
        /// and have a linked order with included items. The lock is taken on the reserve, and the
        /// order entity is read by id only for the emptiness check.
        /// </summary>
        private void PrintBanquet(IUser user, IReserveEntity reserve)
        {
            using (ILockHolder lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                // Status is checked before the banquet flag, so a non-New plain reserve is
                // reported by its status.
                if (reserve.Status != ReserveStatus.New)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
                }

                if (!reserve.IsBanquet)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
                }

                if (reserve.OrderId == Guid.Empty)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
                }

                var orderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);

                if (Services.Orders.GetIncludedItems(orderEntity).IsEmpty())
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
                }

                PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
            }
        }

        #endregion

        #region PrintTableReservedCheque

        /// <summary>
        /// Prints the table reserve information for a reserve in New status. This method is static
        /// and takes no lock.
        /// </summary>
        private static void PrintTableReservedCheque(IUser user, IReserve reserve)
        {
            if (reserve.Status != ReserveStatus.New)
            {
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
            }

            PrintManager.Instance.PrintTablesReserveInfo(reserve);
        }

        #endregion

        #region ProceedBeforeOrderPayment

        /// <summary>
        /// Returns true without calling anything when no before-payment handlers are registered.
        /// Otherwise it returns true only when the handlers report no errors for the order id.
        /// </summary>
        private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token)
        {
            if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
            {
                return true;
            }

            Log.Debug(string.Format("{0} call {1} for order #{2} ({3}).",
                                    nameof(ProceedBeforeOrderPayment),
                                    "OnBeforeProceedOrderPaymentHasErrors",
                                    order.Number,
                                    order.Id));

            return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token, null);
        }

        #endregion

        #region PayOrderAndPayOutOnUser

        /// <summary>
        /// Pays the order, optionally with a given payment type and sum. A null payment type skips
        /// the type checks, and PayOrder passes null and zero. Payment is local when the caller
        /// asks for it or when this cash server is the main cash. Local payment runs inside the
        /// lock. Remote payment is sent by ids to the main cash after the lock is released, and
        /// RemotePaymentFailure faults on either path become payment exceptions with details.
        /// </summary>
        private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
            {
                throw new BeforeProceedOrderPaymentOperationException();
            }

            // The main cash connection is checked on both the local and the remote path, before
            // the lock is taken.
            Services.MainCash.CheckMainCashConnected();

            // The order is read again by id after the handlers ran, so the later checks and the
            // payment use the entity as the store returns it now.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

            // Example: isPaymentLocal false on the main cash gives a local payment; false on
            // another cash server gives a remote one.
            var isLocalPayment = isPaymentLocal || isMainCash;

            // The additional cheque info is converted once and used by whichever path runs.
            var additionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

            using (ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // When a payment type is given, delivery orders are refused here and the type must
                // be valid for the order and allowed for payment on the waiter.
                if (paymentType != null)
                {
                    if (order is IDeliveryOrder)
                    {
                        throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", false);
                    }

                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);
                    if (!paymentType.IsPayOnWaiterAllowed(false))
                    {
                        throw new EntityUsingException(paymentType.Id,
                                                       string.Format("Using payment type {0} ({1}) is disabled for remote payment.",
                                                                     paymentType.Name,
                                                                     paymentType.Id));
                    }
                }

                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);

                // Prices and discounts are calculated or taken from the fixed values and passed to
                // the sums check. These validations run under the lock for remote payment too.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, appliedDiscounts);

                if (isLocalPayment)
                {
                    Log.Info(string.Concat("Local payment of order ", order.ToLogString(), " is possible."));

                    try
                    {
                        Services.Orders.PayOrderAndPayOutOnUser(
                            order,
                            user,
                            paymentType,
                            sum,
                            askCashierForMultiCashRegisterPayment,
                            additionalInfo,
                            lockHolder.LockedObjects,
                            PluginCallerDeterminator.Instance,
                            true);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> ex)
                    {
                        // The fault is turned into a payment exception with its details, the same
                        // way as on the remote path.
                        throw CreatePaymentExceptionWithDetails(ex);
                    }

                    Log.Info(string.Concat("Local payment of order ", order.ToLogString(), " completed."));
                }
            }

            // Remote payment runs after the using block, so the local lock is already released. A
            // missing payment type is sent as Guid.Empty.
            if(!isLocalPayment)
            {
                Log.Info(string.Concat("Remote payment of order ", order.ToLogString(), " is possible."));

                try
                {
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(
                        order.Id,
                        user.Id,
                        paymentType?.Id ?? Guid.Empty,
                        sum,
                        askCashierForMultiCashRegisterPayment,
                        additionalInfo,
                        PluginCallerDeterminator.Instance,
                        true);
                }
                catch (FrontConnectionException ex)
                {
                    // A connection failure is logged with the order and rethrown as
                    // PaymentActionFailedException with the same message.
                    Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + ex.Message);
                    throw new PaymentActionFailedException(ex.Message, false);
                }
                catch (OperationFaultException<RemotePaymentFailure> ex)
                {
                    throw CreatePaymentExceptionWithDetails(ex);
                }

                Log.Info(string.Concat("Remote payment of order ", order.ToLogString(), " completed."));
            }
        }

        /// <summary>
        /// Pays the order without a specific payment type and with a zero sum by delegating to
        /// PayOrderAndPayOutOnUser.
        /// </summary>
        private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
        }

        #endregion

        #endregion

        #endregion
    }
}
