/*
 * Holds the private helpers behind the order, delivery, message and environment endpoints of this
 * operation service. Read-only helpers pass stop-list, discount, delivery, cafe-session and
 * configuration state straight through from `Services`. The order-changing helpers (item print,
 * bill, bill cancel, cooking start, delivery cancel) share one shape. Each takes a lock with
 * `GetLockSilent` inside a `using` block and rejects a failed lock with `CheckLock`. It then
 * builds an order builder and runs its validations, which throw before any side effect. Only after
 * that does it call the order service, passing `lockHolder.LockedObjects` so the service works
 * under the locks already held.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;

using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    /// <summary>
    /// Feature endpoints.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region IOperationService

        #region Print

        /// <summary>
        /// Gets remaining amounts of all simple products which are in stop-list.
        /// </summary>
        /// <returns>Remaining amounts data.</returns>
        private static Dictionary<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct, decimal> GetProductsRemainingAmounts()
        {
            // One projector instance converts every stop-list product key into its API product
            // form.
            var projector = new Projector();
            // Only entries whose `ProductSize` is null are kept, so sized stop-list entries are
            // dropped. If two remaining entries project to equal API products, `ToDictionary`
            // throws on the duplicate key.
            return Services.StopList.GetStopList()
                    .Where(kvp => kvp.Key.ProductSize == null).Select(
                        x => new { Product = projector.CreateFrom(x.Key.Product), x.Value.Amount })
                    .ToDictionary(x => x.Product, x => x.Amount);
        }
        #endregion

        #region Menu

        /// <summary>
        /// Determines whether the specified product can be sold.
        /// </summary>
        /// <param name="product">Product.</param>
        /// <returns>true if the specified product can be sold, otherwise - false</returns>
        private static bool IsProductSellingRestricted(IProduct product)
        {
            // Returns true when the product, with no size and a requested amount of one unit, is
            // in the stop list. A true result therefore means selling is restricted.
            return Services.StopList.IsInStopList(product, (IProductSize)null, decimal.One);
        }

        /// <summary>
        /// Returns true,if discount type is active and can be set
        /// </summary>
        /// <param name="discountType">Discount type</param>
        /// <returns>true,if discount type is active and can be set, otherwise - false.</returns>
        private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
        {
            // Null is rejected before the delivery section is looked up.
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }
            // The section is re-read on every call from the default table, so discount checks
            // follow whatever table is currently the default.
            var section = GetDeliverySectionImpl();
            // All three conditions must hold: active, allowed for the delivery section, and
            // allowed for either delivery service type. For example, an active discount allowed
            // for the section and only for `DeliveryCommon` still yields true.
            return discountType.IsActive() && discountType.CanApplyFor(section) &&
                    (discountType.CanApplyFor(OrderServiceTypes.Delivery) ||
                    discountType.CanApplyFor(OrderServiceTypes.DeliveryCommon));
        }
        #endregion

        #region Delivery
        /// <summary>
        /// Gets information about current delivery terminal workload calculated according to the current routes.
        /// </summary>
        /// <returns>Information about workload.</returns>
        private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
        {
            return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
        }

        /// <summary>
        /// Gets default order section for delivery orders.
        /// </summary>
        /// <returns>Default delivery section.</returns>
        private static IRestaurantSection GetDeliverySectionImpl()
        {
            // Delivery has no section of its own here; it borrows the default table's section,
            // which `IsActiveForDeliveriesImpl` relies on.
            return Services.Orders.GetDefaultTable().GetSection();
        }

        /// <summary>
        /// Gets related split orders, if any.
        /// </summary>
        /// <returns>Related split orders list.</returns>
        private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery)
        {
            // `ToList` materializes the split orders into a new list at call time.
            return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
        }

        /// <summary>
        /// Checks if delivery is active and configured properly.
        /// </summary>
        /// <returns>true if delivery is active and configured properly, false otherwise</returns>
        private static bool IsDeliveryActive()
        {
            // The result is only this configuration flag; no further setup is inspected.
            return Services.Config.IsDeliveryEnabled;
        }

        /// <summary>
        /// Checks if delivery confirmation is active and configured properly.
        /// </summary>
        /// <returns>true if delivery confirmation is active and configured properly, false otherwise</returns>
        private static bool IsDeliveryConfirmationActive()
        {
            // The singleton may be absent, in which case `TryGetSingleton` gives null.
            var confirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            // A missing settings entity is treated the same as disabled confirmation.
            return confirmationSettings != null && confirmationSettings.IsConfirmationEnabled;
        }
        #endregion

        #region Cafe sessions

        /// <summary>
        /// Gets a value indicating whether this instance is all cafe sessions open.
        /// </summary>
        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        #endregion

        #region Environment

        /// <summary>
        /// Gets value indicating if the configuration require splitting orders between cash registers.
        /// </summary>
        /// <returns><c>true</c> if it's a multicashregister configuration, otherwise - <c>false</c>.</returns>
        private static bool IsMultiCashRegisterConfiguration()
        {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        #endregion

        #region Message

        /// <summary>
        /// The single optional `expireTime` feeds both the expiry and the remember flag through
        /// `ShouldRemember`, so callers choose persistence only through the timeout they pass.
        /// </summary>
        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime = null)
        {
            Services.Messages.AddErrorMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        /// <summary>
        /// Uses the same expiry-to-remember rule as the error variant, only at warning level.
        /// </summary>
        private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime = null)
        {
            Services.Messages.AddWarningMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        /// <summary>
        /// Uses the same expiry-to-remember rule as the error variant, only at notification level.
        /// </summary>
        private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime = null)
        {
            Services.Messages.AddNotificationMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }
        #endregion

        #region Session

        /// <summary>
        /// Returns <see cref="CultureInfo"/> of host terminal.
        /// </summary>
        /// <returns>Host terminal <see cref="CultureInfo"/>.</returns>
        private static CultureInfo GetHostTerminalCultureInfoImpl()
        {
            // Converts the host's current localizer culture to the API's culture form.
            return Localizer.Culture.ToApi();
        }
        #endregion

        #endregion

        #region Impl

        #region Orders print

        /// <summary>
        /// Sends the given cooking items of a new order to print. It validates under the order
        /// lock, then runs the actual print on the main-thread scheduler.
        /// </summary>
        private void PrintOrderItems(
            IUser user, IBaseOrderEntity order, IEnumerable<IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems)
        {
            // The `using` block releases the lock on every exit path, including the exceptions
            // thrown below.
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();
                // API cooking items are mapped onto item builders of this order's builder, so
                // printing acts on the builder rather than the stored entity.
                var productsToPrint = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToList();
                // An empty selection is rejected as a bad argument rather than treated as a no-op.
                if (productsToPrint.IsEmpty())
                {
                    throw new ArgumentException("Products list is empty.", "orderItems");
                }
                if (productsToPrint.Any(i => i.Deleted))
                {
                    throw new ConstraintViolationException("Cannot print deleted items.");
                }
                // Only orders in New status may have items printed; after that come access and
                // order-type checks.
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Printing);

                // `PrintItems` is queued on the main-thread dispatcher, and `.Result` blocks this
                // thread until it finishes. Exceptions thrown inside it surface wrapped in an
                // `AggregateException`. A false result becomes an `EntityUsingException` for the
                // order.
                if (!Task.Factory.StartNew(PrintItems, CancellationToken.None, TaskCreationOptions.None, MainThreadDispatcher.TaskScheduler).Result)
                {
                    throw new EntityUsingException(order.Id, "Order item products print operation failed.");
                }

                // The local function captures the builder, the item list, the user and the lock
                // holder, so the print runs with the locks taken above.
                bool PrintItems()
                {
                    var result = Services.Orders.CheckAndPrint(orderBuilder, productsToPrint, user, lockHolder.LockedObjects);

                    // Any result type other than `Success` counts as failure.
                    return result.ResultType == ServicePrintResultType.Success;
                }
            }
        }

        /// <summary>
        /// Performs the print call with a caller-supplied permission checker and lock token, but
        /// does no locking or validation itself. Success means exactly the `Success` result type.
        /// </summary>
        private static bool PrintOrderItems(IBaseOrderBuilder orderBuilder,
            List<IRootOrderItemBuilder> productsToPrint, Brarovo.CashServer.Services.Helpers.IPermissionChecker permissionChecker, ILockedObjectsToken token)
        {
            var result = Services.Orders.CheckAndPrint(orderBuilder, productsToPrint, permissionChecker, token);

            return result.ResultType == ServicePrintResultType.Success;
        }
        #endregion

        #region Orders bill

        /// <summary>
        /// Prints the bill cheque, billing the order first unless it is already in Bill status. The
        /// printer choice comes from `printerSelectionMode`.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);
                // Status is captured before billing, since billing would change it. The flag then
                // both skips a second bill and is passed to the print.
                var isBilledEarlier = order.Status == OrderStatus.Bill;

                if (!isBilledEarlier)
                {
                    try
                    {
                        // Billing runs with the silent background runner and with the held locks.
                        // Its `BillOperationException` is rethrown as `EntityUsingException` with
                        // the original message appended.
                        Services.Orders.Bill(orderBuilder, user, helper: ServiceBackgroundRunner.Silent, orderLocks: lockHolder.LockedObjects, printReceipt: true);
                    }
                    catch (Brarovo.CashServer.Services.Exceptions.BillOperationException e)
                    {
                        throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                    }
                }

                // Every mode except `Foreign` allows printing on the USB printer.
                PrintManager.PrintBill(orderBuilder, user, isBilledEarlier,
                    shouldPrintOnUsbPrinter: printerSelectionMode != PrinterSelectionMode.Foreign);
            }
        }

        /// <summary>
        /// Bills the order and returns the cheque text laid out for `tapeWidth`, instead of
        /// printing it.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder);

                // Re-billing an order already in Bill status needs an extra permission on top of
                // the common prechecks.
                if (orderBuilder.Status == OrderStatus.Bill && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                {
                    throw new PermissionDeniedException(
                        $"Printing bill cheque for order in status {IxteMexApiV6::IxteMex.Api.Data.Orders.OrderStatus.Bill} requires permission {Permission.CAN_PRINT_BILL_AGAIN}");
                }

                try
                {
                    // Unlike `PrintBillCheque`, billing is called here even when the order is
                    // already billed.
                    Services.Orders.Bill(orderBuilder, user, helper: ServiceBackgroundRunner.Silent, orderLocks: lockHolder.LockedObjects, printReceipt: true);
                }
                catch (Brarovo.CashServer.Services.Exceptions.BillOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
                }

                return PrintManager.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }

        /// <summary>
        /// Cancels an order's bill under lock, after a cancellation print request to the cash
        /// register.
        /// </summary>
        private void CancelBill(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                var orderBuilder = order.CreateBuilder();
                // The setting is read once and given to both the precheck and the cancel call, so
                // both agree on whether authorization is skipped.
                bool unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;

                PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);

                // The cancellation cheque is requested on the cash register before the order's
                // bill is cancelled.
                Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, isCancellation: true);

                Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Runs the shared validations for billing; the first failing check throws and the rest are
        /// skipped.
        /// </summary>
        private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
            }

            // Billing someone else's order passes if the user shares the waiter's team or holds
            // the others'-tables permission.
            if (!ReferenceEquals(user, orderBuilder.Waiter) &&
                !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) &&
                !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
            {
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.");
            }

            // Order access permissions are checked only when the user is the order's own waiter.
            if (ReferenceEquals(user, orderBuilder.Waiter))
            {
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            }
            // At least one included item is required.
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
            }
            // Any non-deleted product still lacking its commodity mark blocks billing, and the
            // first such product is named in the message.
            var unscannedProductsMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            if (unscannedProductsMark != null)
            {
                throw new ConstraintViolationException(
                    $"Cannot print bill cheque for order ({((IBaseOrder)orderBuilder).ToLogString()}) with unscanned product's mark ({unscannedProductsMark.ToLogString()}).");
            }
            // Every item must already have been printed, for example through the item-print path
            // above.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
            {
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. " +
                    "Print all order items with PrintOrderItemProducts method before.");
            }
            // A linked reserve blocks billing only when it is a banquet not yet in Billed status;
            // other reserves pass.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.IsBanquet && reserve.Status != ReserveStatus.Billed)
                {
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.",
                        reserve.Status.ToApiReserveStatus());
                }
            }

            if (orderBuilder.Waiter == null)
            {
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
            }

            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Billing);
            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user);
        }

        /// <summary>
        /// Validates bill cancellation and throws on the first failing rule.
        /// </summary>
        private void PrecheckCancelBillOperation(
            IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
        {
            if (orderBuilder is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
            }
            if (orderBuilder.Status != OrderStatus.Bill)
            {
                throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
            }

            // When unconfirmed cancellation is configured, the cancel-bill permission is not
            // required.
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
            {
                throw new PermissionDeniedException(
                    $"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.");
            }

            EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);
            // Unlike the billing precheck, any linked reserve, banquet or not, must be in Billed
            // status.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.Status != ReserveStatus.Billed)
                {
                    throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
                }
            }

            if (orderBuilder.Waiter == null)
            {
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
            }
        }

        #endregion

        #region Orders cooking

        /// <summary>
        /// Starts delayed cooking for already printed items of an open order. It prints a serve
        /// cheque and then starts cooking under the order lock.
        /// </summary>
        private void StartProductsCooking(
            IUser user, IBaseOrderEntity order, IEnumerable<IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem> products)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var orderBuilder = order.CreateBuilder();
                // Cooking items are mapped to the builder's items, and an empty result is
                // rejected.
                var orderItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
                if (orderItems.Count == 0)
                {
                    throw new ArgumentException("Products list is empty", "products");
                }
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                var removedProducts = orderItems.Where(x => x.Deleted).ToList();
                if (removedProducts.Any())
                {
                    throw new ConstraintViolationException("One or more products are deleted.");
                }
                // An item never printed to the kitchen has no print time.
                var notPrinted = orderItems.Where(x => x.PrintTime == null).ToList();
                if (notPrinted.Any())
                {
                    throw new ConstraintViolationException(
                        "One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
                }
                // Any status above `NotStarted` counts as started, so this depends on the enum's
                // ordering.
                var cookingStarted = orderItems.Where(x => x.CookingStatus > CookingStatus.NotStarted)
                                                .ToList();
                if (cookingStarted.Any())
                {
                    throw new ConstraintViolationException(
                        "Cooking of one or more products already started. Cannot start cooking twice.");
                }
                // Items whose course is `Drink` or the course value 20 are rejected.
                var unexpectedCourses = orderItems.Where(x => x.Course == CourseType.Drink
                        || x.Course == (CourseType)20).ToList();
                if (unexpectedCourses.Any())
                {
                    throw new ConstraintViolationException(
                        "One or more products have invalid course. Delayed cooking start is supported for " +
                        "courses [2; {0}] only.", 20);
                }
                // The serve cheque is printed before cooking starts, with a printer counter
                // created from the builder.
                PrintManager.PrintProductsServeCheque(order, orderItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, orderItems, printReceipt: true, lockedObjects: lockHolder.LockedObjects);
            }
        }

        #endregion


        /// <summary>
        /// Turns a failed lock into `EntityAlreadyInUseException`. Each order helper calls it right
        /// after taking the lock and before reading the order.
        /// </summary>
        private static void CheckLock(ILockHolder lockHolder)
        {
            if (!lockHolder.IsSuccessLock)
            {
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
            }
        }

        #region Deliveries

        /// <summary>
        /// Only New or Draft deliveries can be cancelled. Status is checked before permission, so a
        /// user without the permission still gets the status error for a non-new delivery.
        /// </summary>
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
        {
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Draft))
            {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }
            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // An inactive cancel cause is rejected before any lock is taken.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                CheckDeliveryCanBeCanceled(order, user);
                // The delivery-specific and general deletion checks both run under the lock.
                CheckOrderCanBeDeleted(order, user, true);

                // The cancellation is stamped with the local current time, and the second
                // parameter is left null.
                var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);

                // Cancellation goes through order deletion on a fresh builder, using the held
                // locks and the cancellation parameters.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, cancellationParams);
            }
        }

        #endregion
        #endregion
    }
}
