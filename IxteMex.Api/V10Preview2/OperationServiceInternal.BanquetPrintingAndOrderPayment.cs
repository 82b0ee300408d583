/*
 * Runs the API's banquet and table-reserve cheque printing, full or partial order payment, and
 * fiscal cheque printing before payment. Both order operations follow one path: they consult
 * before-payment extension handlers, reload the order, and take a lock on it. Under that lock they
 * check the order type, prices, discounts, taxes and result sums. If the payment is local, the
 * orders service runs inside the lock; otherwise the main cash service is called by ids after the
 * lock is released. Remote payment faults become payment exceptions, and connection failures
 * become PaymentActionFailedException with wasChequePrinted false.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using ChequeAdditionalInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Runs four checks under a lock on the reserve: it must be confirmed, be a banquet, have
		/// an order, and that order must have included items. The first check that fails throws
		/// ConstraintViolationException, and the preliminary cheque is printed only when all of
		/// them pass.
		/// </summary>
		private void PrintBanquet(IUser user, IReserveEntity reserve)
		{
			// The lock stays held until printing ends, and CheckLock runs before any reserve state
			// is read.
			using (ILockHolder @lock = GetLockSilent(reserve))
			{
				CheckLock(@lock);
				if (reserve.Status != ReserveStatus.Confirmed)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", new object[] { reserve.Status });
				}
				if (!reserve.IsBanquet)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
				}
				if (reserve.OrderId == Guid.Empty)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
				}
				IBaseOrderEntity order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				// Emptiness is judged by included items only, so an order whose items are all
				// excluded counts as empty.
				if (EnumerableEx.IsEmpty<IRootOrderItem>(Services.Orders.GetIncludedItems(order)))
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
				}
				PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		/// <summary>
		/// Unlike the banquet cheque, this path takes no lock and checks only that the reserve is
		/// confirmed.
		/// </summary>
		private static void PrintTableReservedCheque(IUser user, IReserve reserve)
		{
			if (reserve.Status != ReserveStatus.Confirmed)
			{
				throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", new object[] { reserve.Status });
			}
			PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}

		/// <summary>
		/// Returns true without logging when no handlers are registered. Otherwise it returns true
		/// only if the handlers report no errors for this order and token.
		/// </summary>
		private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token)
		{
			if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
			{
				return true;
			}
			Log.Debug(string.Format("{0} call {1} for order #{2} ({3}).", new object[] { "ProceedBeforeOrderPayment", "OnBeforeProceedOrderPaymentHasErrors", order.Number, order.Id }));
			return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token, null);
		}

		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// The handler check comes first, before the main cash connection check and before the
			// order lock is taken.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
			{
				throw new BeforeProceedOrderPaymentOperationException();
			}
			// The connection check runs for both the local and the remote path.
			Services.MainCash.CheckMainCashConnected();
			// The order is reloaded by id so the later checks see its state after the
			// before-payment handlers ran.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);
			bool needAskCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			bool localIsMain = ServiceFactory.Instance.MainCash.IsMainCash;
			// For example, a false flag on a cash server that is not main gives a remote payment,
			// while a true flag, or running on the main cash server, gives a local one.
			bool paymentLocal = isPaymentLocal || localIsMain;
			Brarovo.CashServer.Services.Data.ChequeAdditionalInfo chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			using (ILockHolder lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				// The payment type checks apply only when a type is given. PayOrder passes null,
				// so delivery orders pass through here only without a type.
				if (paymentType != null)
				{
					if (order is IDeliveryOrder)
					{
						throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", wasChequePrinted: false);
					}
					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);
					if (!paymentType.IsPayOnWaiterAllowed(false))
					{
						throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
					}
				}
				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);
				// Prices come first because discounts need them, and taxes need both. The
				// discounts are turned into a list because they are used twice.
				IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, discounts, orderTaxes);
				if (paymentLocal)
				{
					Log.Info("Local payment of order " + order.ToLogString() + " is possible.");
					try
					{
						// The lock holder's locked objects are handed over, so the local payment
						// runs under the lock taken above.
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, needAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
					}
					catch (OperationFaultException<RemotePaymentFailure> ex)
					{
						throw CreatePaymentExceptionWithDetails(ex);
					}
					Log.Info("Local payment of order " + order.ToLogString() + " completed.");
				}
			}
			// The remote call below runs after the using block has released the order lock. It
			// sends ids only, and a null payment type goes as Guid.Empty.
			if (paymentLocal)
			{
				return;
			}
			Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");
			try
			{
				Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, needAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
			}
			catch (FrontConnectionException ex2)
			{
				Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + ex2.Message);
				throw new PaymentActionFailedException(ex2.Message, wasChequePrinted: false);
			}
			catch (OperationFaultException<RemotePaymentFailure> ex3)
			{
				throw CreatePaymentExceptionWithDetails(ex3);
			}
			Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
		}

		/// <summary>
		/// Pays the order with no payment type and a zero sum, which skips the payment type checks
		/// in PayOrderAndPayOutOnUser.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0m, apiChequeAdditionalInfo);
		}

		/// <summary>
		/// Follows the same local/remote flow as PayOrderAndPayOutOnUser but without the main cash
		/// connection check. It takes no payment type or sum.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
			{
				throw new BeforeProceedOrderPaymentOperationException();
			}
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);
			bool needAskCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			bool localIsMain = ServiceFactory.Instance.MainCash.IsMainCash;
			bool paymentLocal = isPaymentLocal || localIsMain;
			Brarovo.CashServer.Services.Data.ChequeAdditionalInfo chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			// Whether a bill is needed is decided once, from the reloaded order before the lock is
			// taken, and the same value is used on both paths.
			bool needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();
			using (ILockHolder lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				// Checks that a fiscal cheque may be printed before payment for this order, before
				// the order type and sum checks run.
				EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);
				IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, discounts, orderTaxes);
				if (paymentLocal)
				{
					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
					try
					{
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, needAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
					}
					catch (OperationFaultException<RemotePaymentFailure> ex)
					{
						throw CreatePaymentExceptionWithDetails(ex);
					}
					finally
					{
						// Because this sits in finally, the bill is still considered when the
						// cheque call throws, including after a remote payment fault.
						PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
					}
					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
				}
			}
			if (paymentLocal)
			{
				return;
			}
			Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
			try
			{
				Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, needAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
			}
			catch (FrontConnectionException ex2)
			{
				Log.Error("Remote print fiscal cheque before payment for order " + order.ToLogString() + " failed. " + ex2.Message);
				throw new PaymentActionFailedException(ex2.Message, wasChequePrinted: false);
			}
			catch (OperationFaultException<RemotePaymentFailure> ex3)
			{
				throw CreatePaymentExceptionWithDetails(ex3);
			}
			finally
			{
				// On the remote path the bill step also runs after a connection failure, once the
				// exception has been logged and rethrown.
				PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
			}
			Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
		}

		/// <summary>
		/// Throws ArgumentNullException for a null user even when no bill is needed. The order is
		/// read again by id, so its status reflects the cheque operation. The bill is printed only
		/// when the flag is set and the status is not None.
		/// </summary>
		private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			IBaseOrderEntity order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
			if (needPrintBill && order.Status != OrderStatus.None)
			{
				PrintManager.Instance.PrintBill(order, user, reprintBill: false, allowTerminalOverride: true);
			}
		}
	}
}
