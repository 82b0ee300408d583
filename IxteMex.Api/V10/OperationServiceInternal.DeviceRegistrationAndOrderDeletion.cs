/*
 * Backs the plugin API with private helpers for these tasks: registering device factories and
 * cheque task processors, deleting orders and cancelling reserves, splitting an order between cash
 * registers, and answering price, menu and delivery-opinion requests. Methods that change orders
 * take a lock through GetLockSilent and confirm it with CheckLock. They then run the
 * EditSessionWriter and CheckOrderCanBeDeleted checks, and write changes through builders with the
 * locked-objects token. DeleteOrder and CancelReserve both end in DeleteOrderImpl. CancelReserve
 * saves the closed reserve first and then deletes its order under the same lock.
 * NeedToSplitOrderBeforePayment reports in advance, without locking, whether
 * SplitOrderBetweenCashRegisters would split the order.
 */
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
namespace IxteMex.Api.V10 {
	using System;
	using System.Collections.Generic;
	using System.Drawing.Printing;
	using System.Linq;
	using System.Reactive.Disposables;
	using System.Reactive.Linq;
	using System.Runtime.Remoting.Lifetime;
	using Common;
	using Brarovo.CrossPlatformUtils;
	using Data;
	using Data.Brd;
	using IxteMex.Api.Data.DataTransferObjects;
	using Data.Orders;
	using Devices;
	using Devices.ChequeTaskProcessor;
	using Editors;
	using Exceptions;
	using Extensions;
	using Device;
	using RemotingHelpers;
	using Brarovo.Common;
	using Brarovo.Framework.Common;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Events;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.Survey;
	using Brarovo.CashServer.Services.EntityBuilders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.Exceptions;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.CashServer.Services.Helpers;
	using Brarovo.Data.Helpers.ReserveCheckerSpace.Indicator;
	using Brarovo.Data.PersonNotification;
	using Brarovo.Data.ReceiptText;
	using DeviceException = IxteMex.Api.Exceptions.DeviceException;
	using ReserveCancelReason = IxteMex.Api.Data.Brd.ReserveCancelReason;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
		
