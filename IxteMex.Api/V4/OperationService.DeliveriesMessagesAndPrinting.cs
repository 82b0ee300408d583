/*
 * Turns plug-in API calls into calls on the cash-server services. It builds quick-menu pages,
 * answers stop-list and delivery queries, posts messages, reads the culture, and runs bill
 * printing, item printing and cooking starts on orders. Most order-changing methods follow one
 * sequence: take a silent lock on the order, throw EntityAlreadyInUseException if the lock failed,
 * create a builder, run status and permission checks, then call the server service with the lock's
 * LockedObjects. PrintBillCheque and BillOrder share their preconditions through
 * PrecheckBillOperation. The query helpers just forward to a Services member.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using Projector = IxteMex.Api.V4.Data.Projector;
using BillOperationException = Brarovo.CashServer.Services.Exceptions.BillOperationException;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    /// <summary>
    /// Encapsulates all external operations.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region Assortment methods

        /// <summary>
        /// Places each label's product or product group into a fixed grid using the label's row and
        /// column. Labels whose entity is missing or deleted are skipped, which leaves that cell
        /// null. Any entity that is not an IProduct is cast to IProductGroup. If two labels share a
        /// cell, the later one overwrites the earlier one.
        /// </summary>
        private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels)
        {
            if (pageName == null)
                throw new ArgumentNullException("pageName");

            if (labels == null)
                throw new ArgumentNullException("labels");

            // The grid has 8 rows and 3 columns. A label at row 7, column 2 fills the last cell,
            // while a label at row 8 throws IndexOutOfRangeException.
            var items = new IQuickMenuItem[8, 3];
            foreach (var label in labels)
            {
                var productTreeEntity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
                if (productTreeEntity == null || productTreeEntity.Deleted)
                    continue;

                items[label.RowIndex, label.ColumnIndex] = productTreeEntity is IProduct
                    ? new QuickMenuProductItem { Product = Projector.CreateFrom((IProduct)productTreeEntity) }
                    : new QuickMenuProductGroupItem { ProductGroup = Projector.CreateFrom((IProductGroup)productTreeEntity) };
            }

            return new QuickMenuPage { Name = pageName, Items = items };
        }

        /// <summary>
        /// Values are the stop-list Amount of each size-less entry. If two entries project to keys
        /// that compare equal, ToDictionary throws ArgumentException.
        /// </summary>
        private static Dictionary<IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct, decimal> GetProductsRemainingAmounts()
        {
            // Keys are fresh projections of stop-list products (entries without a size), so lookups depend on how the
            // projected product type compares for equality.
            return Services.StopList.GetStopList().Where(x => x.Key.ProductSize == null).ToDictionary(x => Projector.CreateFrom(x.Key.Product), x => x.Value.Amount);
        }

        /// <summary>
        /// Returns true when the stop-list service reports the product as stop-listed. Nothing is
        /// projected here, unlike GetProductsRemainingAmounts.
        /// </summary>
        private static bool IsProductSellingRestricted(IProduct product)
        {
            return Services.StopList.IsInStopList(product);
        }
        #endregion

        #region Deliveries

        /// <summary>
        /// All three checks must pass: the discount is active, it applies to the delivery section,
        /// and it applies to at least one of the courier or pickup service types. It returns false
        /// at the first check that fails.
        /// </summary>
        private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
        {
            if (discountType == null)
                throw new ArgumentNullException("discountType");

            // The section is resolved before the activity check, so the default-table lookup runs
            // even for discounts that turn out to be inactive.
            var deliverySection = GetDeliverySectionImpl();

            // check if discount is active_
            if (!discountType.IsActive())
                return false;

            // check if discount is applicable to the order in delivery service type table
            if (!discountType.CanApplyFor(deliverySection))
                return false;

            // check if discount is applicable to the order in delivery service types
            return discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) || discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup);
        }

        /// <summary>
        /// Forwards directly to the delay-prediction service, which does the whole workload
        /// calculation.
        /// </summary>
        private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
        {
            return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
        }

        /// <summary>
        /// The delivery section is defined as the section of the order service's default table.
        /// </summary>
        private static IRestaurantSection GetDeliverySectionImpl()
        {
            return Services.Orders.GetDefaultTable().GetSection();
        }

        private static IList<IDelivery> GetSplitDeliveries(IDelivery delivery)
        {
            // Finds the one delivery order entity whose Delivery.Id matches, then returns the
            // deliveries of its split orders. Single throws InvalidOperationException when no
            // order, or more than one, matches.
            return Services.Deliveries.GetSplitDeliveryOrders(Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.Delivery.Id.Equals(delivery.Id)).Single())
                .Select(order => order.Delivery).ToList();
        }

        #region For internal use

        /// <summary>
        /// Reflects only the license flag, not any configuration setting.
        /// </summary>
        private static bool IsDeliveryActive()
        {
            return Services.License.IsDeliveryEnabled;
        }

        private static bool IsDeliveryConfirmationActive()
        {
            // A missing settings singleton counts as confirmation being disabled.
            var settings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            return settings != null && settings.IsConfirmationEnabled;
        }

        private static void CheckDeliveryCanBeCanceled(IDelivery delivery, IUser user)
        {
            // Only New and Unconfirmed deliveries can be cancelled. This status check runs before
            // the permission check, so a user without the permission still gets
            // CannotCancelNotNewDeliveryException for a delivery with any other status.
            if (delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
                throw new CannotCancelNotNewDeliveryException(delivery.Id);

            EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to cancel delivery.", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }
        #endregion

        /// <summary>
        /// Cancels a delivery by deleting its order while that order is locked. Prepay payments are
        /// kept and all other payments are removed before the delete.
        /// </summary>
        private void CancelNewDelivery(IUser user, IDelivery delivery, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause is rejected before any lock is taken.
            if (cancelCause.Deleted)
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

            var deliveryOrder = delivery.GetOrder();

            // The lock covers the delivery order, and disposing the holder at the end of the using
            // block releases it. The delete call receives LockedObjects from this holder.
            using (var orderLockHolder = Services.Locks.GetNewLockSilent(deliveryOrder))
            {
                if (!orderLockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                // The status and permission checks run after the lock is taken, so the status they
                // read cannot change before the delete.
                CheckDeliveryCanBeCanceled(delivery, user);

                var deliveryOrderBuilder = deliveryOrder.CreateBuilder();

                CheckOrderCanBeDeleted(deliveryOrder, user);

                // remove all non-prepay payment items
                deliveryOrderBuilder.Payments.RemoveAll(i => !i.Prepay);

                // The cancellation is stamped with local time, not UTC, and the second argument is
                // passed as null.
                var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);

                // The server's full form, as V5 deletes orders: the plug-in's permission checker, silently, no repeat on error.
                Services.Orders.DeleteOrder(deliveryOrderBuilder, cancellationParams, orderLockHolder.LockedObjects, user,
                    new PluginPermissionChecker(user, s => new PermissionDeniedException(s)), ServiceBackgroundRunner.Silent, null,
                    IxteMex.Api.Common.PluginCallerDeterminator.Instance, false);
            }
        }
        #endregion

        #region Multi-cashregister operations

        /// <summary>
        /// Forwards the cafe-session service's flag unchanged.
        /// </summary>
        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        /// <summary>
        /// A multi-cash-register setup is recognised only by the configuration's order-splitting
        /// flag.
        /// </summary>
        private static bool IsMultiCashRegisterConfiguration()
        {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }
        #endregion

        #region Messages and notifications

        /// <summary>
        /// Each message overload forwards to the matching message-service call. The overloads with
        /// expireTime pass a null value through unchanged.
        /// </summary>
        private static void AddErrorMessageImpl(string message, string sender)
        {
            Services.Messages.AddErrorMessage(message, sender);
        }

        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddErrorMessage(message, sender, expireTime);
        }

        private static void AddWarningMessageImpl(string message, string sender)
        {
            Services.Messages.AddWarningMessage(message, sender);
        }

        private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddWarningMessage(message, sender, expireTime);
        }

        private static void AddNotificationMessageImpl(string message, string sender)
        {
            Services.Messages.AddNotificationMessage(message, sender);
        }

        private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime)
        {
            Services.Messages.AddNotificationMessage(message, sender, expireTime);
        }
        #endregion

        #region Localization

        /// <summary>
        /// Returns the localizer's current culture rather than a per-terminal setting.
        /// </summary>
        private static CultureInfo GetHostTerminalCultureInfoImpl()
        {
            return Localizer.Culture;
        }
        #endregion

        #region Cheques printing
        /// <summary>
        /// Prints the selected order items while the order is locked. It first maps the requested
        /// items onto the builder's items, then checks them, then runs the print on the UI
        /// scheduler.
        /// </summary>
        private void PrintOrderItemProducts(IUser user, IBaseOrderEntity order, IEnumerable<IRootOrderItem> products)
        {
            using (var lockHolder = order.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                var orderBuilder = order.CreateBuilder();
                // The join keeps only requested items whose Id matches an item in the builder, and
                // it yields the builders. For example, requesting A, B and X, where X is not in
                // this order, produces [A, B] without an error.
                var productsToPrint = products.Join(
                    orderBuilder.Items,
                    item => item.Id,
                    item => item.Id,
                    (item, itemBuilder) => itemBuilder).ToArray();
                // The list is empty both when the input was empty and when none of the requested
                // Ids belong to this order.
                if (productsToPrint.IsEmpty())
                    throw new ArgumentException("Products list is empty.", "products");

                if (productsToPrint.Any(product => product.IsDeleted()))
                    throw new ConstraintViolationException("Cannot print deleted items.");

                // The order must be New, the user must pass the order access checks, and the order
                // type must be filled if service print requires it.
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint);

                // The print runs on the UI dispatcher's scheduler, and the calling thread blocks
                // on Result. An exception thrown inside the task reaches the caller wrapped in
                // AggregateException.
                var printResult = Task.Factory.StartNew(
                    () => PrintOrderItemProducts(orderBuilder, productsToPrint, new PluginPermissionChecker(user, s => new PermissionDeniedException(s)), lockHolder.LockedObjects),
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    UiDispatcher.TaskScheduler).Result;
                // A false result means the server's print did not report Success.
                if (printResult == false)
                    throw new EntityUsingException(order.Id, "Order item products print operation failed.");
            }
        }

        /// <summary>
        /// Returns true only when the check-and-print result type is Success. Any other result type
        /// maps to false.
        /// </summary>
        private static bool PrintOrderItemProducts(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> productsToPrint,
            IPermissionChecker permissionChecker, ILockedObjectsToken token)
        {
            // The server's check-and-print, as V5 prints order items.
            return Services.Orders.CheckAndPrint(orderBuilder, productsToPrint.ToList(), permissionChecker, token).ResultType
                == Brarovo.CashServer.Services.Data.ServicePrintResultType.Success;
        }

        /// <summary>
        /// Prints the bill cheque. An order already in BILL status is printed as is, while any
        /// other order is billed first.
        /// </summary>
        private void PrintBillCheque(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = order.GetNewLockSilent())
            {
                // The builder is created before PrecheckBillOperation checks whether the lock
                // succeeded.
                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder, lockHolder);

                // For an order already in BILL, Bill is skipped and PrintBill receives true. For
                // any other status, PrintBill receives false after a successful Bill.
                var orderClosingRequired = order.Status == OrderStatus.BILL;

                if (!orderClosingRequired)
                {
                    try
                    {
                        Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null);
                    }
                    catch (BillOperationException e)
                    {
                        // Billing errors are rethrown as EntityUsingException, with the server
                        // message appended.
                        throw new EntityUsingException(order.Id, String.Format("Can't bill order. {0}", e.Message));
                    }
                }

                PrintManager.PrintBill(orderBuilder, user, orderClosingRequired);
            }
        }

        /// <summary>
        /// Bills the order and returns the bill cheque text formatted for the given tape width.
        /// Unlike PrintBillCheque, it calls Bill even when the order is already in BILL.
        /// </summary>
        private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
        {
            using (var lockHolder = order.GetNewLockSilent())
            {
                var orderBuilder = order.CreateBuilder();

                PrecheckBillOperation(user, orderBuilder, lockHolder);

                // Billing an order that is already in BILL status again requires the
                // print-bill-again permission.
                if (orderBuilder.Status == OrderStatus.BILL && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
                    throw new PermissionDeniedException(string.Format("Printing bill cheque for order in status {0} requires permission {1}",
                        IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderStatus.Bill, Permission.CAN_PRINT_BILL_AGAIN));

                try
                {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null);
                }
                catch (BillOperationException e)
                {
                    throw new EntityUsingException(order.Id, String.Format("Can't bill order. {0}", e.Message));
                }

                // The text is built from the builder after Bill, so it reflects the billed state.
                return PrintManager.GetBillChequeText(orderBuilder, user, tapeWidth);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure throws: lock success, open
        /// status, not a delivery order, permission for another waiter's order, access checks for
        /// one's own order, at least one included item, no unprinted items, banquet in Eating
        /// status, waiter present, and order type filled for the precheque.
        /// </summary>
        private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder, ILockHolder<IBaseOrderEntity> lockHolder)
        {
            if (!lockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            if (orderBuilder is IDeliveryOrderBuilder)
                throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");

            // The user is compared with the waiter using !=. If Waiter is null, any user counts as
            // "other", so a user without the permission gets PermissionDeniedException before the
            // waiter-null check is reached.
            if (user != orderBuilder.Waiter && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
                throw new PermissionDeniedException(String.Format(
                    "Access denied. User must have {0} permission to bill others orders.",
                    Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName));

            // Access permission checks apply only when the user is the order's own waiter. Other
            // users pass through on the permission above.
            if (user == orderBuilder.Waiter)
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

            // Only items that count as included are considered, so an order whose items are all
            // excluded is treated as empty.
            if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
                throw new ConstraintViolationException("Cannot print bill cheque for empty order.");

            // All included items must already have been service-printed before a bill can be
            // printed.
            if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
                throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");

            // check if banquet is in correct state
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                // A non-empty ReserveId marks a banquet order; Get is expected to find the
                // reserve, and the banquet must be Eating.
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.Status != ReserveStatus.Eating)
                    throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus());
            }

            // waiter of the order cannot be null
            if (orderBuilder.Waiter == null)
                throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");

            // This check runs last, after all other preconditions have passed.
            EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnPrecheque);
        }

        /// <summary>
        /// As V5's: starts delayed cooking of the course's printed items whose cooking has not started,
        /// in the same course range as StartProductsCooking (IOperationService.StartCourseCooking calls it).
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse course)
        {
            // The enum value is used as a plain course number. Only 2 through 10 are accepted, so
            // course 1 or 11 is rejected before any lock is taken.
            var courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 10)
                throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; 10] only.", courseNumber);
            using (var lockHolder = order.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
                // Selects included cooking items of this course that are not deleted, have been
                // printed, and have not started cooking.
                var cookingItems = Services.Orders.GetIncludedItems(orderBuilder).OfType<ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && !x.CookingStartTime.HasValue)
                    .ToList();
                if (cookingItems.Count == 0)
                    throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

                // The serve cheque is printed before cooking starts, using a printer counter
                // created from the same builder.
                PrintManager.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Starts delayed cooking for specific items. It validates them first, then prints a serve
        /// cheque, then starts cooking their builders.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IRootOrderItem> products)
        {
            var productsList = products.ToList();
            // Time-pay service items are rejected before the cast below, so they produce a
            // ConstraintViolationException rather than a cast error.
            if (productsList.Any(item => item is ITimePayServiceOrderItem))
                throw new ConstraintViolationException("One ore more products are time pay service items. Time pay service items cannot be cooked.");

            // Cast throws InvalidCastException if any remaining item is not an IProductOrderItem.
            List<IProductOrderItem> castedProducts = productsList.Cast<IProductOrderItem>().ToList();
            if (castedProducts.Count == 0)
                throw new ArgumentException("Products list is empty", "products");

            using (var lockHolder = order.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // These checks run against the passed item entities, not the builders. Items must
                // be not deleted, already printed, not yet cooking, and in courses 2 through 10.
                if (castedProducts.Any(x => x.IsDeleted()))
                    throw new ConstraintViolationException("One or more products are deleted.");

                if (castedProducts.Any(x => !x.PrintTime.HasValue))
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");

                if (castedProducts.Any(x => x.CookingStartTime.HasValue))
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");

                if (castedProducts.Any(x => x.Course < 2 || x.Course > 10))
                    throw new ConstraintViolationException(String.Format("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.",
                        10));

                // Only passed items whose Id matches an included cooking builder reach
                // StartProductsCooking. Items not found in the order are dropped without an error.
                var cookingItems =
                    castedProducts.Join(
                        Services.Orders.GetIncludedItems(orderBuilder).OfType<ICookingOrderItemBuilder>(),
                        i => i.Id,
                        i => i.Id,
                        (item, itemBuilder) => itemBuilder).ToList();

                // The serve cheque is printed for the passed entities, while cooking is started
                // for the matched builders.
                PrintManager.PrintProductsServeCheque(order, castedProducts, Services.Orders.CreatePrinterCounter(orderBuilder));

                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true,
                    lockHolder.LockedObjects);
            }
        }
        #endregion
    }
}
