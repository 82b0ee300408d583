/*
 * Implements paying an order, printing a fiscal cheque before payment and storno (reversal) of a
 * closed order, and turns every failure into a PaymentActionFailedException. Payment and cheque
 * printing follow one shape: run the before-payment hook, reload the order, lock it, validate it
 * and compute prices, discounts and taxes. The operation then runs either locally inside the lock,
 * or, after the lock is released, on the main cash by ids. Storno runs its checks under locks on
 * the order and the cafe session, builds a numbered clone, locks it and calls the storno service.
 * Storno appends every lock it takes to the shared lockedObjectsToken field, which the payment
 * paths pass to the before-payment hook.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;

using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Editors;
using ApiChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// A null paymentType means the order is paid without a chosen type, and the type checks
		/// below are skipped; remotely it is sent as Guid.Empty.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum,
			ApiChequeAdditionalInfo apiChequeAdditionalInfo) {
			// The hook receives the current lockedObjectsToken; a false result stops the payment
			// before any lock or check.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			Services.MainCash.CheckMainCashConnected();

			// Reloaded by id so the checks and calculations below use the entity as currently
			// stored, not the instance the caller passed.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var isAlwaysAsk = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
			// On the main cash the payment is always local, whatever the caller asked; elsewhere
			// the caller's flag decides.
			isPaymentLocal |= isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// Validation and local payment happen under this lock. The remote branch runs after
			// the using block, so the lock is already released when the main cash is called.
			using(var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);

				if(paymentType != null) {
					// A delivery order cannot be paid with an explicit payment type here; the
					// message points callers to PayOrder.
					if(order is IDeliveryOrder)
						throw new PaymentActionFailedException(
							"Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");

					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, isFromWeb: false);

					// Besides being valid for the order, the type must allow remote (waiter)
					// payment.
					if(!paymentType.IsPayOnWaiterAllowed())
						throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
				}

				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Payment);

				// Prices, then discounts applied to those prices, then taxes from both: each step
				// needs the results of the previous one.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				// ToList materializes the discounts so the tax calculation and the sum check below
				// get the same list.
				var appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscountItems);

				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, appliedDiscountItems, orderTaxes);

				if(isPaymentLocal) {
					Log.Info($"Local payment of order {order.ToLogString()} is possible.");
					try {
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, isAlwaysAsk, chequeAdditionalInfo, lockHolder.LockedObjects,
							PluginCallerDeterminator.Instance);
					} catch(OperationFaultException<RemotePaymentFailure> e) {
						// A structured fault from the payment service is rethrown with its state
						// and details.
						throw CreatePaymentExceptionWithDetails(e);
					}
					Log.Info($"Local payment of order {order.ToLogString()} completed.");
				}
			}

			if(!isPaymentLocal) {
				Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
				try {
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, isAlwaysAsk, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
				} catch(FrontConnectionException e) {
					Log.Error($"Remote payment of order {order.ToLogString()} failed. {e.Message}");
					throw new PaymentActionFailedException(e.Message);
				} catch(OperationFaultException<RemotePaymentFailure> e) {
					throw CreatePaymentExceptionWithDetails(e);
				}
				Log.Info($"Remote payment of order {order.ToLogString()} completed.");
			}
		}

		/// <summary>
		/// Pays with no payment type and a zero sum, relying on the null-type path of
		/// PayOrderAndPayOutOnUser.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ApiChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
		}

		/// <summary>
		/// Same flow as payment, but it checks that a fiscal cheque can be printed before payment
		/// and has no payment type or sum.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ApiChequeAdditionalInfo apiChequeAdditionalInfo) {
			if(!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var isAlwaysAsk = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
			isPaymentLocal |= isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			// Decided from the reloaded order before locking, and passed on so the later bill
			// print follows this decision.
			var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();

			using(var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Payment);

				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscountItems);

				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, appliedDiscountItems, orderTaxes);

				if(isPaymentLocal) {
					Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} is possible.");
					try {
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, isAlwaysAsk, chequeAdditionalInfo, lockHolder.LockedObjects,
							PluginCallerDeterminator.Instance);
					} catch(OperationFaultException<RemotePaymentFailure> e) {
						throw CreatePaymentExceptionWithDetails(e);
					} finally {
						// The bill is attempted in finally, so it runs whether the cheque print
						// succeeded or threw; that exception still propagates afterwards.
						PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
					}
					Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} completed.");
				}
			}

			if(!isPaymentLocal) {
				Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} is possible.");
				try {
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, isAlwaysAsk, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
				} catch(FrontConnectionException e) {
					Log.Error($"Remote print fiscal cheque before payment for order {order.ToLogString()} failed. {e.Message}");
					throw new PaymentActionFailedException(e.Message);
				} catch(OperationFaultException<RemotePaymentFailure> e) {
					throw CreatePaymentExceptionWithDetails(e);
				} finally {
					// Same as the local branch, but outside the order lock.
					PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
				}
				Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} completed.");
			}
		}

		/// <summary>
		/// Reloads the order by id so the status check sees its state after the cheque operation;
		/// prints only when requested and the status is not None.
		/// </summary>
		private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill) {
			if(user == null)
				throw new ArgumentNullException(nameof(user));

			IBaseOrderEntity order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);

			if(needPrintBill && order.Status != OrderStatus.None)
				PrintManager.Instance.PrintBill(order, user, false, true);
		}

		/// <summary>
		/// Returns the new storno order built from a clone of the original; every rejection is
		/// thrown through CreateStornoException with a specific RemotePaymentState.
		/// </summary>
		private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ApiChequeAdditionalInfo apiChequeAdditionalInfo) {
			/* 
		 * Сторно стартует с проверок.
		 */
			Log.Info($"Storno of order {order.ToLogString()} started.");

			if(!Services.CashRegister.IsStornoSupported)
				throw CreateStornoException(order, RemotePaymentState.CashRegisterStornoNotSupported);

			Services.MainCash.CheckMainCashConnected();

			// Only users with the permission to storno closed orders may continue.
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using(var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				// The order locks are appended to the shared token so the storno call below
				// receives them.
				lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

				if(!order.Status.IsClosedStatus())
					throw CreateStornoException(order, RemotePaymentState.OrderIsNotClosed);

				if(order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == DeliveryStatus.Written_off)
					throw CreateStornoException(order, RemotePaymentState.DeliveryIsWrittenOff);

				var session = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if(session == null)
					throw CreateStornoException(order, RemotePaymentState.SessionClosed);

				// A false result is reported as the order having already been storned.
				if(!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
					throw CreateStornoException(order, RemotePaymentState.OrderIsAlreadyStorned);

				if(!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
					throw CreateStornoException(order, RemotePaymentState.DeliveryInProcess);

				// У исходного заказа могут существовать блюда с уже существующими для них связью на возврат. В этом случае недопустимо производить сторно
				// заказа повторно, дабы избежать возможного возврата на потребительский счет гостю больше положенного.
				foreach(var dishOrderEntry in order.Items.OfType<IDishOrderEntry>()) {
					// Any non-empty result means the item already has a return event, so a second
					// storno could refund the guest twice.
					var storned = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(dishOrderEntry.ItemSaleEventId)?.ToArray();
					if(storned != null && storned.Any()) {
						Log.Warn($"Item already returned - id: '{dishOrderEntry.Id}', itemSaleEventId: '{dishOrderEntry.ItemSaleEventId}', dishName: '{dishOrderEntry.Dish.Name}', countReturnEvents: '{storned.Length}'");
						throw CreateStornoException(order, RemotePaymentState.OrderReturnFromCustomerNotApproved);
					}
				}

				IPaymentItem extPayment;
				try {
					// Looks for a processed payment that is not external and cannot be undone
					// silently; CanPaySilently may throw, which is mapped to the non-stornable
					// multipayment state.
					extPayment = order.Payments.FirstOrDefault(
						i => !i.IsProcessedExternally && i.Status == PaymentItemStatus.Processed && !i.CanPaySilently(order));
				} catch(BrarovoException e) {
					throw CreateStornoException(order, RemotePaymentState.OrderIsNotStornableMultipayment, null, e);
				}
				if(extPayment != null)
					throw CreateStornoException(order, RemotePaymentState.NonSilentPaymentIsUnprocessed,
						$"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {extPayment.Id} of payment type {extPayment.Type.Id}.");

				// Holds the session of the order's cash register in use; a null result or a
				// session that is no longer the current one for that register means it was closed.
				using(var cafeSessionUsing = Services.CafeSessions.TryUseCafeSession(session.CashRegister)) {
					if(cafeSessionUsing == null || session != Services.CafeSessions[session.CashRegister])
						throw CreateStornoException(order, RemotePaymentState.SessionClosed);

					if(session == null)
						throw new InvalidOperationException($"Cafe session for cash register {session.CashRegister.Id} doesn't exist despite of successful blocking.");

					// у всех сессий должен быть OpenTime, нельзя стонировать во время пересчета, поскольку не будет печатать время открытия всех сессий в чек.
					if(!Services.CafeSessions.IsAllCafeSessionsOpen)
						throw CreateStornoException(order, RemotePaymentState.CashRegisterSessionsOpenTimeAreEmpty);

					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					// Each filled contact field (phone, email, settlement place) must be supported
					// by the session's cash register.
					if(chequeAdditionalInfo != null) {
						if(!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !session.CashRegister.IsSmsSendingSupported())
							throw CreateStornoException(order, RemotePaymentState.SmsNotAllowed);

						if(!chequeAdditionalInfo.Email.IsNullOrEmpty() && !session.CashRegister.IsEmailSendingSupported())
							throw CreateStornoException(order, RemotePaymentState.EmailNotAllowed);

						if(!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !session.CashRegister.IsSettlementPlaceSupported())
							throw CreateStornoException(order, RemotePaymentState.SettlementPlaceNotAllowed);
					}

					ICashDrawer cashDrawer = null;

					// A cash drawer is needed only when some payment type opens the drawer and
					// drawer mapping is on; otherwise null is passed to the storno call.
					if(order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay) && Services.CashDrawers.UseCashDrawersMapping) {
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(session.CashRegister, user);
						if(cashDrawerHolder == null)
							throw CreateStornoException(order, RemotePaymentState.NoCashDrawers);
						cashDrawer = cashDrawerHolder.CashDrawer;
					}

					// Фильтруем все транзакции, которые не связаны со скидками.
					var sum = order.CloseInfo.GetPaymentTransactions(order.Id).Where(t => !t.IsFiscalizedExternally)
						.Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction))
						// Фильтруем только наличные и просящие необходимость печати кассового чека.
						.Where(t => t.PaymentType.PrintCheque && t.Type == TransactionType.CASH).Sum(t => t.Sum);
					// Guid.Empty means no cash register recorded a failed payment for this order.
					bool cashRegisterIdPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;
					// The repayment check is skipped for orders shut down on closing or with a
					// failed register payment; a non-null reason means too little cash to return.
					if(!order.IsShutdownOnClosing && !cashRegisterIdPaymentFailed) {
						var reason = Services.Orders.CheckAvailableRepaymentSum(session, cashDrawer, sum);
						if(reason != null) {
							Log.Warn(reason);
							throw CreateStornoException(order, RemotePaymentState.NoPaidCashForStorn);
						}
					}

					/*
				 * Дальше начинается само стонирование.
				 * 
				 * Начинаем со сборки клона заказа, с которым необходимо провести сторно.
				 */

					int newOrderNumber;
					try {
						// Delivery orders keep their own number; others take the next number from
						// the main cash, and a connection failure becomes MainCashUnavailable.
						newOrderNumber = order is IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					} catch(FrontConnectionException) {
						Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
						throw CreateStornoException(order, RemotePaymentState.MainCashUnavailable);
					}

					IBaseOrderBuilder originalOrderBuilder = order.CreateBuilder();
					Dictionary<Guid, Guid> newCoursesIdMappings;
					// Builds the storno order from a builder of the original with the new number;
					// the call also returns course id mappings.
					IBaseOrderBuilder stornoOrderBuilder = Services.Orders.CreateNewOrderBasedOn(originalOrderBuilder, newOrderNumber, out newCoursesIdMappings);

					// The clone is locked too and its locks added to the token before the storno
					// call.
					using(var lockHolderStornoOrder = GetLockSilent(stornoOrderBuilder.ToBaseOrder())) {
						CheckLock(lockHolderStornoOrder);
						lockedObjectsToken = lockedObjectsToken.Concat(lockHolderStornoOrder.LockedObjects);

						/*
					 * Проверок в рамках сторно и создания клона уже не осталось, поэтому дальше начинается процедура съима денег со счета гостя и сторно 
					 * самого заказа.
					 * 
					 * Весь сторно тут.
					 */

						try {
							// Clears the money from the guest's account and reverses the original
							// order as one call. Its failures are mapped to a specific
							// RemotePaymentState below. Any other BrarovoException falls back to
							// StornoGenericError.
							ServiceFactory.Instance.Orders.Storno(originalOrderBuilder, session, Services.DataFactory.CreateAuthData(user),
								stornoOrderBuilder, cashDrawer, lockedObjectsToken, chequeAdditionalInfo: chequeAdditionalInfo, pluginCaller: PluginCallerDeterminator.Instance);
						} catch(BrarovoException e) {
							RemotePaymentState state;
							// The first matching exception type picks the state; any other
							// BrarovoException becomes StornoGenericError, and the original
							// exception is kept as details.
							switch(e) {
								case PaymentProcessorActionCanceledException _:
									state = RemotePaymentState.StornoWasCancelledByUser;
									break;
								case PaymentProcessorActionFailedException _:
									state = RemotePaymentState.StornoPaymentProcessorFailed;
									break;
								case BeforeDoChequeOperationException _:
									state = RemotePaymentState.StornoPaymentPluginFailed;
									break;
								case ChequeTaskProcessorException _:
									state = RemotePaymentState.StornoPaymentFiscalError;
									break;
								case CashRegisterOperationException _:
									state = RemotePaymentState.StornoPaymentCashRegisterFailed;
									break;
								default:
									state = RemotePaymentState.StornoGenericError;
									break;
							}
							throw CreateStornoException(order, state, null, e);
						}
					}

					Log.Info($"Storno of order {order.ToLogString()} completed.");

					// The order is built from the same builder that the storno call received.
					return stornoOrderBuilder.ToBaseOrder();
				}
			} // Тут освобождается LockInfo заказа, к которому было применено сторно
		}

		/// <summary>
		/// Returns the exception without throwing it; callers throw. Without an inner exception the
		/// details are the state's own message, otherwise the exception message, and both are
		/// logged.
		/// </summary>
		private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state,
			string logMessage = null, Exception e = null) {
			if(logMessage == null) {
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}

			string details, message;
			if(e == null) {
				details = state.GetErrorMessage();
				message = $"{logMessage} Reason: {state}.";
				Log.Error(message);
			} else {
				details = e.Message;
				message = $"{logMessage} Reason: {state}. Details: {details}";
				Log.Error(message, e);
			}
			return new PaymentActionFailedException(message, state.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// The fault detail's numeric state is cast to RemotePaymentState; blank failure details
		/// fall back to the state's message.
		/// </summary>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
		{
			var state = (RemotePaymentState)e.Detail.RemotePaymentState;
			string details = e.Detail.FailureDetails;
			string description = details.IsNullOrWhiteSpace() ? state.GetErrorMessage() : details;

			Log.Error($"{e.Message} Reason: {state}. Details: {description}");
			return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), description);
		}

		/// <summary>
		/// Only a PermissionDeniedException turns into false; any other exception from the check
		/// propagates.
		/// </summary>
		private static bool CheckCanEditOrder(IUser user, IBaseOrder order) {
			try {
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
			} catch(PermissionDeniedException) {
				return false;
			}

			return true;
		}
	}
}
