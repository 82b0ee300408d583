extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.ServiceModel;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Payment;

using CashServerServices = Brarovo.CashServer.Services;
using CashServer = Brarovo.CashServer.Services.Data;
using CashServerMainCash = Brarovo.CashServer.Services.MainCash;
using CashServerOrders = Brarovo.CashServer.Services.Data.Orders;
using CashServerEntityBuilders = Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_PayOrderAndPayOutOnUser // a repeat: OperationServiceInternal.PayOrderAndPayOutOnUser is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		/// <summary>
		/// Pays the order and, when paymentType is non-null, also pays out sum to user with that
		/// type. Checks and pricing run under the order lock; remote payment on the main cash runs
		/// only after the lock is released.
		/// </summary>
		private void PayOrderAndPayOutOnUser(CashServer.IUser user,
										  CashServerOrders.IBaseOrderEntity order,
										  bool isPaymentLocal,
										  CashServer.IPaymentType paymentType,
										  decimal sum,
										  ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// Runs before the order is reloaded, so it sees the order instance passed in by the
			// caller.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			// Ручная загрузка заказа в текущую сессию, загруженного в другой сессии плагином (не в ApiService).
			order = Services.FrontEntities.Get<CashServerOrders.IBaseOrderEntity>(order.Id);

			// Нужно ли спрашивать кассира о кассе для пробития фискального чека и выбора типа фискального платежа, когда оплата открывает кассовые менеджеры.
			var askCashRegister = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

			// Я главная касса?
			var isMainCash = CashServerServices.ServiceFactory.Instance.MainCash.IsMainCash;
			// Оплата локальная в контексте способа проведения?
			var isLocalPayment = isPaymentLocal || isMainCash;

			// Converted once here so the local and remote paths pass the same cheque info.
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// Проверяем доступность на запись объекта, и выставляем локальную ссылку на него, чтобы не ловить exception ниже в using statement
			using (var orderLock = GetLockSilent(order))
			{
				// GetLockSilent does not throw, so this call is what rejects an order that cannot
				// be locked for writing.
				CheckLock(orderLock);

				if (paymentType != null)
				{
					// Delivery orders cannot take a pay-out on user here; they must go through
					// PayOrder, which passes a null payment type.
					if (order is CashServer.Deliveries.IDeliveryOrder)
						throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");

					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);
					// The payment type must allow payment on a waiter, otherwise the pay-out is
					// refused before any price is calculated.
					if (!paymentType.IsPayOnWaiterAllowed())
						throw new EntityUsingException(paymentType.Id,
													   String.Format("Using payment type {0} ({1}) is disabled for remote payment.",
																	 paymentType.Name, paymentType.Id));
				}

				EditSessionWriter.CheckOrderTypeFilledIfRequired((CashServer.Orders.IBaseOrder)order, CashServer.OrderTypeFillRequirements.Delivery);

				// Prices and discounts are computed under the lock so the sum checks below see the
				// same state that is then paid.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var paymentItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				// В случае учёта в этом калькуляторе округления, проверку
				// "бесплатных" чеков необходимо делать здесь, после округления.
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, paymentItems);

				// Local when the caller asked for it or when this terminal is the main cash;
				// remote otherwise.
				if (isLocalPayment)
				{
					Log.Info(string.Format("Local payment of order {0} is possible.", order.ToLogString()));
					try
					{
						// The lock's objects are passed on so the payment can run on the order
						// that is already locked.
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashRegister, chequeAdditionalInfo, orderLock.LockedObjects, PluginCallerDeterminator.Instance);
					}
					catch (FaultException<CashServerMainCash.RemotePaymentFailure> e)
					{
						// Fault details from the payment are turned into a
						// PaymentActionFailedException with the remote reason and message.
						throw CreatePaymentExceptionWithDetails(e);
					}
					Log.Info(string.Format("Local payment of order {0} completed.", order.ToLogString()));
				}
			}

			// Runs outside the using block, so the local lock is released before the main cash
			// tries to lock the order itself.
			if (!isLocalPayment)
			{
				// Пробуем на MainCash оплатить
				Log.Info(string.Format("Remote payment of order {0} is possible.", order.ToLogString()));
				
				try
				{
					// Only ids cross to the main cash; a null payment type is sent as Guid.Empty.
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, (paymentType == null) ? Guid.Empty : paymentType.Id, sum, askCashRegister, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
				}
				catch (CashServerServices.Exceptions.FrontConnectionException e)
				{
					Log.Error(string.Format("Remote payment of order {0} failed. {1}", order.ToLogString(), e.Message));
					// A lost connection to the main cash becomes a payment failure carrying only
					// the connection error text.
					throw new PaymentActionFailedException(e.Message);
				}
				catch (FaultException<CashServerMainCash.RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}
				Log.Info(string.Format("Remote payment of order {0} completed.", order.ToLogString()));

				// Не проверяем, пробился ли чек, т.к. пробитие фискального чека является асинхронным процессом
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_PayOrder // a repeat: OperationServiceInternal.PayOrder is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		/// <summary>
		/// Plain payment: a null payment type and a zero sum mean no pay-out on user.
		/// </summary>
		private void PayOrder(CashServer.IUser user,
								CashServerOrders.IBaseOrderEntity order,
								bool isPaymentLocal,
								ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_PrintFiscalChequeBeforePaymentOrder // a repeat: OperationServiceInternal.PrintFiscalChequeBeforePaymentOrder is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		/// <summary>
		/// Same flow as PayOrderAndPayOutOnUser, but prints the fiscal cheque before payment
		/// instead of paying; no payment type check is done.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(CashServer.IUser user,
														 CashServerOrders.IBaseOrderEntity order,
														 bool isPaymentLocal,
														 ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			// Ручная загрузка заказа в текущую сессию, загруженного в другой сессии плагином (не в ApiService).
			order = Services.FrontEntities.Get<CashServerOrders.IBaseOrderEntity>(order.Id);

			// Нужно ли спрашивать кассира о кассе для пробития фискального чека и выбора типа фискального платежа, когда оплата открывает кассовые менеджеры.
			var askCashRegister = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

			// Я главная касса?
			var isMainCash = CashServerServices.ServiceFactory.Instance.MainCash.IsMainCash;
			// Оплата локальная в контексте способа проведения?
			var isLocalPayment = isPaymentLocal || isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// Проверяем доступность на запись объекта, и выставляем локальную ссылку на него, чтобы не ловить exception ниже в using statement
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);

				// Checks that the order allows printing a fiscal cheque before payment; this runs
				// before prices are calculated.
				EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);

				EditSessionWriter.CheckOrderTypeFilledIfRequired((CashServer.Orders.IBaseOrder)order, CashServer.OrderTypeFillRequirements.Delivery);

				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var paymentItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				// В случае учёта в этом калькуляторе округления, проверку
				// "бесплатных" чеков необходимо делать здесь, после округления.
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, paymentItems);

				if (isLocalPayment)
				{
					Log.Info(string.Format("Local print fiscal cheque before payment for order {0} is possible.", order.ToLogString()));
					try
					{
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, askCashRegister, chequeAdditionalInfo, orderLock.LockedObjects, PluginCallerDeterminator.Instance);
					}
					catch (FaultException<CashServerMainCash.RemotePaymentFailure> e)
					{
						throw CreatePaymentExceptionWithDetails(e);
					}
					Log.Info(string.Format("Local print fiscal cheque before payment for order {0} completed.", order.ToLogString()));
				}
			}

			if (!isLocalPayment)
			{
				// Пробуем на MainCash оплатить
				Log.Info(string.Format("Remote print fiscal cheque before payment for order {0} is possible.", order.ToLogString()));

				try
				{
					// The remote print returns without waiting for the cheque; see the note at the
					// end of the block.
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, askCashRegister, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
				}
				catch (CashServerServices.Exceptions.FrontConnectionException e)
				{
					Log.Error(string.Format("Remote print fiscal cheque before payment for order {0} failed. {1}", order.ToLogString(), e.Message));
					throw new PaymentActionFailedException(e.Message);
				}
				catch (FaultException<CashServerMainCash.RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}
				Log.Info(string.Format("Remote print fiscal cheque before payment for order {0} completed.", order.ToLogString()));

				// Не проверяем, пробился ли чек, т.к. пробитие фискального чека является асинхронным процессом
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_StornoOrder // a repeat: OperationServiceInternal.StornoOrder is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		/// <summary>
		/// Reverses a closed order and returns the new order built from it. Checks run in order
		/// from cheapest to those that touch the cash register; the first one that fails throws
		/// with its own RemotePaymentState.
		/// </summary>
		private CashServerOrders.IBaseOrderEntity StornoOrder(CashServer.IUser user, CashServerOrders.IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info(string.Format("Storno of order {0} started.", order.ToLogString()));

			// Refused up front when the cash register cannot storno, before permissions or locks
			// are checked.
			if (!Services.CashRegister.IsStornoSupported)
				throw CreateStornoException(order, CashServerServices.RemotePaymentState.StornoNotSupported);

			// Проверяем права пользователя на сторнирование закрытого заказа
			EditSessionWriter.CheckPermission(user,
											  "Access denied. User must have {0} permission to storno order.",
											  Brarovo.Data.Permission.CAN_STORN_CLOSED_ORDERS);

			// Проверяем доступность на запись объекта
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);
				// The order lock's objects are added to lockedObjectsToken so the Storno call
				// below sees the order as locked by this operation.
				lockedObjectsToken = lockedObjectsToken.Concat(orderLock.LockedObjects);

				if (!CashServer.OrderStatusExtentions.IsClosedStatus(order.Status))
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.OrderIsNotClosed);

				if (order is CashServer.Deliveries.IDeliveryOrderEntity)
				{
					if (((CashServer.Deliveries.IDeliveryOrder)order).Delivery.Status == CashServer.DeliveryStatus.Removed)
						throw CreateStornoException(order, CashServerServices.RemotePaymentState.StornoOfRemovedDeliveryOrderNotSupported);
				}

				// The cafe session in which the order was closed must still be loadable; its cash
				// register is used for the storno cheque.
				var cafeSession = Services.FrontEntities.TryGet<CashServer.ICafeSession>(order.SessionId);
				if (cafeSession == null)
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.CannotLockCashRegisterCafeSession);

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.CannotStornoOrderClosedOnTerminal);

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.CannotStornoOrderNotOnCashRegister);

				// If any dish line already has storno events for its sale event, it was returned
				// before, and a second storno is refused.
				foreach (var item in order.Items.OfType<CashServerOrders.IDishOrderEntry>())
				{
					var stornoEvents = CashServerServices.ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(item.ItemSaleEventId)?.ToArray();
					if (stornoEvents != null && stornoEvents.Any())
					{
						Log.Warn(string.Format(
							"Item already returned - id: '{0}', itemSaleEventId: '{1}', dishName: '{2}', countReturnEvents: '{3}'",
							item.Id,
							item.ItemSaleEventId,
							item.Dish.Name,
							stornoEvents.Length));

						throw CreateStornoException(order, CashServerServices.RemotePaymentState.CancellingBillNotSupported);
					}
				}

				CashServer.IPaymentItem notSilentPaymentItem;
				try
				{
					// Only "silent" payments can be reversed here. Resolving a payment's
					// processing type may throw when the payment system is missing, which is
					// reported as PaySystemNotFound.
					notSilentPaymentItem = order.Payments.FirstOrDefault(p => !p.Type.PaymentProcessingType.IsSilent());
				}
				catch (BrarovoException e)
				{
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.PaySystemNotFound, null, e);
				}
				if (notSilentPaymentItem != null)
					throw CreateStornoException(order, CashServerServices.RemotePaymentState.PaymentProcessorFailed,
						String.Format("Storno of order {0} failed. Cannot unprocess not “silent” payment item {1} of payment type {2}.",
							order.ToLogString(), notSilentPaymentItem.Id, notSilentPaymentItem.Type.Id));

				// The session in use must be the current session of that cash register; if the
				// register has moved to a new session, storno is refused.
				using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					if (cafeSessionUsage == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
						throw CreateStornoException(order, CashServerServices.RemotePaymentState.CannotLockCashRegisterCafeSession);

					if (cafeSession == null)
						throw new InvalidOperationException(
							String.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", cafeSession.CashRegister.Id));

					// Storno needs every cafe session to be open, not only the one in use.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
						throw CreateStornoException(order, CashServerServices.RemotePaymentState.NotAllCafeSessionsOpen);

					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					// Each cheque extra (phone, e-mail, settlement place) is accepted only when
					// the session's cash register supports it.
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported())
							throw CreateStornoException(order, CashServerServices.RemotePaymentState.NotSupportedPhoneNumberInCheque);
						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported())
							throw CreateStornoException(order, CashServerServices.RemotePaymentState.NotSupportedEmailInCheque);
						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported())
							throw CreateStornoException(order, CashServerServices.RemotePaymentState.NotSupportedSettlementPlaceInCheque);
					}

					CashServer.ICashDrawer cashDrawer = null;
					// A cash drawer is needed only when drawer mapping is on and some payment is
					// local for this register's processing type; otherwise null is passed on.
					if (order.GetPaymentItems().Any(item => item.Type.ProcessingType.IsLocalForCashRegister(cafeSession.CashRegister.ProcessingType)) &&
						Services.CashDrawers.UseCashDrawersMapping)
					{
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (cashDrawerHolder == null)
							throw CreateStornoException(order, CashServerServices.RemotePaymentState.NoCashDrawerAssigned);
						cashDrawer = cashDrawerHolder.CashDrawer;
					}

					// Money returned is the sum of money transactions minus change entries.
					// Example: cash 1000 plus change -200 gives 1000, since the change row is
					// excluded.
					var repayTotalSum = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(transaction => transaction.Type.IsMoney())
						.Where(transaction => !transaction.Type.IsChange())
						.Sum(transaction => transaction.Sum);

					bool isPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;
					// The repayment check is skipped when the order was closed during shutdown or
					// its payment failed on a cash register.
					if (!(order.IsShutdownOnClosing || isPaymentFailed))
					{
						//Пробит чек на возврат доплаты в текущей сессии. Продолжать сторнирование не имеет смысла,
						//так как чека на сторнирование скорее всего не пробьется. Возвращать доплату дважды, мы не хотим.
						var checkRepaymentFit = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, repayTotalSum);
						// A non-null result is a message saying the drawer cannot cover the
						// repayment.
						if (checkRepaymentFit != null)
						{
							Log.Warn(checkRepaymentFit);
							throw CreateStornoException(order, CashServerServices.RemotePaymentState.RemainingAmountExceedsExpectedValue);
						}
					}

					int number;
					try
					{
						// Delivery orders keep their number; other orders get the next number from
						// the main cash, which needs a connection.
						number = order is CashServer.Deliveries.IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (CashServerServices.Exceptions.FrontConnectionException)
					{
						Log.Warn(String.Format("Cannot get number for clone storned order {0}.", order.ToLogString()));
						throw CreateStornoException(order, CashServerServices.RemotePaymentState.GetNextOrderNumberFailed);
					}

					var builder = order.CreateBuilder();
					// The same builder is passed to Storno below, so both work on one copy of the
					// order contents.
					var newOrder = Services.Orders.CreateNewOrderBasedOn(builder, number, out _);

					// Проверяем доступность на запись объекта
					using (var newOrderLock = GetLockSilent(newOrder.ToBaseOrder()))
					{
						CheckLock(newOrderLock);
						// The new order's lock objects are added too, so Storno is allowed to
						// write both orders.
						lockedObjectsToken = lockedObjectsToken.Concat(newOrderLock.LockedObjects);

						try
						{
							CashServerServices.ServiceFactory.Instance.Orders.Storno(
								builder,
								cafeSession,
								Services.DataFactory.CreateAuthData(user),
								newOrder,
								cashDrawer,
								lockedObjectsToken,
								null,
								false,
								true,
								false,
								chequeAdditionalInfo,
								false, false,
								user,
								PluginCallerDeterminator.Instance);
						}
						catch (BrarovoException e)
						{
							// Known exception types are mapped to their own reasons; any other
							// BrarovoException is reported as ProcessingOnCallerSideException.
							var reason = CashServerServices.RemotePaymentState.ProcessingOnCallerSideException;

							if (e is CashServerServices.Exceptions.PaymentProcessorActionCanceledException)
								reason = CashServerServices.RemotePaymentState.PaymentProcessorActionCanceled;
							else if (e is CashServerServices.Exceptions.PaymentProcessorActionFailedException)
								reason = CashServerServices.RemotePaymentState.PaymentProcessorActionFailed;
							else if (e is CashServerServices.Exceptions.BeforeDoChequeOperationException)
								reason = CashServerServices.RemotePaymentState.BeforeDoChequeOperationPluginException;
							else if (e is CashServerServices.Exceptions.ChequeTaskProcessorException)
								reason = CashServerServices.RemotePaymentState.ChequeTaskProcessorException;
							else if (e is CashServerServices.Exceptions.CashRegisterOperationException)
								reason = CashServerServices.RemotePaymentState.CashRegisterOperationException;

							throw CreateStornoException(order, reason, null, e);
						}
					}
					Log.Info(string.Format("Storno of order {0} completed.", order.ToLogString()));
					return newOrder.ToBaseOrder();
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreateStornoException // a repeat: OperationServiceInternal.CreateStornoException is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		/// <summary>
		/// Создает исключение PaymentActionFailedException.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="state">Ошибка в состоянии оплаты.</param>
		/// <param name="logMessage">Сообщение в журнале, если не указано, то будет сгенерировано автоматически.</param>
		/// <param name="e">Исключение вызвавшее ошибку оплаты.</param>
		/// <returns>Исключение PaymentActionFailedException описывающее общую систему причин ошибки и причину в подробностях.</returns>
		private PaymentActionFailedException CreateStornoException(CashServerOrders.IBaseOrder order, CashServerServices.RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			// Writes the log entry and builds the exception; the caller throws it. With no inner
			// exception the message comes from the state, otherwise from e.Message.
			logMessage = logMessage ?? String.Format("Storno of order {0} failed.", order.ToLogString());

			string exceptionMessage, errorMessage;
			if (e == null)
			{
				errorMessage = CashServerServices.DebtServiceStateExtensions.GetErrorMessage(state);
				exceptionMessage = string.Format("{0} Reason: {1}.", logMessage, state);
				Log.Error(exceptionMessage);
			}
			else
			{
				errorMessage = e.Message;
				exceptionMessage = string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, errorMessage);
				Log.Error(exceptionMessage, e);
			}

			return new PaymentActionFailedException(exceptionMessage, state.ToPaymentActionFailedExceptionReason(), errorMessage);
		}
