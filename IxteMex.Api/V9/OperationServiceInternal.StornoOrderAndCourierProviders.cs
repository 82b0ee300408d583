extern alias IxteMexApiV9;
using System;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashRegisters;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Tables;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Payment;
using IxteMex.Api.Print;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Device;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Payment;
using ChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using FiscalPaymentTypeGroup = IxteMexApiV9::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members

		/// <summary>
		/// Runs the before-payment plugin step, then prints the fiscal cheque either on this
		/// terminal or through the main terminal, and prints the bill afterwards when the order
		/// requires it.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo? apiChequeAdditionalInfo)
		{
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
			{
				throw new BeforeProceedOrderPaymentOperationException();
			}
			// The order is re-read after the before-payment step, because that step may have
			// changed it and the checks below must see the current state.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			bool isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
			// The main terminal always prints locally, even when the caller asked for a remote
			// payment.
			var localPayment = isPaymentLocal || isMainCash;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			// The need for a bill is decided before locking and printing, from the order as it
			// stood before the cheque changed its state.
			var printBillWithFiscalCheque = order.NeedPrintBillWithFiscalChequeBeforePayment();
            // The lock is released before the remote branch runs, so the main terminal can take
            // the order lock itself.
            using (var orderLock = GetLockSilent(order))
			{
			    CheckLock(orderLock);

                EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.FillTableNumber);
				var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var discountItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, prices).ToList();
				// Prices and discounts are fixed or computed here only to check the result sums;
				// the print call works them out again on its own.
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, prices, discountItems);

				if (localPayment)
				{
                    Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
                    try
					{
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, askCashierForMultiCashRegisterPayment, chequeAdditionalInfo, orderLock.LockedObjects, PluginCallerDeterminator.Instance, true);
					}
					catch (OperationFaultException<RemotePaymentFailure> e)
					{
						throw CreatePaymentExceptionWithDetails(e);
					}
					finally
					{
						PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, printBillWithFiscalCheque);
					}
                    Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
				}
			}

			// The remote call is made outside the local lock scope; only the order id and user id
			// are passed, and the main terminal loads the order itself.
			if (!localPayment)
			{
                Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
                try
				{
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, askCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
				}
				catch (FrontConnectionException e)
				{
                    Log.Error("Remote print fiscal cheque before payment for order " + order.ToLogString() + " failed. " + e.Message);
					// A lost connection to the main terminal is reported as a payment failure, and
					// the second argument is false.
					throw new PaymentActionFailedException(e.Message, false);
				}
				catch (OperationFaultException<RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}
				finally
				{
					PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, printBillWithFiscalCheque);
				}
                Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
            }
		}

        /// <summary>
        /// Reloads the order by id because printing the cheque may have deleted it; a deleted order
        /// gets no bill.
        /// </summary>
        private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
            
            if (needPrintBill && order.Status != OrderStatus.DELETED)
                PrintManager.Instance.PrintBill(order, user, false, true);
        }

        /// <summary>
        /// Reverses a closed order by creating a cloned order under a new number and running storno
        /// on it. Every failed check throws a PaymentActionFailedException whose reason comes from
        /// a RemotePaymentState.
        /// </summary>
        private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo? apiChequeAdditionalInfo)
		{
		    Log.Info("Storno of order " + order.ToLogString() + " started.");

			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
			}

			// Storno needs the main terminal, because a non-delivery clone takes its number from
			// there.
			Services.MainCash.CheckMainCashConnected();

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);
				// The order lock is added to the token so that the storno call below runs with
				// this lock already held.
				lockedObjectsToken = lockedObjectsToken.Concat(orderLock.LockedObjects);

				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.OrderStatusIsNotClosed);
				}

				// В заказах на доставку если заказ исполнен, то его нельзя сделать сторно
				var deliveryOrder = order as IDeliveryOrderEntity;
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.Delivered)
				{
					throw CreateStornoException(order, RemotePaymentState.DeliveryIsClosed);
				}

				// A missing session is reported as CafeSessionNotFound, the same state that is
				// used when the session lock fails.
				var session = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(order.SessionId);
				if (session == null)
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

				// Проверка не позволяет сделать сторно заказа, в котором есть позиции, возвращавшиеся ранее
				var orderItems = order.Items.OfType<IDishOrderEntry>();
				foreach (var orderItem in orderItems)
				{
					// Any earlier return of a single item blocks a storno of the whole order, so
					// no item is refunded twice.
					var returnEvents = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(orderItem.ItemSaleEventId)?.ToArray();
					if (returnEvents != null && returnEvents.Any())
					{
						Log.Warn($"Item already returned - id: '{orderItem.Id}', itemSaleEventId: '{orderItem.ItemSaleEventId}', dishName: '{orderItem.Dish.Name}', countReturnEvents: '{returnEvents.Length}'");
						throw CreateStornoException(order, RemotePaymentState.SomeOrderItemsAlreadyReturned);
					}
				}

                IPaymentItem cashPayment;
                try
                {
                    // Only "silent" payments can be reversed here; the first non-silent payment
                    // aborts the storno. CanPaySilently can throw, and that is reported as
                    // PaymentTypeNotFound.
                    cashPayment = order.Payments.FirstOrDefault(item => !item.CanPaySilently(order));
				}
				catch (BrarovoException e)
				{
					throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, null, e);
				}

				if (cashPayment != null)
				{
					throw CreateStornoException(order, RemotePaymentState.UnsupportedPaymentProcessor,
						$"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {cashPayment.Id} of payment type {cashPayment.Type.Id}.");
				}

				// The session lock is taken after all the order checks. It fails, or it refers to
				// a different session, when the session was closed or replaced in the meantime.
				using (var sessionLock = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
				{
					if (sessionLock == null || session != Services.CafeSessions[session.CashRegister])
					{
						// может быть aborted если кто-то параллельно закрыл заказ/сессию
						throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
					}
					if (session == null)
					{
						throw new InvalidOperationException($"Cafe session for cash register {session.CashRegister.Id} doesn't exist despite of successful blocking.");
					}

					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.SomeOfCafeSessionsIsClosed);
					}

					// Receipt sending options are checked against the register of the order's
					// session; only options that are filled in are checked.
					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !session.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSmsSendingNotSupported);
						}
						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !session.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeEmailSendingNotSupported);
						}
						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !session.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSettlementPlaceNotSupported);
						}
					}
					
					ICashDrawer cashDrawer = null;
					// A cash drawer is only needed when some payment type opens the drawer on pay
					// and cash drawer mapping is turned on; otherwise it stays null.
					if (order.GetPaymentItems().Any(item=>item.Type.OpenCashDrawerOnPay) && Services.CashDrawers.UseCashDrawersMapping)
					{
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(session.CashRegister, user);
						if (cashDrawerHolder == null)
						{
							throw CreateStornoException(order, RemotePaymentState.UserCashDrawerNotFound);
						}
						cashDrawer = cashDrawerHolder.CashDrawer;
					}

					// Only cash payments that print a cheque and are fiscalized here count, without
					// discount-like and prepay-closed transactions: the sum paid back from the drawer.
					var sumForRepayment = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(item => !item.IsFiscalizedExternally)
						.Where(item => !item.IsProcessedAsDiscount && !(item is Brarovo.CashServer.Services.Data.IOrderPrepayClosedTransaction) && item.PaymentType.PrintCheque && item.Type == TransactionType.CASH)
						.Sum(item => item.Sum);

				    var isPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;

                    // The repayment sum is not checked against available cash when the order was
                    // shut down while closing or its payment failed on a register, since in those
                    // cases no cash was taken.
                    if (!order.IsShutdownOnClosing && !isPaymentFailed)
				    {
				        var noteWarn = Services.Orders.CheckAvailableRepaymentSum(session, cashDrawer, sumForRepayment);
				        if (noteWarn != null)
				        {
				            Log.Warn(noteWarn);
				            throw CreateStornoException(order, RemotePaymentState.CashNotEnough);
				        }
				    }

					int orderNumber;
					try
					{
						// A delivery clone keeps the delivery's number; any other clone takes the
						// next number from the main terminal.
						orderNumber = order is IDeliveryOrderEntity
							? order.Number
							: Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn("Cannot get number for clone storned order " + order.ToLogString() + ".");
						throw CreateStornoException(order, RemotePaymentState.NextOrderNumberNotReceived);
					}

					var stornoOrder = order.CreateBuilder();
					var clonedOrder = Services.Orders.CreateNewOrderBasedOn(stornoOrder, orderNumber, out _);
					// The clone is locked as well, and its lock joins the token, before storno, so
					// no one can edit it during the operation.
					using (var orderLock2 = GetLockSilent(clonedOrder.ToBaseOrder()))
					{
					    CheckLock(orderLock2);
					    lockedObjectsToken = lockedObjectsToken.Concat(orderLock2.LockedObjects);
                        try
                        {
                            ServiceFactory.Instance.Orders.Storno(stornoOrder, session, Services.DataFactory.CreateAuthData(user), clonedOrder, cashDrawer, lockedObjectsToken, null, false, true, false, chequeAdditionalInfo,
                                null, false, false, user, PluginCallerDeterminator.Instance, true, null, false);
                        }
						catch(BrarovoException e)
						{
							// Maps the exception type to a storno state. Subclasses must be tested
							// before their base types; a type that matches nothing falls back to
							// StornoOrderFailed.
							RemotePaymentState state;
						    if (e is PaymentProcessorActionCanceledException)
								state = RemotePaymentState.PaymentsProcessingCanceled;
							else if (e is PaymentProcessorActionFailedException)
								state = RemotePaymentState.PaymentsProcessingFailed;
							else if (e is BeforeDoChequeOperationException)
								state = RemotePaymentState.BeforeDoChequeOperationFailed;
							else if (e is ChequeTaskProcessorException)
								state = RemotePaymentState.ChequeTaskProcessorFailed;
							else if (e is CashRegisterOperationException)
								state = RemotePaymentState.CashRegisterOperationFailed;
							else
								state = RemotePaymentState.StornoOrderFailed;
							throw CreateStornoException(order, state, null, e);
						}
					}
					Log.Info("Storno of order " + order.ToLogString() + " completed.");
					return clonedOrder.ToBaseOrder();
				}
			}
		}

		/// <summary>
		/// Builds the exception and logs it. Without an inner exception the user message comes from
		/// the state; with one, the inner message is used.
		/// </summary>
		private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string? logMessage = null, Exception? e = null)
		{
			if (logMessage == null)
			{
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}
			string errorMessage;
			string exceptionLogMessage;
			if (e == null)
			{
				errorMessage = state.GetErrorMessage();
				exceptionLogMessage = string.Format("{0} Reason: {1}.", logMessage, state);
				Log.Error(exceptionLogMessage);
			}
			else
			{
				errorMessage = e.Message;
				exceptionLogMessage = string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, errorMessage);
				Log.Error(exceptionLogMessage, e);
			}
			return new PaymentActionFailedException(exceptionLogMessage, state.ToPaymentActionFailedExceptionReason(),
				errorMessage
			);
		}

		/// <summary>
		/// The failure details are shown when they hold text; otherwise the default message for the
		/// state is used.
		/// </summary>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
		{
			var state = (RemotePaymentState)e.Detail.RemotePaymentState;
			var failureDetails = e.Detail.FailureDetails;
			var message = failureDetails.IsNullOrWhiteSpace() ? state.GetErrorMessage() : failureDetails;

			Log.Error($"{e.Message} Reason: {state}. Details: {message}");
			return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), message);
		}

		/// <summary>
		/// Only PermissionDeniedException turns into false; any other exception is passed on.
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

		#region Payment Processor

		/// <summary>
		/// A key already known as an internal payment system is refused. An unknown key is first
		/// registered on the server, then the processor is registered locally. Disposing the result
		/// removes the local registration only.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal_RegisterPaymentSystem // a repeat: RegisterPaymentSystem(IRemotablePaymentProcessor, ...), the form the explicit member calls, is built in OperationServiceInternal.PaymentSystemAndDeviceFactories.cs
		private IDisposable RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;
			var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(ps => ps.Key == key);
			if (paymentSystem != null)
			{
				if (!paymentSystem.IsExternal)
				{
					throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
				}
			}
			else
			{
				try
				{
					// A false return means the server refused the key, for example because it
					// exists there as an internal system.
					if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
					{
						throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
					}
				}
				catch (BrarovoServiceException e)
				{
					throw new PaymentSystemRegistrationException(e.Message);
				}
			}

			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()),
				() => new PaymentSystemRegistrationException("Payment processor '{0}' already registered.", key));
		}
