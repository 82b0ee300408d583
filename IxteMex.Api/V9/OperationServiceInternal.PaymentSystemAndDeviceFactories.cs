extern alias IxteMexApiV9;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.DiscountMannerTypes;
using Brarovo.Data.HotkeypadButtons;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api;
using IxteMex.Api.Attributes;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Licensing;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Brd;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Device;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Payment;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using IxteMex.Api.V8;
using Brarovo.Data.LiveItem;
using Brarovo.Data.LoyaltyBehavior;
using Brarovo.Data.TepOrders;
using Brarovo.Data.Logos;
using Brarovo.Data.Location;
using IxteMex.Api.V8.Data.Orders;
using RF_API = IxteMexApiV9::IxteMex.Api;
using Brarovo.Data.Rounding;
using Brarovo.Data.Global;
using Brarovo.Data.Global.TrueApi;
using Brarovo.Data.Accounting;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using Brarovo.Data.Licensing;
using Brarovo.Data.Licensing.Complexes;
using IxteMex.Api.Ipc;
using Brarovo.Payment.Types;
using Brarovo.Payment.Types.Fiscal;
using Brarovo.BrarovoProfiler;
using ReserveId = System.Guid;

using CheckConditionResult = Brarovo.Data.CheckConditionResult; using Brarovo.Tasks.Printing.Fiscal;
using Brarovo.Telemetry;
using Brarovo.Localization;
using Brarovo.CashServer.Services.Licensing;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal {
		
		private IDisposable RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor,
			bool canProcessPaymentReturnWithoutOrder,
			RF_API.Data.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup) {
			var key = paymentProcessor.PaymentSystemKey;
			var paymentSystemName = paymentProcessor.PaymentSystemName;

			var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(s => key.Equals(s.Name));
			// An existing payment system with this key may be reused only if it is external. An
			// unknown key is registered on the RMS server first, and a false result or a service
			// fault becomes a registration error.
			if(paymentSystem != null) {
				if(!paymentSystem.IsExternal)
					throw new PaymentSystemRegistrationException(
						"Payment processor '{0}' ({1}) already registered as not external.", key, paymentSystemName);
			} else {
				try {
					if(!Brarovo.Data.ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, paymentSystemName).CallSync()) {
						throw new PaymentSystemRegistrationException(
							"Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
							key, paymentSystemName);
					}
				} catch(BrarovoServiceException exception) {
					throw new PaymentSystemRegistrationException(exception.Message);
				}
			}
			// The returned handle undoes the registration. A second registration under the same
			// key fails with the InvalidOperationException built by the factory.
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
				paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor,
					plugin,
					canProcessPaymentReturnWithoutOrder,
					externalFiscalPaymentTypeGroup.ToBrarovoType()),
				() => new InvalidOperationException("Payment processor has already been registered."));
		}

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		private IDisposable RegisterExternalCourierServicesProvider(
			string providerId,
			Func<(Guid, string)[]> getServicesCallback)
			=> ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				() => Task.Run(() => getServicesCallback()).Result.Select(x => (x.Item1, x.Item2, true, null as byte[], null as string)).ToArray(), // (Id, Name, ShowMap, hex color, icon)
				(_, courierServiceId, _) => new Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult(),
				() => new InvalidOperationException("External courier service has already been registered."));
#endif
		
#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		private IDisposable RegisterExternalCourierServicesProvider(
			string providerId,
			Func<(Guid, string, bool, byte[], string)[]> getServicesCallback,
			Func<(RF_API.Data.Brd.DeliveryPoint, Guid, IViewManager), RF_API.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
			=> ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				() => Task.Run(getServicesCallback).Result.ToArray(),
				(deliveryPoint, courierServiceId, viewManager) => getOfferCallback((deliveryPoint.ToApiDeliveryPoint(), courierServiceId, null))
					.ConvertToCashServer(),
				() => new InvalidOperationException("External courier service has already been registered."));