#endif

		/// <summary>
		/// Создает исключение PaymentActionFailedException с подробностями ошибки.
		/// </summary>
		/// <param name="e">Исключение, полученное от FrontHub.</param>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(FaultException<CashServerMainCash.RemotePaymentFailure> e)
		{
			// The fault carries the state as a number; it is cast back to RemotePaymentState to
			// get the reason.
			var state = (CashServerServices.RemotePaymentState)e.Detail.RemotePaymentState;
			var details = e.Detail.FailureDetails;
			// Remote details win; the state's standard text is used only when they are blank.
			var errorMessage = String.IsNullOrWhiteSpace(details) ? CashServerServices.DebtServiceStateExtensions.GetErrorMessage(state) : details;
			Log.Error(string.Format("{0} Reason: {1}. Details: {2}", e.Message, state, errorMessage));
			return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), errorMessage);
		}

#if REPEAT_OF_OperationServiceInternal_CheckCanEditOrder // a repeat: OperationServiceInternal.CheckCanEditOrder is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		/// <summary>
		/// Turns the permission check into a bool; any other exception still propagates.
		/// </summary>
		private static bool CheckCanEditOrder(CashServer.IUser user, CashServerOrders.IBaseOrder order)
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

#if REPEAT_OF_OperationServiceInternal_RegisterPaymentSystem // a repeat: OperationServiceInternal.RegisterPaymentSystem is built in OperationServiceInternal.StornoOrderAndCourierProviders.cs
		/// <summary>
		/// Makes sure an external payment system with this key exists on the server, then registers
		/// the processor locally. Disposing the result unregisters it.
		/// </summary>
		private IDisposable RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;

			var installedPaymentSystem = Services.ServerEntities.GetAllNotDeleted<CashServer.IPaymentSystem>().FirstOrDefault(t => t.Key == key);
			// Если платежная система уже создана, то убеждаемся, что она внешняя, иначе кидаем исключение
			if (installedPaymentSystem != null)
			{
				// An existing system with the same key that is not external cannot be taken over
				// by a plugin.
				if (!installedPaymentSystem.IsExternal)
					throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
			}
			else
			{
				// создаем новую внешнюю платежную систему в синхронном режиме
				try
				{
					// Synchronous call to the server; false means it was not registered or already
					// exists as non-external.
					if (!Brarovo.Data.ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
						throw new PaymentSystemRegistrationException(
							"Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
				}
				catch (Brarovo.Data.BrarovoServiceException e)
				{
					throw new PaymentSystemRegistrationException(e.Message);
				}
			}
			var paymentSystem = new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType());
			// Registering the same key twice in this process throws the PluginException built by
			// the factory.
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, paymentSystem, () => new PluginException("Payment system is already registered: " + key));
		}
#endif
	}
}
