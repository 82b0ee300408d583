/*
 * Returns prepayments, checks and processes new ones, and records donations on an order.
 * DeletePrepay storns each returned item and builds a negative prepay transaction for it. It then
 * lets API extensions veto the operation and prints a fiscal return cheque when one is needed.
 * Only after that does it remove the items from the order, store the transactions and possibly
 * print a non-fiscal cheque. The order is saved through the same lock token at several steps, and
 * the builder is reloaded whenever the stored order entity has been replaced. SavePrepays and
 * SavePrepaysReturn are mirror steps that add or remove payments and fire order events after
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.UpgradeTool.Core.Helpers;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.IpcServices;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.NotFound;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.OrderCalculation;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.EntityServices.Orders;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.EntityServices.Discounts;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Common.Ipc.Connection;
using Brarovo.CashServer.Services.Model.Front;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Threading;
using Brarovo.Framework;


using Microsoft.Extensions.DependencyInjection;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using CafeSessionTransaction = Brarovo.CashServer.Data.CafeSessionTransaction;
namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Returns a prepay and any guest discount prepays that go with it. If an extension veto or
		/// a failed cheque stops it midway, the storned items stay on the order with
		/// FailedToRemovePrepayOnStorno set. A later call then skips their storno and continues.
		/// </summary>
		public void DeletePrepay(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem prepayItem, IAuthData authData, ILockedObjectsToken token, ICashDrawer externalCashDrawer, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, bool isPrepayReturnFiscal, bool isPrepaidInClosedCafeSession, IOrderPrices orderPrices, CallerDeterminator determinator, bool suggestRepeatOnError)
		{
			IUser currentAdmin = authData.User;
			ICashRegister cashRegister = cafeSession.CashRegister;
			List<IPaymentItem> returnedItems = new List<IPaymentItem>
			{
				prepayItem
			};
			Guid? guestId = prepayItem.GuestId;
			// Only a non-discount prepay tied to a guest can pull other items in with it. A
			// discount prepay is always returned alone.
			if (guestId != null && !prepayItem.IsDiscount())
			{
				List<IPaymentItem> items = new List<IPaymentItem>(from p in orderBuilder.GetPrepayItems()
				where p.GuestId == prepayItem.GuestId && p.Id != prepayItem.Id
				select p);
				// The guest's other prepays are returned too only when every one of them is a
				// discount. For example, with a cash prepay and a discount item, both are
				// returned; adding a card prepay keeps only the chosen one. An empty list passes
				// All, and inserting it adds nothing.
				if (items.All((IPaymentItem p) => p.IsDiscount()))
				{
					// Inserted at index 0, so the discount items are storned and get their
					// transactions before the chosen prepay.
					returnedItems.InsertRange(0, items);
				}
			}
			IPaymentItem paymentItem = null;
			IOrderPrepayTransaction prepayTransaction = null;
			List<IOrderPrepayTransaction> prepayTransactions = new List<IOrderPrepayTransaction>();
			foreach (IPaymentItem returnedItem in returnedItems)
			{
				// Discount items are never fiscal. The chosen prepay follows the caller's
				// isPrepayReturnFiscal flag, and any other item follows its payment type's
				// PrintCheque setting.
				bool isFiscal = !returnedItem.IsDiscount() && ((returnedItem.Id == prepayItem.Id) ? isPrepayReturnFiscal : returnedItem.Type.PrintCheque);
				UnprocessPrepay(orderBuilder, returnedItem, cafeSession, currentAdmin, token, changeProgressBarMessage);
				// Marks the item as storned but not yet removed, and saves that at once. If a
				// later step throws, UnprocessPrepay sees the flag on retry and does not storn the
				// item twice.
				if (!returnedItem.FailedToRemovePrepayOnStorno)
				{
					returnedItem.FailedToRemovePrepayOnStorno = true;
					orderBuilder.ToBaseOrder().Save(token);
				}
				// Only a non-fiscal item paid in a different, known session may be booked back to
				// that session.
				bool getFromOrderSource = !isFiscal && returnedItem.SessionId != Guid.Empty && returnedItem.SessionId != cafeSession.Id;
				Guid cafeSessionId;
				int cafeSessionNumber;
				Guid? originalOrderBaseOrderId = null;
				if (!getFromOrderSource)
				{
					cafeSessionId = cafeSession.Id;
					cafeSessionNumber = cafeSession.Number;
				}
				else
				{
					ICafeSession paymentSession = this._serviceProvider.GetService<IEntitiesManager>().FrontEntities.TryGet<ICafeSession>(returnedItem.SessionId);
					// The original session is used only while it is still open in memory. A closed
					// or unknown session falls back to the current one, and only the unknown case
					// is logged.
					if (paymentSession != null && !paymentSession.IsClosed)
					{
						cafeSessionId = returnedItem.SessionId;
						cafeSessionNumber = paymentSession.Number;
					}
					else
					{
						if (paymentSession == null)
						{
							Log.Warn(string.Format("{0}: couldn't determine the session number for prepayment (id={1}, sessionId={2}): the session was not found in memory. Using the current session number ({3}).", new object[]
							{
								"DeletePrepay",
								returnedItem.Id,
								returnedItem.SessionId,
								cafeSession.Number
							}));
						}
						cafeSessionId = cafeSession.Id;
						cafeSessionNumber = cafeSession.Number;
					}
					originalOrderBaseOrderId = orderBuilder.ToBaseOrder().SourceOrderInfo?.OrderId;
				}
				// The sum is negated so the transaction records a return; a prepay of 500 yields a
				// transaction of -500. The closed-session flag is kept only for non-fiscal
				// returns.
				OrderPrepayInfo orderPrepayInfo = new OrderPrepayInfo(DateTime.Now, orderBuilder, returnedItem.Type, -returnedItem.Sum, cafeSessionId, cafeSessionNumber, isFiscal, !isFiscal & isPrepaidInClosedCafeSession, authData, currentAdmin, externalCashDrawer, returnedItem.CurrencyInfo, originalOrderBaseOrderId);
				IOrderPrepayTransaction transaction = orderPrepayInfo.PaymentType.CreatePrepayTransaction(orderPrepayInfo, returnedItem, cashRegister);
				if (transaction.CurrencyInfo != null)
				{
					// The currency sum is negated too, so it matches the sign of the main sum.
					transaction.CurrencyInfo.Sum = -transaction.CurrencyInfo.Sum;
				}
				returnedItem.CompleteOrderTransaction(transaction);
				if (orderPrepayInfo.IsFiscal && !returnedItem.IsFiscalizedExternally)
				{
					// If several items qualify, the last fiscal item that was not fiscalized
					// externally is the one printed on the return cheque.
					paymentItem = returnedItem;
					prepayTransaction = transaction;
				}
				prepayTransactions.Add(transaction);
			}
			// Persists the completed transactions on the items before extensions see the order.
			orderBuilder.ToBaseOrder().Save(token);
			IFrontEntitiesManager frontEntities = this._serviceProvider.GetService<IEntitiesManager>().FrontEntities;
			bool beforeDoChequeEventRequired = ServiceBase.Services.ApiExtensions.Notifications.HasBeforeDoChequeHandlers;
			if (beforeDoChequeEventRequired)
			{
				Log.Debug(string.Format("{0} call {1} for order #{2} ({3}).", new object[]
				{
					"DeletePrepay",
					"OnBeforeDoCheque",
					orderBuilder.Number,
					orderBuilder.Id
				}));
				IReadOnlyCollection<string> errorList = ServiceBase.Services.ApiExtensions.Notifications.OnBeforeDoCheque(orderBuilder.Id, returnedItems, token, changeProgressBarMessage);
				IBaseOrderEntity orderEntity = frontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
				// A handler may have replaced the stored order entity. The builder is reloaded and
				// prices recalculated so the cheque uses current data.
				if (orderEntity != orderBuilder.ToBaseOrder())
				{
					orderBuilder.Update(orderEntity);
					orderPrices = this._serviceProvider.GetService<IPriceListService>().CalculateOrGetFixedPriceInfos(orderBuilder);
				}
				// Any error message from a handler blocks the return. The joined text is logged
				// and thrown before anything is printed or removed.
				if (errorList.Count > 0)
				{
					string errorText = errorList.Join(Environment.NewLine);
					Log.Warn(string.Format("Block {0} operation for order #{1} ({2}): “{3}”.", new object[]
					{
						"DeletePrepay",
						orderBuilder.Number,
						orderBuilder.Id,
						errorText
					}));
					throw new BeforeDoChequeOperationException(errorText);
				}
			}
			ICashRegisterService cashRegisterService = this._serviceProvider.GetService<ICashRegisterService>();
			if (prepayTransaction != null)
			{
				int? previousPrepaymentChequeNumber = null;
				// For a cancellation, looks up the cheque number recorded for this item in the
				// current session so the return can reference it.
				if (isCancellation)
				{
					previousPrepaymentChequeNumber = cashRegisterService.TryGetCashRegisterResultData(cafeSession.Id, new Guid[] { paymentItem.Id });
				}
				List<IAppliedDiscountItem> appliedDiscounts = this._serviceProvider.GetService<IDiscountService>().ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList<IAppliedDiscountItem>();
				IOrderTaxes orderTaxesInfo = ServiceBase.Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscounts);
				// Discount items are passed separately from the fiscal prepay. The guest and
				// split-by-guests mode let the cheque cover only that guest's part.
				AgentPostResult cashRegisterResult = cashRegisterService.PrintPrepayReturn(cashRegister, orderBuilder, prepayTransaction, paymentItem.Id, Enumerable.ToList<IPaymentItem>(Enumerable.Where<IPaymentItem>(returnedItems, i => i.IsDiscount())), currentAdmin, changeProgressBarMessage, chequeAdditionalInfo, fiscalTags, paymentItem.TaxationSystem, paymentItem.GuestId, orderBuilder.PaymentSplitMode == PaymentSplitMode.ByGuests, appliedDiscounts, orderPrices, orderTaxesInfo, previousPrepaymentChequeNumber, token, determinator, suggestRepeatOnError);
				if (!cashRegisterResult.Success)
				{
					// A failed print throws with a localized message. The items stay on the order
					// with their storno flag set.
					throw new BrarovoException(string.Format(PrepayLocalResources.ErrorDeletePrepay, cashRegisterResult.Message));
				}
				IBaseOrderEntity orderEntity2 = frontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
				// Printing may also have replaced the order entity, so the builder is refreshed
				// again before further changes.
				if (orderEntity2 != orderBuilder.ToBaseOrder())
				{
					orderBuilder.Update(orderEntity2);
				}
				cashRegisterService.ProcessChequeAdditionalInfo(prepayTransaction.Sum, chequeAdditionalInfo, cashRegister, authData.User, cashRegisterResult as CashRegisterResult);
			}
			// Items are removed from the order and transactions stored only after printing
			// succeeded or no fiscal cheque was needed.
			OrderService.SavePrepaysReturn(orderBuilder, cafeSession, returnedItems, currentAdmin, token);
			OrderService.SavePrepayTransactions(prepayTransactions, cafeSession, this._serviceProvider);
			// A non-fiscal return cheque is printed if any transaction is non-fiscal, if the
			// register driver is virtual, or if the register is set to print non-fiscal prepay
			// cheques.
			if (Enumerable.Any(prepayTransactions, (IOrderPrepayTransaction tr) => !tr.NullableIsFiscal.Value) || cashRegister.Driver.IsVirtual() || cashRegister.GetPrintNonFiscalPrepayCheque())
			{
				PrintManager.PrintPrepayReturnCheque(currentAdmin, cashRegister, orderBuilder, Enumerable.ToList<ValueTuple<decimal, IPaymentType, CurrencyInfo, string>>(Enumerable.Select<IPaymentItem, ValueTuple<decimal, IPaymentType, CurrencyInfo, string>>(returnedItems, (IPaymentItem item) => new ValueTuple<decimal, IPaymentType, CurrencyInfo, string>(item.Sum, item.Type, item.CurrencyInfo, item.Comment))));
			}
		}

		/// <summary>
		/// Returns true only when the prepaid sum, including payments processed externally, is
		/// positive and larger than the order's result sum. For example, 1200 prepaid against a
		/// total of 1000 gives true, while 0 prepaid gives false whatever the total.
		/// </summary>
		public bool IsPrepaySumExceedsTotalSum(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (appliedDiscounts == null)
			{
				throw new ArgumentNullException("appliedDiscounts");
			}
			if (orderPrices == null)
			{
				throw new ArgumentNullException("orderPrices");
			}
			decimal prepaidSum = order.GetPrepayAndProcessedExternallyPaymentsSum();
			return prepaidSum > 0m && prepaidSum > GetResultSum(order, orderPrices, appliedDiscounts, orderTaxes);
		}

		/// <summary>
		/// Validates the item against the order first, then processes it with a saver that saves
		/// the order at once.
		/// </summary>
		public void CheckAndProcessPrepay(IBaseOrderBuilder orderBuilder, IPaymentItem item, ICafeSession cafeSession, IUser cashier, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			item.ValidateOrder(orderBuilder);
			item.Process(orderBuilder, cafeSession, cashier, InstantOrderSaver.Instance, token, changeProgressBarMessage);
		}

		/// <summary>
		/// Stamps each item with the session and its register, appends them as payments, marks the
		/// order as prepaid and clears the failed-prepay register id. All of this is saved in one
		/// call before one prepaid event is fired per item.
		/// </summary>
		private static void SavePrepays(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IReadOnlyCollection<IPaymentItem> items, IUser authUser, ILockedObjectsToken token)
		{
			EnumerableEx.ForEach<IPaymentItem>(items, delegate(IPaymentItem item)
			{
				item.SessionId = cafeSession.Id;
				item.CashRegister = cafeSession.CashRegister;
			});
			orderBuilder.Payments.AddRange(items);
			orderBuilder.WasPrepaid = true;
			orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
			orderBuilder.ToBaseOrder().Save(token);
			EnumerableEx.ForEach<IPaymentItem>(items, delegate(IPaymentItem item)
			{
				OrderEventHelper.FireOrderPrepaid(item.Sum, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id, orderBuilder, authUser);
			});
		}

		/// <summary>
		/// Clears the storno flag before the items leave the order, so none stay marked as
		/// half-removed. It saves, then fires a returned event per item with the sum negated back.
		/// </summary>
		private static void SavePrepaysReturn(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IReadOnlyCollection<IPaymentItem> items, IUser authUser, ILockedObjectsToken token)
		{
			EnumerableEx.ForEach<IPaymentItem>(items, delegate(IPaymentItem item)
			{
				item.FailedToRemovePrepayOnStorno = false;
			});
			orderBuilder.Payments.RemoveAll(items);
			orderBuilder.ToBaseOrder().Save(token);
			EnumerableEx.ForEach<IPaymentItem>(items, delegate(IPaymentItem item)
			{
				OrderEventHelper.FireOrderPrepayReturned(-item.Sum, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id, orderBuilder, authUser);
			});
		}

		/// <summary>
		/// Every transaction is saved locally. Only those not processed as discounts are queued for
		/// update and attached to a cafe session.
		/// </summary>
		private static void SavePrepayTransactions(IReadOnlyCollection<IOrderPrepayTransaction> transactions, ICafeSession session, IServiceProvider serviceProvider)
		{
			OrderService.LocalTransactionManager.SaveTransactions(transactions);
			List<IOrderPrepayTransaction> savedTransactions = (from t in transactions
			where !t.IsProcessedAsDiscount()
			select t).ToList<IOrderPrepayTransaction>();
			// When every transaction was processed as a discount, nothing is queued or attached to
			// a session.
			if (savedTransactions.Count == 0)
			{
				return;
			}
			serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntitiesToUpdateQueue<Brarovo.Data.OrderPaymentTransaction>(from transaction in savedTransactions
			select ((Brarovo.CashServer.Data.OrderPaymentTransaction)transaction).ConvertTo());
			IFrontEntitiesManager frontEntities = serviceProvider.GetService<IEntitiesManager>().FrontEntities;
			foreach (IGrouping<Guid?, IOrderPrepayTransaction> sessionTransactions in from t in savedTransactions
			group t by ((CafeSessionTransaction)t).SessionId)
			{
				Guid? key = sessionTransactions.Key;
				ICafeSession cafeSession = (key != null) ? frontEntities.TryGet<ICafeSession>(key.Value) : null;
				((cafeSession != null && !cafeSession.IsClosed) ? cafeSession : session).AddPrepayTransactions(sessionTransactions.ToList<IOrderPrepayTransaction>());
			}
		}

		/// <summary>
		/// Storns a prepay item and turns any failure into a BrarovoException. A BrarovoException
		/// thrown by Storno is rewrapped with the localized prepay-deletion message, and a
		/// non-empty error string returned by it is thrown as is.
		/// </summary>
		private void UnprocessPrepay(IBaseOrderBuilder orderBuilder, IPaymentItem item, ICafeSession cafeSession, IUser cashier, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// An item already flagged as storned, with status Storno, Paid or Processed, is
			// skipped. This lets DeletePrepay be repeated after a partial failure.
			if (item.FailedToRemovePrepayOnStorno && item.Status.In(new PaymentItemStatus[]
			{
				PaymentItemStatus.Storno,
				PaymentItemStatus.Paid,
				PaymentItemStatus.Processed
			}))
			{
				Log.Debug(string.Format("Prepay item {0} is already storned.", item));
				return;
			}
			string error;
			try
			{
				error = item.Storno(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage, true);
			}
			catch (BrarovoException inner)
			{
				throw new BrarovoException(string.Format(PrepayLocalResources.ErrorDeletePrepay, inner.Message), inner);
			}
			if (error.IsNullOrEmpty())
			{
				return;
			}
			Log.DebugFormat("Storning prepay failed: {0}.", new object[]
			{
				error
			});
			throw new BrarovoException(error);
		}

		/// <summary>
		/// Processes a donation payment and then records it. It stamps the session and register,
		/// adds the item to the order's donations and saves the order. It fires the donated event,
		/// then creates, completes, stores and queues the donation transaction.
		/// </summary>
		public void AddDonation(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem item, IUser cashier, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}
			if (cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (cashier == null)
			{
				throw new ArgumentNullException("cashier");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}
			// The payment is processed before the item is stamped or added. If processing throws,
			// the order is left unchanged.
			item.Process(orderBuilder, cafeSession, cashier, InstantOrderSaver.Instance, token, changeProgressBarMessage);
			item.SessionId = cafeSession.Id;
			item.CashRegister = cafeSession.CashRegister;
			orderBuilder.Donations.Add(item);
			orderBuilder.ToBaseOrder().Save(token);
			string donationSumString;
			// A formatted currency sum goes into the event only when the item carries currency
			// info; otherwise null is passed.
			if (item.CurrencyInfo == null)
			{
				donationSumString = null;
			}
			else
			{
				donationSumString = item.CurrencyInfo.Sum.MoneyToString(item.CurrencyInfo.Currency.ConvertTo());
			}
			string donationSumString2 = donationSumString;
			OrderEventHelper.FireOrderDonated(item.Sum, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id, orderBuilder, cashier, donationSumString2);
			IOrderDonationTransaction orderDonationTransaction = item.Type.CreateDonationTransaction(item, cashier, cafeSession, orderBuilder.Id);
			item.CompleteOrderTransaction(orderDonationTransaction);
			// The transaction is saved locally first and then queued for update, converted to the
			// shared transaction entity.
			OrderService.LocalTransactionManager.SaveTransaction(orderDonationTransaction);
			this._serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntityToUpdateQueue(((Brarovo.CashServer.Data.OrderPaymentTransaction)orderDonationTransaction).ConvertTo());
		}
	}
}
