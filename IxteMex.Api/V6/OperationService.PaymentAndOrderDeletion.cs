extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using Unity;

	using Data;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Common;
	using Controllers.Core.Interfaces;
	using Brarovo.CashServer.Services.Exceptions;
	using Data.Orders;
	using Brarovo.CashServer.Services.Authorization;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Data.PriceList;
	using Brarovo.CashServer.Services.Helpers;
	using Brarovo.CashServer.Services.MainCash;
	using Devices;
	using Devices.ChequeTaskProcessor;
	using Exceptions;
	using Extensions;
	using V6.Device;
	using V6.Device.ChequeTaskProcessor;
	using V6.Editors;
	using V6.Payment;
	using Assortment = Api.Data.Assortment;
	using Printing;
	using Brarovo.Data;
	using Brarovo.CashServer.Services.EntityBuilders.Reserves;
	using Brarovo.CashServer.Services.Data.Reservations;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using Brarovo.Framework.Data.DTO.Cashes;
	using Brarovo.Framework.Data.Settings.Localservers;
	using Payment;

	using OrderItemProductGroups = System.Collections.Generic.List<System.Collections.Generic.List<IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem>>;
	using IControllerFactory = IxteMex.Controllers.Interfaces.IControllerFactory;

	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// Pays the order remotely and pays the sum out to the given employee. Validation runs
		/// under the order lock, but the payment itself runs after the lock is released, so only
		/// the order id and sync revision captured inside the lock are passed on.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType, decimal sum)
		{
			// Delivery orders are rejected before any lock is taken.
			if (order is IDeliveryOrder)
				throw new PaymentActionFailedException("Delivery order cannot be paid.");
			// Read once, before the lock, and passed to the payment.
			var processOrderPrepayAsNormalPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			Guid headerOrderId;

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();

				if (paymentType != null)
				{
					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, orderBuilder, false);
					if (!paymentType.IsPayOnWaiterAllowed())
						throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
				}

				// The order type requirement of the precheque (as V5's) is checked before prices and
				// discounts are calculated.
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.FillOnPrecheque);

				// Prices must be calculated before discounts, because the discounts are applied
				// using this price data.
				var data = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
				var changedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, data).ToList();
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, data, changedDiscounts);
				// The main cash register checks whether the payment is possible itself and refuses
				// it with a RemotePaymentFailure fault (as V5's and V7's pay).
				Log.Info($"Remote payment of order {order.Id} is possible.");

				headerOrderId = order.Id;
			}

			// Connection, refusal and remote payment failures are rethrown as
			// PaymentActionFailedException, so plugins see one failure type for remote payment.
			try
			{
				// A null payment type is sent as Guid.Empty.
				Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(
					headerOrderId, user.Id, paymentType?.Id ?? Guid.Empty, sum, processOrderPrepayAsNormalPayment, null, PluginCallerDeterminator.Instance, true);
			}
			catch (System.ServiceModel.FaultException<RemotePaymentFailure> e)
			{
				Log.Error($"Remote payment of order {order.Id} failed. {e.Message} Reason: {e.Detail.RemotePaymentState}.");
				throw new PaymentActionFailedException($"{e.Message} Reason: {e.Detail.RemotePaymentState}.");
			}
			catch (FrontConnectionException e)
			{
				Log.Error($"Remote payment of order {order.Id} failed. {e.Message}");
				throw new PaymentActionFailedException(e.Message);
			}
			catch (RemoteOrderPaymentException e)
			{
				Log.Error($"Remote payment of order {order.Id} failed. {e.Message}");
				throw new PaymentActionFailedException(e.Message);
			}
			Log.Info($"Remote payment of order {order.Id} completed.");
		}

		/// <summary>
		/// Pays with no payment type and a zero sum.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order)
		{
			PayOrderAndPayOutOnUser(user, order, null, 0);
		}

		/// <summary>
		/// As V7's: starts delayed cooking of the course's printed items whose cooking has not started,
		/// in the same course range as StartProductsCooking (IOperationService.StartCourseCooking calls it).
		/// </summary>
		private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Orders.OrderItemCourse course)
		{
			var courseNumber = (int)course;
			if (courseNumber < 2 || courseNumber > 10)
				throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", courseNumber, 10);

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

				var orderBuilder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				var cookingItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
					.Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && x.CookingStartTime == null)
					.ToList();
				if (cookingItems.Count == 0)
					throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

				PrintManager.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
				Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Returns false instead of throwing when access is denied; other exceptions still
		/// propagate.
		/// </summary>
		private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
		{
			try
			{
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
			}
			catch (PermissionDeniedException)
			{
				return false;
			}

			return true;
		}

		// a repeat: the built copy stands in OperationService.PaymentAndDeletionHelpers.cs (V6's IProduct; this one named V10's)
