/*
 * Reverses (stornos) closed orders from the order screen, finds an active session for a past
 * order, and deletes reserves under a lock. StornoOrder collects what the reversal needs:
 * confirmations, refund tags, a cash drawer, permission, cheque delivery details and the
 * cancellation choice. It takes these from dialogs, or in fast-cancel mode from the caller's
 * OrderCancelInfo, and returns a failed result as soon as one is refused or missing. It then
 * settles the courier debt, runs the reversal under a progress bar, and takes the debt change back
 * if the reversal fails. HasPaymentsToStornoOnCashRegister decides whether the cheque-related
 * steps apply. ChangeCourierDebtIfNeedAndGetSumOfPayIn both applies and reverts the debt change,
 * depending on its last argument.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;

#endregion

namespace IxteMex.Controllers
{
	internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
	{
		/// <summary>
		/// Returns failedStornoResult (two failed locks and no agent result) whenever the user
		/// cancels a step or fast-cancel data lacks an answer. Null order, session or token,
		/// inconsistent fast-cancel data and authData misuse throw argument exceptions. Exceptions
		/// from the reversal itself are logged and shown in a message box rather than rethrown.
		/// </summary>
		public StornoResult StornoOrder(IClosedOrderInfoModel order, ICafeSession cafeSession, bool showConfirmation, bool needNavigateToOrderEdit, bool isPaymentTypeFastReplacement, bool needCancelBill, bool needHideOnCashRegister, ILockedObjectsToken token, out ChequeAdditionalInfo chequeAdditionalInfo, bool showCollectChequeAdditionalInfo = false, OrganizationDetailsInfo organizationDetails = null, OrderCancelInfo orderCancelInfo = null, IAuthData authData = null, bool isReturnPayment = false)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			// Fast cancel means the caller supplied orderCancelInfo. Each answer normally asked in
			// a dialog is then taken from the ReturnPaymentInfo of this session, and a missing
			// answer fails the call instead of prompting.
			bool fastCancel = false;
			ReturnPaymentInfo returnPaymentInfo = null;
			if (orderCancelInfo != null)
			{
				if (orderCancelInfo.ReturnPaymentInfos == null)
				{
					throw new ArgumentException("ReturnPaymentInfos must be not null.");
				}

				// Only the first entry whose CafeSession.Id equals this session's Id is used; if
				// no entry matches, the call throws.
				returnPaymentInfo = orderCancelInfo.ReturnPaymentInfos.FirstOrDefault(x => x.CafeSession.Id.Equals(cafeSession.Id));
				if (returnPaymentInfo == null)
				{
					throw new ArgumentException("returnPaymentInfo must be not null.");
				}

				fastCancel = true;
			}

			chequeAdditionalInfo = null;
			// Failed locks are the starting values, so every early return and the final null check
			// share one failed shape.
			var failedStornoResult = new StornoResult(LockableExtensions.GetFailedLock<IBaseOrderBuilder>(), LockableExtensions.GetFailedLock<IBaseOrderBuilder>(), null);
			var stornedOrder = LockableExtensions.GetFailedLock<IBaseOrderBuilder>();
			var newOrder = LockableExtensions.GetFailedLock<IBaseOrderBuilder>();
			AgentPostResult agentPostResult = null;
			// Fast payment-type replacement skips both the courier debt adjustment (needSaveOrder
			// is false, so the helper returns 0) and the final refresh of the order models.
			bool updateChildrenOrderAfterStorno = !isPaymentTypeFastReplacement;

			// When the order carries a VAT invoice or detailed invoice parameters, the generic
			// cheque confirmation is dropped. The invoice prompts below ask instead, but only
			// while an e-invoice license is active.
			showConfirmation = showConfirmation && order.BaseOrder.VatInvoiceInfo == null && order.BaseOrder.DetailedVatInvoiceParameters == null;

			List<FiscalTag> fiscalTags = null;

			try
			{
				if (showConfirmation && !OperationsController.MessageBox.ShowOkCancel(OrderScreenLocalResources.WantToReturnCheque, CommonUILocalResources.Warning))
				{
					return failedStornoResult;
				}

				// Webkassa registers need refund cheque details from the user when the order has
				// fiscal payments. Closing the form without a value aborts; otherwise the details
				// become fiscal tags passed to the reversal.
				if (cafeSession.CashRegister.IsOfdVersionWebkassa && order.HasFiscalPayments)
				{
					var kzRefundChequeInfo = ViewManager.ShowKzRefundForm();
					if (!kzRefundChequeInfo.HasValue)
					{
						return failedStornoResult;
					}

					fiscalTags = kzRefundChequeInfo.Value.ToFiscalTags();
				}

				if (OperationsController.Services.License.IsItalianEInvoiceActive() || OperationsController.Services.License.IsBulgarianEInvoiceActive() || OperationsController.Services.License.IsSpanishEInvoiceActive())
				{
					if (order.BaseOrder.VatInvoiceInfo != null)
					{
						if (!OperationsController.MessageBox.ShowOkCancel(OrderScreenLocalResources.WantToStornoInvoice, CommonUILocalResources.Warning))
						{
							return failedStornoResult;
						}
					}
					if (order.BaseOrder.DetailedVatInvoiceParameters != null)
					{
						// One detailed invoice parameter gives the singular prompt; two or more
						// give the plural one.
						var messageText = order.BaseOrder.DetailedVatInvoiceParameters.Count == 1 ? OrderScreenLocalResources.WantToStornoInvoice : OrderScreenLocalResources.WantToStornoInvoices;
						if (!OperationsController.MessageBox.ShowOkCancel(messageText, CommonUILocalResources.Warning))
						{
							return failedStornoResult;
						}
					}
				}

				ICashDrawer externalCashDrawer = null;

				// A drawer is chosen only if some payment type opens the drawer on pay and drawer
				// mapping is on; otherwise externalCashDrawer stays null.
				if (order.BaseOrder.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay))
				{
					// Выбираем ящик мапящийся на кассу, только если есть выплаты с ящик открывающий типом оплаты.
					if (OperationsController.Services.CashDrawers.UseCashDrawersMapping)
					{
						if (fastCancel)
						{
							if (returnPaymentInfo.ExternalCashDrawer == null)
							{
								return failedStornoResult;
							}

							externalCashDrawer = returnPaymentInfo.ExternalCashDrawer;
						}
						else
						{
							// The user picks among the drawers linked to this register and the
							// current user; cancelling the choice aborts.
							var chosenCashDrawer = ViewManager.ChooseCashDrawer(OperationsController.Services.CashDrawers.GetLinkedCashDrawers(cafeSession.CashRegister, OperationsController.Services.CurrentUser.ActiveSession.User), cafeSession.CashRegister);

							if (chosenCashDrawer == null)
							{
								return failedStornoResult;
							}

							externalCashDrawer = chosenCashDrawer.CashDrawer;
						}
					}
				}

				// Fast cancel requires the caller to have authorized already. The normal path must
				// not receive authData and asks for the storno permission itself, and a cancelled
				// check aborts.
				if (fastCancel)
				{
					if (authData == null)
					{
						throw new ArgumentNullException("authData");
					}
				}
				else
				{
					if (authData != null)
					{
						throw new ArgumentException("authData must not be specified for storno without fast cancel.");
					}

					authData = MessageBox.ShowCheckPermission(Permission.CAN_STORN_CLOSED_ORDERS, true);
					if (authData == null)
					{
						return failedStornoResult;
					}
				}

				// Edit rights tied to a client card are checked here, and a refusal aborts.
				if (!CheckClientCardBoundOrderEditPermissions(order.BaseOrder, true))
				{
					return failedStornoResult;
				}

				// Cheque delivery details are collected only when all of these hold: the register
				// can fiscalize or send cheques, the section does not just print them, the
				// operation is not hidden from the register, and there are payments for the
				// register to reverse.
				if ((cafeSession.CashRegister.IsOfdSupported || cafeSession.CashRegister.IsChequeSendingSupported()) &&
				    (order.BaseOrder.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT) &&
				    !needHideOnCashRegister &&
				    HasPaymentsToStornoOnCashRegister(order.BaseOrder, showCollectChequeAdditionalInfo))
				{
					if (fastCancel)
					{
						if (returnPaymentInfo.ChequeAdditionalInfo == null)
						{
							return failedStornoResult;
						}

						chequeAdditionalInfo = returnPaymentInfo.ChequeAdditionalInfo;
					}
					else
					{
						// The popup is prefilled with the section's receive type, the section's
						// default e-mail and the order's existing cheque details. The last
						// argument tells it whether the register is virtual.
						chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(
							order.BaseOrder.RestaurantSection.ChequeReceiveType,
							order.BaseOrder.RestaurantSection.ChequeReceiveDefaultEmail,
							order.BaseOrder.GetChequeAdditionalInfo(),
							cafeSession.CashRegister.IsVirtual());

						if (chequeAdditionalInfo == null)
						{
							return failedStornoResult;
						}
					}
				}

				// With fast cancel, the caller has already decided. Otherwise the chooser is
				// offered only when the register supports cancellation and has payments to
				// reverse.
				bool isCancellation = fastCancel
					? returnPaymentInfo.IsCancellation
					: !needHideOnCashRegister && cafeSession.CashRegister.IsCancellationSupported() &&
					  HasPaymentsToStornoOnCashRegister(order.BaseOrder, false) && ViewManager.ShowIsCancellationChooser(cafeSession);

				// The courier debt is settled before the reversal runs, so the amount returned
				// here is kept to undo it if the reversal throws or yields no result.
				decimal changeCourierSum = this.ChangeCourierDebtIfNeedAndGetSumOfPayIn(order, cafeSession, token, updateChildrenOrderAfterStorno);
				// Exceptions from here on are caught below. The courier debt is restored, and the
				// error is logged and shown rather than rethrown.
				try
				{
					// The subject carries progress text from the reversal (messages.OnNext) to the
					// progress bar and is disposed when the block ends.
					using (var messages = new Subject<string>())
					{
						// An out parameter cannot be captured by a lambda in C#, so its value is
						// copied to a local first.
						var chequeAdditionalInfoCopy = chequeAdditionalInfo;
						var r = ViewManager.ExecuteWithProgressBar(() =>
						{
							return order.Storno(
								cafeSession,
								authData,
								token,
								externalCashDrawer,
								isPaymentTypeFastReplacement,
								needCancelBill,
								needHideOnCashRegister,
								chequeAdditionalInfoCopy,
								fiscalTags,
								isCancellation,
								fastCancel,
								CurrentUser,
								ViewManager.CallerDeterminator,
								true,
								messages.OnNext,
								organizationDetails,
								isReturnPayment);
						},
							CashPageLocalResources.StorningOrder,
							messages);

						// A null result, or a missing reversed or new order, counts as failure. A
						// non-zero debt change is then reverted by calling the helper again with
						// that sum as a pay-out.
						if (r == null || r.StornedOrder == null || r.NewOrder == null)
						{
							if (changeCourierSum != 0)
							{
								this.ChangeCourierDebtIfNeedAndGetSumOfPayIn(order, cafeSession, token, updateChildrenOrderAfterStorno, changeCourierSum);
							}
							return failedStornoResult;
						}

						stornedOrder = r.StornedOrder;
						newOrder = r.NewOrder;
						agentPostResult = r.Result;
					}

					// Uses the reversed order's locked objects, so it runs only after a successful
					// reversal.
					StornoDetailedVatInvoicesIfNeedAndSave(order, stornedOrder.Target, cafeSession, stornedOrder.LockedObjects);

					if (needNavigateToOrderEdit)
					{
						// Delivery orders open in the delivery editor together with their
						// customer. Other orders open in the order editor, but only if the user
						// has edit rights on the new order.
						var deliveryOrder = newOrder.Target.ToBaseOrder() as IDeliveryOrderEntity;
						if (deliveryOrder != null)
						{
							ViewManager.NavigateToDeliveryEdit(deliveryOrder, deliveryOrder.Delivery.GetCustomer(), false, newOrder.LockedObjects, fastCancel, orderCancelInfo);
						}
						else
						{
							var result = Services.Orders.HasEditPermissions(newOrder.Target, CurrentUser) &&
										 ViewManager.NavigateToOrderEditIfPossible(newOrder.Target, true, false, newOrder.LockedObjects, fastCancel, orderCancelInfo);

							//publish after storno order on customer display
							if (result && Routine == Brarovo.CashServer.Services.Core.CashServerRoutine.FastFood)
							{
								var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(newOrder.Target);
								var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(newOrder.Target, orderPrices).ToList();
								var taxResult = Services.PriceList.CalculateOrGetFixedTaxInfos(newOrder.Target, orderPrices, discounts);
								// The display total is the order sum without excluded VAT plus the
								// excluded tax, both computed from the same prices and discounts.
								var sum = Services.Orders.GetResultSumWithoutExcludedVat(newOrder.Target, discounts, orderPrices) + Services.Orders.GetExcludedTaxSumForOrder(newOrder.Target, orderPrices, taxResult, true);

								Services.LocalDevices.CustomerDisplay.ShowOrderStorno(sum);
							}

							if (!result)
							{
								// If the order editor did not open, the user is sent back to the
								// closed orders list.
								ViewManager.NavigateToClosedOrders(true);
							}
						}
					}

					Services.PaymentActions.CheckEncashmentSumReached(ViewManager.CallerDeterminator);
				}
				catch (Exception e)
				{
					// changeCourierSum is passed as the pay-out amount, so a pay-in made before
					// the reversal is taken back.
					this.ChangeCourierDebtIfNeedAndGetSumOfPayIn(order, cafeSession, token, updateChildrenOrderAfterStorno, changeCourierSum);

					Log.Error("Failed to storno order " + order.BaseOrder.ToLogString() + ".", e);

					MessageBox.ShowOk(e.Message, CashPageLocalResources.OrderStornFailedWindowTitle);
				}
			}
			finally
			{
				// Unless this was a fast payment-type replacement, the order models are refreshed
				// on every exit, including early returns and errors.
				if (updateChildrenOrderAfterStorno)
				{
					ModelFactory.UpdateOrders();
				}
			}

			if (stornedOrder == null || newOrder == null)
			{
				return failedStornoResult;
			}

			return new StornoResult(stornedOrder, newOrder, agentPostResult);
		}

		/// <summary>
		/// When needSaveOrder is false this does nothing and returns 0. With sumOfPayOut 0 it pays
		/// in the courier's debt: a debt of 150 becomes a pay-in of -150, which is added to the
		/// delivery's CourierDebtSum, and 150 is returned. A non-zero sumOfPayOut instead pays that
		/// amount out and adds it back to the debt. On any failure an error message is queued and 0
		/// is returned.
		/// </summary>
		private decimal ChangeCourierDebtIfNeedAndGetSumOfPayIn(IClosedOrderInfoModel order, ICafeSession cafeSession, ILockedObjectsToken token, bool needSaveOrder, decimal sumOfPayOut = 0)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			if (!needSaveOrder)
			{
				return 0;
			}

			var courierDebtSum = GetCourierDebtSum(order.BaseOrder);
			// Without a debt value nothing happens. A zero debt is skipped only for a pay-in, so a
			// revert still runs after the debt was cleared.
			if (!courierDebtSum.HasValue || (courierDebtSum == 0 && sumOfPayOut == 0))
			{
				return 0;
			}

			// The builder is cast to a delivery builder, which throws for any other builder type.
			var orderBuilder = (IDeliveryOrderBuilder)order.BaseOrder.Builder;
			var cafeSetup = Services.Config.CafeSetup.Instance;
			var payInOutOnWaiters = cafeSetup.WaiterDebtSettings;

			var courier = orderBuilder.Delivery.Courier;
			var isPayIn = sumOfPayOut == 0;
			var sumToPayInOut = isPayIn ? -courierDebtSum.Value : sumOfPayOut;
			var payInOutType = isPayIn ? payInOutOnWaiters.PayInType : payInOutOnWaiters.PayOutType;
			var message = isPayIn
				? string.Format(WaiterDebtLocalResources.AutoPayInOnCourierFormat, orderBuilder.Number)
				: string.Format(WaiterDebtLocalResources.AutoPayOutOnCourierFormat, orderBuilder.Number);
			var progressMessage = isPayIn ? PayInOutLocalResources.PayInProcessing : PayInOutLocalResources.PayOutProcessing;

			// The cash pay-in/out on the courier runs first, and the waiter debt change runs only
			// if it succeeds. Both must succeed before the delivery's debt field is updated and
			// saved.
			if (ViewManager.ExecuteWithProgressBar(
				changeProgressBarMessage =>
					Services.PayInOut.PayInOutOnWaiter(sumToPayInOut, courier, payInOutType, message, cafeSession, order.Id, null, ViewManager.CallerDeterminator, changeProgressBarMessage) &&
					Services.PayInOut.ChangeWaitersDebt(courier, cafeSession.CashRegister, sumToPayInOut),
				progressMessage,
				false))
			{
				orderBuilder.Delivery.CourierDebtSum += sumToPayInOut;

				// If the save fails, the code falls through to the failure log and the error
				// message below.
				if (order.SaveOrder(orderBuilder, token))
				{
					Log.Info($"Сhanged courier debt after storno order {orderBuilder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {sumToPayInOut}.");
					return courierDebtSum.Value;
				}
			}

			Log.Info($"Did not change courier debt after storno order {orderBuilder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {sumToPayInOut}.");
			Services.Messages.AddErrorMessage(WaiterDebtLocalResources.NotChangeCourierDebtAfterStorno, WaiterDebtLocalResources.DebtTitle);
			return 0;
		}

		/// <summary>
		/// Throws unless the order is closed, and returns true at once when
		/// showCollectChequeAdditionalInfo is set. If the order has processed payments, the result
		/// is true only when one of them has a positive sum and a type that prints cheques.
		/// Prepayments are checked only when there are no processed payments, and prepayments
		/// fiscalized externally are ignored.
		/// </summary>
		private bool HasPaymentsToStornoOnCashRegister(IBaseOrder order, bool showCollectChequeAdditionalInfo)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (order.Status != OrderStatus.CLOSED)
			{
				throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) status must be {OrderStatus.CLOSED}. Current status is {order.Status}.");
			}

			if (showCollectChequeAdditionalInfo)
			{
				return true;
			}

			var paymentItems = order.GetPaymentItems().Where(p => p.Status.In(PaymentItemStatus.Processed, PaymentItemStatus.Processed)).ToList();
			if (paymentItems.Count > 0)
			{
				return paymentItems.Any(p => p.Sum > 0 && p.Type.PrintCheque);
			}

			return order.GetPrepayItems().Any(p => p.Sum > 0 && p.Type.PrintCheque && !p.IsFiscalizedExternally);
		}

		/// <summary>
		/// A reversal needs an active session on the register where the past order was closed.
		/// Returns that session, or null after showing an error when the server call fails, the
		/// order is not found, or no active session uses that register.
		/// </summary>
		public ICafeSession TryGetPastCafeSessionWithCashRegister(Guid orderId)
		{
			try
			{
				var pastOrder = OperationsController.Services.PastOrders.TryGetPastOrderById(orderId);

				if (pastOrder != null)
				{
					var cafeSession = OperationsController.Services.CafeSessions.ActiveCafeSessions.FirstOrDefault(x => x.CashRegister.Id == pastOrder.CashRegister.Id);
					if (cafeSession != null)
					{
						return cafeSession;
					}
				}
			}
			catch (BrarovoServiceConnectionException e)
			{
				Log.Warn("Failed to get past order for cafe session: server is unavailable.", e);
				MessageBox.ShowError(PastOrdersLocalResources.ServerIsUnavailableErrorMessage, null);

				return null;
			}
			catch (BrarovoServiceException e)
			{
				Log.Warn("Failed to get past order for cafe session: server error.", e);
				MessageBox.ShowError(CommonLocalResources.ServerError, null);

				return null;
			}

			MessageBox.ShowError(CurrentOrdersLocalResources.CannotStornoOrderFromClosedSession, null);

			return null;
		}

		/// <summary>
		/// Locks the reserve with this token before deleting it, and the using block releases the
		/// lock afterwards. If the lock is not obtained, the reserve is left unchanged and no
		/// message is shown.
		/// </summary>
		private static void DeleteReserveInternal(IReserveEntity reserve, ReserveCancelCause cancelCause, ILockedObjectsToken token)
		{
			using (var reserveLockHolder = reserve.GetLock(token, true))
			{
				if (!reserveLockHolder.IsSuccessLock)
				{
					return;
				}

				OperationsController.Services.Reserves.Delete(reserve, cancelCause, reserveLockHolder.LockedObjects);
			}
		}
	}
}
