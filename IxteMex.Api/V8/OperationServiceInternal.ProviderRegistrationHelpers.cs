extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	using System;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.EntityBuilders.Reserves;
	using Brarovo.CashServer.Services.Exceptions;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.CashServer.Services.Helpers;
	using Brarovo.CashServer.Services.MainCash;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Exceptions;
	using IxteMex.Api.Common;
	using IxteMexApiV8::IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
	using IxteMex.Api.V8.Device;
	using IxteMex.Api.V8.Editors;
	using IxteMex.Api.V8.Extensions;
	using IxteMex.Api.V8.Payment;

	using IUser = Brarovo.CashServer.Services.Data.IUser;
	using ChequeAdditionalInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
	using FiscalPaymentTypeGroup = IxteMexApiV8::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup;
	using ExternalCompanyInfo = IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo;
	using ReserveCancelReason = IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveCancelReason;
	using Permission = Brarovo.Data.Permission;
	using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
	using TransactionType = Brarovo.Data.TransactionType;
	using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
	using ServiceClientFactory = Brarovo.Data.ServiceClientFactory;
	using ApiPaymentActionFailedException = IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedException;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{

#if REPEAT_OF_OperationServiceInternal_StornoOrder // a repeat: OperationServiceInternal.StornoOrder is built in OperationServiceInternal.PaymentAndStornoHelpers.cs
		/// <summary>
		/// Reverses a closed order by building a clone under a new number and storning the original
		/// through the order service. Every failure leaves as a payment exception from
		/// CreateStornoException, so callers see a single exception type with a reason code.
		/// </summary>
		IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info($"Storno of order {order.ToLogString()} started.");

			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.OperationNotSupported);
			}

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			// The order lock is held for the whole operation and its locked objects are added to
			// lockedObjectsToken, so the storno call later runs with both the original order and
			// the clone locked.
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);

				lockedObjectsToken = lockedObjectsToken.Concat(orderLock.LockedObjects);

				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.OrderNotClosed);
				}

				// A delivery that is already cancelled cannot be cancelled again by a storno.
				var deliveryOrder = order as IDeliveryOrderEntity;
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.CANCELLED)
				{
					throw CreateStornoException(order, RemotePaymentState.DeliveryCancelledStatusCannotBeAppliedAgain);
				}

				// The order's own session must still be open. A closed session means the order is
				// rejected, not reversed in some other session.
				var cafeSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if (cafeSession == null)
				{
					throw CreateStornoException(order, RemotePaymentState.SessionNotOpen);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.OrderAlreadyClosedOnAnotherTerminal);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.PreOrderFixationIsNotSupported);
				}

				// Only items processed here and already in PROCESSED status need a silent
				// reversal. Items processed externally are skipped. CanPaySilently may throw when
				// the payment processor is not registered, so that error is reported as a
				// registration failure.
				IPaymentItem unprocessablePaymentItem;
				try
				{
					unprocessablePaymentItem = order.Payments.FirstOrDefault(
						i => !i.IsProcessedExternally && i.Status == PaymentItemStatus.PROCESSED && !i.CanPaySilently(order));
				}
				catch (BrarovoException e)
				{
					throw CreateStornoException(order, RemotePaymentState.PaymentProcessorRegistrationException, e: e);
				}

				if (unprocessablePaymentItem != null)
				{
					throw CreateStornoException(order, RemotePaymentState.PaymentProcessingError,
						$"Storno of order {order.ToLogString()} failed. " +
							$"Cannot unprocess not “silent” payment item {unprocessablePaymentItem.Id} of payment type " +
							$"{unprocessablePaymentItem.Type.Id}.");
				}

				// The session is re-read from the service after taking the session writer, because
				// it may have been replaced between the first lookup and the lock. A null writer
				// or a different instance means the session is no longer the open one.
				using (var cafeSessionWriter = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					if (cafeSessionWriter == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
					{
						throw CreateStornoException(order, RemotePaymentState.SessionNotOpen);
					}

					if (cafeSession == null)
					{
						throw new InvalidOperationException($"Cafe session for cash register {cafeSession.CashRegister.Id} doesn't exist despite of successful blocking.");
					}

					// No storno is allowed while any session is closing, which covers a day close
					// in progress.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.OperationDidntStartDayCloseInProgress);
					}

					// The receipt delivery options (phone, email, settlement place) are checked
					// against the register before anything changes, so an unsupported option fails
					// without side effects.
					var stornoChequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					if (stornoChequeAdditionalInfo != null)
					{
						if (!stornoChequeAdditionalInfo.Phone.IsNullOrEmpty() &&
							!cafeSession.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.SmsSendingIsNotSupported);
						}

						if (!stornoChequeAdditionalInfo.Email.IsNullOrEmpty() &&
							!cafeSession.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.EmailSendingIsNotSupported);
						}

						if (!stornoChequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() &&
							!cafeSession.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.SettlementPlaceIsNotSupported);
						}
					}

					// A cash drawer is required only when some payment type opens the drawer on
					// pay and drawer mapping is turned on. Otherwise cashDrawer stays null and the
					// cash check runs without a drawer.
					ICashDrawer cashDrawer = null;
					if (order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay)
						&& Services.CashDrawers.UseCashDrawersMapping)
					{
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (cashDrawerHolder == null)
						{
							throw CreateStornoException(order, RemotePaymentState.CashDrawerUnavailable);
						}
						cashDrawer = cashDrawerHolder.CashDrawer;
					}

					// This is the cash that must be paid back from the drawer. It counts only CASH
					// transactions that print a cheque and are not fiscalized externally, not
					// processed as discount, and not closed prepays. For example, 300 in cash with
					// a cheque plus 200 by card comes to 300.
					var repaymentItems = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(t => !t.IsFiscalizedExternally)
						.Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction) &&
							t.PaymentType.PrintCheque && t.Type == TransactionType.CASH)
						.Sum(t => t.Sum);

					// A non-empty CashRegisterIdPaymentFailed marks an order whose payment failed
					// on a register. For such orders, and for orders shut down on closing, the
					// available cash check is skipped.
					bool isPayedAndFailedSame = order.CashRegisterIdPaymentFailed != Guid.Empty;

					if (!order.IsShutdownOnClosing && !isPayedAndFailedSame)
					{
						var availableRepaymentSumFailure = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, repaymentItems);
						if (availableRepaymentSumFailure != null)
						{
							Log.Warn(availableRepaymentSumFailure);
							throw CreateStornoException(order, RemotePaymentState.CashDrawerNotEnoughCash);
						}
					}

					// A number is fetched before the clone is built, so a lost connection to the
					// main cash stops the storno before any state changes.
					int cloneOrderNumber;
					try
					{
						// Для доставки номер оставляем тем же самым
						cloneOrderNumber = order is IDeliveryOrderEntity
							? order.Number
							: Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
						throw CreateStornoException(order, RemotePaymentState.CantGetBackNumberForClosedOrder);
					}

					// The clone is based on a builder of the original order. The same builder is
					// then passed to Storno, so both refer to one snapshot.
					var orderBuilder = order.CreateBuilder();

					var cloneBuilder = Services.Orders.CreateNewOrderBasedOn(orderBuilder, cloneOrderNumber, out _);

					// The clone is locked as well, and its locked objects join the same token, so
					// the storno can save both orders.
					using (var cloneLock = GetLockSilent(cloneBuilder.ToBaseOrder()))
					{
						CheckLock(cloneLock);

						lockedObjectsToken = lockedObjectsToken.Concat(cloneLock.LockedObjects);

						// Specific cheque and payment failures are mapped to their own reason
						// codes. Order matters here: the catch-all BrarovoException handler must
						// stay last, or it would hide the specific reasons.
						try
						{
							ServiceFactory.Instance.Orders.Storno(orderBuilder, cafeSession, Services.DataFactory.CreateAuthData(user), cloneBuilder, cashDrawer,
								lockedObjectsToken, null, false, true, false, stornoChequeAdditionalInfo,
								null, false, false, user, PluginCallerDeterminator.Instance, true, null, false);
						}
						catch (BrarovoException e) when (e is PaymentProcessorActionCanceledException)
						{
							throw CreateStornoException(order, RemotePaymentState.PaymentProcessorActionCanceled, e: e);
						}
						catch (BrarovoException e) when(e is PaymentProcessorActionFailedException)
						{
							throw CreateStornoException(order, RemotePaymentState.PaymentProcessorActionFailed, e: e);
						}
						catch (BrarovoException e) when (e is BeforeDoChequeOperationException)
						{
							throw CreateStornoException(order, RemotePaymentState.BeforeDoChequeOperationFailed, e: e);
						}
						catch (BrarovoException e) when (e is ChequeTaskProcessorException)
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeTaskProcessorFailed, e: e);
						}
						catch (BrarovoException e) when (e is CashRegisterOperationException)
						{
							throw CreateStornoException(order, RemotePaymentState.CashRegisterOperationFailed, e: e);
						}
						catch (BrarovoException e)
						{
							throw CreateStornoException(order, RemotePaymentState.PaymentProcessorUnknownReason, e: e);
						}
					}
					Log.Info($"Storno of order {order.ToLogString()} completed.");
					// Returns the clone, not the storned original.
					return cloneBuilder.ToBaseOrder();
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreateStornoException // a repeat: OperationServiceInternal.CreateStornoException is built in OperationServiceInternal.PaymentAndStornoHelpers.cs
		/// <summary>
		/// Builds the API exception and logs the failure. With an inner exception, its message
		/// becomes the reason text and the exception is logged with it. Otherwise the reason text
		/// comes from the state's error message.
		/// </summary>
		ApiPaymentActionFailedException CreateStornoException(
			IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			if (logMessage == null)
			{
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}

			string failureMessage, reasonMessage;
			if (e == null)
			{
				reasonMessage = state.GetErrorMessage();
				failureMessage = $"{logMessage} Reason: {state}.";
				Log.Error(failureMessage);
			}
			else
			{
				reasonMessage = e.Message;
				failureMessage = $"{logMessage} Reason: {state}. Details: {reasonMessage}";
				Log.Error(failureMessage, e);
			}

			return new ApiPaymentActionFailedException(failureMessage, state.ToPaymentActionFailedExceptionReason(), reasonMessage);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreatePaymentExceptionWithDetails // a repeat: OperationServiceInternal.CreatePaymentExceptionWithDetails is built in OperationServiceInternal.PaymentAndStornoHelpers.cs
		/// <summary>Как <see cref="OperationFaultException{T}.Detail"/> возвращает объект типа <see cref="RemotePaymentFailure"/></summary>
		ApiPaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
		{
			var remoteState = (RemotePaymentState)e.Detail.RemotePaymentState;
			var failureDetails = e.Detail.FailureDetails;
			// An empty or whitespace detail from the remote side falls back to the state's
			// standard message, so the reason text is never blank.
			var reasonText = failureDetails.IsNullOrWhiteSpace() ? remoteState.GetErrorMessage() : failureDetails;

			Log.Error($"{e.Message} Reason: {remoteState}. Details: {reasonText}");

			return new ApiPaymentActionFailedException(e.Message, remoteState.ToPaymentActionFailedExceptionReason(), reasonText);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckCanEditOrder // a repeat: OperationServiceInternal.CheckCanEditOrder is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// Turns a permission failure into false. Any other exception from the check still
		/// propagates.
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
#endif

		/// <summary>
		/// Регистрация платежной системы
		/// </summary>
		/// <param name="paymentProcessor">Платежный процессор платежной системы</param>
		/// <param name="canProcessPaymentReturnWithoutOrder">Можно ли возвращать платежи без заказа через этот процессор</param>
		/// <param name="externalFiscalPaymentTypeGroup">Группа платежей, в которой процессор выполняет фискализацию</param>
		private IDisposable RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder,
			FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var paymentSystemKey = paymentProcessor.PaymentSystemKey;
			var paymentSystemName = paymentProcessor.PaymentSystemName;

			// A key already used by a non-external payment system cannot be taken over by a
			// plugin. An existing external system is reused without contacting the server again.
			var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(p => p.Name == paymentSystemKey);
			if (paymentSystem != null && !paymentSystem.IsExternal)
			{
				throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.",
					paymentSystemKey, paymentSystemName);
			}

			if (paymentSystem == null)
			{
				try
				{
					// Registration on the server is synchronous, and a false result is treated as
					// a failure. Service errors are rethrown as registration errors carrying only
					// the message.
					var resultTask = ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(paymentSystemKey, paymentSystemName).CallSync();

					if (!resultTask)
					{
						throw new PaymentSystemRegistrationException(
							"Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", paymentSystemKey,
							paymentSystemName);
					}
				}
				catch (BrarovoServiceException e)
				{
					throw new PaymentSystemRegistrationException(e.Message);
				}
			}

			// The factory delegate supplies the error used when the key is already registered.
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder,
					externalFiscalPaymentTypeGroup.ToBrarovoType()),
				() => new PaymentSystemRegistrationException("Payment processor '{0}' already registered.", paymentSystemKey));
		}

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterExternalCourierServicesProvider(string providerId,
			Func<(Guid, string)[]> getServicesCallback)
		{
			// Services are exposed with fixed extra values (false and nulls). Offer choosing
			// always returns Cancelled with no offer.
			return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				() => getServicesCallback()
					.Select(t => (t.Item1, t.Item2, false, (byte[])null, (string)null))
					.ToList(),
				(_, __, ___) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Cancelled, null),
				() => new OperationNotSupportedException("Plugin {0} doesn't support external courier service providers",
					plugin.Name));
		}
