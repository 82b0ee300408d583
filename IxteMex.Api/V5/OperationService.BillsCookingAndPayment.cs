/*
 * Implements the operation service's bill printing, delayed cooking start, banquet and reserve
 * cheques, remote payment, stop-list selling checks and external payment processor registration.
 * Most order operations follow one path. They take a silent lock on the order entity and throw
 * EntityAlreadyInUseException if the lock was not won. They then build an order builder, validate
 * it through EditSessionWriter, and pass the builder with the lock's LockedObjects to
 * Services.Orders or PrintManager. Both billing paths run PrecheckBillOperation first. Remote
 * payment validates under the lock but calls the main cash register only after the lock is
 * released.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V5.Extensions;
using IxteMex.Api.V5.Payment;
using IxteMexApiV5::IxteMex.Api.V5.Payment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data.Exceptions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Controllers.Core.Interfaces;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5 {
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
    using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
    using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
    /// <summary>
    /// Служба операций
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IOperationService, IDisposable {
        #region Реализация интерфейса IOperationService

        /// <summary>
        /// Prints the bill cheque and bills the order first if it is not billed yet;
        /// PrecheckBillOperation runs before the status is read, so a failing check leaves the
        /// order untouched.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order) {
            using (var orderLock = order.GetNewLockSilent()) {
                var orderBuilder = order.CreateBuilder();
                PrecheckBillOperation(user, orderBuilder, orderLock);
                // An order already in BILL status is not billed again; this flag is true only
                // then, and it goes to PrintBill as its third argument.
                var autoCloseOrder = order.Status == OrderStatus.BILL;
                if (!autoCloseOrder) {
                    try {
                        // The lock's LockedObjects are handed to the billing service so it works
                        // on the objects this method already holds.
                        Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, orderLock.LockedObjects);
                    }
                    catch (BillOperationException e) {
                        // A BillOperationException is rethrown as EntityUsingException tied to the
                        // order id, so the caller sees which entity failed.
                        throw new Exceptions.EntityUsingException(order.Id,
                            "Can't bill order. " + e.Message);
                    }
                }
                // Runs after billing has succeeded or been skipped; if billing threw, nothing is
                // printed.
                PrintManager.PrintBill(orderBuilder, user, autoCloseOrder, true);
            }
        }

        /// <summary>
        /// Bills the order and returns the cheque text formatted for tapeWidth instead of sending
        /// it to a printer; unlike PrintBillCheque it always calls Bill, even for an order already
        /// in BILL status.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth) {
            using (var orderLock = order.GetNewLockSilent()) {
                var orderBuilder = order.CreateBuilder();
                PrecheckBillOperation(user, orderBuilder, orderLock);
                // Re-billing an already billed order is allowed only with CAN_PRINT_BILL_AGAIN;
                // without it, the check below throws before Bill is called.
                if (orderBuilder.Status == OrderStatus.BILL) {
                    if (!user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                        throw new PermissionDeniedException(String.Format(
                            "Printing bill cheque for order in status {0} requires permission {1}",
                            IxteMexApiV5::IxteMex.Api.V5.Data.Orders.OrderStatus.Bill, Permission.CAN_PRINT_BILL_AGAIN));
                }
                // Bill runs before the text is built, so the returned text reflects the billed
                // state.
                try {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, orderLock.LockedObjects);
                }
                catch (BillOperationException e) {
                    throw new Exceptions.EntityUsingException(order.Id,
                        "Can't bill order. " + e.Message);
                }
                // Still inside the using block, so the text is produced while the order is locked.
                return PrintManager.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }

        /// <summary>
        /// Shared validation for both bill paths; each failed rule throws, so returning normally
        /// means the order may be billed.
        /// </summary>
        private void PrecheckBillOperation(IUser user,
            IBaseOrderBuilder orderBuilder, ILockHolder<IBaseOrderEntity> lockHolder) {
            // The lock is checked first, so every later check reads an order this call holds.
            if (!lockHolder.IsSuccessLock)
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            // Delivery builders are rejected outright, whatever the user's permissions.
            if (orderBuilder is IDeliveryOrderBuilder)
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
            // Another waiter's order needs CAN_PRINT_OTHERS_TABLES_BILL. When the order has no
            // waiter, user differs from the null waiter, so this permission is demanded before the
            // null-waiter check further down is reached.
            if (user != orderBuilder.Waiter && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.");
            // The order-level access check is applied only when the user is the order's own
            // waiter; the other-tables permission above covers every other user.
            if (user == orderBuilder.Waiter)
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            // At least one included item is required; billing an empty order is refused.
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
            // All items must already have been printed; any unprinted item blocks the bill.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. "
                    + "Print all order items with PrintOrderItemProducts method before.");
            // Only orders linked to a reserve (a non-empty ReserveId) are checked here, and only
            // while that reserve is in Eating status.
            if (orderBuilder.ReserveId != Guid.Empty) {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.Status != ReserveStatus.Eating)
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.",
                        reserve.Status.ToApiReserveStatus());
            }
            // Reached only after the permission check above has passed.
            if (orderBuilder.Waiter == null)
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
            // The order type must be filled if the configuration requires it at precheque.
            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder,
                OrderTypeFillRequirements.FillOnPrecheque);
            // Passes null prices and discounts, unlike PayOrderAndPayOutOnUser, which passes
            // computed ones.
            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null);
        }

        /// <summary>
        /// Starts delayed cooking of chosen printed items: prints a serve cheque for them, then
        /// marks their cooking as started, both under the order lock.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order,
            IEnumerable<IOrderCookingItem> products) {
            using (var orderLock = order.GetNewLockSilent()) {
                if (!orderLock.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var orderBuilder = order.CreateBuilder();
                // Maps the incoming API items onto the builder's root item builders; validation
                // happens on these builders, not on the request objects.
                var productBuilders = EditSessionWriter.ConvertOrderRootItems(products, orderBuilder).ToList();
                // Time-pay items are rejected before the Cast below, so the cast only sees the
                // remaining builders. Any of those that does not implement
                // ICookingOrderItemBuilder would make Cast throw InvalidCastException.
                if (productBuilders.OfType<Brarovo.CashServer.Services.Data.Orders.ITimePayServiceOrderItem>().Any())
                    throw new ConstraintViolationException(
                        "One ore more products are time pay service items. Time pay service items cannot be cooked.");
                var cookingItemBuilders = productBuilders.Cast<ICookingOrderItemBuilder>().ToList();
                // An empty list is only detected after conversion, so the error names the products
                // argument.
                if (cookingItemBuilders.Count == 0)
                    throw new ArgumentException("Products list is empty", nameof(products));
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                // Each rule rejects the whole request if any single item fails it; no item is
                // skipped.
                if (cookingItemBuilders.Any(x => x.IsDeleted()))
                    throw new ConstraintViolationException("One or more products are deleted.");
                if (cookingItemBuilders.Any(x => !x.PrintTime.HasValue))
                    throw new ConstraintViolationException(
                        "One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
                if (cookingItemBuilders.Any(x => x.CookingStartTime.HasValue))
                    throw new ConstraintViolationException(
                        "Cooking of one or more products already started. Cannot start cooking twice.");
                // Courses outside [2; 10] are refused. For example, course 1 fails because 1 < 2,
                // and course 11 fails because 11 > 10.
                if (cookingItemBuilders.Any(
                        x => x.Course < 2 || x.Course > 10))
                    throw new ConstraintViolationException(
                        "One or more products have invalid course. Delayed cooking start is supported for courses [2; 10] only.");

                // The serve cheque is printed before cooking starts; if printing throws, no item
                // is marked as started.
                PrintManager.PrintProductsServeCheque(order, cookingItemBuilders,
                    Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(
                    orderBuilder, cookingItemBuilders, true, orderLock.LockedObjects);
            }
        }

        /// <summary>
        /// As V7's: starts delayed cooking of the course's printed items whose cooking has not started,
        /// in the same course range as StartProductsCooking (IOperationService.StartCourseCooking calls it).
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, OrderItemCourse course) {
            // The course is validated before the lock is taken, so an out-of-range course never
            // locks the order.
            var courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 10)
                throw new ConstraintViolationException(
                    "Invalid course {0}. Delayed cooking start is supported for courses [2; 10] only.", courseNumber);
            using (var orderLock = order.GetNewLockSilent()) {
                if (!orderLock.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                // Unlike StartProductsCooking, unsuitable items are filtered out silently rather
                // than rejected. Deleted items, unprinted items and items already cooking are
                // simply left out of the selection.
                var cookingItemBuilders = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && !x.CookingStartTime.HasValue)
                    .ToList();
                // An error is raised only when filtering leaves nothing to start.
                if (cookingItemBuilders.Count == 0)
                    throw new ConstraintViolationException(
                        "Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

                PrintManager.PrintProductsServeCheque(order, cookingItemBuilders,
                    Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(
                    orderBuilder, cookingItemBuilders, true, orderLock.LockedObjects);
            }
        }

        /// <summary>
        /// Prints the preliminary banquet cheque for a new banquet reserve while the reserve is
        /// locked; the user argument is not read.
        /// </summary>
        private static void PrintBanquet(IUser user, IReserveEntity reserve) {
            using (var reserveLock = reserve.GetNewLockSilent()) {
                if (!reserveLock.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                // Only reserves in New status qualify; the status check precedes the banquet and
                // order checks.
                if (reserve.Status != ReserveStatus.New)
                    throw new ConstraintViolationException(
                        "Cannot print banquet cheque for reserve in “{0}” status.",
                        reserve.Status);
                if (!reserve.IsBanquet)
                    throw new ConstraintViolationException(
                        "Cannot print banquet cheque for reserve.");
                // A banquet without a linked order (empty OrderId) is refused before the order is
                // loaded.
                if (reserve.OrderId == Guid.Empty)
                    throw new ConstraintViolationException(
                        "Cannot print banquet cheque for banquet without order.");
                var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                // The linked order must contain at least one included item.
                if (Services.Orders.GetIncludedItems(order).IsEmpty())
                    throw new ConstraintViolationException(
                        "Cannot print banquet cheque for banquet with empty order.");

                PrintManager.PrintBanquetPreliminaryCheque(reserve);
            }
        }

        /// <summary>
        /// Only the reserve status is checked here, and no lock is taken before printing the
        /// reserve info.
        /// </summary>
        private static void PrintTableReservedCheque(IUser user, IReserve reserve) {
            if (reserve.Status != ReserveStatus.New)
                throw new ConstraintViolationException(
                    "Cannot print table reserved cheque for reserve in “{0}” status.",
                    reserve.Status);
            PrintManager.PrintTablesReserveInfo(reserve);
        }

        /// <summary>
        /// Validates remote payment locally under the order lock, then asks the main cash register
        /// to pay the order and pay out on the user. A null paymentType is sent as Guid.Empty.
        /// </summary>
        private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType,
            decimal sum) {
            if (order is IDeliveryOrder)
                throw new PaymentActionFailedException("Delivery order cannot be paid.");

            // Read from the current group configuration before locking, and passed through to the
            // main cash call.
            Boolean askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

            using (var orderLock = order.GetNewLockSilent()) {
                if (!orderLock.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                var orderBuilder = order.CreateBuilder();
                // Payment type checks run only when a type is given. PayOrder passes null, so they
                // are skipped for it.
                if (paymentType != null) {
                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, orderBuilder, false);
                    // A type that is valid for the order can still be refused if paying on a
                    // waiter is not allowed for it.
                    if (!paymentType.IsPayOnWaiterAllowed())
                        throw new EntityUsingException(paymentType.Id,
                            string.Format("Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name,
                                paymentType.Id));
                }

                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder,
                    OrderTypeFillRequirements.FillOnPrecheque);
                // Prices are computed first because the discounts are applied against them; both
                // go into the bill-cancellation and sum check.
                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, prices).ToList();

                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, prices, discounts);
                // The main cash register checks whether the payment is possible itself and refuses
                // it with a RemotePaymentFailure fault (as V6 pays).
                Log.Info($"Remote payment of order {order.Id} is possible.");
            }

            // This runs after the using block has ended, so the order lock is already released
            // during the remote call.
            try {
                Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, askCashierForMultiCashRegisterPayment, null, PluginCallerDeterminator.Instance, true);
            }
            catch (System.ServiceModel.FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e) {
                // Each of the three handled failures is logged with the order id and rethrown as
                // PaymentActionFailedException; a fault keeps its RemotePaymentState in the
                // message.
                Log.Error($"Remote payment of order {order.Id} failed. {e.Message} Reason: {e.Detail.RemotePaymentState}.");
                throw new PaymentActionFailedException($"{e.Message} Reason: {e.Detail.RemotePaymentState}.");
            }
            catch (FrontConnectionException e) {
                Log.Error($"Remote payment of order {order.Id} failed. {e.Message}");
                throw new PaymentActionFailedException(e.Message);
            }
            catch (RemoteOrderPaymentException e) {
                Log.Error($"Remote payment of order {order.Id} failed. {e.Message}");
                throw new PaymentActionFailedException(e.Message);
            }
            // Logged only when the call returns without one of the handled exceptions.
            Log.Info($"Remote payment of order {order.Id} completed.");
        }

        /// <summary>
        /// Pays with no payment type and a sum of 0, delegating all checks to
        /// PayOrderAndPayOutOnUser.
        /// </summary>
        private void PayOrder(IUser user, IBaseOrderEntity order) {
            PayOrderAndPayOutOnUser(user, order, null, 0);
        }

        /// <summary>
        /// Turns the access check into a boolean. Only PermissionDeniedException maps to false; any
        /// other exception propagates to the caller.
        /// </summary>
        private static bool CheckCanEditOrder(IUser user, IBaseOrder order) {
            try {
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
            }
            catch (PermissionDeniedException) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks requested amounts against the stop list and reports how far each product would
        /// exceed its remaining amount.
        /// </summary>
        private IxteMexApiV5::IxteMex.Api.V5.Data.Orders.ProductsSellingRestrictions CheckProductsSellingRestrictions(
            IUser user,
            Dictionary<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct, decimal> productsAndAmount) {
            // Bounds are inclusive: 0.001 and 999.999 pass, while 0 and 1000 fail. Only the first
            // invalid entry is named in the exception.
            var invalidItems =
                productsAndAmount.Where(
                    p => p.Value < 0.001m || p.Value> 999.999m).ToList();
            if (invalidItems.Count > 0)
                throw new ConstraintViolationException(
                    "Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    invalidItems[0].Key.Name,
                    invalidItems[0].Key.Id,
                    invalidItems[0].Value,
                    0.001m,
                    999.999m);

            // GetAmount returns a nullable amount. For example, a request of 5 against a remaining
            // 3 gives an overdraft of 2. If no amount is returned, the result is null; null > 0 is
            // false, so that product is left out and the later .Value never sees a null.
            var productOverdrafts =
                productsAndAmount.Select(
                    pair =>
                        new {
                            product = pair.Key,
                            overdraft = pair.Value - Services.StopList.GetAmount(GetProductSource(pair.Key), null)
                        })
                    .Where(p => p.overdraft > 0)
                    .ToDictionary(p => p.product, a => a.overdraft.Value);

            // With no overdrafts the result is NoRestrictions. Otherwise CAN_EDIT_MENU decides
            // between OverallocationAllowed and OverallocationForbidden; the overdraft map is
            // returned in both cases.
            return new IxteMexApiV5::IxteMex.Api.V5.Data.Orders.ProductsSellingRestrictions(productOverdrafts.Count > 0
                ? (user.Allowed(Permission.CAN_EDIT_MENU)
                    ? ProductsSellingPossibility.OverallocationAllowed
                    : ProductsSellingPossibility.OverallocationForbidden)
                : ProductsSellingPossibility.NoRestrictions,
                productOverdrafts);
        }

        /// <summary>
        /// Makes sure a matching external payment system exists on the server, creating it when
        /// none is found, then registers the processor locally.
        /// </summary>
        private IDisposable RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor) {
            var id = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;

            // проверяем есть ли на сервере paymentSystem с ключом id
            var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentSystem>()
                .FirstOrDefault(ps => ps.Name == id);

            // A system that is found but not external is refused; a found external one is reused
            // without calling the server.
            if (paymentSystem != null) {
                if (!paymentSystem.IsExternal)
                    throw new PaymentSystemRegistrationException(
                        "Payment processor '{0}' ({1}) already registered as not external.", id, name);
            }
            else {
                // Registration on the server is a synchronous call; a false result and a
                // BrarovoServiceException both surface as PaymentSystemRegistrationException.
                try {
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(id, name).CallSync())
                        throw new PaymentSystemRegistrationException(
                            "Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
                            id,
                            name);
                }
                catch (BrarovoServiceException e) {
                    throw new PaymentSystemRegistrationException(e.Message);
                }
            }
            // The processor is wrapped with pluginName and allowedOperations. The lambda supplies
            // the exception used when another processor already holds the key, and the resulting
            // handle is returned as a RemotableDisposable.
            return new RemotableDisposable(
                ServiceProviderFactory.Integrations.RegisterPaymentProcessor(id,
                    new PaymentProcessorWrapper(paymentProcessor, pluginName, allowedOperations),
                    () => new PaymentSystemRegistrationException("Another payment processor with key '{0}' was already registered.", id)));
        }

        /// <summary>
        /// Both arguments are required; the result is the negation of the payment type's
        /// incompatibility test for the product.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType(Brarovo.CashServer.Services.Data.IProduct product,
            IPaymentType paymentType) {
            if (product == null)
                throw new ArgumentNullException("product");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            return !paymentType.IsIncompatibleWithProduct(product);
        }

        #endregion
    }
}