#endif

		#endregion
    private IDisposable RegisterExternalCourierServicesProvider(string providerId,
        Func<(Guid serviceId, string serviceName)[]> getServicesCallback)
    {
        // The short overload registers services that cannot be requested from a courier and have
        // no icon, and its offer chooser always answers Closed.
        return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
            providerId,
            () => getServicesCallback()
                .Select(p => (p.serviceId, p.serviceName, false, (byte[]) null, (string) null))
                .ToArray(),
            (_, _, _) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Closed, null),
            () => new ExternalCourierServicesProviderRegistrationException("Provider '{0}' is already registered.",
                providerId));
    }

    private IDisposable RegisterExternalCourierServicesProvider(string providerId,
        Func<(Guid serviceId, string serviceName, bool canRequestFromCourier, byte[] iconByteArr, string iconName)[]>
            getServicesCallback,
        Func<(IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPoint deliveryPoint, Guid serviceId, IViewManager viewManager), IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult>
            getOfferCallback)
    {
        return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
            providerId,
            () => getServicesCallback(),
            (deliveryPoint, serviceId, action) => getOfferCallback((deliveryPoint.ConvertToApi(), serviceId, null)).ConvertToCahServer(),
            () => new ExternalCourierServicesProviderRegistrationException("Provider '{0}' is already registered.",
                providerId));
    }

