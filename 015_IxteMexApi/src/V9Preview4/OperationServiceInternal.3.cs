/*
 * Pays orders, prints a fiscal cheque before payment and performs storno of closed orders for the
 * API, and turns failures into PaymentActionFailedException; it also registers external payment
 * processors. Payment and cheque printing share one path: a plugin pre-payment hook, a reload of
 * the order, a lock, validation of order type, prices, discounts and cancellations, then either
 * the local order service or, by ids only, the main cash service. The local call runs while the
 * order lock is held, and the remote call runs after it is released. Storno locks the order, then
 * the cafe session and the clone, and appends their locked objects to the shared
 * lockedObjectsToken field that it passes to the storno service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Caches.Entities.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PaymentSystems;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityMatchers;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.License;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.Utils;
using IxteMex.Api.V9Preview4.Editors;
using IxteMex.Api.V9Preview4.Extensions;
using IxteMex.Api.V9Preview4.Payment;
using Brarovo.Framework.Common;
using OrderType = Brarovo.CashServer.Services.Data.Orders.OrderType;
using PaymentType = Brarovo.CashServer.Services.Data.PaymentType;

namespace IxteMex.Api.V9Preview4
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Shared body of PayOrder and payment with a chosen type. A null paymentType skips the
		/// type checks and is sent as Guid.Empty on the remote path.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, Boolean isPaymentLocal, IPaymentType paymentType, Decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// Plugins are consulted with the current lockedObjectsToken before any other step; a
			// false result aborts the payment.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
			{
				throw new BeforeProceedOrderPaymentOperationException();
			}

			// получаем по идентификатору, так как Plugin-ы могли модифицировать заказ
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var forceSwitchCashRegister = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

			// For example, isPaymentLocal false on a terminal that is not main cash gives a remote
			// payment, while on main cash the payment is always local.
			var doLocalPayment = isPaymentLocal || isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// The lock covers validation and the local payment only. CheckLock rejects a holder
			// that failed to lock, so nothing below runs on an unlocked order.
			using (var ordersLockHolder = GetLockSilent(order))
			{
				CheckLock(ordersLockHolder);

				// Delivery orders are refused only when an explicit payment type is given. The
				// type must also suit the order and allow payment on waiter.
				if (paymentType != null)
				{
					if (order is IDeliveryOrder)
					{
						throw new PaymentActionFailedException(@"Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", false);
					}

					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);
					if (!paymentType.IsPayOnWaiterAllowed())
					{
						throw new EntityUsingException(paymentType.Id, string.Format("Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name, paymentType.Id));
					}
				}

				// Проверяем, что по этому заказу выставлен тип заказа (для 8.1.24 должен быть обязательным к заполнению) 
				order.CheckOrderTypeFilledIfRequired(OrderTypeFillRequirements.RequiredToPay);

				// Prices and discounts are computed or taken as fixed only to feed the
				// cancellation and result-sum check below; ToList materialises the discounts once.
				var initPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);

				var initAppliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, initPrices).ToList();

				// Проверяем - нет ли отменённых блюд без подтвержения или отменённых
				// позиций с нулевой суммой расчёта
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, initPrices, initAppliedDiscounts);

				if (doLocalPayment)
				{
					Log.Info($"Local payment of order {order.ToLogString()} is possible.");
					try
					{
						// The objects locked by ordersLockHolder are handed to the order service
						// along with the user, type, sum and cheque info.
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, forceSwitchCashRegister, chequeAdditionalInfo, ordersLockHolder.LockedObjects, PluginCallerDeterminator.Instance, supportUncollectedOrders: true);
					}
					catch (FaultException<RemotePaymentFailure> faultException)
					{
						// A remote payment fault is turned into PaymentActionFailedException
						// carrying its state and details.
						throw CreatePaymentExceptionWithDetails(faultException);
					}
					Log.Info($"Local payment of order {order.ToLogString()} completed.");
				}
			}
			// This runs after the using block, so the order lock is already released when the main
			// cash service is called with ids only.
			if (!doLocalPayment)
			{
				Log.Info($"Remote payment of order {order.ToLogString()} is possible.");

				try
				{
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, forceSwitchCashRegister, chequeAdditionalInfo, PluginCallerDeterminator.Instance, supportUncollectedOrders: true);
				}
				catch (FrontConnectionException ex)
				{
					// A connection failure is logged and rethrown as PaymentActionFailedException
					// with the connection message.
					Log.Error($"Remote payment of order {order.ToLogString()} failed. {ex.Message}");
					throw new PaymentActionFailedException(ex.Message, false);
				}
				catch (FaultException<RemotePaymentFailure> faultException)
				{
					throw CreatePaymentExceptionWithDetails(faultException);
				}
				Log.Info($"Remote payment of order {order.ToLogString()} completed.");
			}
		}

		/// <summary>
		/// Payment without a payment type and with a zero sum, so the shared path runs without the
		/// delivery and payment type checks.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, Boolean isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
		}

		/// <summary>
		/// Follows the same steps as PayOrderAndPayOutOnUser, but
		/// CanPrintFiscalChequeBeforePaymentOrder takes the place of the payment type checks, and
		/// the order services print the cheque instead of paying.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, Boolean isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
			{
				throw new BeforeProceedOrderPaymentOperationException();
			}

			// получаем по идентификатору, так как Plugin-ы могли модифицировать заказ
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var forceSwitchCashRegister = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

			var doLocalPayment = isPaymentLocal || isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// The lock again covers only validation and the local call; the remote branch below
			// runs after it is disposed.
			using (var ordersLockHolder = GetLockSilent(order))
			{
				CheckLock(ordersLockHolder);

				EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);

				// Проверяем, что по этому заказу выставлен тип заказа (для 8.1.24 должен быть обязательным к заполнению) 
				order.CheckOrderTypeFilledIfRequired(OrderTypeFillRequirements.RequiredToPay);

				var initPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);

				var initAppliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, initPrices).ToList();

				// Проверяем - нет ли отменённых блюд без подтвержения или отменённых
				// позиций с нулевой суммой расчёта
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, initPrices, initAppliedDiscounts);

				if (doLocalPayment)
				{
					Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} is possible.");
					try
					{
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, forceSwitchCashRegister, chequeAdditionalInfo, ordersLockHolder.LockedObjects, PluginCallerDeterminator.Instance, supportUncollectedOrders: true);
					}
					catch (FaultException<RemotePaymentFailure> faultException)
					{
						throw CreatePaymentExceptionWithDetails(faultException);
					}
					Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} completed.");
				}
			}
			// On a terminal that is not main cash with a non-local request, the main cash service
			// receives only the order and user ids.
			if (!doLocalPayment)
			{
				Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} is possible.");

				try
				{
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, forceSwitchCashRegister, chequeAdditionalInfo, PluginCallerDeterminator.Instance, supportUncollectedOrders: true);
				}
				catch (FrontConnectionException ex)
				{
					Log.Error($"Remote print fiscal cheque before payment for order {order.ToLogString()} failed. {ex.Message}");
					throw new PaymentActionFailedException(ex.Message, false);
				}
				catch (FaultException<RemotePaymentFailure> faultException)
				{
					throw CreatePaymentExceptionWithDetails(faultException);
				}
				Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} completed.");
			}
		}

		/// <summary>
		/// Returns the clone order that storno creates from the closed order. Storno support and
		/// the user permission are checked before any lock is taken.
		/// </summary>
		private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info($"Storno of order {order.ToLogString()} started.");

			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.CashRegisterDoesNotSupportStorno);
			}

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using (var orderLockHolder = GetLockSilent(order))
			{
				CheckLock(orderLockHolder);

				// The order's locked objects are added to the shared token, which is later passed
				// to the storno service.
				lockedObjectsToken = lockedObjectsToken.Concat(orderLockHolder.LockedObjects);

				// Preconditions are checked in order: the order is closed, a delivery is not
				// cancelled, its cafe session exists, it was closed on this terminal, and delivery
				// closing rights hold. The first failure gives its own RemotePaymentState.
				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.OrderIsNotClosed);
				}
				var orderAsDelivery = order as IDeliveryOrderEntity;
				if (orderAsDelivery != null && orderAsDelivery.Delivery.Status == DeliveryStatus.Canceled)
				{
					throw CreateStornoException(order, RemotePaymentState.DeliveryOrderIsCanceled);
				}

				var cafeSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if (cafeSession == null)
				{
					throw CreateStornoException(order, RemotePaymentState.NoCafeSessionOnRequestedCashRegister);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.OrderDoesntExistsInDB);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.NotEnoughRightsToStornoOrder);
				}

				// Any dish entry whose sale event already has storno events blocks the whole
				// storno; the warning logs how many return events were found.
				foreach (var item in order.Items.OfType<IDishOrderEntry>())
				{
					var returnItemEvents = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(item.ItemSaleEventId)?.ToArray();
					if (returnItemEvents != null && returnItemEvents.Any())
					{
						Log.Warn($"Item already returned - id: '{item.Id}', itemSaleEventId: '{item.ItemSaleEventId}', dishName: '{item.Dish.Name}', countReturnEvents: '{returnItemEvents.Length}'");
						throw CreateStornoException(order, RemotePaymentState.ItemsAlreadyReturned);
					}
				}
				IPaymentItem unprocessedPaymentItem;
				try
				{
					// Storno can only unprocess return-and-bonus payments. Any payment that is
					// neither silent nor of that system blocks it; resolving a payment system may
					// throw, which is reported as UnexpectedError.
					unprocessedPaymentItem = order.Payments.FirstOrDefault(payment => !PaymentExtensions.IsSilentPayment(payment.Type.PaymentSystem) && !payment.Type.PaymentSystem.IsReturnAndBonusPaymentSystem());
				}
				catch (BrarovoException ex)
				{
					throw CreateStornoException(order, RemotePaymentState.UnexpectedError, null, ex);
				}
				// A payment found above is reported with its item and type ids as
				// UnprocessedPaymentsFound.
				if (unprocessedPaymentItem != null)
				{
					throw CreateStornoException(order, RemotePaymentState.UnprocessedPaymentsFound, string.Format("Storno of order {0} failed. Cannot unprocess not “silent” payment item {1} of payment type {2}.", order.ToLogString(), unprocessedPaymentItem.Id, unprocessedPaymentItem.Type.Id));
				}

				// TryUseCafeSession can return null. The session found earlier must also still be
				// the current one for its cash register; either failure counts as no cafe session.
				using (IDisposable sessionLock = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					if (sessionLock == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
					{
						throw CreateStornoException(order, RemotePaymentState.NoCafeSessionOnRequestedCashRegister);
					}
					if (cafeSession == null)
					{
						throw new InvalidOperationException(string.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", cafeSession.CashRegister.Id));
					}

					// Every cafe session must be open, not only the one used here.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.CashRegisterIsClosed);
					}

					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					// Each non-empty contact or settlement field needs matching support on the
					// session's cash register. A null cheque info skips these checks.
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.SmsSendingIsUnsupported);
						}
						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.EmailSendingIsUnsupported);
						}
						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.SettlementPlaceIsUnsupported);
						}
					}

					ICashDrawer selectedCashDrawer = null;
					// A cash drawer is chosen only when the order has cash payments and drawer
					// mapping is on; otherwise null is passed on.
					if (order.GetPaymentItems().Any(item => item.Type.IsCash()) && Services.CashDrawers.UseCashDrawersMapping)
					{
						var firstFreeCashDrawer = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (firstFreeCashDrawer == null)
						{
							throw CreateStornoException(order, RemotePaymentState.NoCashDrawerMapped);
						}
						selectedCashDrawer = firstFreeCashDrawer.CashDrawer;
					}

					// Рассчитываем необходимую сдачу(в случае необходимости) для нового документа
					var totalReturnPayment = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(paymentTransaction => paymentTransaction.Type.PaymentSystem.IsReturnAndBonusPaymentSystem())
						.Where(paymentTransaction => paymentTransaction.PremirialOrderId == order.Id)
						.Sum(paymentTransaction => paymentTransaction.Sum);

					// A non-empty CashRegisterIdPaymentFailed marks the order as parked. Parked
					// orders and orders shut down on closing skip the cash availability check.
					var isParkedCashRegister = order.CashRegisterIdPaymentFailed != Guid.Empty;

					if (!order.IsShutdownOnClosing && !isParkedCashRegister)
					{
						// A non-null message means the register or drawer cannot cover
						// totalReturnPayment.
						var errorMessage = Services.Orders.CheckAvailableRepaymentSum(cafeSession, selectedCashDrawer, totalReturnPayment);
						if (errorMessage != null)
						{
							Log.Warn(errorMessage);
							throw CreateStornoException(order, RemotePaymentState.NotEnoughMoneyInCashRegister);
						}
					}

					int fiscalNumber;
					try
					{
						// A delivery keeps its own number, while any other order takes the next
						// number from main cash. That call can fail with a connection error,
						// reported as ConnectionError.
						fiscalNumber = (order is IDeliveryOrderEntity) ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
						throw CreateStornoException(order, RemotePaymentState.ConnectionError);
					}

					var sourceBuilder = order.CreateBuilder();
					Dictionary<Guid, Guid> orderEntriesRetains;
					// The clone builder is created from the source builder with the new number,
					// and the clone is locked before storno so both orders are held.
					var cloneBuilder = Services.Orders.CreateNewOrderBasedOn(sourceBuilder, fiscalNumber, out orderEntriesRetains);
					using (var cloneOrderLockHolder = GetLockSilent(cloneBuilder.ToBaseOrder()))
					{
						CheckLock(cloneOrderLockHolder);

						lockedObjectsToken = lockedObjectsToken.Concat(cloneOrderLockHolder.LockedObjects);

						try
						{
							// The cafe session is held by the using block above while sessionLock
							// is passed as false. Cheque printing is requested, transactions are
							// kept, and the user is given as the deferred user.
							ServiceFactory.Instance.Orders.Storno(sourceBuilder, cafeSession,
								Services.DataFactory.CreateAuthData(user), cloneBuilder, selectedCashDrawer,
								lockedObjectsToken, sessionLock: false, tryPrintCheque: true, clearTransactions: false,
								chequeAdditionalInfo: chequeAdditionalInfo, forceRepayment: false, uncollected: false,
								deferredUser: user, pluginCaller: PluginCallerDeterminator.Instance, supportUncollectedOrders: true);
						}
						catch (BrarovoException ex)
						{
							// The exception type is mapped to a state by the first matching check
							// in this order; any other BrarovoException becomes StornoFailed.
							RemotePaymentState error;
							if (ex is PaymentProcessorActionCanceledException)
							{
								error = RemotePaymentState.PaymentProcessorActionCanceled;
							}
							else if (ex is PaymentProcessorActionFailedException)
							{
								error = RemotePaymentState.PaymentProcessorActionFailedException;
							}
							else if (ex is BeforeDoChequeOperationException)
							{
								error = RemotePaymentState.BeforeDoChequeOperationFailed;
							}
							else if (ex is ChequeTaskProcessorException)
							{
								error = RemotePaymentState.ChequeTaskProcessorException;
							}
							else if (ex is CashRegisterOperationException)
							{
								error = RemotePaymentState.CashRegisterOperationFailed;
							}
							else
							{
								error = RemotePaymentState.StornoFailed;
							}
							throw CreateStornoException(order, error, null, ex);
						}
					}

					Log.Info($"Storno of order {order.ToLogString()} completed.");

					// The clone order is returned only after storno succeeds; every failure above
					// throws instead.
					return cloneBuilder.ToBaseOrder();
				}
			}
		}

		/// <summary>
		/// Builds, logs and returns the exception without throwing it, so callers write throw
		/// CreateStornoException(...). With no inner exception, details come from the state's error
		/// message, as in "Storno of order X failed. Reason: OrderIsNotClosed.". With one, its
		/// message is both details and a suffix.
		/// </summary>
		private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			if (logMessage == null)
			{
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}
			string exceptionMessage;
			string details;
			if (e == null)
			{
				details = state.GetErrorMessage();
				exceptionMessage = $"{logMessage} Reason: {state}.";
				Log.Error(exceptionMessage);
			}
			else
			{
				details = e.Message;
				exceptionMessage = $"{logMessage} Reason: {state}. Details: {details}";
				Log.Error(exceptionMessage, e);
			}
			return new PaymentActionFailedException(exceptionMessage, state.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// The fault's numeric state is cast to RemotePaymentState. Details fall back to that
		/// state's error message when FailureDetails is null or whitespace.
		/// </summary>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(FaultException<RemotePaymentFailure> e)
		{
			var remotePaymentState = (RemotePaymentState)e.Detail.RemotePaymentState;
			var failureDetails = e.Detail.FailureDetails;
			var details = failureDetails.IsNullOrWhiteSpace() ? remotePaymentState.GetErrorMessage() : failureDetails;
			Log.Error($"{e.Message} Reason: {remotePaymentState}. Details: {details}");
			return new PaymentActionFailedException(e.Message, remotePaymentState.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// Only PermissionDeniedException maps to false; any other exception from the permission
		/// check propagates.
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

		/// <summary>
		/// Registers an external payment processor and returns the handle from
		/// RegisterPaymentProcessor. If no payment system with the key exists, it is first
		/// registered on the RMS server synchronously. A false result or a BrarovoServiceException
		/// fails with PaymentSystemRegistrationException.
		/// </summary>
		private IDisposable RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, Boolean canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			String key = paymentProcessor.PaymentSystemKey;
			String name = paymentProcessor.PaymentSystemName;
			// The match is an exact, case-sensitive comparison of the processor key with each
			// non-deleted system's ExternalKey; the first match wins.
			var instance = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(system => String.Equals(key, system.ExternalKey));
			if (instance != null)
			{
				// An existing system with this key must be external; an internal one blocks
				// registration.
				if (!instance.IsExternal)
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
				catch (BrarovoServiceException ex)
				{
					throw new PaymentSystemRegistrationException(ex.Message);
				}
			}
			// The wrapper carries the processor, the plugin, the return-without-order flag and the
			// converted fiscal group. A second registration under the same key fails with
			// PaymentProcessorIsAlreadyRegisteredException.
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()), () => new PaymentProcessorIsAlreadyRegisteredException(name));
		}
	}
}
