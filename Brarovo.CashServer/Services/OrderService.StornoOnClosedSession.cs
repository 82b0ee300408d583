/*
 * Reverses a paid order that belongs to an already closed cash session and can then re-issue it
 * under a different payment type. StornoOnClosedSession builds a storno payment event with item
 * and discount data, adds a negated clone of each payment transaction, saves the events, sends the
 * data and fires an order-returned event. NewOrderAfterStornoOnCloseSession rewrites the PastOrder
 * in place with new ids and one payment of the new type, sends the matching sales data, then moves
 * the paid sum between totals of the closed session's close event and sends that too. Both methods
 * use PastOrderPaymentsToOrderPaymentTransactions and SendEntitySyncOrAddQueue. Because the second
 * method overwrites the order's ids, sums and payments, running it before the storno on the same
 * object would make the storno reverse the rewritten order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Timers;
using Brarovo.CashServer.UpgradeTool.Core;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.CrossPlatformUtils.Data;
using Brarovo.Data;
using Brarovo.Data.Web;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Communications.Config;
using Brarovo.CashServer.Data.Entities.Events.Core;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Entities.Objects;
using Brarovo.CashServer.Data.Entities.Objects.Cheques.PrintTemplates;
using Brarovo.CashServer.Data.Entities.Objects.Common;
using Brarovo.CashServer.Data.Entities.Objects.Delivery;
using Brarovo.CashServer.Data.Entities.Objects.Inventory;
using Brarovo.CashServer.Data.Entities.Plugins.Common;
using Brarovo.CashServer.Data.Entities.Plugins.PrintTemplate;
using Brarovo.CashServer.Data.Entities.Plugins.ReportGenerator;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.OperationDate;
using Brarovo.CashServer.Services.Actions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Core.Cashdrawer;
using Brarovo.CashServer.Services.Core.ServiceHost;
using Brarovo.CashServer.Services.Core.ServiceHost.WebServices;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data.ServerSettings;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.HelperEntities.Visitors;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Threading;

using log4net;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Util;

using CloseSessionEvent = Brarovo.Data.CloseSessionEvent;
using ItemSaleEvent = Brarovo.CashServer.Data.ItemSaleEvent;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CreditOrderTransaction = Brarovo.CashServer.Data.CreditOrderTransaction;
using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;
using AuthData = Brarovo.Data.AuthData;
using CardOrderTransaction = Brarovo.CashServer.Data.CardOrderTransaction;
using CashOrderTransaction = Brarovo.CashServer.Data.CashOrderTransaction;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// При закрытии дня в оплаченном заказе вносит изменения в закрытый день
		/// <para> Вносит изменения в модель в следующем порядке: </para>
		/// <para> 1. Изменяет транзакции в БД и различные данные в уже закрытом дне - меняет сумму транзакций на положительное, например; </para>
		/// <para> 2. Создает события на создание новых транзакций и записывает события в кассу; </para>
		/// <para> 3. Отправляет созданные события в облако. </para>
		/// </summary>
		public void StornoOnClosedSession(PastOrder pastOrder, IAuthData auth, IUser cashier, ICafeSession cafeSession)
		{
			var paymentEvent = new OrderPaymentEvent(cashier, pastOrder, auth, 1);
			paymentEvent.SetStorned();
			paymentEvent.SetCustomerIds(pastOrder.CustomerIds.ToArray());

			// The sales data starts from the converted payment event; the loop below adds every
			// item's converted sale and its discount events, using the same discountData for each
			// item.
			var closedOrderData = new OrderSalesData(paymentEvent.ConvertTo());
			// Donations are skipped, and any payment type other than CARD, CASH or CREDIT with a
			// counteragent throws before anything is saved or sent.
			var orderPaymentTransactions = PastOrderPaymentsToOrderPaymentTransactions(pastOrder, paymentEvent);
			var items = pastOrder.Items.Select(i => new ItemSaleEvent(i, pastOrder, paymentEvent, storno: true)).ToArray();
			// The last argument is true when at least one item carries a non-empty ComboId.
			var discountData = new OrderDiscountsData(closedOrderData.PaymentEvent, paymentEvent.DiscountData, items.Any(i => i.ComboId != Guid.Empty));
			foreach (var item in items)
			{
				closedOrderData.Items.Add(item.ConvertTo(closedOrderData.PaymentEvent, discountData));
				closedOrderData.DiscountsAndAdditions.AddRange(discountData.GetDiscountEventsFor(item));
			}

			// так как удаление транзакций в Rms не поддерживается, нам нужно добавить противоположную транзакцию,
			// при этом отметить их как невидимые в кассовом приложении
			closedOrderData.Payments.Clear();
			// Each transaction is cloned under a fresh Guid with DeepClone, so each reversing
			// record has its own id.
			foreach (var transaction in orderPaymentTransactions.Select(transaction => (OrderPaymentTransaction)transaction.DeepClone(Guid.NewGuid())))
			{
				transaction.ModifiedInfo = OperationDateWrapper.GetOpInfo();
				// Negating the sum gives the opposite entry: a 500 cash payment gets a -500 clone,
				// and the pair nets to zero in the closed day.
				transaction.Sum = -transaction.Sum;
				if (transaction.CurrencyInfo != null)
				{
					// The currency amount is negated as well so both sums on the clone carry the
					// same sign.
					transaction.CurrencyInfo.Sum = -transaction.CurrencyInfo.Sum;
				}
				transaction.Date = DateTime.Now;
				// The comment is filled from a localized format with the order number, its close
				// time, the cashier, the authorizing user and the current time.
				transaction.Comment = string.Format(CashServerLocalResources.StornoTransactionInCloseCessionCommentFormat, pastOrder.Number, pastOrder.CloseTime.FormatDateTime(), cashier.Name, auth.User.Name, DateTime.Now.FormatDateTime());
				transaction.Auth = auth;

				// Clones of prepay-closed transactions are retyped as PREPAY_CLOSED_RETURN.
				if (transaction is IOrderPrepayClosedTransaction)
				{
					transaction.Type = TransactionType.PREPAY_CLOSED_RETURN;
				}

				// Transactions processed as a discount are left out of Payments, since their
				// effect already comes through DiscountsAndAdditions built above.
				if (!transaction.IsProcessedAsDiscount())
				{
					closedOrderData.Payments.Add(transaction.ConvertTo());
				}
				// чтобы не применять скидку/надбавку дважды (из-за того, что PaymentEvent и SaleEvent созданного в этом методе события простые)
				// добавляний транзакцию скидки/надбавки без добавления ее в словарь DiscountsAndAdditions
				transaction.NullableIsHiddenOnCashRegister = true;
			}
			
			// Only the payment event and the storno items are saved here; closedOrderData is sent
			// separately below.
			EventsManager.Save(paymentEvent, items);

			SendEntitySyncOrAddQueue(new CachedEntity[] { closedOrderData.ToContainer() });
			// The event comment is formatted from the order number, close time and session number
			// of the storno payment event.
			OrderEventHelper.FireOrderReturned(paymentEvent, items, string.Format(CashServerLocalResources.StornoOnCloseSessionCommentForEventFormat, paymentEvent.OrderNum, paymentEvent.CloseTime, paymentEvent.SessionNum), cafeSession);
		}
		
		public void NewOrderAfterStornoOnCloseSession(PastOrder pastOrder, IAuthData auth, IUser cashier, IPaymentType newPaymentType)
		{
			// The old payment type comes from the first payment only and must be read before
			// Payments is replaced below; an order with no payments makes First throw.
			var oldPaymentType = GetEntity<IPaymentType>(pastOrder.Payments.First().PaymentType.Id);

			// The source info keeps the original id and number, and is set before the ids are
			// replaced so the re-issued order stays linked to the reversed one.
			pastOrder.SourceOrder = new PastOrderSourceInfo(pastOrder.OrderId, pastOrder.Number);
			pastOrder.OrderId = Guid.NewGuid();
			pastOrder.PaymentEventId = Guid.NewGuid();

			// Collapses the card, cash and credit sums into the bucket of the new type.
			SetSumByTransactionType(pastOrder, newPaymentType);

			// Revenue always goes to the incoming revenue account; the payment side goes to the
			// cash register account for CASH and to the cash-in-the-way account for every other
			// type.
			var configService = _serviceProvider.GetService<IConfigService>();
			var salesAccount = configService.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming;
			var paymentsAccount = newPaymentType.TransactionType == TransactionType.CASH
				? configService.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount
				: configService.CafeSetup.Instance.ChartOfAccounts.CashInTheWay;

			// One payment replaces all old ones, with their summed amount: payments of 300 by card
			// and 200 in cash become a single 500 payment of the new type, recorded against the
			// order's own cashier rather than the cashier argument.
			var paymenthStruct = new PastOrderPayment(
				newPaymentType.ConvertTo(),
				newPaymentType.TransactionType,
				pastOrder.Payments.Sum(p => p.Sum),
				newPaymentType.PrintCheque,
				new Brarovo.Data.Account(salesAccount.Id, null, salesAccount.Type),
				null,
				new Brarovo.Data.Account(paymentsAccount.Id, null, paymentsAccount.Type),
				null,
				pastOrder.Cashier,
				new AuthData(pastOrder.Cashier, pastOrder.Cashier.AuthCard)
			);

			// меняем платежное средство на переданное
			pastOrder.Payments.Clear();
			pastOrder.Payments.Add(paymenthStruct);

			// Unlike the storno, this event is not marked as storned and items below use storno:
			// false, so it records an ordinary sale.
			var paymentEvent = new OrderPaymentEvent(cashier, pastOrder, auth, 1);
			paymentEvent.SetCustomerIds(pastOrder.CustomerIds.ToList());

			var newOrderData = new OrderSalesData(paymentEvent.ConvertTo());
			var orderPaymentTransactions = PastOrderPaymentsToOrderPaymentTransactions(pastOrder, paymentEvent);
			var items = pastOrder.Items.Select(i => new ItemSaleEvent(i, pastOrder, paymentEvent, storno: false)).ToList();
			var discountData = new OrderDiscountsData(newOrderData.PaymentEvent, paymentEvent.DiscountData, items.Any(i => i.ComboId != Guid.Empty));
			foreach (var item in items)
			{
				newOrderData.Items.Add(item.ConvertTo(newOrderData.PaymentEvent, discountData));
				newOrderData.DiscountsAndAdditions.AddRange(discountData.GetDiscountEventsFor(item));
			}

			newOrderData.Payments.Clear();
			// Clones keep their original sign here; only the hidden flag is set on them.
			foreach (var transaction in orderPaymentTransactions.Select(transaction => (OrderPaymentTransaction)transaction.DeepClone(Guid.NewGuid())))
			{
				if (!transaction.IsProcessedAsDiscount())
				{
					newOrderData.Payments.Add(transaction.ConvertTo());
				}

				// чтобы не применять скидку/надбавку дважды (из-за того, что PaymentEvent и SaleEvent созданного в этом методе события простые)
				// добавляний транзакцию скидки/надбавки без добавления ее в словарь DiscountsAndAdditions
				transaction.NullableIsHiddenOnCashRegister = true;
			}

			// The payment event takes its order id from the first converted item, which throws
			// when the order has no items.
			newOrderData.PaymentEvent.OrderId = newOrderData.Items.First().OrderId;
			SendEntitySyncOrAddQueue(new CachedEntity[] { newOrderData.ToContainer() });

			// GenCloseSessionEvent returns null when no close event is stored for the session;
			// that result goes through NullSafeConvertTo before sending.
			var closeSessionEvent = GenCloseSessionEvent(pastOrder.CafeSessionId, oldPaymentType, newPaymentType, paymenthStruct);
			SendEntitySyncOrAddQueue(new CachedEntity[] { closeSessionEvent.NullSafeConvertTo() });
			OrderEventHelper.FireOrderPaid(paymentEvent, items);
		}

		/// <summary>
		/// Tries to send the entities at once; on any exception it logs the message and adds the
		/// same array to the update queue instead, so the caller does not see the send failure.
		/// </summary>
		private void SendEntitySyncOrAddQueue(CachedEntity[] sendingCachedEntitiesentities)
		{
			try
			{
				_serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.SendEntitiesSync(sendingCachedEntitiesentities);
			}
			catch (Exception e)
			{
				Log.Error($"Sending Entities Sync error: {e.Message}. Entities will be added to update queue");
				_serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntitiesToUpdateQueue(sendingCachedEntitiesentities);
			}
		}

		/// <summary>
		/// Sums all three buckets, zeroes them and puts the total into the bucket of the new type:
		/// SumCard 200, SumCash 300, SumCredit 0 with a CASH type gives SumCash 500 and the others
		/// 0.
		/// </summary>
		private void SetSumByTransactionType(PastOrder order, IPaymentType paymentType)
		{
			var sum = order.SumCard + order.SumCash + order.SumCredit;

			order.SumCash = order.SumCard = order.SumCredit = 0;

			if (paymentType.TransactionType == TransactionType.CARD)
			{
				order.SumCard = sum;
			}
			else if (paymentType.TransactionType == TransactionType.CASH)
			{
				order.SumCash = sum;
			}
			else if (paymentType.TransactionType == TransactionType.CREDIT)
			{
				order.SumCredit = sum;
			}
			else
			{
				// Any other type throws after the sums were already zeroed, leaving the order with
				// zero in all three buckets.
				throw new ArgumentOutOfRangeException("TransactionType", paymentType.TransactionType, "TransactionType '" + paymentType.TransactionType._Value + "' is not supported. Expected values: 'CARD', 'CASH', 'CREDIT'");
			}
		}

		/// <summary> Учитывает деньги, к-е поступают/уходят из кассы </summary>
		private static void ApplyTransactionEffect(CloseSessionEvent closeSessionEvent, TransactionType transactionType, decimal sum)
		{
			// A negative sum withdraws the amount from a bucket and a positive one adds it. Where
			// a total is null, lifted nullable arithmetic leaves it null, and GenCloseSessionEvent
			// later maps it to 0.
			if (transactionType == TransactionType.CARD)
			{
				closeSessionEvent.SalesCard += sum;
			}
			else if (transactionType == TransactionType.CASH)
			{
				// Cash moves SalesCash one way and PayIncome and CashDiff the other: a sum of -500
				// lowers SalesCash by 500 and raises PayIncome and CashDiff by 500 each.
				closeSessionEvent.SalesCash += sum;
				closeSessionEvent.PayIncome -= sum;
				closeSessionEvent.CashDiff -= sum;
			}
			else if (transactionType == TransactionType.WRITEOFF)
			{
				// A write-off changes SumWriteoffOrders and moves PayOrders the opposite way.
				closeSessionEvent.SumWriteoffOrders += sum;
				closeSessionEvent.PayOrders -= sum;
			}
			else if (transactionType == TransactionType.CREDIT)
			{
				closeSessionEvent.SalesCredit += sum;
			}
			else
			{
				throw new ArgumentOutOfRangeException("transactionType", transactionType, "TransactionType '" + transactionType._Value + "' is not supported. Expected values: 'CARD', 'CASH', 'WRITEOFF', 'CREDIT'");
			}
		}

		private Brarovo.CashServer.Data.CloseSessionEvent GenCloseSessionEvent(Guid cafesessionId, IPaymentType oldPaymentType, IPaymentType newPaymentType, PastOrderPayment pastOrderPayment)
		{
			// The stored close event is found by cafe session id and recalculated in place before
			// its values are copied.
			var closeSessionEvent = _serviceProvider.GetService<IEventsService>().TryGetCloseSessionEventById(cafesessionId);
			if (closeSessionEvent == null)
			{
				Log.Error("GetCloseSessionEventById failed, closeSessionEvent == null");
				return null;
			}

			RecalcCloseSessionEvent(closeSessionEvent, oldPaymentType, newPaymentType, pastOrderPayment.Sum);

			// The copy turns null totals into 0, a null open date into today, and a missing
			// responsible user into the manager, and resets Revision to 0.
			return new Brarovo.CashServer.Data.CloseSessionEvent
			{
				CashRegNumber = closeSessionEvent.CashRegNumber,
				CashDiff = closeSessionEvent.CashDiff ?? 0,
				CashRegSerial = closeSessionEvent.CashRegSerial,
				CashRemain = closeSessionEvent.CashRemain,
				CloseDate = closeSessionEvent.CloseDate,
				Date = closeSessionEvent.Date,
				FiscalNumber = closeSessionEvent.FiscalNumber,
				Id = closeSessionEvent.Id,
				Manager = TryGetEntity<IUser>(closeSessionEvent.Manager.Id),
				OpenDate = closeSessionEvent.OpenDate ?? DateTime.Today,
				PayIn = closeSessionEvent.PayIn ?? 0,
				PayIncome = closeSessionEvent.PayIncome ?? 0,
				PayOrders = closeSessionEvent.PayOrders ?? 0,
				PayOut = closeSessionEvent.PayOut ?? 0,
				PointOfSale = closeSessionEvent.PointOfSale == null ? null : TryGetEntity<IPointOfSale>(closeSessionEvent.PointOfSale.Id),
				ResponsibleUser = TryGetEntity<IUser>(closeSessionEvent.ResponsibleUser?.Id ?? closeSessionEvent.Manager.Id),
				Revision = 0,
				SalesCard = closeSessionEvent.SalesCard ?? 0,
				SalesCash = closeSessionEvent.SalesCash ?? 0,
				SalesCredit = closeSessionEvent.SalesCredit ?? 0,
				SessionId = closeSessionEvent.Session.Id ?? Guid.Empty,
				SessionNumber = closeSessionEvent.SessionNumber,
				SessionStartCash = closeSessionEvent.SessionStartCash ?? 0,
				SumWriteoffOrders = closeSessionEvent.SumWriteoffOrders ?? 0,
				TaxpayerIdNumber = closeSessionEvent.TaxpayerIdNumber,
				User = TryGetEntity<IUser>(closeSessionEvent.User.Id),
			};
		}

		/// <summary>
		/// Moves the whole paid sum from the old type's totals to the new type's; for example,
		/// switching 500 from CASH to CARD subtracts 500 from cash sales and adds 500 to card
		/// sales.
		/// </summary>
		private static void RecalcCloseSessionEvent(CloseSessionEvent closeSessionEvent, IPaymentType oldPaymentType, IPaymentType newPaymentType, decimal paySum)
		{
			// When both types share a transaction type, the session totals stay as they are.
			if (oldPaymentType.TransactionType == newPaymentType.TransactionType)
			{
				return;
			}

			ApplyTransactionEffect(closeSessionEvent, oldPaymentType.TransactionType, -paySum);
			ApplyTransactionEffect(closeSessionEvent, newPaymentType.TransactionType, paySum);
		}

		/// <summary>
		/// Builds one unsaved transaction per non-donation payment, resolving payment type, target
		/// account and optional counteragent by id.
		/// </summary>
		private IEnumerable<IOrderPaymentTransaction> PastOrderPaymentsToOrderPaymentTransactions(PastOrder pastOrder, IOrderPaymentEvent paymentEvent)
		{
			var orderData = new List<IOrderPaymentTransaction>();
			foreach (var payment in pastOrder.Payments.Where(pay => !pay.IsDonation()))
			{
				var paymentType = GetEntity<IPaymentType>(payment.PaymentType.Id);
				var to = GetEntity<IAccount>(payment.To.Id);
				var counteragent = payment.CounteragentTo != null ? GetEntity<IUser>(payment.CounteragentTo.Id) : null;

				if (paymentType.TransactionType == TransactionType.CARD)
				{
					orderData.Add(new CardOrderTransaction(paymentType, to, payment.Sum, paymentEvent, payment.TransactionType, string.Empty, true, null, false, false)
					{
						CardTypeName = paymentType.Name
					});
					continue;
				}

				if (paymentType.TransactionType == TransactionType.CASH)
				{
					// Cash transactions are dated with the current time, not the time of the
					// original payment.
					orderData.Add(new CashOrderTransaction(paymentType, payment.Sum, paymentEvent, DateTime.Now, to, payment.TransactionType, null, false, false, null));
					continue;
				}

				// A credit payment needs a counteragent; without one it falls through to the
				// exception below.
				if (paymentType.TransactionType == TransactionType.CREDIT && counteragent != null)
				{
					orderData.Add(
						new CreditOrderTransaction(
							payment.Sum,
							counteragent,
							paymentEvent,
							paymentType,
							payment.TransactionType,
							string.Empty,
							paymentType.PaymentMethod == null || paymentType.PaymentMethod.IsNonCash,
							null,
							false,
							false));
					continue;
				}

				// WRITEOFF and any other unlisted type also end here, so one such payment aborts
				// the whole conversion.
				throw new ArgumentOutOfRangeException("TransactionType", paymentType.TransactionType, "TransactionType '" + paymentType.TransactionType._Value + "' is not supported. Expected values: 'CARD', 'CASH', 'CREDIT'");
			}

			return orderData;
		}
	}
}