#endif

		private IDisposable RegisterExternalAddressSearchProvider(
			Func<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]>
				getAddressesCallback)
			=> ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(
				getAddressesCallback, // Apply cast for units' names and location data list cpmpatibility
				plugin.Name);

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.AddAndRemoveOrderClient.cs
		private IDisposable RegisterExternalCompanyInfoSearchProvider(
			Func<string, RF_API.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
			=> ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
				searchText => getCompanyInfoCallback(searchText)?.ConvertToCashServer(),
				plugin.Name);
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterWebDeliveryRestrictionsProvider // a repeat: OperationServiceInternal.RegisterWebDeliveryRestrictionsProvider is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		private IDisposable RegisterWebDeliveryRestrictionsProvider(Func<RF_API.Data.Orders.IDeliveryOrder, RF_API.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
		{
			var result = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(
				deliveryOrder =>
				{
					var projector = new RF_API.V9.Data.Projector();
					// Anything that is not a delivery order entity is taken to be a delivery order
					// builder; any other type makes the cast throw.
					var order = (deliveryOrder as IDeliveryOrderEntity) ?? ((Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder();
					var apiDeliveryOrder = projector.CreateFrom(order, new Maybe<ICustomerEntity>());

					return handler(apiDeliveryOrder).ConvertFromApi();
				},
				plugin.Name);

			// A null registration result means a handler is already registered.
			return result ?? throw new InvalidOperationException($"{nameof(RegisterWebDeliveryRestrictions)} handler has already been registered.");
		}
#endif

		private IDisposable RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory) =>
			RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));

		private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory) =>
			RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));

		private IDisposable RegisterChequeTaskProcessor([NotNull] IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			if(chequeTaskProcessor == null) throw new ArgumentNullException(nameof(chequeTaskProcessor));

			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
				new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
		}

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if(product == null) throw new ArgumentNullException(nameof(product));
			if(paymentType == null) throw new ArgumentNullException(nameof(paymentType));
			return !paymentType.IsIncompatibleWithProduct(product);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			// Delivery orders are cancelled through CancelNewDelivery and are never deleted here.
			if(order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder) {
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(CancelNewDelivery));
			}
			
			using(var lockHolder = GetLockSilent(new ILockable[] { order })) {
				CheckLock(lockHolder);

				// An order tied to a reserve that still exists must go through CancelReserve, so
				// that the reserve and the order change under one lock; an order whose reserve id
				// points to no reserve can still be deleted here.
				if(order.ReserveId != Guid.Empty && order.TryGetReserve() != null) {
					throw new EntityUsingException(
						order.Id,
						"Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.",
						nameof(CancelReserve));
				}
				CheckOrderCanBeDeleted(order, user);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}
		}
#endif
		