#if REPEAT_OF_OperationServiceInternal_RegisterExternalAddressSearchProvider // a repeat: OperationServiceInternal.RegisterExternalAddressSearchProvider, the form the explicit member calls, is built in OperationServiceInternal.PaymentSystemAndDeviceFactories.cs
    private IDisposable RegisterExternalAddressSearchProvider(Func<string, (
        string exCityName,
        string exCitySubLocality,
        string exCityDistrict,
        string exCityId,
        decimal cityLat,
        decimal cityLon,
        string externalResourceId,
        (
        string exGeoId,
        string countryName,
        string subLocality1,
        string exStreetName,
        string building,
        string corpus,
        int? normalizationPrecision
        )[] items)[]> getAddressesCallback)
    {
        return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(
            getAddressesCallback,
            plugin.Name);
    }
#endif

    private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, IxteMexApiV9::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
    {
        return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
            s =>
            {
                var res = getCompanyInfoCallback(s);
                // A null result from the plugin is passed on as null instead of being converted.
                if (res == null)
                    return null;
                return res.ConvertToCashServer();
            },
            plugin.Name);
    }

    #region WebDeliveryRestrictions

    private IDisposable RegisterWebDeliveryRestrictionsProvider(
        Func<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
    {
        var res = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(
            deliveryOrder =>
            {
                var projector = new Api.V9.Data.Projector();

                // The restriction check gets either a saved order or a builder; a builder is
                // turned into an order so the projector can map it.
                var order = deliveryOrder as IDeliveryOrderEntity ??
                    ((IDeliveryOrderBuilder) deliveryOrder).ToBaseOrder();

                var apiDeliveryOrder = projector.CreateFrom(order);
                return handler(apiDeliveryOrder).ConvertFromApi();
            },
            plugin.Name);

        // A null result means a handler is already registered.
        if (res == null)
        {
            throw new InvalidOperationException(
                "RegisterWebDeliveryRestrictions handler has already been registered.");
        }

        return res;
    }

    #endregion

#if REPEAT_OF_OperationServiceInternal_RegisterCashRegisterFactory // a repeat: RegisterCashRegisterFactory(IRemotableCashRegisterFactory), the form the explicit member calls, is built in OperationServiceInternal.PaymentSystemAndDeviceFactories.cs
	private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
	{
		return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
	}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterScaleFactory // a repeat: RegisterScaleFactory(IRemotableScaleFactory), the form the explicit member calls, is built in OperationServiceInternal.PaymentSystemAndDeviceFactories.cs
	private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory)
	{
		return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
	}
#endif

		#endregion
	}
}
