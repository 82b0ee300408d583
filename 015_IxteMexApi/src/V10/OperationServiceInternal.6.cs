/*
 * Prints banquet and table-reservation cheques, pays an order (optionally paying out on a user)
 * and prints a fiscal cheque before payment for an order. Both payment paths follow the same order
 * of steps: run the before-payment notification handlers, read the order again, then take a lock
 * on it and check order type, prices, discounts, taxes and bill cancellation. The operation then
 * runs locally inside that lock when the caller asks for it or this server is the main cash.
 * Otherwise it is sent to the main cash after the lock is released. Remote payment faults are
 * turned into API exceptions by the same helper.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		private void PrintBanquet(IUser user, IReserveEntity reserve) {
			// The checks and the print all run inside the using block, so the reserve stays locked
			// for all of them and is released after printing or on any exception.
			using (var lockHolder = GetLockSilent(reserve)) {
				CheckLock(lockHolder);

				if (reserve.Status != ReserveStatus.CONFIRMED) {
					throw new Exceptions.ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
				}

				if (!reserve.IsBanquet) {
					throw new Exceptions.ConstraintViolationException("Cannot print banquet cheque for reserve.");
				}

				// An empty OrderId means no order is attached to the banquet, so there is nothing
				// to load below.
				if (reserve.OrderId == Guid.Empty) {
					throw new Exceptions.ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
				}

				var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				// Only included items count, so an order whose items are all excluded is rejected
				// the same way as an order with no items.
				if (Services.Orders.GetIncludedItems(order).IsEmpty()) {
					throw new Exceptions.ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
				}

				Print.PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		/// <summary>
		/// Unlike the banquet path, this takes no lock and checks only the status, so any confirmed
		/// reserve can be printed.
		/// </summary>
		private static void PrintTableReservedCheque(IUser user, IReserve reserve) {
			if (reserve.Status != ReserveStatus.CONFIRMED) {
				throw new Exceptions.ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
			}

			Print.PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}

		/// <summary>
		/// With no handlers registered this returns true without logging. Otherwise it returns true
		/// only when the handlers report no errors for the order id and the given token.
		/// </summary>
		private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token) {
			if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers) {
				return true;
			}

			Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call {nameof(Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors)} for order #{order.Number} ({order.Id}).");
			return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token, null);
		}

		/// <summary>
		/// A null paymentType with a sum of 0 is how PayOrder asks for a plain order payment. A
		/// non-null type adds the delivery and remote-payment checks below.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo) {
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) {
				throw new Exceptions.BeforeProceedOrderPaymentOperationException();
			}

			Services.MainCash.CheckMainCashConnected();

			// The order is read again by id, so the checks below use the current stored state
			// rather than the instance the caller passed in.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var isAskCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

			// For example, isPaymentLocal false on the main cash gives true and the order is paid
			// locally. Both flags false gives false and the payment goes to the main cash.
			var needPaymentLocal = isPaymentLocal || isMainCash;

			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			using (var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);

				if (paymentType != null) {
					// Delivery orders cannot be paid through this path when a payment type is
					// given, whatever the type.
					if (order is IDeliveryOrder) {
						throw new Exceptions.PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", false);
					}

					Editors.EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);
                    if (!paymentType.IsPayOnWaiterAllowed()) {
                        throw new Exceptions.EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
                    }
				}

				Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.PrepayOrPayout);

				// Prices feed discounts, and both feed taxes, so this order of calls is required.
				// ToList evaluates the discounts once, and the same list is used for taxes and the
				// bill check.
				var realOrderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, realOrderPrices).ToList();
				var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, realOrderPrices, appliedDiscounts);

				Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, realOrderPrices, appliedDiscounts, orderTaxes);

				if (needPaymentLocal) {
					Log.Info("Local payment of order " + order.ToLogString() + " is possible.");
                    try {
                        // The locked objects are passed on, so the local payment runs under the
                        // order lock taken above.
                        Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, Common.PluginCallerDeterminator.Instance);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e) {
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    Log.Info("Local payment of order " + order.ToLogString() + " completed.");
				}
			}

			// Don't move it to lock above! It will cause deadlock if cs is main for front where we try to pay in MemoBill mode.
			if (!needPaymentLocal) {
				Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");
				try {
					// Only ids cross to the main cash. A missing payment type is sent as
					// Guid.Empty.
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, Common.PluginCallerDeterminator.Instance);
				}
				catch (FrontConnectionException ex) {
					Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + ex.Message);
					throw new Exceptions.PaymentActionFailedException(ex.Message, false);
				}
			    catch (OperationFaultException<RemotePaymentFailure> e) {
			        throw CreatePaymentExceptionWithDetails(e);
			    }
			    Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
			}
		}

		/// <summary>
		/// Pays with no payment type and a sum of 0, which sends a null type to the local path and
		/// Guid.Empty to the remote one.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo) {
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0m, apiChequeAdditionalInfo);
		}

		/// <summary>
		/// Follows the same steps as PayOrderAndPayOutOnUser, but it does not check that the main
		/// cash is connected and has no payment-type checks. Both branches try to print the bill
		/// whether the fiscal cheque succeeds or fails.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo) {
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) {
				throw new Exceptions.BeforeProceedOrderPaymentOperationException();
			}

			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var isAskCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

			var needPaymentLocal = isPaymentLocal || isMainCash;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			// This is decided on the freshly read order before the lock and before printing, so a
			// later change to the order does not affect it.
			var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();

			using (var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);

				Editors.EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
				Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.PrepayOrPayout);

				var realOrderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, realOrderPrices).ToList();
				var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, realOrderPrices, appliedDiscounts);

				Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, realOrderPrices, appliedDiscounts, orderTaxes);

				if (needPaymentLocal) {
					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
                    try {
                        Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, Common.PluginCallerDeterminator.Instance);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e) {
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    finally {
						// Runs in finally, so the bill print is attempted even when the fiscal
						// cheque throws. Here it still runs under the order lock.
						PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                    }

					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
				}
			}

			// Don't move it to lock above! It will cause deadlock if cs is main for front where we try to pay in MemoBill mode.
			if (!needPaymentLocal) {
				Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
				try {
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, Common.PluginCallerDeterminator.Instance);
				}
				catch (FrontConnectionException ex) {
					Log.Error("Remote print fiscal cheque before payment for order " + order.ToLogString() + " failed. " + ex.Message);
					throw new Exceptions.PaymentActionFailedException(ex.Message, false);
				}
			    catch (OperationFaultException<RemotePaymentFailure> e) {
			        throw CreatePaymentExceptionWithDetails(e);
			    }
			    finally {
					// On the remote path the bill is printed after the lock above is released,
					// again whether or not the remote call failed.
					PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
				}

				Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
			}
		}

		/// <summary>
		/// A null user is rejected before the order is read. The order is then loaded again by id,
		/// so the status check sees its state after the fiscal cheque step.
		/// </summary>
		private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill) {
			if (user == null) {
				throw new ArgumentNullException(nameof(user));
			}
			var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
			// The bill is printed only when it was requested and the order is no longer in
			// NOT_PRINTED status. If either condition fails, nothing happens.
			if (needPrintBill && order.Status != OrderStatus.NOT_PRINTED) {
				Print.PrintManager.Instance.PrintBill(order, user, false);
			}
		}
	}
}
