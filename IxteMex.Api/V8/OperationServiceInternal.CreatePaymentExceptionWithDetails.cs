extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.ServiceModel;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using IxteMex.Api.V8.Payment;

using Brarovo.Framework.Common;
using IxteMex.Api.V8.Device;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using Brarovo.Data;

using ChequeAdditionalInfoApiData = IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using ChequeAdditionalInfo = Brarovo.CashServer.Services.Data.ChequeAdditionalInfo;
using ExternalCompanyInfo = IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo;
using FiscalPaymentTypeGroup = IxteMexApiV8::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup;
using ReserveCancelReason = IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveCancelReason;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_StornoOrder // a repeat: OperationServiceInternal.StornoOrder is built in OperationServiceInternal.PaymentAndStornoHelpers.cs
		/// <summary>
		/// Reverses a closed order and returns the new storno order. Checks run in a fixed order:
		/// cash register support, permission, order lock, order state, session, terminal, payment
		/// types, session handle, other registers, receipt options, drawer money. Each failure
		/// throws a PaymentActionFailedException with its own RemotePaymentState.
		/// </summary>
		private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfoApiData apiChequeAdditionalInfo)
		{
			Log.Info("Storno of order " + order.ToLogString() + " started.");

			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_CashRegisterDoesntSupportStornoCheques);
			}

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using (var orderLockHolder = GetLockSilent(new ILockable[] { order }))
			{
				CheckLock(orderLockHolder);
				// The token collects every lock taken here and is passed to Storno, so the lock on
				// the storno order below must be added too before that call.
				lockedObjectsToken = lockedObjectsToken.Concat(orderLockHolder.LockedObjects);

				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_OrderIdAlreadyOpen);
				}

				var deliveryOrder = order as IDeliveryOrderEntity;

				if (deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.IssuedToCourier)
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantCancel_WrongDeliveryStatus);
				}

				var cafeSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if (cafeSession == null)
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_CashSessionIsClosed);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_OrderClosedOnDifferentTerminal);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_DeliveryWasCreatedOnAnotherTerminal);
				}

				IPaymentItem nonUnprocessedablePaymentItem;
				try
				{
					// Reading a payment's Type can throw BrarovoException when the payment type
					// can't be resolved, and that is reported as a missing payment type.
					nonUnprocessedablePaymentItem = order.Payments.FirstOrDefault(item => !item.Silent && item.Type.NotUnprocessable);
				}
				catch (BrarovoException e)
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_PaymentTypeNotFound, e: e);
				}

				// Any non-silent payment whose type is not unprocessable blocks the whole storno.
				if (nonUnprocessedablePaymentItem != null)
				{
					throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantUnprocessPaymentWithNotUnprocesseblePaymentType, string.Format("Storno of order {0} failed. Cannot unprocess not “silent” payment item {1} of payment type {2}.", order.ToLogString(), nonUnprocessedablePaymentItem.Id, nonUnprocessedablePaymentItem.Type.Id));
				}

				using (var cafeSessionHandle = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					// Holding a handle is not enough: the order's session must still be the
					// current session of its cash register. If the register has since opened a new
					// session, the storno is refused as if the session were closed.
					if (cafeSessionHandle == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
					{
						throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_CashSessionIsClosed);
					}
					if (cafeSession == null)
					{
						throw new InvalidOperationException(string.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", cafeSession.CashRegister.Id));
					}

					// Если какая-то из касс не открыта, то оплату производить нельзя
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_NotAllCashSessionsAreOpen);
					}

					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_SmsSendingIsNotSupported);
						}
						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_EmailSendingIsNotSupported);
						}
						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_SettlementPlaceIsNotSupported);
						}
					}

					ICashDrawer cashDrawer = null;
					// A drawer is looked up only when mapping is on and some payment item is
					// paid by money. Otherwise cashDrawer stays null and is passed to the
					// repayment check and to Storno as null.
					if (order.GetPaymentItems().Any(p => p.payByMoney()) == true
						&& Services.CashDrawers.UseCashDrawersMapping == true)
					{
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (cashDrawerHolder == null)
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeDoing_NoChequesPrinter);
						}
						cashDrawer = cashDrawerHolder.CashDrawer;
					}

					// Only money payments that can be repaid count. For example, a repayable 300
					// in money and 200 by another type give a repaymentSum of 300.
					decimal repaymentSum = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(p => p.CanBeRepayed && p.PaymentItem.payByMoney())
						.Sum(p => p.Sum);

					var hasCashRegisterIdPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;

					// The drawer balance check is skipped when the order was shut down on closing
					// or a payment had failed on a cash register.
					if (!order.IsShutdownOnClosing && !hasCashRegisterIdPaymentFailed)
					{
						var availableRepaymentSumValidationError = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, repaymentSum);

						if (availableRepaymentSumValidationError != null)
						{
							Log.Warn(availableRepaymentSumValidationError);
							throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_NoNeededMoneyInDrawer);
						}
					}

					int stornoOrderNumber;
					try
					{
						// Delivery orders keep their own number. Any other order takes the next
						// number from the main cash, and losing that connection is reported as
						// "wait a while" rather than as a failure.
						stornoOrderNumber = order is IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn("Cannot get number for clone storned order " + order.ToLogString() + ".");
						throw CreateStornoException(order, RemotePaymentState.ChequeDoing_CantStorno_WaitAnWhile);
					}
					var orderBuilder = order.CreateBuilder();
					var stornoOrderBuilder = Services.Orders.CreateNewOrderBasedOn(orderBuilder, stornoOrderNumber, out _);

					// The new order must be locked before Storno, which gets the combined token of
					// both orders.
					using (var stornoOrderLockHolder = GetLockSilent(new[] { stornoOrderBuilder.ToBaseOrder() }))
					{
						CheckLock(stornoOrderLockHolder);
						lockedObjectsToken = lockedObjectsToken.Concat(stornoOrderLockHolder.LockedObjects);

						try
						{
							ServiceFactory.Instance.Orders.Storno(orderBuilder, cafeSession, Services.DataFactory.CreateAuthData(user),
								stornoOrderBuilder, cashDrawer, lockedObjectsToken, logger: null, dontCheckClosingRepayment: false, withEvent: true,
								callPaymentSystemCallback: false, chequeAdditionalInfo: chequeAdditionalInfo, byAutosave: false, calledFromApi: false, user: user,
								pluginCallerDeterminator: PluginCallerDeterminator.Instance, withBusinessFlowTracing: true, fiscalOrgDetailsInfo: null);
						}
						catch (BrarovoException ex)
						{
							RemotePaymentState paymentState;
							// Each exception type maps to its own payment state, and anything else
							// falls to the generic service state. Cases are matched top to bottom,
							// so a subtype must be listed before its base type.
							switch (ex)
							{
								case PaymentProcessorActionCanceledException _:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_PaymentProcessorCanceledChequeOperation;
									break;
								case PaymentProcessorActionFailedException _:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_PaymentProcessorRefuseToChequeOperation;
									break;
								case BeforeDoChequeOperationException _:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_ExceptionBeforeChequeOperation;
									break;
								case ChequeTaskProcessorException _:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_ChequeTaskProcessorRefuseToChequeOperation;
									break;
								case CashRegisterOperationException _:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_CashRegisterOperationException;
									break;
								default:
									paymentState = RemotePaymentState.ChequeDoing_CantStorno_ServiceExceptionDuringChequeOperation;
									break;
							}
							throw CreateStornoException(order, paymentState, e: ex);
						}
					}

					Log.Info("Storno of order " + order.ToLogString() + " completed.");

					return stornoOrderBuilder.ToBaseOrder();
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreateStornoException // a repeat: OperationServiceInternal.CreateStornoException is built in OperationServiceInternal.PaymentAndStornoHelpers.cs
		/// <summary>
		/// Builds the exception and logs it. Without an inner exception the details come from the
		/// state, for example "Storno of order X failed. Reason: &lt;state&gt;." With one, the
		/// exception message is added as Details and the exception is logged with it.
		/// </summary>
		private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			if (logMessage == null)
			{
				logMessage = "Storno of order " + order.ToLogString() + " failed.";
			}

			string errorMessage;
			string errorDetails;

			if (e == null)
			{
				errorDetails = state.GetErrorMessage();
				errorMessage = string.Format("{0} Reason: {1}.", logMessage, state);

				Log.Error(errorMessage);
			}
			else
			{
				errorDetails = e.Message;
				errorMessage = string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, errorDetails);

				Log.Error(errorMessage, e);
			}

			return new PaymentActionFailedException(errorMessage, state.ToPaymentActionFailedExceptionReason(), errorDetails);
		}