		/// <summary>
		/// Registers the factory under its own FactoryCode and Description and returns the
		/// IDisposable the integrations registry gives back. ExceptionFactory is passed so the
		/// registry can build the error for a code that is already taken.
		/// </summary>
		private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IxteMex.Api.Devices.IDeviceFactoryWrapper deviceFactoryWrapper) where T : IRemotableDeviceFactory {
			return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper, ExceptionFactory);
		}

		/// <summary>
		/// The exception a plug-in gets when the factory code it registers is taken already.
		/// </summary>
		private static Exception ExceptionFactory(string factoryCode) {
			return new DeviceException(string.Format("Device factory {0} already registered", factoryCode));
		}
		
		/// <summary>
		/// Wraps the processor with this plugin's name, log and plugin object before handing it to
		/// the integrations registry; a null processor is rejected before anything is wrapped.
		/// </summary>
		private IDisposable RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor) {
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException("chequeTaskProcessor");
			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
		}
		
		/// <summary>
		/// The result is the negation of IsIncompatibleWithProduct, so a payment type is compatible
		/// unless it reports otherwise.
		/// </summary>
		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType) {
			if (product == null)
				throw new ArgumentNullException("product");
			if (paymentType == null)
				throw new ArgumentNullException("paymentType");
			return !paymentType.IsIncompatibleWithProduct(product);
		}
		
		/// <summary>
		/// Delivery orders are refused before any lock is taken. The lock is then held across every
		/// check and the deletion, so the order cannot change in between.
		/// </summary>
		private void DeleteOrder(IUser user, IBaseOrderEntity order) {
			if (order is IDeliveryOrder)
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
			using (var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				// Both conditions must hold: an order whose ReserveId is set but whose reserve no
				// longer resolves is still deleted directly.
				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
					throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", "CancelReserve");
				CheckOrderCanBeDeleted(order, user, true);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}
		}
		
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null) {
			// Only prepay payments stay on the builder; every other payment is dropped before the
			// delete call.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);
			try {
				// Permission failures inside the delete are reported to the plugin as
				// PermissionDeniedException carrying the checker's message.
				var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true);
			} catch (DeleteOperationException e) {
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
			}
		}
		
		/// <summary>
		/// Every check, including CheckOrderCanBeDeleted on the bound order, runs before anything
		/// is saved. If any check fails, neither the reserve nor the order is changed.
		/// </summary>
		private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason) {
			using (var lockHolder = GetLockSilent(reserve)) {
				CheckLock(lockHolder);
				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
				// An empty OrderId means the reserve has no order, so only the reserve is closed.
				var order = reserve.OrderId == Guid.Empty ? null : Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				if (order != null)
					CheckOrderCanBeDeleted(order, user, true);
				var reserveBuilder = reserve.CreateBuilder();
				reserveBuilder.Status = ReserveStatus.Closed;
				reserveBuilder.CancelCause = IxteMex.Api.V10.Extensions.ReserveStatusExtensions.ConvertCancelCause(reason);
				EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
				// The reserve is saved as Closed before its order is deleted, both under the same
				// locked objects.
				reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);
				if(order != null)
					DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}
		}
		
		/// <summary>
		/// Looks up reserves by external id. No match returns null and one match returns that
		/// reserve. Two or more matches are logged as a warning listing the reserves and then throw
		/// InvalidOperationException, for example "There are 2 reserves with external id …",
		/// pointing the caller to GetReserves.
		/// </summary>
		private IReserveEntity TryGetReserveByExternalId(Guid externalId) {
			if (externalId == Guid.Empty)
				throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", "externalId");
			var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
			switch (reserves.Count) {
				case 0:
					return null;
				case 1:
					return reserves.Single();
				default:
					Log.Warn(string.Format("Plugin {0} is trying to get reserve by external id {1}, but this call is ambiguous, {2} reserves have the same external id: {3}", plugin.Name, externalId, reserves.Count, reserves.Join(", ", id => id.ToString())));
					throw new InvalidOperationException(string.Format("There are {0} reserves with external id {1}. Use {2} to find all of them.", reserves.Count, externalId, "GetReserves"));
			}
		}
		
		/// <summary>
		/// Checks run in a fixed order: already deleted, access rights, printed included items,
		/// processed payments, the session rules, the permission for unprinted items, and finally
		/// prepay. The first failing check decides which exception the caller sees.
		/// </summary>
		private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true) {
			if (order.Status == OrderStatus.DELETED)
				throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
			EditSessionWriter.CheckOrderAccessPermissions(order, user);
			if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
				throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
			if (Services.Orders.DoesOrderHaveProcessedPayments(order))
				throw new ConstraintViolationException("Cannot delete order with processed payments.");
			// Session rules apply only when NeedToCheckSession says so. Deletion then needs a cash
			// server station and all cafe sessions open.
			if (NeedToCheckSession(order, checkSession)) {
				if (Services.LocalDevices.IsWaiterStation)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
				
				if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
			}

			// A single item without a print time is enough to require
			// CAN_DELETE_NOT_PRINTED_ITEMS.
			if (order.Items.Any(i => i.PrintTime == null)) {
				EditSessionWriter.CheckPermission(user, "delete order with not printed items", Brarovo.Data.Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
			}

			if (order.GetPrepaySum() > 0)
				throw new ConstraintViolationException("Cannot delete order with prepay.");
		}
		
		/// <summary>
		/// Equivalent to checkSession &amp;&amp; (WasPrepaid || ((Items or RemovedOrderItems
		/// non-empty) &amp;&amp; !CanDeleteOutOfSession)). For example, a prepaid order always
		/// needs the check, and an unpaid order with no items and no removed items never does.
		/// </summary>
		private static bool NeedToCheckSession(IBaseOrder order, bool checkSession) {
			return checkSession && ((!order.WasPrepaid && (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order)) || order.WasPrepaid);
		}
		
		/// <summary>
		/// Not-deleted payment types for which IsPayOnWaiterAllowed(false) holds.
		/// </summary>
		private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser() {
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed(false));
		}
		
		/// <summary>
		/// Delegates to the price list, passing null for its fourth argument.
		/// </summary>
		private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime) {
			return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
		}
		
		private static bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime pricingTime) {
			return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null, pricingTime);
		}
		
		/// <summary>
		/// Not-deleted sizes whose Scale is the given scale.
		/// </summary>
		private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale) {
			return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
		}
		
		/// <summary>
		/// Items are grouped by guest first, so items of different guests never share a group. Each
		/// guest's items are then split into mix groups, and each mix group becomes one inner list
		/// of projected cooking items. One projector supplies the order's prices, discounts and
		/// taxes for every item.
		/// </summary>
		private static List<List<IxteMex.Api.Data.Orders.IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order) {
			var projector = new V10.Data.Projector();
			return order.Items.
				GroupBy(orderItem => orderItem.GuestId).
				SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem>()).
				Select(mixGroup => mixGroup.
					Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order],	projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList()).ToList();
		}
		
		private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
			using (var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
				if (order is IDeliveryOrder)
					throw new ConstraintViolationException("Cannot split delivery order.");
				var orderBuilder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				// The original order comes back alone, unsplit, on a waiter station, when the
				// group configuration does not ask for a split, or when the order has no included
				// items.
				if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty())
					return order.AsSequence();
				Brarovo.CashServer.Services.Data.ICashRegister cashRegisterForReturnFiscalCheque = null;
				// A split of an order fiscalized before payment needs a cash register for the
				// return fiscal cheque; without one the split is refused before any orders are
				// built.
				if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id)) {
					cashRegisterForReturnFiscalCheque = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
					if (cashRegisterForReturnFiscalCheque == null)
						throw new ConstraintViolationException(string.Format("Fiscalized order {0} cannot be splited. Cash register for return fiscal cheque is not found.", order.Id));
				}
				IReadOnlyCollection<OrderPaymentInfo> paymentInfos;
				try {
					paymentInfos = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, cashRegisterForReturnFiscalCheque);
				} catch (CashRegisterOperationException e) {
					throw new DeviceException(string.Format("Fiscalized order {0} cannot be splited. {1}", order.Id, e.Message));
				}
				// The split orders arrive with their own lock tokens; they are released here,
				// after their orders are built, while the lock on the source order is released
				// when the using block ends.
				var splitOrders = paymentInfos.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
				paymentInfos.ForEach(i => i.Dispose());
				return splitOrders;
			}
		}
		
		/// <summary>
		/// Uses the same short-circuit conditions as SplitOrderBetweenCashRegisters but takes no
		/// lock. When those conditions apply it reports NotRequired with the local default point of
		/// sale.
		/// </summary>
		private IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
			var projector = new Data.Projector();
			if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty())
				return new IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto {
					CheckSplitRequiredResult = IxteMex.Api.Data.Orders.CheckSplitRequiredResult.NotRequired,
					PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
				};
			var group = Services.Config.Group.Current;
			var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
			// Each included item is expanded into the cash registers it maps to through the
			// group's cooking place type mapping.
			var productsWithCashRegisters = Services.Orders.GetIncludedItems(order).SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
			var multiCashRegistersPaymentMode = IxteMex.Common.MvcFramework.ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(group, productsWithCashRegisters, order);
			// Two or more payment infos mean a split is needed.
			// AskCashierForMultiCashRegisterPayment decides between RequiredWithAsk and Required,
			// and no point of sale is returned.
			if (multiCashRegistersPaymentMode.PaymentInfos.Count >= 2) {
				var checkSplitRequiredResult = group.AskCashierForMultiCashRegisterPayment ? IxteMex.Api.Data.Orders.CheckSplitRequiredResult.RequiredWithAsk : IxteMex.Api.Data.Orders.CheckSplitRequiredResult.Required;
				return new IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto {
					CheckSplitRequiredResult = checkSplitRequiredResult,
					PointOfSale = null
				};
			}
			// With fewer than two payment infos, Single takes the only one and throws if there are
			// none. The point of sale is the one linked to that cash register.
			var resultCashRegister = multiCashRegistersPaymentMode.PaymentInfos.Single().CashRegister;
			var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(resultCashRegister);
			return new IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto {
				CheckSplitRequiredResult = IxteMex.Api.Data.Orders.CheckSplitRequiredResult.NotRequired,
				PointOfSale = projector.CreateFrom(pointOfSale)
			};
		}
		
		/// <summary>
		/// Every mark must lie in 0..100 inclusive. All offending marks are listed in one
		/// exception, for example a mark of 150 appears as "&lt;id: …, mark: 150&gt;". Every key
		/// must then be the id of a not-deleted survey item. The opinion is queued for update, not
		/// saved directly, and an empty marks dictionary passes both checks.
		/// </summary>
		private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
			var badMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
			if (badMarks.Any())
				throw new ArgumentOutOfRangeException("marks", badMarks.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "), "There are marks with incorrect values.");
			IEnumerable<Guid> surveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
			var markKeys = marks.Select(mark => mark.Key).ToArray();
			var missingMarkKeys = markKeys.Except(surveyItemIds).ToArray();
			if (missingMarkKeys.Any())
				throw new ArgumentException("Missing survey items: " + missingMarkKeys.Select(i => i.ToString()).Join("; ") + ".");
			var opinion = new Brarovo.Data.CustomerOpinion(deliveryId, opinionComment, marks);
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(opinion);
		}
		
		/// <summary>
		/// A cooking place type with no entry in the group's mapping yields null; otherwise the
		/// mapped point of sale is projected into the API type.
		/// </summary>
		private static IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
			if (cookingPlaceType == null)
				throw new ArgumentNullException("cookingPlaceType");
			IPointOfSale posResult;
			if (!Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType, out posResult))
				return null;
			return new Data.Projector().CreateFrom(posResult);
		}
	}
}