#if REPEAT_OF_OperationServiceInternal_DeleteOrderImpl // a repeat: OperationServiceInternal.DeleteOrderImpl is built in OperationService.inl.cs
		private static void DeleteOrderImpl(
			IUser user,
			IBaseOrderBuilder orderBuilder,
			ILockedObjectsToken token,
			DeliveryCancellationParams cancellationParams = null)
		{
			//В кассовый сервис возможно будет кинута ошибка, если попытаться удалить заказа плагином после оплаты официанта, в этом случае лучше удалить получения оплат
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);

			try {
				var permissionChecker = new PluginPermissionChecker(
					user, message => new InvalidOperationException($"Plugin is trying to delete order but has no required permission {message}")
				);

				Services.Orders.DeleteOrder(
					orderBuilder,
					cancellationParams,
					token,
					user,
					permissionChecker,
					Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner.Silent,
					null,
					PluginCallerDeterminator.Instance,
					true,
					false,
					null,
					true,
					null
				);
			} catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e) {
				// Delete failures from the cash service are passed to the plugin as entity usage
				// errors that keep the original message.
				throw new EntityUsingException(orderBuilder.Id, $"Can't delete order. {e.Message}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
		{
			using(var lockHolder = GetLockSilent(new ILockable[] { reserve })) {
				CheckLock(lockHolder);

				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
				var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;

				if(order != null) {
					// All delete checks run before the reserve is touched, so a rejected order
					// leaves the reserve unchanged.
					CheckOrderCanBeDeleted(order, user);
				}

				var reserveBuilder = reserve.CreateBuilder();
				reserveBuilder.Status = Brarovo.CashServer.Services.Data.ReserveStatus.Cancelled;
				reserveBuilder.CancelCause = reason.ConvertCancelCause();
				EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
				// The reserve is saved as cancelled before the order is deleted, under the same
				// locked objects. If the delete then fails, the cancelled reserve is already
				// saved.
				reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);
				if(order != null) {
					DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private IReserveEntity TryGetReserveByExternalId(Guid externalId)
		{
			// Guid.Empty is refused because an empty external id would match every reserve that
			// has none set.
			if(externalId == Guid.Empty)
				throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));
			var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
			// External ids are not forced to be unique; more than one match is logged and refused
			// instead of guessing one reserve.
			switch(reserves.Count) {
				case 0:
					return null;

				case 1:
					return reserves.Single();

				default: {
					Log.Warn(
						$"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, " +
						$"but this call is ambiguous, {reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");
					throw new InvalidOperationException(
						$"There are {reserves.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckOrderCanBeDeleted // a repeat: OperationServiceInternal.CheckOrderCanBeDeleted is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
		{
			if(order.Status == Brarovo.CashServer.Services.Data.OrderStatus.Deleted) {
				throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
			}

			EditSessionWriter.CheckOrderAccessPermissions(order, user);

			// Printed items, processed payments and a prepay sum above zero each block deletion.
			if(Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null)) {
				throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
			}
			if(Services.Orders.DoesOrderHaveProcessedPayments(order)) {
				throw new ConstraintViolationException("Cannot delete order with processed payments.");
			}
			// An order with items or removed items that cannot be deleted out of session, or any
			// prepaid order, needs the cash server station and all cafe sessions open.
			if(NeedToCheckSession(order, checkSession)) {
				if(Services.LocalDevices.IsWaiterStation)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
				if(!Services.CafeSessions.IsAllCafeSessionsOpen)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
			}
			// Unprinted items need a separate permission even when the session checks pass.
			if(order.Items.Any(i => i.PrintTime == null)) {
				EditSessionWriter.CheckPermission(user, "delete order with not printed items",
						Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
			}
			if(order.GetPrepaySum() > 0) {
				throw new ConstraintViolationException("Cannot delete order with prepay.");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_NeedToCheckSession // a repeat: OperationServiceInternal.NeedToCheckSession is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
		{
			if (!checkSession)
				return false;

			// A prepaid order always needs the session checks, even with no items.
			if(order.WasPrepaid)
				return true;
			return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0)
				&& !Services.Orders.CanDeleteOutOfSession(order);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToPayOutOnUser // a repeat: OperationServiceInternal.GetPaymentTypesToPayOutOnUser is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
		{
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed(isExternalCardActivation: false));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrice // a repeat: OperationServiceInternal.GetPrice is built in OperationServiceInternal.StopListStreetsAndClients.cs
		private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
		{
			return Services.PriceList.GetPrice(product, productSize, priceCategory, pricingTime: pricingTime);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetIncludedInMenu // a repeat: OperationServiceInternal.GetIncludedInMenu is built in OperationServiceInternal.StopListStreetsAndClients.cs
		private static bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime pricingTime) {
			return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, pricingTime: pricingTime);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductScaleSizes // a repeat: OperationServiceInternal.GetProductScaleSizes is built in OperationServiceInternal.StopListStreetsAndClients.cs
		private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale) {
			return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderItemProductGroups // a repeat: OperationServiceInternal.GetOrderItemProductGroups is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order) {
			var projector = new RF_API.V9.Data.Projector();
			// Items are grouped by guest first, so a mix group never spans two guests.
			return order.Items
				.GroupBy(orderItem => orderItem.GuestId)
				.SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups())
				.Select(mixGroup => mixGroup.Select(orderItem =>
					projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])
				).ToList())
				.ToList();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SplitOrderBetweenCashRegisters // a repeat: OperationServiceInternal.SplitOrderBetweenCashRegisters is built in OperationServiceInternal.OrderDeletionAndSplitting.cs
		private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order)
		{
			using(var lockHolder = GetLockSilent(new ILockable[] { order })) {
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

				if(order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
					throw new ConstraintViolationException("Cannot split delivery order.");

				var builder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(builder, user);

				// A waiter station, a group that does not need the split, or an order with no
				// included items returns the order itself as the only result.
				if(Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
					Services.Orders.GetIncludedItems(order).IsEmpty()) {
					return order.AsSequence();
				}

				ICashRegister cashRegisterForReturn = null;
				// A fiscalized order that still has to be split needs a register for the return
				// cheque; the split is refused if none is found.
				if(order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id)) {
					cashRegisterForReturn = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
					if(cashRegisterForReturn == null) {
						throw new ConstraintViolationException(
							$"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found."
						);
					}
				}

				var opsList = new List<Brarovo.CashServer.Services.OrderPaymentInfo>();
				try {
					// releaseOrders is true, so the returned payment infos hold the split order
					// builders, which are read before the infos are disposed.
					opsList.AddRange(Services.Orders.GetOrdersList(
						builder,
						user,
						releaseOrders: true,
						lockedObjectsToken: lockHolder.LockedObjects,
						pluginCallerDeterminator: PluginCallerDeterminator.Instance,
						cashRegisterForReturn: cashRegisterForReturn
					));
				} catch (Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException e) {
					// Cash register failures in the split are reported to the plugin as device
					// errors.
					throw new DeviceException(
						$"Fiscalized order {order.Id} cannot be splited. {e.Message}"
					);
				}
				// The builders are read before the payment infos are released, so only the split
				// orders outlive this call; with the lock still held nothing else can change them
				// in between.
				var splitOrders = opsList.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
				opsList.ForEach(o => o.Dispose());
				return splitOrders;
			}
		}
#endif
	}
}