#endif

		private PaymentActionFailedException CreatePaymentExceptionWithDetails(FaultException<RemotePaymentFailure> e)
		{
			var paymentState = (RemotePaymentState)e.Detail.RemotePaymentState;
			var failureDetails = e.Detail.FailureDetails;
			// Blank failure details from the remote side fall back to the state's own message.
			var errorDetails = failureDetails.IsNullOrWhiteSpace() ? paymentState.GetErrorMessage() : failureDetails;
			Log.Error(string.Format("{0} Reason: {1}. Details: {2}", e.Message, paymentState, errorDetails));
			return new PaymentActionFailedException(e.Message, paymentState.ToPaymentActionFailedExceptionReason(), errorDetails);
		}

#if REPEAT_OF_OperationServiceInternal_CheckCanEditOrder // a repeat: OperationServiceInternal.CheckCanEditOrder is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// Turns the permission check into a bool, and only PermissionDeniedException is caught.
		/// </summary>
		private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
		{
			try
			{
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				return true;
			}
			catch (PermissionDeniedException)
			{
				return false;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterPaymentSystem // a repeat: OperationServiceInternal.RegisterPaymentSystem is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterPaymentSystem(
			RemotablePaymentProcessor paymentProcessor,
			bool canProcessPaymentReturnWithoutOrder,
			FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;

			// A payment system with the same key that is already known must be external. An
			// unknown key is registered on the server first, and a false result there is treated
			// as a failure.
			var pluginPaymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(p => p.Key == key);

			if (pluginPaymentSystem != null)
			{
				if (!pluginPaymentSystem.IsExternal)
				{
					throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
				}
			}
			else
			{
				try
				{
					if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
					{
						throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
					}
				}
				catch (BrarovoServiceException rse)
				{
					throw new PaymentSystemRegistrationException(rse.Message);
				}
			}

			// The handle comes from the integrations registry. Registering a second processor
			// under the same key produces the exception built by the factory.
			var reservation = ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
					paymentProcessor.PaymentSystemKey,
					new PaymentProcessorWrapper(
						paymentProcessor,
						plugin,
						canProcessPaymentReturnWithoutOrder,
						externalFiscalPaymentTypeGroup.ToBrarovoType()),
					() => new PaymentSystemRegistrationException(string.Format("Payment system registration \"{0}\" failed. Reason: {1}", key, Resources.AnotherControllerProviderIsAlreadyRegisteredWithTheSameName)));

			return reservation;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<ValueTuple<Guid, string>[]> getServicesCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				getServicesCallback,
				() => new PaymentSystemRegistrationException(string.Format("External courier service registration {0} failed. Reason: {1}", providerId, Resources.AnotherControllerProviderIsAlreadyRegisteredWithTheSameName)));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalAddressSearchProvider // a repeat: OperationServiceInternal.RegisterExternalAddressSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterExternalAddressSearchProvider(Func<string, ValueTuple<string, string, string, string, decimal, decimal, string, ValueTuple<string, string, string, string>>[]> getAddressesCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
				takenInn =>
				{
					var externalCompanyInfo = getCompanyInfoCallback(takenInn);
					// A null result from the plugin is passed on as null and is not converted.
					if (externalCompanyInfo == null)
					{
						return null;
					}
					
					return externalCompanyInfo.ConvertToCashServer();
				},
				plugin.Name);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterCashRegisterFactory // a repeat: OperationServiceInternal.RegisterCashRegisterFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory) => RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterScaleFactory // a repeat: OperationServiceInternal.RegisterScaleFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory) => RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterDeviceFactory // a repeat: OperationServiceInternal.RegisterDeviceFactory is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// The exception factory gets the clashing factory code when that code is already taken.
		/// </summary>
		private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper) where T : RemotableDeviceFactory
		{
			return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper,
				factoryCode => new DeviceFactoryRegistrationException(factoryCode, MPlugin.Name));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterChequeTaskProcessor // a repeat: OperationServiceInternal.RegisterChequeTaskProcessor is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
		{
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException(nameof(chequeTaskProcessor));

			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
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

			return !paymentType.IsIncompatibleWithProduct(product);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			// Delivery orders are refused before any lock is taken, because they go through
			// CancelNewDelivery.
			if (order is IDeliveryOrder)
			{
				const string errorMessageFormat = "Delivery orders cannot be deleted. Use “{0}” method to cancel them.";
				throw new EntityUsingException(order.Id, errorMessageFormat, nameof(IOperationService.CancelNewDelivery));
			}

			using (var lockHolder = GetLockSilent(new[] { order }))
			{
				CheckLock(lockHolder);

				// Checked under the lock so the order can't change between the check and the
				// delete.
				CheckOrderCanBeDeleted(order, user);

				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrderImpl // a repeat: OperationServiceInternal.DeleteOrderImpl is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
		{
			// Prepayments stay on the order and every other payment is dropped before deleting.
			// Payment transactions are not cancelled here.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);
			try
			{
				var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, ServiceBackgroundRunner.Silent,
					logger: null, pluginCallerDeterminator: PluginCallerDeterminator.Instance, withBusinessFlowTracing: true, cancelOrderPaymentTransactions: false,
					cafeSession: null, byAutosave: true, cashRegister: null);
			}
			catch (DeleteOperationException e)
			{
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
		{
			using (var lockHolder = GetLockSilent(new[] { reserve }))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

				// Guid.Empty means the reserve has no linked order.
				var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;

				if (order != null)
				{
					// The linked order is checked before the reserve is saved. A refusal then
					// leaves the reserve unchanged.
					CheckOrderCanBeDeleted(order, user);
				}

				var builder = reserve.CreateBuilder();
				builder.Status = ReserveStatus.Cancelled;
				builder.CancelCause = reason.ConvertCancelCause();

				EditSessionWriter.UpdateReserveModificationInfo(builder, user);

				// The reserve is saved as cancelled before its order is deleted, both under the
				// same lock. If the delete fails, the reserve stays cancelled.
				builder.ToReserve().Save(lockHolder.LockedObjects);

				if (order != null)
				{
					DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
				}
			}
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            if (externalId == Guid.Empty)
                throw new ArgumentException($"Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);

            // Zero matches give null and one match gives that reserve. More than one is ambiguous:
            // it is logged and thrown instead of a reserve being picked.
            switch (reserves.Count)
            {
                case 0:
                    return null;
                case 1:
                    return reserves.Single();
                default:
                    Log.Warn(
                        $"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");
                    throw new InvalidOperationException(
                        $"There are {reserves.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
            }
        }
#endif

	}
}