#if REPEAT_OF_OperationService_7
		private IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<Assortment.IProduct, decimal> productsAndAmount)
		{
			// Amounts must lie between 0.001 and 999.999 inclusive; only the first offending
			// product is reported.
			var productsAmountWithWrongScale = productsAndAmount.Where(p => p.Value < (decimal)0.001 || p.Value > (decimal)999.999).ToList();
			if (productsAmountWithWrongScale.Count > 0)
			{
				throw new ConstraintViolationException(
					"Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
					productsAmountWithWrongScale[0].Key.Name, productsAmountWithWrongScale[0].Key.Id, productsAmountWithWrongScale[0].Value, (decimal)0.001, (decimal)999.999);
			}

			var productsWithOverdrawnStopListAmount = productsAndAmount.Select(
				pair =>
				{
					var product = pair.Key;
					var selledAmount = pair.Value;
					// Overdraft is the sold amount minus the stop-list amount, e.g. selling 5 with
					// 3 left gives 2. A null stop-list amount makes the overdraft null, and the
					// product is then filtered out as unrestricted.
					decimal? overdraft = selledAmount - Services.StopList.GetAmount(GetProductSource(pair.Key));
					return new { product, overdraft };
				})
				.Where(p => p.overdraft > 0)
				.ToDictionary(p => p.product, p => p.overdraft.Value);

			// With no overdrafts selling is possible. Otherwise the result depends on whether the
			// user has the menu edit permission.
			return new IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingRestrictions(
				productsWithOverdrawnStopListAmount.Count > 0 ?
					user.Allowed(Permission.CAN_EDIT_MENU) ? IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.RequestingPermissionIsGranted :
						IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.RequestingPermissionIsDenied :
					IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.Possible, productsWithOverdrawnStopListAmount);
		}
