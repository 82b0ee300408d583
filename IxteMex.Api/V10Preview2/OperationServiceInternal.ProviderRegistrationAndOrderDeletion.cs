/*
 * Lets a plug-in reverse (storno) a closed order, delete an order, and register its own payment
 * processors, courier, address, company-info and delivery-restriction providers, device factories
 * and cheque task processors with the cash server. A storno checks the order, cash register, cafe
 * session, items, payments and cash on hand, then clones the order under a new number and runs the
 * cash server storno under locks on both orders. Every storno failure passes through
 * CreateStornoException, which logs it and returns a PaymentActionFailedException carrying a
 * RemotePaymentState. The storno adds its lock objects to the shared lockedObjectsToken field.
 * Each registration method returns the IDisposable from the integration service that the caller
 * keeps to end the registration.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Data.V6;
using Brarovo.Data.V7;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Payment;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Data.Brd;
using IxteMex.Api.V10Preview2.Data.Organization;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Device;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V10Preview2.Payment;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using Brarovo.Logging.Audit;
using ExternalCompanyInfo = Brarovo.CashServer.Services.Data.ExternalCompanyInfo;
using DeliveryStatus = Brarovo.Data.DeliveryStatus;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IOrderPrepayClosedTransaction = Brarovo.CashServer.Services.Data.IOrderPrepayClosedTransaction;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	// ReSharper disable once UnusedType.Global
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the new order that the storno produces, not the original one. The checks run in
		/// a fixed order, cheapest and lock-free first, and each rejection is thrown through
		/// CreateStornoException, so the caller always gets a PaymentActionFailedException with a
		/// specific RemotePaymentState.
		/// </summary>
		private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info($"Storno of order {order.ToLogString()} started.");

			// Checked before any lock is taken, so a register that cannot storno never blocks the
			// order.
			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
			}

			Services.MainCash.CheckMainCashConnected();

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

				// The status is checked only once the lock is held, so it cannot change between
				// this check and the storno.
				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.OrderStatusIsNotClosed);
				}

				var deliveryOrder = order as IDeliveryOrderEntity;

				// Only delivery orders carry a Delivery, and a cancelled delivery is rejected even
				// if its order is closed.
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == Brarovo.CashServer.Services.Data.DeliveryStatus.Cancelled)
				{
					throw CreateStornoException(order, RemotePaymentState.DeliveryOrderStatusIsCanceled);
				}

				// The order's own cafe session; its CashRegister drives the register capability
				// checks and the cash-drawer lookup below.
				var cafeSession = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(order.SessionId);
				if (cafeSession == null)
				{
					throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.SubsidiaryOrderOnDistributedHall);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.SubsidiaryDeliveryOnDistributedHall);
				}

				// Any dish entry that already has storned item-sale events aborts the whole
				// storno. For example, in an order of three dishes where one was already returned,
				// the call fails with SomeOrderItemsAlreadyReturned and nothing is changed.
				var orderItems = order.Items.OfType<IDishOrderEntry>();
				foreach (var dishOrderEntry in orderItems)
				{
					var itemSaleEvents = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(dishOrderEntry.ItemSaleEventId)?.ToArray();
					if (itemSaleEvents != null && itemSaleEvents.Any())
					{
						Log.Warn($"Item already returned - id: '{dishOrderEntry.Id}', itemSaleEventId: '{dishOrderEntry.ItemSaleEventId}', dishName: '{dishOrderEntry.Dish.Name}', countReturnEvents: '{itemSaleEvents.Length}'");
						throw CreateStornoException(order, RemotePaymentState.SomeOrderItemsAlreadyReturned);
					}
				}

				IPaymentItem conditionedPayment;
				try
				{
					// Looks for a payment that was processed here, not externally, and cannot be
					// reversed silently; such a payment cannot be undone from this call.
					// CanPaySilently is evaluated inside the try, so a BrarovoException it raises
					// is reported as PaymentTypeNotFound.
					conditionedPayment = order.Payments.FirstOrDefault(i => !i.IsProcessedExternally && i.Status == Brarovo.Data.PaymentItemStatus.Processed && !i.CanPaySilently(order));
				}
				catch (BrarovoException ex)
				{
					throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, null, ex);
				}

				if (conditionedPayment != null)
				{
					// A custom log message is passed so the log names the blocking payment item
					// and its payment type id.
					throw CreateStornoException(order, RemotePaymentState.UnsupportedPaymentProcessor,
					                            $"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {conditionedPayment.Id} of payment type {conditionedPayment.Type.Id}.");
				}

				// Holds the register's cafe session for the rest of the storno. A null holder, or
				// a current session that differs from the order's session, means the order's
				// session is no longer the active one, and the storno fails with
				// CafeSessionNotFound.
				using (var cafeSessionHolder = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					if (cafeSessionHolder == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
					{
						throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
					}

					if (cafeSession == null)
					{
						throw new InvalidOperationException($"Cafe session for cash register {cafeSession.CashRegister.Id} doesn't exist despite of successful blocking.");
					}

					// Every cafe session must be open, not only the one this order belongs to.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.SomeOfCafeSessionsIsClosed);
					}

					// When the converted info is null, all three capability checks are skipped.
					// Otherwise each non-empty contact field needs matching support on the cash
					// register.
					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() &&
						    !cafeSession.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSmsSendingNotSupported);
						}

						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() &&
						    !cafeSession.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeEmailSendingNotSupported);
						}

						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() &&
						    !cafeSession.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSettlementPlaceNotSupported);
						}
					}

					ICashDrawer frontCashDrawer = null;
					// A cash drawer is resolved only when some payment opens the drawer on pay and
					// drawer mapping is on. Otherwise frontCashDrawer stays null for both the cash
					// check and the storno.
					if (order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay) &&
					    Services.CashDrawers.UseCashDrawersMapping)
					{
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (cashDrawerHolder == null)
						{
							throw CreateStornoException(order, RemotePaymentState.UserCashDrawerNotFound);
						}

						frontCashDrawer = cashDrawerHolder.CashDrawer;
					}

					// Despite its name, transactions holds the cash sum to be paid back: only CASH
					// transactions that print a cheque, are not fiscalized externally, are not
					// discounts and are not closed prepays. For example, 500 in cash plus 300 by
					// card gives 500.
					var transactions = order.CloseInfo
					                        .GetPaymentTransactions(order.Id)
					                        .Where(t => !t.IsFiscalizedExternally)
					                        .Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction) && t.PaymentType.PrintCheque && t.Type == TransactionType.CASH)
					                        .Sum(t => t.Sum);
					// A non-empty CashRegisterIdPaymentFailed is handled like IsShutdownOnClosing.
					// In either case the cash-on-hand check is skipped.
					var isShutdownOnClosing = order.CashRegisterIdPaymentFailed != Guid.Empty;
					
					if (!order.IsShutdownOnClosing && !isShutdownOnClosing)
					{
						// Returns a reason text when the register or drawer cannot pay out the
						// sum, or null when it can. A reason is logged and reported as
						// CashNotEnough.
						var failReason = Services.Orders.CheckAvailableRepaymentSum(cafeSession, frontCashDrawer, transactions);

						if (failReason != null)
						{
							Log.Warn(failReason);
							throw CreateStornoException(order, RemotePaymentState.CashNotEnough);
						}
					}

					var number = 0;
					try
					{
						// Delivery orders keep their own number. Other orders take the next number
						// from the main cash, which fails when the front connection is down.
						number = order is IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (Brarovo.CashServer.Services.Exceptions.FrontConnectionException)
					{
						Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
						throw CreateStornoException(order, RemotePaymentState.NextOrderNumberNotReceived);
					}

					var stornoOrderBuilder = order.CreateBuilder();
					// The new order is a copy of the original under the chosen number. The out
					// value is not used.
					var newOrderBuilder =
						Services.Orders.CreateNewOrderBasedOn(stornoOrderBuilder, number, out _);

					// The new order is locked before the storno writes it. The using blocks
					// release its lock, then the cafe session, then the original order's lock.
					using (var newOrderLockHolder = GetLockSilent(newOrderBuilder.ToBaseOrder()))
					{
						CheckLock(newOrderLockHolder);
						lockedObjectsToken = lockedObjectsToken.Concat(newOrderLockHolder.LockedObjects);

						try
						{
							// Runs the actual reversal of payments and cheques, producing the new
							// order through newOrderBuilder. The flags are fixed for a plug-in
							// call: the bill is cancelled, no progress messages are shown and a
							// repeat is suggested on error.
							ServiceFactory.Instance.Orders.Storno(
								stornoOrderBuilder,
								cafeSession,
								Services.DataFactory.CreateAuthData(user),
								newOrderBuilder,
								frontCashDrawer,
								lockedObjectsToken,
								changeProgressBarMessage: null,
								isPaymentTypeFastReplacement: false,
								needCancelBill: true,
								needHideOnCashRegister: false,
								currentUser: user,
								determinator: PluginCallerDeterminator.Instance,
								chequeAdditionalInfo: chequeAdditionalInfo,
								fiscalTags: null,
								isCancellation: false,
								fastCancel: false,
								suggestRepeatOnError: true);
						}
						catch (BrarovoException ex)
						{
							// Each known cash server failure is mapped to its own
							// RemotePaymentState so the plugin can tell which step failed; any
							// other BrarovoException is reported as UnknownError.
							throw ex switch
							{
								Brarovo.CashServer.Services.Exceptions.PaymentProcessorActionCanceledException cancelEx
									=> CreateStornoException(order, RemotePaymentState.PaymentsProcessingCanceled, null, cancelEx),
								Brarovo.CashServer.Services.Exceptions.PaymentProcessorActionFailedException actionEx
									=> CreateStornoException(order, RemotePaymentState.PaymentsProcessingFailed, null, actionEx),
								Brarovo.CashServer.Services.Exceptions.BeforeDoChequeOperationException beforeEx
									=> CreateStornoException(order, RemotePaymentState.BeforeDoChequeOperationFailed, null, beforeEx),
								Brarovo.CashServer.Services.Exceptions.ChequeTaskProcessorException chequeProcessorEx
									=> CreateStornoException(order, RemotePaymentState.ChequeTaskProcessorFailed, null, chequeProcessorEx),
								Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException fptrEx
									=> CreateStornoException(order, RemotePaymentState.CashRegisterOperationFailed, null, fptrEx),
								_ => CreateStornoException(order, RemotePaymentState.StornoOrderFailed, null, ex),
							};
						}
					}

					Log.Info($"Storno of order {order.ToLogString()} completed.");
					// Reached only when Storno did not throw, so the returned order reflects a
					// completed storno.
					return newOrderBuilder.ToBaseOrder();
				}
			}
		}

		/// <summary>
		/// Builds the exception but does not throw it; callers throw the result. With no inner
		/// exception, the caller sees the state's generic message. With one, the caller sees its
		/// Message and the log also records the exception. For example, CashNotEnough with no log
		/// message logs "Storno of order X failed. Reason: CashNotEnough."
		/// </summary>
		private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			if (logMessage == null)
			{
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}

			string errorMessageForLog, errorMessageForCaller;

			if (e == null)
			{
				errorMessageForCaller = state.GetErrorMessage();
				errorMessageForLog = $"{logMessage} Reason: {state}.";
				Log.Error(errorMessageForLog);
			}
			else
			{
				errorMessageForCaller = e.Message;
				errorMessageForLog = $"{logMessage} Reason: {state}. Details: {errorMessageForCaller}";
				Log.Error(errorMessageForLog, e);
			}

			return new PaymentActionFailedException(
				errorMessageForLog, state.ToPaymentActionFailedExceptionReason(), errorMessageForCaller);
		}

		private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e)
		{
			// The fault detail carries the state as a number, which is cast back to the enum.
			RemotePaymentState state = (RemotePaymentState)e.Detail.RemotePaymentState;
			string reason = e.Detail.FailureDetails;
			// A blank FailureDetails falls back to the state's generic message, so the caller
			// never gets an empty text.
			string caller = reason.IsNullOrWhiteSpace() ? state.GetErrorMessage() : reason;
			Log.Error($"{e.Message} Reason: {state}. Details: {caller}");

			return new PaymentActionFailedException(
				e.Message, state.ToPaymentActionFailedExceptionReason(), caller);
		}

		/// <summary>
		/// Turns a PermissionDeniedException into false. Any other exception from the permission
		/// check still propagates.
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

		private IDisposable RegisterPaymentSystem(
			IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var paymentSystemKey = paymentProcessor.PaymentSystemKey;
			var paymentSystemName = paymentProcessor.PaymentSystemName;

			// An existing system is matched by its Name against the processor's key, and only
			// systems not deleted are considered.
			var existedPaymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(p => p.Name == paymentSystemKey);
			if (existedPaymentSystem != null)
			{
				// An existing system that is not external belongs to the cash server itself, so a
				// plug-in may not take it over.
				if (!existedPaymentSystem.IsExternal)
                {
                    throw new PaymentSystemRegistrationException(
                        "Payment processor '{0}' ({1}) already registered as not external.", paymentSystemKey, paymentSystemName);
                }
			}
			else
			{
				try
				{
					// When no system exists yet, it is registered synchronously on the front
					// update service. A false result or a BrarovoServiceException both end as
					// PaymentSystemRegistrationException, so no local registration happens without
					// it.
					var isSuccess = ServiceClientFactory.FrontUpdateService
						.RegisterPaymentSystem(paymentSystemKey, paymentSystemName)
						.CallSync();
					if (!isSuccess)
					{
						throw new PaymentSystemRegistrationException(
							"Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
							paymentSystemKey, paymentSystemName);
					}
				}
				catch (BrarovoServiceException rsEx)
				{
					throw new PaymentSystemRegistrationException(rsEx.Message);
				}
			}

			// Registers a wrapper holding the plug-in, the return-without-order flag and the
			// converted fiscal group. The last lambda supplies the exception thrown when the key
			// is already taken.
			var deactivationCallback = ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
				paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()),
				() => new PaymentSystemRegistrationException("The payment processor '{0}' has already been registered for the payment system '{1}'.", paymentProcessor.PaymentSystemName, paymentProcessor.PaymentSystemKey));

			return deactivationCallback;
		}

		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid Id, string Name)[]> getServicesCallback)
		{
			// In this overload every service is reported as not supporting registration by
			// couriers and as having no image. The offer callback always returns a default chooser
			// result with null, so no offer is chosen.
			var deactivationCallback = ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				() => getServicesCallback().Select(x => (x.Id, x.Name, false, (byte[]) null, (string) null)).ToArray(),
				(a, b, c) => new Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult(default(Brarovo.CashServer.Services.Data.Deliveries.ChooserDialogResult), null),
				() => new PluginRegistrationException("The courier service provider '{0}' has already been registered.", providerId));
			return deactivationCallback;
		}

		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid Id, string Name, bool isRegistrationByCouriersSupported, byte[] imageData, string imageMimeType)[]> getServicesCallback,
			Func<(IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryPoint DeliveryPoint, Guid OrderId, IViewManager ViewManager), IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			var deactivationCallback = ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				() => getServicesCallback().Select(x => (x.Id, x.Name, x.isRegistrationByCouriersSupported, x.imageData, x.imageMimeType)).ToArray(),
				(a, b, c) => getOfferCallback((a.ConvertToApi(), b, new PluginViewManager(c ?? (_ => {}))))
					.ConvertToCahServer(),
				() => new PluginRegistrationException("The courier service provider '{0}' has already been registered.", providerId));
			return deactivationCallback;
		}

		private IDisposable RegisterExternalAddressSearchProvider(
			Func<string, (string City, string Street, string House, string HouseSuffix, decimal Longitude, decimal
				Latitude, string Name, (string Country, string ZipCode, string Region, string District, string
				Settlement, string Divevation, int? Corpus) AdditionalInfo)[]> getAddressesCallback)
		{
			// The callback is passed unchanged, tagged with the plug-in's name.
			var deactivationCallback = ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
			return deactivationCallback;
		}

		private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, IxteMexApiV10::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
		{
			var deactivationCallback = ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
				inn =>
				{
					// A null result from the plug-in stays null instead of being converted.
					var getCompanyInfoResult = getCompanyInfoCallback(inn);
					if (getCompanyInfoResult == null)
					{
						return null;
					}
					return getCompanyInfoResult.ConvertToCashServer();
				}, plugin.Name);
			return deactivationCallback;
		}

		private IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV10::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
		{
			var providerDisposable = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(deliveryOrder =>
			{
				// The order arrives either as an entity or as a builder that is first turned into
				// an order; any other type fails the cast with InvalidCastException. The plug-in
				// receives a projection of the order, not the order itself.
				var deliveryOrderProjection = new Projector().CreateFrom(deliveryOrder is IDeliveryOrderEntity d ? d : ((IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder());
				return handler(deliveryOrderProjection).ConvertFromApi();
			}, plugin.Name);

			// A null disposable means a handler is already registered, which is reported as an
			// error.
			if (providerDisposable == null)
			{
				throw new InvalidOperationException("RegisterWebDeliveryRestrictions handler has already been registered.");
			}
			return providerDisposable;
		}

		private IDisposable RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
		{
			// Cash register and scale factories share one registration path and differ only in
			// their wrapper; only the cash register wrapper also gets the plug-in.
			return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
		}

		private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
		{
			return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
		}

		private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IxteMex.Api.Devices.IDeviceFactoryWrapper deviceFactoryWrapper) where T : IRemotableDeviceFactory
		{
			// FactoryCode is the registration key. ExceptionFactory builds the error raised when
			// that code is already registered.
			return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper, ExceptionFactory);
		}

		/// <summary>
		/// The exception a plug-in gets when the factory code it registers is taken already.
		/// </summary>
		private static Exception ExceptionFactory(string factoryCode)
		{
			return new DeviceException(string.Format("Device factory {0} already registered", factoryCode));
		}

		private IDisposable RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			// Rejected here so the wrapper is never built around a null processor.
			if (chequeTaskProcessor == null)
			{
				throw new ArgumentNullException(nameof(chequeTaskProcessor));
			}

			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
				new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
		}

		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}

			// A payment type can pay for a product unless it is marked incompatible with it. Both
			// arguments must be non-null.
			return !paymentType.IsIncompatibleWithProduct(product);
		}

		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			// Delivery orders are refused before any lock is taken; they go through
			// CancelNewDelivery instead.
			if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
			{
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
			}

			using (var orderLockHolder = GetLockSilent(order))
			{
				CheckLock(orderLockHolder);

				// Blocked only when the reserve still exists. A ReserveId whose reserve can no
				// longer be found does not stop the deletion.
				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
				{
					throw new EntityUsingException(
						order.Id,
						"Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.",
						"CancelReserve");
				}

				CheckOrderCanBeDeleted(order, user, true);
				// Runs while the order lock is still held, passing its locked objects as the
				// token.
				DeleteOrderImpl(user, order.CreateBuilder(), orderLockHolder.LockedObjects);
			}
		}

		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
		{
			// Only prepay payments stay on the builder. All other payment items are removed before
			// the order is deleted.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);

			try
			{
				var pluginPermissionChecker = new PluginPermissionChecker(user, msg => new PaymentActionFailedException(msg));
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, pluginPermissionChecker, ServiceBackgroundRunner.Silent,
											null,
											PluginCallerDeterminator.Instance,
											true,
											false,
											null,
											true,
											null);
			}
			catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
			{
				// A DeleteOperationException becomes an EntityUsingException carrying the order id
				// and its message. Other exceptions pass through unchanged.
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
			}
		}
	}
}
