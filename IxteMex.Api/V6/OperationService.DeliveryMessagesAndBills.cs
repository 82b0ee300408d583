/*
 * Exposes order, delivery, billing and messaging operations to API V6 plugins, mostly by
 * forwarding to the shared Services facade. Each method that changes an order follows the same
 * sequence. It takes a silent lock on the order and turns a failed lock into
 * EntityAlreadyInUseException. It then creates an order builder, runs the precondition checks, and
 * calls the order service with the lock's locked-objects token, so the work is done under the lock
 * it holds. Bill printing and bill text generation share PrecheckBillOperation, and bill
 * cancellation uses PrecheckCancelBillOperation. Kitchen printing runs on the UI dispatcher's task
 * scheduler, and the caller blocks until it finishes.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Nomenclature;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.V6.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Controllers;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using ObjectExtensions = Brarovo.Framework.Common.ObjectExtensions;
using OrderStatus = IxteMexApiV6::IxteMex.Api.Data.Orders.OrderStatus;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IOrderPrices = Brarovo.CashServer.Services.Data.PriceList.IOrderPrices;
using IProduct = IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct;
using OrderServiceType = IxteMexApiV6::IxteMex.Api.Data.Common.OrderServiceType;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using PermissionDeniedException = IxteMexApiV6::IxteMex.Api.Exceptions.PermissionDeniedException;
    using EntityUsingException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityUsingException;
    using EntityAlreadyInUseException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityAlreadyInUseException;
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    using CannotUseInactiveEntityException = IxteMexApiV6::IxteMex.Api.Exceptions.CannotUseInactiveEntityException;
    using CannotCancelNotNewDeliveryException = IxteMexApiV6::IxteMex.Api.Exceptions.CannotCancelNotNewDeliveryException;
    using IDeliveryTerminalWorkload = Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
    using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
    using ServicePrintResultType = Brarovo.CashServer.Services.Data.ServicePrintResultType;
	/// <summary>
	/// Operation service. For backend plugins use singletone. For terminal plugins use terminal local instance.
	/// </summary>
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {

		/// <summary>
		/// Keeps only stop-list entries whose ProductSize is null, so size-specific limits are left
		/// out. Each remaining product is projected to its API form with one shared Projector and
		/// mapped to its remaining amount.
		/// </summary>
		static Dictionary<IProduct, decimal> GetProductsRemainingAmounts() {
			var projector = new Projector();
			return Services.StopList.GetStopList().Where(kvp => kvp.Key.ProductSize == null).ToDictionary(x => projector.CreateFrom(x.Key.Product), x => x.Value.Amount);
		}

		/// <summary>
		/// Passes null as the size, so the check concerns the product as a whole rather than one of
		/// its sizes.
		/// </summary>
		static bool IsProductSellingRestricted(Brarovo.CashServer.Services.Data.IProduct product) {
			return Services.StopList.IsInStopList(product, null);
		}

		/// <summary>
		/// A null discount type throws ArgumentNullException before any service is queried.
		/// </summary>
		static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType) {
			if(discountType == null) {
				throw new ArgumentNullException("discountType");
			}
			var deliverySection = GetDeliverySectionImpl();
			// The discount must be active, apply to the delivery section, and apply to at least
			// one delivery service type, either delivery by courier or pickup.
			return discountType.IsActive() && discountType.CanApplyFor(deliverySection) && (discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) || discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload() {
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
		}

		/// <summary>
		/// The delivery section is the section of the order service's default table, and
		/// IsActiveForDeliveriesImpl tests discounts against it.
		/// </summary>
		static IRestaurantSection GetDeliverySectionImpl() {
			return Services.Orders.GetDefaultTable().GetSection();
		}

		/// <summary>
		/// Materialized into a list, so callers can enumerate it more than once without querying
		/// the delivery service again.
		/// </summary>
		static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery) {
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		/// <summary>
		/// Delivery availability is decided by the license alone.
		/// </summary>
		static bool IsDeliveryActive() {
			return Services.License.IsDeliveryEnabled;
		}

		/// <summary>
		/// If no confirmation settings singleton exists, confirmation counts as disabled rather
		/// than failing.
		/// </summary>
		static bool IsDeliveryConfirmationActive() {
			var confirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return confirmationSettings != null && confirmationSettings.IsConfirmationEnabled;
		}

		/// <summary>
		/// Called right after each lock is taken in this file, so no order is read or changed when
		/// another session already holds it.
		/// </summary>
		static void CheckLock(ILockHolder lockHolder) {
			if(!lockHolder.IsSuccessLock) {
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
			}
		}

		/// <summary>
		/// Only deliveries in New or Error status can be canceled. Status is checked before
		/// permission, so a delivery that cannot be canceled is reported as such even to a user
		/// without the cancel permission.
		/// </summary>
		static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user) {
			if(order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Error)) {
				throw new CannotCancelNotNewDeliveryException(order.Id);
			}
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to cancel delivery.", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		/// <summary>
		/// A deleted cancel cause is rejected before any lock is taken. Under the lock the code
		/// checks the delivery status and cancel permission, then the general deletion rules. It
		/// then deletes the order with cancellation parameters stamped with the local current time.
		/// </summary>
		void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause) {
			if(cancelCause.Deleted) {
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, true);
				var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, cancellationParams);
			}
		}

		static bool IsAllCafeSessionsOpen() {
			return Services.CafeSessions.IsAllCafeSessionsOpen;
		}

		/// <summary>
		/// True when the configuration requires orders to be split between cash registers.
		/// </summary>
		static bool IsMultiCashRegisterConfiguration() {
			return Services.Config.NeedSplitOrderBetweenCashRegisters;
		}

		/// <summary>
		/// The expiry is passed through unchanged, and whether the message is remembered is derived
		/// from that same expiry. The warning and notification variants below differ only in
		/// severity.
		/// </summary>
		static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime = null) {
			Services.Messages.AddErrorMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime = null) {
			Services.Messages.AddWarningMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime = null) {
			Services.Messages.AddNotificationMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		/// <summary>
		/// Converts the localizer's current culture to its API representation.
		/// </summary>
		static CultureInfo GetHostTerminalCultureInfoImpl() {
			return Localizer.Culture.ToApi();
		}

		/// <summary>
		/// Checks run in this order: the converted items must not be empty, none may be deleted,
		/// the order must be in New status, the user needs access, and the order type must be
		/// filled if service print requires it.
		/// </summary>
		void PrintOrderItems(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> orderItems) {
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				var productsToPrint = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder).ToArray();
				if(productsToPrint.IsEmpty()) {
					throw new ArgumentException("Products list is empty.", nameof(orderItems));
				}
				if(productsToPrint.Any(i => i.IsDeleted())) {
					throw new ConstraintViolationException("Cannot print deleted items.");
				}
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint);
				// The print runs on the UI dispatcher's scheduler, and Result blocks this thread
				// until it completes while the order lock is still held. Permission failures
				// inside the print become PermissionDeniedException.
				var printSucceeded = Task.Factory.StartNew(() => PrintOrderItems(orderBuilder, productsToPrint, new PluginPermissionChecker(user, message => new PermissionDeniedException(message)), lockHolder.LockedObjects), System.Threading.CancellationToken.None, TaskCreationOptions.None, UiDispatcher.TaskScheduler).Result;
				// A print that returns a non-success result, rather than throwing, is reported as
				// EntityUsingException for the order.
				if(!printSucceeded) {
					throw new EntityUsingException(order.Id, "Order item products print operation failed.");
				}
			}
		}

		static bool PrintOrderItems(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> productsToPrint, IPermissionChecker permissionChecker, ILockedObjectsToken token) {
			// Any result type other than Success counts as failure, so partial or cancelled prints
			// return false.
			var status = Services.Orders.CheckAndPrint(orderBuilder, productsToPrint.ToList(), permissionChecker, token);
			return status.ResultType == ServicePrintResultType.Success;
		}

		/// <summary>
		/// Billing is skipped for a closed order, so only the bill is printed again. The closed
		/// flag is passed to PrintBill, and the last argument is true unless the caller asked for
		/// the printer selection dialog.
		/// </summary>
		void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode) {
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				bool orderIsClosed = order.Status == Brarovo.CashServer.Services.Data.OrderStatus.CLOSED;
				if(!orderIsClosed) {
					try
					{
						Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
					}
					catch(BillOperationException exception)
					{
						throw new EntityUsingException(order.Id, string.Format("Can't bill order. {0}", exception.Message));
					}
				}
				PrintManager.PrintBill(orderBuilder, user, orderIsClosed, printerSelectionMode != PrinterSelectionMode.ShowDialog);
			}
		}

		/// <summary>
		/// Unlike PrintBillCheque, this always bills the order before producing text, and a closed
		/// order needs CAN_PRINT_BILL_AGAIN. The cheque text is formatted for the given tape width
		/// and returned after the lock is released.
		/// </summary>
		string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth) {
			string text;
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				if(orderBuilder.Status == Brarovo.CashServer.Services.Data.OrderStatus.CLOSED && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)) {
					throw new PermissionDeniedException($"Printing bill cheque for order in status {OrderStatus.Closed} requires permission {Permission.CAN_PRINT_BILL_AGAIN}");
				}
				try
				{
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				}
				catch(BillOperationException exception)
				{
					throw new EntityUsingException(order.Id, string.Format("Can't bill order. {0}", exception.Message));
				}
				text = PrintManager.GetBillChequeText(orderBuilder, user, tapeWidth);
			}
			return text;
		}

		void CancelBill(IUser user, IBaseOrderEntity order) {
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();

				// When the configuration sets this flag, the CAN_CANCEL_BILL permission is not
				// required, and the same flag is passed on to the cancel operation.
				bool unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
				PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);

				// The cash-register print is started and its returned value is not used. The bill
				// is then canceled under the same lock.
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
				Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Checks common preconditions of bill printing/billing operation:
		/// <para>1. The order is open (not nay Closed or Deleted)</para>
		/// <para>2. The order is not a delivery order</para>
		/// <para>3. The order has at least one not-deleted item</para>
		/// <para>4. The current user has a permission to bill somebody else's order</para>
		/// <para>5. All the products in the order are printed by order printout operation (aka print in kitchen)</para>
		/// </summary>
		/// <param name="user">The user trying to print</param>
		/// <param name="orderBuilder">Order on which print operation is performed</param>
		void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder) {
			// A failed status check ends the precheck before any later check runs.
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

			if (orderBuilder is IDeliveryOrderBuilder)
			{
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}

			// A user may bill another waiter's order if both are on the same waiter team or the
			// user holds CAN_PRINT_OTHERS_TABLES_BILL.
			if(user != orderBuilder.Waiter && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
				throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName + " permission to bill others orders.");
			}

			// Order access permissions are checked here only when the user is the order's waiter.
			if (user == orderBuilder.Waiter) {
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			// The order counts as empty when the order service reports no included items.
			if(Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}

			// Products that are not deleted but still lack a scanned commodity mark block billing.
			// The error names only the first such product.
			var productsWithoutMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().ToList();
			if(productsWithoutMark.Any())
			{
				throw new ConstraintViolationException(string.Format("Cannot print bill cheque for order (id = {0}, #{1}) with unscanned product's mark (id={2}, name={3}).", orderBuilder.Id, orderBuilder.Number, productsWithoutMark.First().Id, productsWithoutMark.First().GetName()));
			}

			if(Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
			}

			// An empty ReserveId means the order is not a banquet. A banquet can be billed only
			// after its reserve reaches Eating (arrived) status.
			if(orderBuilder.ReserveId != Guid.Empty) {
				// The reserve is looked up by the order's reserve id, and its status decides
				// whether billing may go on.
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if(reserve.Status != ReserveStatus.Eating) {
					throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus());
				}
			}

			if(orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}

			// Uses the precheque fill requirement, whereas kitchen printing uses the service print
			// requirement.
			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnPrecheque);

			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user);
		}

		/// <summary>
		/// Checks common preconditions of bill cancellation operation:
		/// <para>1. The order is closed</para>
		/// <para>2. The order is not a delivery order</para>
		/// <para>3. The user has a CanCelBill permission (except <paramref name="unconfirmedBillCancellation"/> is <c>true</c>)</para>
		/// </summary>
		/// <param name="user">The user trying to print</param>
		/// <param name="orderBuilder">Order on which print operation is performed</param>
		void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation) {
			// The delivery check is a runtime type test on the order object passed in.
			if(orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}

			if(orderBuilder.Status != Brarovo.CashServer.Services.Data.OrderStatus.CLOSED) {
				throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
			}

			// With unconfirmed cancellation enabled, any user passes this check, but the access
			// permission check below still applies.
			if(!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL)) {
				throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_CANCEL_BILL.LocalName + " permission to cancel bill.");
			}

			// Unlike PrecheckBillOperation, access permissions are checked here for every user,
			// not only the waiter.
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

			// A banquet bill can be canceled only while its reserve is in Eating status, matching
			// the rule for billing it.
			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if(reserve.Status != ReserveStatus.Eating) {
					throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
				}
			}

			if(orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}

		void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products) {
			using(var lockHolder = this.GetLockSilent(order))
			{
				CheckLock(lockHolder);
				// The open-status check uses the stored order before a builder is created, so a
				// closed order fails before its items are converted.
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				var orderBuilder = order.CreateBuilder();
				// The request items are converted into the builder's item builders, and an empty
				// result is rejected on the next line.
				var cookingItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
				if(cookingItems.Count == 0) {
					throw new ArgumentException("Products list is empty", nameof(products));
				}
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				if(cookingItems.Any(i => i.IsDeleted())) {
					throw new ConstraintViolationException("One or more products are deleted.");
				}
				// Delayed cooking can start only for items that are already printed and not yet
				// started.
				if(cookingItems.Any(i => i.PrintTime == null)) {
					throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}
				if(cookingItems.Any(i => i.CookingStartTime != null)) {
					throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
				}
				// Only courses 2 through 10 can start delayed cooking. The 10 in the message must
				// match the upper bound here if that range changes.
				if(cookingItems.Any(i => i.Course < 2 || i.Course > 10)) {
					throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.",
						10);
				}
				// The serve cheque is printed before cooking start is recorded, using a printer
				// counter created from this order's builder.
				PrintManager.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
				Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
			}
		}
	}
}