#endif

		private IDisposable RegisterExternalAddressSearchProvider(Func<string, (string Name, string City, string Street, string Housing, decimal Longitude, decimal Latitude, string Type,
			(string HouseNumber, string BuildingPart, string StructurePart, string Entrance))[]> getAddressesCallback)
		{
			// The three extra address parts are always null, because the callback does not provide
			// them.
			return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(s =>
				getAddressesCallback(s).Select(r => (r.Name, r.City, r.Street, r.Housing, r.Longitude, r.Latitude, r.Type,
					(r.Item8.HouseNumber, r.Item8.BuildingPart, r.Item8.StructurePart, r.Item8.Entrance,
					(string)null, (string)null, (int?)null))).ToList(),
				plugin.Name);
		}

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string,
				ExternalCompanyInfo> getCompanyInfoCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
				tin =>
				{
					var apiInfo = getCompanyInfoCallback(tin);
					// A null result from the plugin stays null rather than being converted.
					return apiInfo == null ? null : apiInfo.ConvertToCashServer();
				},
				plugin.Name);
		}
#endif

		/// <summary> Регистрация фабрики касс </summary>
		/// <param name="cashRegisterFactory"> Фабрика касс </param>
		private IDisposable RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
		{
			return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
		}

		/// <summary>
		/// Регистрация фабрики весов
		/// </summary>
		/// <param name="scaleFactory">Фабрика весов</param>
		private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
		{
			return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
		}

		/// <summary> Регистрация процессора задач печати кассового чека и кассового отчета </summary>
		/// <param name="chequeTaskProcessor">Процессор задач печати кассового чека и кассового отчета</param>
		private IDisposable RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException(nameof(chequeTaskProcessor));

			return
				ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
		}

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			return !paymentType.IsIncompatibleWithProduct(product);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			// Delivery orders are never deleted here. They must go through CancelNewDelivery.
			if (order is IDeliveryOrder)
			{
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(CancelNewDelivery));
			}

			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);

				// The deletion check runs under the lock, so the order cannot change between the
				// check and the delete.
				CheckOrderCanBeDeleted(order, user, true);
				DeleteOrderImpl(user, order.CreateBuilder(), orderLock.LockedObjects);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrderImpl // a repeat: OperationServiceInternal.DeleteOrderImpl is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
		{
			// Only non-prepay payments are removed from the builder before deletion. Prepay items
			// stay on it.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);
			try
			{
				var permissionsChecker = new PluginPermissionChecker(user, s => new AccessDeniedException($"User {s} can't delete order."));
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionsChecker,
					ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true, false, null, true, null);
			}
			catch (DeleteOperationException ex)
			{
				// Delete failures are rethrown as entity-use errors that keep the original
				// message.
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + ex.Message);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
		{
			using (var reserveLock = GetLockSilent(reserve))
			{
				CheckLock(reserveLock);

				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

				// An empty OrderId means the reserve has no order. The order is checked for
				// deletability before the reserve is saved, so a refusal leaves the reserve
				// unchanged.
				var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
				if (order != null)
				{
					CheckOrderCanBeDeleted(order, user, true);
				}

				var reserveBuilder = reserve.CreateBuilder();
				reserveBuilder.Status = ReserveStatus.CANCELED;
				reserveBuilder.CancelCause = reason.ConvertCancelCause();
				EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);

				// The reserve is saved first and its order is deleted afterwards, both under the
				// reserve's locked objects. If the delete fails, the reserve stays cancelled.
				reserveBuilder.ToReserve().Save(reserveLock.LockedObjects);

				if (order != null)
				{
					DeleteOrderImpl(user, order.CreateBuilder(), reserveLock.LockedObjects);
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private IReserveEntity TryGetReserveByExternalId(Guid externalId)
		{
			// Guid.Empty is rejected, since it would match every reserve that has no external id.
			if (externalId == Guid.Empty)
				throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.",
					nameof(externalId));

			var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);

			switch (reserves.Count)
			{
				case 0:
					return null;
				case 1:
					return reserves.Single();
				// Two or more matches are an error rather than a pick. The caller has to use
				// GetReserves to see all of them.
				default:
				{
					Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, " +
						$"{reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");

					throw new InvalidOperationException($"There are {reserves.Count} reserves with external id {externalId}. " +
						$"Use {nameof(GetReserves)} to find all of them.");
				}
			}
		}
#endif

	}
}