#endif

		/// <summary>
		/// Reuses an existing payment system named by the key (as V7's) only if it is external;
		/// otherwise registers it on the RMS server first. Disposing the result unregisters the
		/// processor.
		/// </summary>
		private IDisposable RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;

			var systemExternalStub = Services.ServerEntities
				.GetAllNotDeleted<IPaymentSystem>()
				.FirstOrDefault(system => key.Equals(system.Name));

			if (systemExternalStub != null)
			{
				if (!systemExternalStub.IsExternal)
					throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
			}
			else
			{
				try
				{
					// A false result from the server means the registration did not happen and is
					// treated as failure.
					if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
						throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
				}
				catch (BrarovoServiceException e)
				{
					throw new PaymentSystemRegistrationException(e.Message);
				}
			}

			return Common.ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder),
				() => new PaymentSystemRegistrationException("Can't create payment processor {0} ({1}).", key, name));
		}

		private IDisposable RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
		{
			return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
		}

		private IDisposable RegisterScaleFactory(IScaleFactory scaleFactory)
		{
			return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
		}

		private IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor)
		{
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException(nameof(chequeTaskProcessor));

			// Order matters: a processor that implements both readonly and editable interfaces
			// gets the readonly wrapper.
			switch (chequeTaskProcessor)
			{
				case IReadonlyChequeTaskProcessor readonlyProcessor:
					return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ReadonlyChequeTaskProcessorWrapper(plugin.Name, readonlyProcessor));
				case IEditableChequeTaskProcessor editableProcessor:
					return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new EditableChequeTaskProcessorWrapper(plugin.Name, editableProcessor));
				default:
					return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor));
			}
		}

		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			if (paymentType == null)
				throw new ArgumentNullException("paymentType");

			return !paymentType.IsIncompatibleWithProduct(product);
		}

		/// <summary>
		/// Delivery orders must be cancelled through CancelNewDelivery instead of deleted.
		/// </summary>
		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			if (order is IDeliveryOrder)
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				CheckOrderCanBeDeleted(order, user);

				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}

		}

		/// <exception cref="EntityUsingException"/>
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
		{
			// Only prepayments are kept on the builder; all other payments are dropped before
			// deletion.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);

			var checker = new PluginPermissionChecker(user, reason => new PermissionDeniedException(reason));

			try
			{
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, checker, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true);
			}
			catch (DeleteOperationException e)
			{
				throw new EntityUsingException(orderBuilder.Id, $"Can't delete order. {e.Message}");
			}
		}

		private void CancelReserve(IUser user, IReserveEntity reserve, IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveCancelReason reason)
		{
			using (var lockHolder = GetLockSilent(reserve))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

				// Guid.Empty means the reserve has no order.
				var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
				// The order is checked before the reserve is changed, so a failing check leaves
				// the reserve untouched.
				if (order != null)
					CheckOrderCanBeDeleted(order, user);

				var reserveBuilder = reserve.CreateBuilder();
				reserveBuilder.Status = Brarovo.CashServer.Services.Data.ReserveStatus.Cancelled;
				reserveBuilder.CancelCause = reason.ConvertCancelCause();
				EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
				// The reserve is saved as cancelled before the order is deleted, both under the
				// same lock.
				reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);

				if (order != null)
					DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// The order is rejected if it has printed items, processed payments or a prepay. Users
		/// without the permission cannot delete an order that has unprinted items.
		/// </summary>
		private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
		{
			EditSessionWriter.CheckOrderAccessPermissions(order, user);

			if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
				throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");

			if (Services.Orders.DoesOrderHaveProcessedPayments(order))
				throw new ConstraintViolationException("Cannot delete order with processed payments.");

			if (NeedToCheckSession(order, checkSession))
			{
				// When a session check is required, the order can be deleted only on a cash server
				// station with all cafe sessions open.
				if (Services.LocalDevices.IsWaiterStation)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");

				if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
			}

			if (order.Items.Any(i => i.PrintTime == null))
				EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to delete order with not printed items.", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

			if (order.GetPrepaySum() > 0)
				throw new ConstraintViolationException("Cannot delete order with prepay.");
		}

		/// <summary>
		/// A prepaid order always needs the session check. An order with no current or removed
		/// items never does.
		/// </summary>
		private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
		{
			if (!checkSession)
				return false;

			if (order.WasPrepaid)
				return true;

			if (order.Items.Count == 0 && order.RemovedOrderItems.Count == 0)
				return false;

			return !Services.Orders.CanDeleteOutOfSession(order);
		}

		private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
		{
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed());
		}

		/// <summary>
		/// Resolved from the container on every access; the value is not cached.
		/// </summary>
		private static Controllers.Interfaces.IControllerFactory Controllers =>
			UnityHelper.GetFactoryContainer().Resolve<IControllerFactory>();

		private static IPrintManager PrintManager => UnityHelper.GetFactoryContainer().Resolve<IPrintManager>();

		private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
		{
			return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
		}

		private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
		{
			return Services.ServerEntities.GetAllNotDeleted<IProductSize>((size) => size.Scale == scale);
		}

		/// <summary>
		/// Items are grouped by guest first, so a mix group never spans two guests.
		/// </summary>
		private static OrderItemProductGroups GetOrderItemProductGroups(IBaseOrderEntity order)
		{
			var projector = new Data.Projector();
			return order.Items
			            .GroupBy(orderItem => orderItem.GuestId)
			            .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
			            .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order],
				            projector.OrdersDiscounts[order])).ToList())
			            .ToList();
		}
	}
}
