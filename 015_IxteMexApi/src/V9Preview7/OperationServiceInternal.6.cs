/*
 * Turns a preliminary or external payment item of an order into a processed prepay, and
 * unprocesses a processed payment or prepay. Both paths lock the order first and check the payment
 * item and the cafe session. They then claim the cash register through TryUseCafeSession before
 * changing anything, and release the lock in a finally block. When a prepay is unprocessed,
 * IsPrepayReturnFiscal decides whether the return is fiscal and DeletePrepayInternal removes it;
 * other payments are cancelled on the item itself. Cash server errors (BrarovoException) are
 * wrapped in EntityUsingException, and UnprocessPayment wraps every error except FrontApiException
 * in PaymentActionFailedException.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview7.Extensions;
using ApiPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V9Preview7
{
	/// <summary>
	/// Data operations related to orders and bookings (modifying foreign objects) from plugins.
	/// Access restricted to assembly internals.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Converts a preliminary or external payment item of the order into a processed prepay.
		/// </summary>
		/// <param name="user">Current authorized user (who initiated operation).</param>
		/// <param name="order">Order entity.</param>
		/// <param name="apiPaymentItem">API Payment item to process.</param>
		/// <param name="chequeAdditionalInfo">Additional payment info, null - not set.</param>
		/// <param name="organizationDetailsInfo">Organization details info.</param>
		private void ProcessPrepay(IUser user, IBaseOrderEntity order, ApiPaymentItem apiPaymentItem,
		                           ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			// Both arguments are checked before the lock is taken, so a null order never reaches
			// GetLockSilent and a null item never reaches the lookup by id.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (apiPaymentItem == null)
			{
				throw new ArgumentNullException(nameof(apiPaymentItem));
			}

			var lh = GetLockSilent(order);
			try
			{
				// CheckLock runs inside the try so that the lock holder is still disposed in the
				// finally block when the check throws.
				CheckLock(lh);

				var orderBuilder = order.CreateBuilder();
				// The item is looked up through the builder, so the same instance is changed later
				// and saved through that builder. SingleOrDefault gives null when no item has the
				// id and throws when two items share it.
				var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(_ => _.Id == apiPaymentItem.Id);
				if (paymentItem == null)
				{
					throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
				}

				// Only New items that are not yet flagged as prepay qualify, so an item cannot be
				// processed as a prepay twice, and its payment type must allow prepay.
				if (paymentItem.Status != PaymentItemStatus.New)
				{
					throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
				}

				if (paymentItem.Prepay)
				{
					throw new ConstraintViolationException("Cannot process prepay.");
				}

				if (!paymentItem.Type.IsPrepayAllowed())
				{
					throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");
				}

				EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

				// An externally fiscalized item needs both external flags; for example
				// IsFiscalizedExternally=true, IsExternal=true and IsProcessedExternally=false is
				// rejected here.
				if (paymentItem.IsFiscalizedExternally && (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally))
				{
					throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
				}

				// The item must be preliminary or external. A preliminary item also needs a
				// delivery order builder, must not be external and must support silent payment. An
				// external item needs either external processing or silent support. An item that
				// is neither is rejected.
				if (paymentItem.IsPreliminary)
				{
					if (!(orderBuilder is IDeliveryOrderBuilder))
					{
						throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
					}

					if (paymentItem.IsExternal)
					{
						throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
					}

					if (!paymentItem.CanPaySilently(orderBuilder))
					{
						throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
					}
				}
				else if (paymentItem.IsExternal)
				{
					if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
					{
						throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
					}
				}
				else
				{
					throw new ConstraintViolationException("The payment item must be a preliminary or external.");
				}

				// The default local cash register is replaced by the register for the order type
				// when group settings allow override by order type and the order has a type. That
				// lookup may return null, which the next check reports.
				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
				{
					cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
				}

				if (cashRegister == null)
				{
					throw new ConstraintViolationException("Default cash register is not configured.");
				}

				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				{
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
				}

				// The cheque info is checked against the chosen register, the same register whose
				// session is used for the payment below.
				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

				// When settings forbid prepaying and closing a delivery order on different
				// terminals, the register of every existing prepay (the dictionary key) must be
				// one of this terminal's local registers.
				if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
				{
					var localCashRegisters = Services.LocalDevices.CashRegisters;
					if (order.GetPrepayDictionary().Any(pair => !localCashRegisters.Contains(pair.Key)))
					{
						throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
					}
				}

				// The permission check comes after all order and register checks, so a user
				// without the permission still gets the earlier constraint errors first.
				EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

				// Prices are computed once and reused for the result sum, the discounts and
				// AddPrepays, so all three see the same price infos.
				var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
				var resultSum = Services.Orders.GetResultSum(order, null, prices);
				// The paid sum adds New payment items, which still include the item being
				// processed, to already processed prepays. For example, a result sum of 1000 with
				// New items of 600 and processed prepays of 400 gives 1000, so the order counts as
				// fully paid. This value is taken before the item changes.
				var paidSum = order.GetPaymentItems().Where(_ => _.Status == PaymentItemStatus.New)
				                   .Concat(order.GetPrepayItems().Where(_ => _.Status == PaymentItemStatus.Processed))
				                   .Sum(_ => _.Sum);
				var isOrderFullyPaid = resultSum == paidSum;

				// TryUseCafeSession returns null when other cash operations block the register.
				// The using scope keeps the register claimed for every change below.
				using (var operation = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (operation == null)
					{
						throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
					}

					Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");

					// The item leaves its preliminary or external role, and that flag is cleared,
					// before it is marked as prepay. This matches the earlier rule that it is
					// exactly one of the two.
					if (paymentItem.IsPreliminary)
					{
						Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
						paymentItem.IsPreliminary = false;
					}
					else if (paymentItem.IsExternal)
					{
						Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
						paymentItem.IsExternal = false;
					}

					paymentItem.SetIsPrepay(true);
					// The taxation system for the prepay comes from group settings for the order
					// type, and the same value is passed to AddPrepays.
					paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

					var authData = Services.DataFactory.CreateAuthData(user);
					// The session is read again after the register is claimed. IsCafeSessionOpen
					// passed earlier, so a null here is treated as an invalid state rather than a
					// user error.
					var cafeSession = Services.CafeSessions[cashRegister];
					if (cafeSession == null)
					{
						throw new InvalidOperationException("Cafe session can't be null while payment operation");
					}

					try
					{
						// The prepay is checked first, then discounts are applied with the shared
						// prices. Both are handed to AddPrepays, which marks the item as
						// processed.
						Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, cafeSession, authData.User, lh.LockedObjects, ServiceBackgroundRunner.SilentAction);
						var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices).ToList();

						// Now process that new item (i.e. actually mark as processed)
						Services.Orders.AddPrepays(orderBuilder, cafeSession, new[] { paymentItem }, authData, lh.LockedObjects,
						                           null, ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo.ConvertFromApi(), paymentItem.TaxationSystem,
						                           organizationDetailsInfo.ConvertFromApi(), null,
						                           false, appliedDiscounts, prices, PluginCallerDeterminator.Instance);

						// A cash memo is printed only when the order was fully paid by the earlier
						// sums and the payment type asks for at least one copy. That copy count is
						// passed on, and the printed event is fired afterwards.
						if (isOrderFullyPaid && paymentItem.Type.CashMemoChequeCopiesCount > 0)
						{
							PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
							Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
						}
					}
					catch (BrarovoException ex)
					{
						Log.Warn(ex);
						throw new EntityUsingException(order.Id, "Can't process prepay for order. " + ex.Message);
					}

					// The save happens only after processing succeeds. It clears the failed-prepay
					// register marker and stores the order under the locked objects of the held
					// lock.
					orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
					orderBuilder.ToBaseOrder().Save(lh.LockedObjects);

					Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
				}
			}
			finally
			{
				// The holder may be null, so it is disposed only when present.
				lh?.Dispose();
			}
		}

		/// <summary>
		/// Check fiscal return prepay settings, raise <see cref="CafeSessionException"/> when it is impossible to return fiscal prepay.
		/// </summary>
		/// <param name="paymentItem">Payment item.</param>
		/// <param name="status">Fiscal prepay status.</param>
		/// <param name="isDeliveryOrder">The flag of delivery order.</param>
		/// <param name="isReturnUnfiscalWhenCannotReturnFiscal">Return unfiscal check when it is impossible to return fiscal check.</param>
		/// <returns>Returns true, when it is possible to return fiscal prepay, otherwise false.</returns>
		private bool IsPrepayReturnFiscal(IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
			// True only for a delivery order when settings require prepay and close on the same
			// terminal; in that case a prepay from a closed session or from another terminal's
			// session cannot be returned at all.
			var deliveryOrdersOnSameCash = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
			var canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
			var isPrepayReturnFiscal = false;
			// When the payment type prints no cheque, the result is false whatever the status. In
			// the cheque case, None gives true. Closed and Opened give true when returns in
			// another session are allowed, give false when an unfiscal return is accepted, and
			// throw otherwise.
			if (paymentItem.Type.PrintCheque)
			{
				switch (status)
				{
					case PrepayStatus.Closed:
						if (deliveryOrdersOnSameCash)
						{
							throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
						}

						if (canReturnPrepayInAnotherCafeSession)
						{
							isPrepayReturnFiscal = true;
						}
						else
						{
							// For example, with returns in another session disabled and
							// isReturnUnfiscalWhenCannotReturnFiscal true, the method returns
							// false and the prepay is returned without a fiscal cheque.
							if (!isReturnUnfiscalWhenCannotReturnFiscal)
							{
								throw new CafeSessionException(
									$"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}.");
							}
						}

						break;
					case PrepayStatus.Opened:
						if (deliveryOrdersOnSameCash)
						{
							throw new CafeSessionException(
								"Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
								$"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
						}

						if (canReturnPrepayInAnotherCafeSession)
						{
							isPrepayReturnFiscal = true;
						}
						else
						{
							if (!isReturnUnfiscalWhenCannotReturnFiscal)
							{
								throw new CafeSessionException(
									$"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}. " +
									$"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
							}
						}

						break;
					case PrepayStatus.None:
						isPrepayReturnFiscal = true;
						break;
					default:
						// Any status beyond Closed, Opened and None is rejected rather than
						// treated as non-fiscal.
						throw new NotSupportedException($"Prepay status {status} is not supported.");
				}
			}

			return isPrepayReturnFiscal;
		}

		/// <summary>
		/// Remove (unprocess) prepay for partially or fully paid bill, mark it as "required by user when cafe session closes".
		/// </summary>
		/// <param name="user">Current authorized user (who initiated operation).</param>
		/// <param name="order">Order entity.</param>
		/// <param name="item">Payment item (prepay) to remove.</param>
		/// <param name="statusAndSession">Prepay status and cafe session for checking status.</param>
		/// <param name="token">Entities lock token. May be null.</param>
		/// <param name="isPrepayReturnFiscal">The flag of fiscal prepay return.</param>
		/// <param name="chequeAdditionalInfo">Additional payment info, null - not set.</param>
		private void DeletePrepayInternal(IUser user, IBaseOrderEntity order, IPaymentItem item,
		                                  (PrepayStatus status, ICafeSession cafeSession) statusAndSession, ILockedObjectsToken token,
		                                  bool isPrepayReturnFiscal, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			var (status, cafeSession) = statusAndSession;
			// A void cheque is allowed only when the register supports cancellation, the item was
			// not fiscalized externally, its type prints cheques and the return is fiscal; if any
			// of these fails, no void cheque is made.
			var canReturnVoidCheck = cafeSession.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque && isPrepayReturnFiscal;

			Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

			var authData = Services.DataFactory.CreateAuthData(user);
			// The caller already holds the order lock and has claimed the register, so this method
			// only checks order state and deletes.
			var orderBuilder = order.CreateBuilder();

			// check prepay can't be deleted using API.
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
			// Prices are computed before deletion and passed to DeletePrepay so the order is
			// recalculated with the same price infos.
			var prices = Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

			try
			{
				// The trailing flags pass the void-cheque decision, the fiscal decision and
				// whether the prepay belongs to a closed session (status Closed).
				Services.Orders.DeletePrepay(orderBuilder, cafeSession, item, authData, token, null, null,
				                             chequeAdditionalInfo.ConvertFromApi(), null,
				                             canReturnVoidCheck, isPrepayReturnFiscal, status == PrepayStatus.Closed,
				                             prices, PluginCallerDeterminator.Instance);

				// The encashment check runs only after a successful deletion, and a
				// BrarovoException from it is wrapped the same way as one from DeletePrepay.
				Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
			}
			catch (BrarovoException ex)
			{
				Log.Error(ex);
				throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + ex.Message);
			}

			Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
		}

		/// <summary>
		/// Выполняет операции отмены оплаты/предоплаты (и сохранение в БД)
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <param name="order">Счет</param>
		/// <param name="chequeAdditionalInfo">Дополнительная информации для кассового чека</param>
		/// <param name="isReturnUnfiscalWhenCannotReturnFiscal">Выполнить ли невалидный возврат фискальной предоплаты неправильным чеком</param>
		/// <param name="paymentItem">Платеж/предоплата</param>
		/// <param name="lockHolder">Блокировщик сессии</param>
		/// <param name="statusAndSession">Статус предоплаты и кафе-сессия.</param>
		private void UnprocessPaymentInternal(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal, IPaymentItem paymentItem, ILockHolder lockHolder, (PrepayStatus status, ICafeSession cafeSession) statusAndSession)
		{
			var (status, cafeSession) = statusAndSession;
			// Prepays are returned through the fiscal decision and DeletePrepayInternal, while
			// other payments are cancelled on the item itself.
			if (paymentItem.Prepay)
			{
				EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

				// Any CafeSessionException from the fiscal decision stops the return here, before
				// the cash check and before anything is deleted.
				var isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);
				var cashMoney = cafeSession.GetCalculatedBookCash();
				// A fiscal return of a cash prepay cannot exceed the cash the session reports. For
				// example, a sum of 500 with 300 in the register throws, while a non-fiscal return
				// of the same item is not limited.
				if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > cashMoney)
				{
					throw new ConstraintViolationException($"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cashMoney}.");
				}

				DeletePrepayInternal(user, order, paymentItem, statusAndSession, lockHolder.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
			}
			else
			{
				// A permission is checked only for external payments; other non-prepay payments
				// are cancelled without one.
				if (paymentItem.IsExternal)
				{
					EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
				}

				var orderBuilder = order.CreateBuilder();
				// The cancel uses the locked objects of the held lock and the session whose
				// register the caller claimed. The event for external payments fires only after
				// the cancel succeeds.
				paymentItem.Cancel(orderBuilder, lockHolder.LockedObjects, cafeSession, user);

				if (paymentItem.IsExternal)
				{
					Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
				}
			}
		}

		/// <summary>
		/// Removes (unprocess) payment for partially or fully paid bill.
		/// </summary>
		/// <param name="user">Current authorized user (who initiated operation).</param>
		/// <param name="order">Order entity.</param>
		/// <param name="apiPaymentItem">API Payment item to remove.</param>
		/// <param name="chequeAdditionalInfo">Additional payment info, null - not set.</param>
		/// <param name="isReturnUnfiscalWhenCannotReturnFiscal">The flag of return unfiscal when it is impossible to return fiscal.</param>
		private void UnprocessPayment(IUser user, IBaseOrderEntity order, ApiPaymentItem apiPaymentItem,
		                              ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
			try
			{
				// The lock is taken inside the outer try, so lock errors are also converted by the
				// catch blocks below.
				var lh = GetLockSilent(order);
				try
				{
					CheckLock(lh);

					// The item is looked up on the entity's Payments. A missing id throws, and
					// like every other error here it is wrapped by the outer catch.
					var paymentItem = order.Payments.SingleOrDefault(_ => _.Id == apiPaymentItem.Id);
					if (paymentItem == null)
					{
						throw new ArgumentException($"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");
					}

					// Only Processed items that support silent payment on this order can be
					// unprocessed.
					if (paymentItem.Status != PaymentItemStatus.Processed)
					{
						throw new ConstraintViolationException($"Cannot unprocess payment in status {paymentItem.Status}.");
					}

					if (!paymentItem.CanPaySilently(order))
					{
						throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
					}

					// The status and session come from the item's session id and register. A null
					// session means the payment cannot be unprocessed, and it is rejected before
					// the register is claimed.
					var status = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
					var (prepayStatus, cafeSession) = status;

					if (cafeSession == null)
					{
						throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
					}

					// The cheque info is checked against the register of the session where the
					// payment was made, not against the local default register.
					EditSessionWriter.CheckChequeAdditionalInfo(cafeSession.CashRegister, chequeAdditionalInfo);

					// The register of that session is claimed, and a null result means other cash
					// operations block it.
					using (var operation = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
					{
						if (operation == null)
						{
							throw new CafeSessionException("Cannot unprocess payment. " +
								$"Some cash operations are blocking the cash register “{cafeSession.CashRegister.FriendlyName}”.");
						}

						// пользователь успел передвинуть смену - прерываемся
						if (cafeSession != Services.CafeSessions[cafeSession.CashRegister])
						{
							throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
						}

						UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (prepayStatus, cafeSession));
					}
				}
				finally
				{
					lh?.Dispose();
				}
			}
			catch (FrontApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PaymentActionFailedException("Error while unprocessing payment: " + ex.Message, false);
			}
		}
	}
}
