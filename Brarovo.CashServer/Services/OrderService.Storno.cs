/*
 * Reverses closed orders and single donations for OrderService and records the reversal in the
 * session, its events and its transactions. DeleteDonation storns one donation item, removes it
 * from the order, saves the order, fires a returned event and writes a negated copy of the
 * donation transaction that is queued for upload. Storno drives a full order reversal: it sets the
 * order to STORNING, storns each payment item, lets extension handlers veto, computes prices,
 * taxes and discounts fixed on the order, prints through StornoOnCashRegister, finishes through
 * FinishStorno and finally sets the order to DELETED. StornoOnSession marks the order's payment
 * event as storned, rebuilds sales data from item sale events and saves negated clones of the
 * order's payment transactions. When the order is a fast payment type replacement, Storno skips
 * its order saves and passes that flag on to the payment storno and finishing calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Util;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IDiscountService = Brarovo.CashServer.Services.IDiscountService;
using ICashServer = Brarovo.CashServer.Services.Core.ICashServer;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;

namespace Brarovo.CashServer.Services {
	internal sealed partial class OrderService : ServiceBase, IOrderService {
		/// <summary>
		/// Удаляет внесение с заказа.
		/// </summary>
		/// <param name="orderBuilder">Заказ, откуда удаляем.</param>
		/// <param name="cafeSession">Сессия, в которой работаем.</param>
		/// <param name="item">Удаляемое внесение.</param>
		/// <param name="cashier">Фронт-оффисный сотрудник, удаляющий внесение.</param>
		/// <param name="token">Blocker-object.</param>
		/// <param name="changeProgressBarMessage">Делегат для вывода имени текущего внесения в прогрессбар.</param>
		public void DeleteDonation(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem item,
			IUser cashier, ILockedObjectsToken token, Action<string> changeProgressBarMessage) {
			if (orderBuilder == null) {
				throw new ArgumentNullException(nameof(orderBuilder));
			}
			if (cafeSession == null) {
				throw new ArgumentNullException(nameof(cafeSession));
			}
			if (item == null) {
				throw new ArgumentNullException(nameof(item));
			}
			if (cashier == null) {
				throw new ArgumentNullException(nameof(cashier));
			}
			if (token == null) {
				throw new ArgumentNullException(nameof(token));
			}
			// Items already in a removed or storno status end the call with only a debug log, so a
			// repeated call for the same donation changes nothing.
			if (item.Status.In(PaymentItemStatus.RemovedWithoutPrinting,
				PaymentItemStatus.Removed, PaymentItemStatus.Storno)) {
				Log.DebugFormat("Donation item {0} is already storned.", item);
				return;
			}
			string errorMessage;
			// The last argument is true, so the item storno is always asked to persist. A
			// BrarovoException is rethrown with the localized donation prefix; other exception
			// types pass through unwrapped.
			try {
				errorMessage = item.Storno(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage, true);
			}
			catch (BrarovoException e) {
				throw new BrarovoException(string.Format(PrepayLocalResources.ErrorDeleteDonation, e.Message), e);
			}
			// A non-empty string means the storno failed. The order is left untouched in that case
			// and the message is thrown as a BrarovoException.
			if (!errorMessage.IsNullOrEmpty()) {
				Log.DebugFormat("Storning donation failed: {0}.", errorMessage);
				throw new BrarovoException(errorMessage);
			}
			// The donation is removed and the order saved only after its storno has succeeded, so
			// a failed storno keeps the donation on the order.
			orderBuilder.Donations.Remove(item);
			orderBuilder.ToBaseOrder().Save(token);

			// Without CurrencyInfo both the negated sum and the formatted string stay null. With a
			// currency sum of 50, the event gets -50 formatted in that currency.
			var donationSum = -item.CurrencyInfo?.Sum;
			var moneyCurrencyString = donationSum != null ? CurrencyHelper.MoneyToString(donationSum.GetValueOrDefault(), 
				item.CurrencyInfo.Currency.ConvertTo()) : null;
			OrderEventHelper.FireOrderDonationReturned(-item.Sum, cafeSession.CashRegister, cafeSession.Number, 
				cafeSession.Id, orderBuilder, cashier, moneyCurrencyString);
			// The transaction is built the same way as the original donation transaction, then its
			// main and currency sums are negated, so a donation of 100 yields a transaction of
			// -100.
			var donationReturnTransaction = item.Type.CreateDonationTransaction(item, cashier, cafeSession, orderBuilder.Id);
			if (donationReturnTransaction.CurrencyInfo != null) {
				donationReturnTransaction.CurrencyInfo.Sum = -donationReturnTransaction.CurrencyInfo.Sum;
			}
			donationReturnTransaction.Sum = -donationReturnTransaction.Sum;
			// The negated transaction is completed by the item, saved locally and then queued for
			// upload. The cast requires the concrete OrderPaymentTransaction type.
			item.CompleteOrderTransaction(donationReturnTransaction);
			LocalTransactionManager.SaveTransaction(donationReturnTransaction);
			_serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntityToUpdateQueue(
				((OrderPaymentTransaction)donationReturnTransaction).ConvertTo());
		}

		/// <summary>
		/// Выполняет сторно заказа.
		/// </summary>
		/// <param name="orderBuilder">Заказ, который сторнируем.</param>
		/// <param name="cafeSession">Пресчет, в которой работаем.</param>
		/// <param name="auth">Данные авторизации. Меняются (в ходе работы метода влязует сотрудник фронт-оффиса, данные в auth записываются для него).</param>
		/// <param name="clonedOrderBuilder">Склонированный заказ для записи в новое сторно.</param>
		/// <param name="externalCashDrawer">Внешний денежный ящик (открываем только если этот чек был единственной причиной открытия ящика).</param>
		/// <param name="token">Объект блокировки.</param>
		/// <param name="changeProgressBarMessage">Делегат для вывода имени текущего платежного типа в сообщение процесса (в прогрессбар)</param>
		/// <param name="isPaymentTypeFastReplacement">Этот чек похож на фальшивый чек возврата платежа, созданный переносом быстрого платежа?</param>
		/// <param name="needCancelBill">Отменить печать документов, открывающих чек, но пока не напечатанных?</param>
		/// <param name="needHideOnCashRegister">Скрывать транзакции в RcFront?</param>
		/// <param name="chequeAdditionalInfo">Дополнительные опциональные поля чека фискального регистратора</param>
		/// <param name="fiscalTags">Теги фискального документа</param>
		/// <param name="isCancellation">Это аннулирование документа?</param>
		/// <param name="currentUser">Текущий пользователь</param>
		/// <param name="determinator">Определитель вызывающего метода</param>
		/// <param name="suggestRepeatOnError">Предлагать повторить печать чека при ошибке.</param>
		/// <param name="organizationDetails">Данные об организации-потребителе.</param>
		/// <param name="isReturnPayment">Возврат быстрого платежа? Используется для того, чтобы не создавать повторных скидок для блюд возвращаемого заказа.</param>
		public AgentPostResult Storno(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IAuthData auth,
			IBaseOrderBuilder clonedOrderBuilder, ICashDrawer externalCashDrawer, ILockedObjectsToken token,
			Action<string> changeProgressBarMessage, bool isPaymentTypeFastReplacement, bool needCancelBill,
			bool needHideOnCashRegister, ChequeAdditionalInfo chequeAdditionalInfo,
			IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, bool fastCancel, IUser currentUser,
			CallerDeterminator determinator, bool suggestRepeatOnError, OrganizationDetailsInfo organizationDetails = null,
			bool isReturnPayment = false) {
			Log.Debug($"Storning order #{orderBuilder.Number} ({orderBuilder.Id}), session #{cafeSession.Number} ({cafeSession.Id}).");
			if (orderBuilder == null) {
				throw new ArgumentNullException(nameof(orderBuilder));
			}
			if (cafeSession == null) {
				throw new ArgumentNullException(nameof(cafeSession));
			}
			if (auth == null) {
				throw new ArgumentNullException(nameof(auth));
			}
			if (clonedOrderBuilder == null) {
				throw new ArgumentNullException(nameof(clonedOrderBuilder));
			}
			if (token == null) {
				throw new ArgumentNullException(nameof(token));
			}
			if (currentUser == null) {
				throw new ArgumentNullException(nameof(currentUser));
			}
			// Only a CLOSED order in an open session can be storned. Both checks run before any
			// state change, so a rejected call leaves the order as it was.
			if (orderBuilder.Status != OrderStatus.CLOSED) {
				throw new InvalidOperationException(string.Format(CashServerLocalResources.CannotStornoOrderBadStatus, orderBuilder.Status));
			}
			if (cafeSession.IsClosed) {
				throw new InvalidOperationException(CashServerLocalResources.CannotStornoOrderSessionIsNotOpened);
			}
			// The STORNING status and the long-running operation exist before any payment is
			// touched, so StorningFailedRollback has them to work on. The operation is set to
			// Completed only at the very end.
			orderBuilder.Status = OrderStatus.STORNING;
			var longRunningOperation = RegisterStorningOrder(orderBuilder);
			var order = orderBuilder.ToBaseOrder();
			// save is false for a fast payment type replacement. That suppresses every order save
			// in this method and is passed to the payment storno, the cash register call and
			// FinishStorno.
			bool save = !isPaymentTypeFastReplacement;
			if (save) {
				order.Save(token);
			}
			Log.Debug("Storning payments");
			// The cashier registered on the session's cash register is used when there is one;
			// otherwise the current user acts as cashier.
			var cashier = _serviceProvider.GetService<ICashRegisterService>().TryGetCashier(cafeSession) ?? currentUser;
			// Items already in Storno status are excluded, so they are not storned a second time.
			var payments = orderBuilder.GetPaymentItems().Where(item => item.Status != PaymentItemStatus.Storno).ToList();
			// Payments are storned one at a time. Either an error string or an exception stops the
			// loop at that payment, calls StorningFailedRollback and surfaces as a
			// BrarovoException carrying the original message. An error string is thrown inside the
			// try and wrapped again by the catch.
			foreach (var payment in payments) {
				try {
					var error = payment.Storno(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage, save);
					if (error != null) {
						Log.Debug($"Storning failed: “{error}”");
						throw new BrarovoException(error);
					}
				}
				catch (Exception e) {
					Log.Debug($"Storning failed: “{e.Message}”");
					StorningFailedRollback(orderBuilder, save, longRunningOperation, token);
					throw new BrarovoException(e.Message, e);
				}
			}
			// The drawer opens once when at least one storned payment type opens the drawer on
			// pay, and only after all payments succeeded.
			if (payments.Any(payment => payment.Type.OpenCashDrawerOnPay)) {
				cafeSession.CashRegister.OpenDrawer(externalCashDrawer, changeProgressBarMessage: changeProgressBarMessage);
			}

			// Extension handlers run only when some are registered and the order is not a fast
			// replacement.
			if (!isPaymentTypeFastReplacement && Services.ApiExtensions.Notifications.HasBeforeDoChequeHandlers) {
				Log.Debug($"Storno call {nameof(Services.ApiExtensions.Notifications.OnBeforeDoCheque)} for order #{orderBuilder.Number} ({orderBuilder.Id}).");
				var errors = Services.ApiExtensions.Notifications.OnBeforeDoCheque(orderBuilder.Id, orderBuilder.GetPaymentItems().ToList(), token, changeProgressBarMessage);
				// A different cached instance means a handler replaced the order without going
				// through the builder, so the builder is refreshed from the cache before
				// continuing.
				var actualOrder = _serviceProvider.GetService<IEntitiesManager>().FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
				if (!ReferenceEquals(actualOrder, orderBuilder.ToBaseOrder())) {
					//Скрипт изменил заказ без сохранения, обновляем его из кэша.
					orderBuilder.Update(actualOrder);
				}
				// Any handler error blocks the storno. The errors are joined one per line, the
				// rollback runs and BeforeDoChequeOperationException is thrown.
				if (errors.Count > 0) {
					var errorString = errors.Join(Environment.NewLine);
					Log.Warn($"Block Storno operation for order #{orderBuilder.Number} ({orderBuilder.Id}): “{errorString}”.");
					StorningFailedRollback(orderBuilder, save, longRunningOperation, token);
					throw new BeforeDoChequeOperationException(errorString);
				}
			}

			// Prices, applied discounts and payment discounts come from values fixed on the order,
			// so the reversal reuses the amounts of the original sale.
			var orderPayments = _serviceProvider.GetService<IPriceListService>().GetFixedOrderPrices(orderBuilder);
			var orderDiscounts = orderBuilder.Discounts.FixedAppliedDiscounts;
			var paymentDiscounts = orderBuilder.GetPaymentDiscountsForOrder(p => p.IsDiscount()
				, orderDiscounts, orderPayments);
			// Vat считается по общей сумме со скидками и без
			var orderTaxes = Services.PriceList.GetFixedOrderTaxes(orderBuilder, orderPayments, orderDiscounts);
			// Discounted taxes are computed only when payment discounts exist. Otherwise the same
			// tax object serves both variables.
			var orderTaxesWithDiscounts = paymentDiscounts.Count > 0
				? Services.PriceList.GetFixedOrderTaxes(orderBuilder, orderPayments,
					orderDiscounts.Concat(paymentDiscounts).ToList())
				: orderTaxes;

			// The cash register always receives the discounted taxes. FinishStorno receives the
			// discounted or the plain taxes, depending on what ShouldUseCloseParametersOrderTaxes
			// returns for the fiscal payment discounts.
			var orderDiscountsForFiskal = GetItemSaleEventPaymentDiscounts(paymentDiscounts);
			var shouldUseCloseParametersOrderTaxes = ShouldUseCloseParametersOrderTaxes
				((orderDiscountsForFiskal.Count > 0), paymentDiscounts.Any(d => d.IsFiscalizedAsDiscount()));
			var orderTaxesForFiskal =
				shouldUseCloseParametersOrderTaxes ? orderTaxesWithDiscounts : orderTaxes;

			// Printing happens after all payments are storned and the handlers have passed. The
			// returned result is the value this method returns at the end.
			var stornoResult = StornoOnCashRegister(orderBuilder, cafeSession, externalCashDrawer, token, cashier,
				needHideOnCashRegister, save, orderPayments, orderTaxesWithDiscounts, paymentDiscounts,
				changeProgressBarMessage, chequeAdditionalInfo, fiscalTags,
				isCancellation, determinator, suggestRepeatOnError, longRunningOperation, organizationDetails,
				isPaymentTypeFastReplacement);

			//возвращаем скидки
			_serviceProvider.GetService<IDiscountService>().OrderStorno(orderBuilder);
			// FinishStorno runs after the discount service has reversed the order's discounts.
			FinishStorno(orderBuilder, stornoResult, cafeSession, auth, cashier, externalCashDrawer, clonedOrderBuilder, save,
				needCancelBill, orderPayments, orderTaxesForFiskal, orderDiscountsForFiskal, needHideOnCashRegister, token,
				isReturnPayment);
			// The returned event, which names the cloned order's number, and the save happen only
			// when save is true.
			if (save) {
				order = orderBuilder.ToBaseOrder();
				OrderEventHelper.FireOrderReturned(orderBuilder, cafeSession, cashier,
					string.Format(CashServerLocalResources.StornoCommentForEvent, clonedOrderBuilder.Number), false);
				order.Save(token);
			}
			// These flags and the DELETED status are set on the builder even when save is false;
			// they are persisted only when save is true.
			orderBuilder.IsShutdownOnClosing = false;
			orderBuilder.BillInProgress = false;
			orderBuilder.ReserveId = Guid.Empty;
			orderBuilder.Status = OrderStatus.DELETED;
			if (save) {
				orderBuilder.ToBaseOrder().Save(token);
			}
			Log.Debug(
				string.Format("Storned order #{0} ({1}), new order #{2} ({3}) was created.", orderBuilder.Number, orderBuilder.Id,
					clonedOrderBuilder.Number, clonedOrderBuilder.Id));
			// The long-running operation is completed and saved regardless of save.
			longRunningOperation.Status = OperationStatus.Completed;
			longRunningOperation.Save();

			// Handlers receive the order captured before finishing, or the refreshed one when save
			// is true.
			Services.ApiExtensions.Notifications.OnOrderStorned(order, clonedOrderBuilder.Id, cashier);

			// When no unstorned payment existed, the prepays are handled on the cloned order by
			// DeleteAllPrepaysAfterStorno, unless fastCancel is set.
			if (payments.Count == 0 && !fastCancel) {
				// Значит, предоплаты не было и все нужно сторнировать отдельно
				DeleteAllPrepaysAfterStorno(clonedOrderBuilder, auth, orderPayments, token, externalCashDrawer,
					changeProgressBarMessage, chequeAdditionalInfo, fiscalTags, isCancellation, determinator,
					suggestRepeatOnError);
			}
			return stornoResult;
		}

		/// <summary>
		/// Изменяет событие OrderPaymentEvent в выбранной сессии для запоминания факта сторно.
		/// </summary>
		/// <param name="stornoResult">Результат печати сторно.</param>
		/// <param name="cafeSession">Сессия.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="auth">Данные авторизации.</param>
		/// <param name="cashier">Фронт-офисный сотрудник.</param>
		/// <param name="retryOnValidate">Если true, то транзакции оплаты будут пересозданы, чтобы "уйти" от транзакций с такими же идентификаторами, добавленными в список невалидных.</param>
		/// <param name="cashDrawer">Денежный ящик.</param>
		/// <param name="orderPrices">Цены, фиксированные в заказе.</param>
		/// <param name="orderTaxes">Налоги, фиксированные в заказе.</param>
		/// <param name="paymentDiscounts">Скидки с платежей.</param>
		/// <param name="needHideOnCashRegister">Транзакция будет скрыта?</param>
		public void StornoOnSession(AgentPostResult stornoResult, ICafeSession cafeSession,
			IBaseOrderBuilder order, IAuthData auth, IUser cashier, bool retryOnValidate, ICashDrawer cashDrawer,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, 
			bool needHideOnCashRegister = false) {
			// The stored payment event for the order is marked storned and its customer ids are
			// replaced with the order's current ones.
			var orderPaymentEvent = EventsManager.GetEvent(order.Id);
			orderPaymentEvent.SetStorned();
			orderPaymentEvent.SetCustomerIds(order.CustomerIds.ToList());

			// VAT totalizers from the fiscal result are used only when the result is a
			// CashRegisterResult reporting a non-empty list; otherwise null is passed on.
			List<CashRegisterVatData> fnTotalizers = null;
			var cashRegisterResult = stornoResult as CashRegisterResult;
			if (cashRegisterResult != null && cashRegisterResult.HaveChequeVatTotalizers &&
				cashRegisterResult.ChequeVatTotalizers.Count > 0) {
				fnTotalizers = cashRegisterResult.ChequeVatTotalizers;
			}
			var orderData = new OrderSalesData(((OrderPaymentEvent)orderPaymentEvent).ConvertTo());
			var oldTransactions = LocalTransactionManager.GetPaymentTransactions(order.Id);

			// Item sale events are generated from the order's existing payment transactions and
			// the fixed prices, taxes and payment discounts supplied by the caller.
			var itemSaleEvents = GenerateItemSaleEvents(order, orderPaymentEvent, oldTransactions,
				true, fnTotalizers, orderPrices, orderTaxes, paymentDiscounts);
			// The combo flag is true when any generated item has a non-empty ComboId.
			var orderDiscounts = new OrderDiscountsData(orderData.PaymentEvent, orderPaymentEvent.DiscountData, 
				itemSaleEvents.Any(i => i.ComboId != Guid.Empty));
			foreach (var item in itemSaleEvents) {
				orderData.Items.Add(item.ConvertTo(orderData.PaymentEvent, orderDiscounts));
				orderData.DiscountsAndAdditions.AddRange(orderDiscounts.GetDiscountEventsFor(item));
			}

			// Payments copied from the event are cleared, so only the negated transactions added
			// below end up in the sales data.
			orderData.Payments.Clear();
			var successfulTransactions = true;
			// On a retry, the order's negative transactions that are neither prepay nor donation
			// codes count as earlier storno transactions. Those not processed as discounts are
			// marked invalid, and new transactions are written only when none were found.
			if (retryOnValidate) {
				var closeTransactions = LocalTransactionManager.GetTransactions<OrderPaymentTransaction>(transaction =>
					transaction.TransactionOrderId == order.Id &&
					LocalTransactionManager.GetIOrderPrepayAndDonationEventCodes.Contains(transaction.EventCode) == false
					&& transaction.Sum < 0);
				closeTransactions.Where(t=>!t.IsProcessedAsDiscount()).ForEach(transaction =>
					LocalTransactionManager.AddInvalidTransaction(transaction.Id));
				successfulTransactions = closeTransactions.Count == 0;
			}

			//Если предыдущая попытка добавить транзакции завершилась неудачей, то original транзакции
			//  были добавлены в запрещенный список, а новые транзакции должны будут "перешить" оригиналы.
			//Для этого нужно изменить идентификаторы транзакций (иначе получим исключение - они ведь уже в базе!)
			if (successfulTransactions) {
				// Each old transaction is deep-cloned under a new Guid so it cannot collide with
				// the stored original. Its sums are negated, so a payment of 250 becomes -250.
				var resultPayments = new List<IOrderPaymentTransaction>();
				foreach (var sourceTransaction in oldTransactions) {
					var transaction = ((OrderPaymentTransaction)sourceTransaction).DeepClone(Guid.NewGuid());
					transaction.ModifiedInfo = OperationDateWrapper.GetOpInfo();
					transaction.Sum = -transaction.Sum;
					if (transaction.CurrencyInfo != null) {
						transaction.CurrencyInfo.Sum = -transaction.CurrencyInfo.Sum;
					}
					transaction.Date = DateTime.Now;
					transaction.Comment = string.Format(CashServerLocalResources.StornoTransactionCommentTemplate, order.Number, 
						order.CloseInfo.CloseTime.FormatDateTime(), cashier.Name, auth.User.Name);
					transaction.Auth = auth;
					// Closed-prepay transactions are retyped as PREPAY_CLOSED_RETURN.
					if (transaction is IOrderPrepayClosedTransaction) {
						transaction.Type = TransactionType.PREPAY_CLOSED_RETURN;
					}
					resultPayments.Add(transaction);
					// Transactions processed as discounts are saved, but they are kept out of the
					// sales payments and the session close event.
					if (!transaction.IsProcessedAsDiscount()) {
						orderData.Payments.Add(transaction.ConvertTo());
					}
					// The drawer id is assigned only on a first attempt, not on a retry.
					if (!retryOnValidate) {
						transaction.CashDrawerId = cashDrawer?.Id;
					}
					transaction.NullableIsHiddenOnCashRegister = needHideOnCashRegister;
				}

				var resultPaymentsList = resultPayments.Where(t => !t.IsProcessedAsDiscount()).ToList();
				// The session close event is updated with the non-discount transactions before all
				// result transactions are saved.
				cafeSession.PartialUpdateCloseSessionEvent(order, resultPaymentsList, null, null, null);
				LocalTransactionManager.SaveTransactions(resultPayments);
			}
			
			// The event and items are logged, saved and then queued for upload as one sales-data
			// container.
			LogOrderPaymentAndItemSaleEvents(cafeSession.Id, cafeSession.Number, (OrderPaymentEvent) orderPaymentEvent,
				itemSaleEvents, "Storning");

			EventsManager.Save((OrderPaymentEvent) orderPaymentEvent, itemSaleEvents);

			_serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntityToUpdateQueue(
				OrderSalesDataHelper.ToContainer(orderData));
		}
	}
}
