/*
 * Turns an order's positions into item sale events, and records a product return as a separate
 * paid-back order. GenerateItemSaleEvents collects every event through one callback shared by the
 * service, combo and service-fee helpers; entries that are not deleted are also kept for VAT
 * correction against the cash register totals. ProcessEvents builds a return payment event, one
 * return transaction and negative sale events for each returned product and its children. It saves
 * them under CloseOrderCallbackSyncObj, then updates the session and fires the cheque print. Local
 * tax data for returns is taken from closed-order taxes as they are, or rebuilt from up to five
 * past-order taxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using EntitiesSrv = Brarovo.CashServer.Data.Entities.CashServerEntities;
using Orders = Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services
{

	#region OrderService

	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Добавляет доп. позицию Тайм-пея в списки.
		/// Быдлокод. Из-за чрезвычайной сложности доп. логики, информирования гостей
		/// и разделения на более-менее понятные подмодули, добавлен таймовый платёж как сервисные позиции
		/// таким вот обезбашенным извращением.
		/// </summary>
		private static void AddServiceItemSaleEventToLists(
			[NotNull] Data.Orders.IBaseOrder order,
			[NotNull] Data.IOrderPaymentEvent orderPaymentEvent,
			bool storno,
			[NotNull] ITimePayServiceOrderItemBuilder serviceItem,
			[NotNull] Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
			[NotNull] IReadOnlyCollection<Data.Discounts.IAppliedDiscountItem> discounts,
			[NotNull] Data.PriceList.IOrderPrices orderPrices,
			[NotNull] Data.PriceList.IOrderTaxes orderTaxes)
		{
			// Stays null when the service item costs nothing, and the rate schedule events below
			// then get a null parent event.
			ItemSaleEvent mainItemSaleEvent = null;
			// A zero-cost service item gets no main line of its own, only its rate schedule lines.
			if (serviceItem.Cost != decimal.Zero)
			{
				mainItemSaleEvent = new ItemSaleEvent(order, orderPaymentEvent, serviceItem, serviceItem, storno, discounts, orderPrices, orderTaxes)
				{
					PrechequeGuestNum = order.Guests.IndexOf(guest => guest.Id == serviceItem.GuestId)
				};
				// The deleted flag comes from the service item itself, and the rate entries below
				// use the same flag rather than one of their own.
				addEntryWithSaleEvent(serviceItem.IsDeleted(), mainItemSaleEvent, serviceItem);
			}

			//Добавляем записи о начислении платы до остановки
			foreach (var rateScheduleEntry in serviceItem.RateScheduleEntries)
			{
				// Each rate schedule entry becomes its own event, linked to the main event (or to
				// null) and passed with the entry as its builder.
				addEntryWithSaleEvent(serviceItem.IsDeleted(), new ItemSaleEvent(order, orderPaymentEvent, serviceItem, rateScheduleEntry, storno, mainItemSaleEvent, discounts, orderPrices, orderTaxes), rateScheduleEntry);
			}
		}

		/// <summary>
		/// Добавляет доп. позиции Комбо в списки.
		/// Быдлокод. Из-за чрезвычайной сложности доп. логики, информирования гостей
		/// и разделения на более-менее понятные подмодули, добавлены доп. позиции комбо
		/// таким вот обезбашенным извращением.
		/// </summary>
		private static void AddCompoundItemSaleEventToLists(
			[NotNull] Data.Orders.IBaseOrder order,
			[NotNull] Data.IOrderPaymentEvent orderPaymentEvent,
			bool storno,
			ICompoundOrderItemBuilder compoundItem,
			[NotNull] Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
			[NotNull] IReadOnlyCollection<Data.Discounts.IAppliedDiscountItem> discounts,
			[NotNull] Data.PriceList.IOrderPrices orderPrices,
			[NotNull] Data.PriceList.IOrderTaxes orderTaxes)
		{
			// The primary component is always added and marked with isPrimary true.
			AddCompoundItemComponentSaleEventToLists(order, orderPaymentEvent, storno, compoundItem, compoundItem.PrimaryComponent, addEntryWithSaleEvent, discounts, orderPrices, orderTaxes, true);
			if (compoundItem.SecondaryComponent != null)
			{
				// A second component is optional; when present, common modifiers are added once
				// more under it.
				AddCompoundItemComponentSaleEventToLists(order, orderPaymentEvent, storno, compoundItem, compoundItem.SecondaryComponent, addEntryWithSaleEvent, discounts, orderPrices, orderTaxes, false);
			}
		}

		/// <summary>
		/// Adds one event for a combo component, then one for each of its own modifiers and one for
		/// each common modifier of the combo, all linked to the component's event.
		/// </summary>
		private static void AddCompoundItemComponentSaleEventToLists(
			[NotNull] Data.Orders.IBaseOrder order,
			[NotNull] Data.IOrderPaymentEvent orderPaymentEvent,
			bool storno,
			ICompoundOrderItemBuilder compoundItem,
			ICompoundItemComponentBuilder component,
			[NotNull] Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
			[NotNull] IReadOnlyCollection<Data.Discounts.IAppliedDiscountItem> discounts,
			[NotNull] Data.PriceList.IOrderPrices orderPrices,
			[NotNull] Data.PriceList.IOrderTaxes orderTaxes,
			bool isPrimary)
		{
			// The guest index is taken from the combo item, so both components land on the same
			// guest's precheque line.
			int guestIndex = order.Guests.IndexOf(guest => guest.Id == compoundItem.GuestId);
			var componentSaleEvent = new ItemSaleEvent(
				order,
				orderPaymentEvent,
				component,
				compoundItem,
				storno,
				discounts,
				orderPrices,
				orderTaxes)
			{
				PrechequeGuestNum = guestIndex
			};
			// The component's deleted flag comes from the combo item, while its modifiers below
			// use their own flags.
			addEntryWithSaleEvent(compoundItem.IsDeleted(), componentSaleEvent, component);
			foreach (var modifier in component.Modifiers)
			{
				addEntryWithSaleEvent(
					modifier.IsDeleted(),
					new ItemSaleEvent(
						order, orderPaymentEvent,
						compoundItem, modifier,
						storno,
						componentSaleEvent,
						discounts,
						orderPrices, orderTaxes),
					modifier
				);
			}

			// Common modifiers are added once per component. With two components each pass hands
			// 0.5, so 0.5 + 0.5 makes one whole; with a single component the one pass hands 1.
			var modifierAmountMultiplier = compoundItem.SecondaryComponent == null ? decimal.One : 0.5M;
			foreach (var commonModifier in compoundItem.CommonModifiers)
			{
				addEntryWithSaleEvent(
					commonModifier.IsDeleted(),
					new ItemSaleEvent(
						order, orderPaymentEvent,
						compoundItem, commonModifier,
						storno,
						componentSaleEvent,
						discounts,
						orderPrices, orderTaxes, modifierAmountMultiplier, !isPrimary),
					commonModifier
				);
			}
		}

		/// <summary>
		/// Adds one event for an applied discount, built from its product and its sum with the sign
		/// reversed; it goes in as not deleted with no entry builder.
		/// </summary>
		private static void AddDiscountItemSaleEventToLists(
			[NotNull] Data.Orders.IBaseOrder order,
			[NotNull] Data.IOrderPaymentEvent orderPaymentEvent,
			bool storno,
			[NotNull] Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
			Data.Discounts.IAppliedDiscountItem discount,
			Data.IProduct service,
			bool isServiceFee = false)
		{
			// Example: a GetDiscountSum of 50 gives the event a sum of -50.
			var serviceFeeEvent = ItemSaleEvent.CreateItemSaleEventByDiscount(order, orderPaymentEvent, storno, service, -discount.GetDiscountSum(), isServiceFee);
			// A null builder still enters soldEntries, because the deleted flag passed is false.
			addEntryWithSaleEvent(false, serviceFeeEvent, null);
		}

		/// <summary>
		/// Every item that is not a service item passes, so only unpaid service items are held
		/// back.
		/// </summary>
		private static bool ShouldGenerateItemSaleEvent(Data.Orders.IRootOrderItem orderItem)
		{
			// Если позиция - сервисная (Таймовый платёж), то события продажи генерируются, только когда она проплаченная
			var serviceOrderItem = orderItem as Data.Orders.IServiceOrderItem;
			return serviceOrderItem == null || serviceOrderItem.Status == Data.ServiceOrderItemState.Processed;
		}

		/// <summary>
		/// Записи о продаже заказа: по одной на каждую позицию его блюд (сервисную — только проплаченную),
		/// на каждое обслуживание с повышением и, кроме возврата, на каждую удалённую позицию.
		/// Если касса вернула суммы НДС чека, суммы НДС проданных позиций приводятся к ним;
		/// записям без счёта платёжной системы ставится счёт выручки типа оплаты транзакций.
		/// </summary>
		private static IReadOnlyCollection<ItemSaleEvent> GenerateItemSaleEvents(
			[NotNull] IBaseOrderBuilder orderBuilder,
			[NotNull] Data.IOrderPaymentEvent orderPaymentEvent,
			[NotNull] IEnumerable<Data.IOrderPaymentTransaction> transactions,
			bool storno,
			[CanBeNull] IEnumerable<Brarovo.Data.CashRegisterVatData> fnTotalizers,
			[NotNull] Data.PriceList.IOrderPrices orderPrices,
			[NotNull] Data.PriceList.IOrderTaxes orderTaxes,
			[NotNull] IReadOnlyCollection<Data.Discounts.IAppliedDiscountItem> paymentDiscounts)
		{
			var order = orderBuilder.ToBaseOrder();
			// Fixed discounts come first and payment discounts after; the list is not
			// deduplicated.
			var discounts = orderBuilder.Discounts.FixedAppliedDiscounts.Concat(paymentDiscounts).ToList();
			// Service fee increases are sold as lines of their own, so they stay out of the items' sums.
			var itemDiscounts = discounts.Where(discount => !discount.IsServiceFeeIncrease()).ToList();
			// saleEvents receives every event in the order it is added; soldEntries holds only the
			// pairs that VAT correction may adjust.
			var saleEvents = new List<ItemSaleEvent>();
			var soldEntries = new List<(ItemSaleEvent saleEvent, IDishOrderEntryBuilder builder)>();
			Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent = (deleted, saleEvent, entry) =>
			{
				saleEvents.Add(saleEvent);
				// Deleted entries are not on the fiscal cheque, so its VAT sums are not spread over them.
				if (!deleted)
					soldEntries.Add((saleEvent, entry));
			};

			// Events are added in three groups: order items first, then service fee increases,
			// then removed items.
			foreach (var item in orderBuilder.Items.Where(ShouldGenerateItemSaleEvent))
				AddItemSaleEventToLists(order, orderPaymentEvent, storno, item, addEntryWithSaleEvent, itemDiscounts, orderPrices, orderTaxes);
			// Every service fee increase must be an IAppliedSimpleDiscountItem, because Cast
			// throws for any that is not.
			foreach (var serviceFee in discounts.Where(discount => discount.IsServiceFeeIncrease()).Cast<Data.Discounts.IAppliedSimpleDiscountItem>())
				AddDiscountItemSaleEventToLists(order, orderPaymentEvent, storno, addEntryWithSaleEvent, serviceFee, serviceFee.Service, true);
			// A removed item's event carries the id kept on the item, so it is written once, with the sale.
			if (!storno)
				saleEvents.AddRange(orderBuilder.RemovedOrderItems.Select(item => new ItemSaleEvent(order, orderPaymentEvent, item,
					orderBuilder.RemovedOrderItems.FirstOrDefault(parent => parent.RemovedOrderItemId == item.ParentId)?.Dish)));

			// Without cash register totals the VAT sums are left as they are.
			if (fnTotalizers != null)
				Brarovo.CashServer.Util.SalesUtil.CorrectVatSums(soldEntries, storno, fnTotalizers);
			// One revenue account is derived from all transactions and then offered to every
			// event, removed items included.
			var revenueAccount = Brarovo.CashServer.Util.SalesUtil.GetPaymentTypeRevenueAccount(transactions.ToList());
			saleEvents.ForEach(saleEvent => Brarovo.CashServer.Util.SalesUtil.UpdatePaymentSystemAccount(saleEvent, revenueAccount));
			return saleEvents;
		}

		/// <summary>
		/// Вернуть позиции чека.
		/// </summary>
		/// <param name="session">Смена</param>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="section">Зал</param>
		/// <param name="products">Список позиций для возврата</param>
		/// <param name="cashier">Пользователь</param>
		/// <param name="fakeOrderId">Id нового "доставочного" заказа</param>
		/// <param name="orderNum">Номер нового "доставочного" заказа</param>
		/// <param name="sourceOrderInfo">Id и номер заказа, изначально содержавшего возвращаемые позиции</param>
		/// <param name="groupOrderInfo">Id и номер заказа группы</param>
		/// <param name="sum">Сумма возврата</param>
		/// <param name="paymentMapping">Мапинг типа платежа на регистр</param>
		/// <param name="removalType">Тип удаления позиции заказа (снят/списан)</param>
		/// <param name="orderType">Тип заказа (тип доставки из старой аналитики)</param>
		/// <param name="withWriteoff">Списывать ли</param>
		/// <param name="documentPaymentType">Тип платежа возвратного документа (может не совпадать с типом платежа первоначального заказа)</param>
		/// <param name="fiscalChequeNumber">Номер фискального чека</param>
		/// <param name="comment">Комментарий</param>
		/// <param name="originName">Имя источника данных</param>
		/// <param name="bankTransactionDetails">Детали банковской транзакции</param>
		/// <param name="counteragent">Контрагент для возврата оплаты через контрагента</param>
		public void ProcessEvents(Data.ICafeSession session, Data.IPaymentType paymentType, Data.IRestaurantSection section, IReadOnlyCollection<Data.ReturnProductData> products, Data.IUser cashier, Data.IAuthData authData, Guid fakeOrderId, int orderNum, Data.Orders.OrderIdAndNum sourceOrderInfo, Data.Orders.OrderIdAndNum groupOrderInfo, decimal sum, Data.IPaymentTypeToRegisterIdMapping paymentMapping, Data.IRemovalType removalType, Data.IOrderType orderType, bool withWriteoff, Data.IConfigurablePaymentType documentPaymentType, string fiscalChequeNumber, string comment, string originName, Data.Payment.IBankTransactionDetails bankTransactionDetails = null, Data.IUser counteragent = null)
		{
			if (session == null) { throw new ArgumentNullException(nameof(session)); }
			if (paymentType == null) { throw new ArgumentNullException(nameof(paymentType)); }
			if (section == null) { throw new ArgumentNullException(nameof(section)); }
			if (products == null) { throw new ArgumentNullException(nameof(products)); }
			if (cashier == null) { throw new ArgumentNullException(nameof(cashier)); }
			if (authData == null) { throw new ArgumentNullException(nameof(authData)); }
			if (paymentMapping == null) { throw new ArgumentNullException(nameof(paymentMapping)); }
			if (removalType == null) { throw new ArgumentNullException(nameof(removalType)); }

			// The same value feeds the payment event's date, open, close and precheque times and
			// every return sale event's times.
			var now = DateTime.Now; //all new items will have the same time
			
			var ope = CreateReturnOrderPaymentEvent(session, paymentType, section, cashier, authData, fakeOrderId, orderNum, sourceOrderInfo, groupOrderInfo, sum, orderType, documentPaymentType, fiscalChequeNumber, originName, counteragent, now);
			// With no comment given, the default return comment is stored.
			ope.SetWritOffFields(comment ?? PastOrdersLocalResources.ReturnProductComment, cashier, -1, section.Store);

			// The service is resolved on each call; GetService yields null when no IConfigService
			// is registered.
			var configService = _serviceProvider.GetService<IConfigService>();
			var revenueAccount = configService.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming;
			
			// Incoming revenue is the account money leaves, and the transaction kind picks the
			// account it goes to.
			var orderPaymentTransaction = CreateReturnPaymentTransaction(session, paymentType, cashier, fakeOrderId, sourceOrderInfo, sum, paymentMapping, ope, revenueAccount, configService.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount, configService.CafeSetup.Instance.ChartOfAccounts.CashInTheWay, bankTransactionDetails, counteragent, log: message => Log.Warn(message));
			
			OrderPaymentTransaction[] transactions = 
			{
				orderPaymentTransaction
			};
			// Auth is set on every transaction before it is saved, so it is saved with them.
			foreach (var transaction in transactions)
				transaction.Auth = authData;

			// A null document payment type selects the no-writeoff deletion method; any other
			// value selects the cafe method. Both carry the return comment.
			var deletionMethod = (documentPaymentType == null)
				? CreateNowriteoffDeletionMethod(removalType, PastOrdersLocalResources.ReturnProductComment)
                : CreateCafeDeletionMethod(removalType, PastOrdersLocalResources.ReturnProductComment);
			// ToList is needed because the builder is lazy and assigns Guid.NewGuid ids.
			// Enumerating it again would make new events with new ids, so the logged, saved,
			// session and print copies would differ.
			var itemSaleEvents = BuildReturnItemSaleEvents(products, cashier, removalType, withWriteoff, documentPaymentType, now, ope, deletionMethod).ToList();

			// Logging, saving events and saving transactions happen together under the lock shared
			// with order closing, so they don't interleave with other work holding it.
			lock( CloseOrderCallbackSyncObj)
			{
				LogOrderPaymentAndItemSaleEvents(session.Id,session.Number,ope,itemSaleEvents,"ProcessEvents");

				EventsManager.Save(ope, itemSaleEvents);

				LocalTransactionManager.SaveTransactions( transactions );
			}

			// The session is updated only after the save, outside the lock.
			session.ProcessProductsReturn( transactions, ope, itemSaleEvents);

			OrderEventHelper.FireReturnProductsChequePrint( ope, itemSaleEvents );
		}

		/// <summary>
		/// Builds the payment event of a one-guest, non-banquet, non-delivery order whose every sum
		/// equals the return sum and every time equals now, marked as storned.
		/// </summary>
		internal static OrderPaymentEvent CreateReturnOrderPaymentEvent(
			[NotNull] Data.ICafeSession session,
			[NotNull] Data.IPaymentType paymentType,
			[NotNull] Data.IRestaurantSection section,
			[NotNull] Data.IUser cashier,
			[NotNull] Data.IAuthData authData,
			Guid fakeOrderId,
			int orderNum,
			Data.Orders.OrderIdAndNum sourceOrderInfo,
			Data.Orders.OrderIdAndNum groupOrderInfo,
			decimal sum,
			[NotNull] Data.IOrderType orderType,
			Data.IConfigurablePaymentType documentPaymentType,
			string fiscalChequeNumber,
			[NotNull] string originName,
			Data.IUser counteragent,
			DateTime now
			)
		{
			var orderPaymentEvent = new OrderPaymentEvent
			{
				Date = now,
				Waiter = cashier,
				OrderNum = orderNum,
				OrderId = fakeOrderId,
				RestaurantSection = section,
				OrderSum = sum,
				ReceiptsSum = sum,
				OrderSumAfterDiscount = sum,
				IsBanquet = false,
				OpenTime = now,
				CloseTime = now,
				PrechequeTime = now,
				NumGuests = 1,
				Cashier = cashier,
				CashRegister = session.CashRegister,
				SessionId = session.Id,
				SessionNum = session.Number,
				DiscountData = Array.Empty<Data.Discounts.IAppliedDiscountItem>(),
				DiscountPercent = 0M,
				IsDelivery = false,
				GroupOrderInfo = groupOrderInfo ?? new Data.Orders.OrderIdAndNum(fakeOrderId, orderNum),
				SourceOrderInfo = sourceOrderInfo,
				VatInvoiceId = null,
				OrderTypeId = orderType?.Id,
				Divisions = 1,
				OriginName = originName,
				Storned = true,
				DocumentPaymentType = documentPaymentType ?? paymentType,
				SumCash = paymentType.TransactionType == Brarovo.Data.TransactionType.CASH ? sum : 0M,
				SumCard = paymentType.TransactionType == Brarovo.Data.TransactionType.CARD || (paymentType.TransactionType == Brarovo.Data.TransactionType.CREDIT && counteragent == null) ? sum : 0M,
				SumCredit = paymentType.TransactionType == Brarovo.Data.TransactionType.CREDIT && counteragent != null ? sum : 0M,
				VersionCompatibility = Brarovo.Data.SalesVersionCompatibility.VERSION_CONTROLLED,
			};
			orderPaymentEvent.SetAuthData(authData);

			// The fiscal cheque number is set only when one was given.
			if (fiscalChequeNumber != null)
			{
				orderPaymentEvent.SetFiscalChequeNumbers(new[] { fiscalChequeNumber });
			}

			return orderPaymentEvent;
		}

		/// <summary>
		/// Picks the transaction kind from the payment type: cash, credit through a counteragent,
		/// or card for everything else. Each one carries minus the sum as a REVENUE_RETURN.
		/// </summary>
		internal static OrderPaymentTransaction CreateReturnPaymentTransaction(
			[NotNull] Data.ICafeSession session,
			[NotNull] Data.IPaymentType paymentType,
			[NotNull] Data.IUser cashier,
			Guid fakeOrderId,
			Data.Orders.OrderIdAndNum sourceOrderInfo,
			decimal sum,
			[NotNull] Data.IPaymentTypeToRegisterIdMapping paymentMapping,
			Data.IOrderPaymentEvent orderPaymentEvent,
			Data.IAccount accountFrom,
			[NotNull] Data.IAccount cashRegistersAccount,
			[NotNull] Data.IAccount cashInTheWay,
			Data.Payment.IBankTransactionDetails bankTransactionDetails = null,
			Data.IUser counteragent = null,
			[CanBeNull] Action<string> log = null)
		{
			if (paymentType.TransactionType == Brarovo.Data.TransactionType.CASH)
			{
				// Cash goes back through the cash registers account.
				return new CashOrderTransaction(
					paymentType,
					-sum, session, cashier, fakeOrderId,
					accountFrom, cashRegistersAccount, Brarovo.Data.TransactionType.REVENUE_RETURN,
					null, sum < decimal.Zero, false, currencyInfo: null
				);
			}
			if (paymentType.TransactionType == Brarovo.Data.TransactionType.CREDIT)
			{
				// A credit return can only be booked against a counteragent.
				if (counteragent != null)
				{
					return new CreditOrderTransaction(-sum, counteragent, orderPaymentEvent, paymentType, Brarovo.Data.TransactionType.REVENUE_RETURN,
						paymentMapping.RegisterId, paymentMapping.IsDefaultNonCash, null, sum < decimal.Zero, false
					);
				}

				// When no logger is given, the fallback happens silently.
				log?.Invoke("Can't create a return CreditOrderTransaction for payment with transaction type CREDIT and empty counteragent. CardOrderTransaction transaction is to be created instead. " +
				            $"Order: #{orderPaymentEvent.OrderNum} ({fakeOrderId}), " +
				            $"source order: #{sourceOrderInfo?.OrderNum} ({sourceOrderInfo?.OrderId}), " +
				            $"return payment type: '{paymentType.Name}' ({paymentType.Id}), " +
				            $"sum: {sum}, " +
				            $"session: #{session.Number} ({session.Id}).");
			}
			// Card and any other type, including credit with no counteragent, go through the
			// cash-in-the-way account; only this kind gets bank transaction details.
			return new CardOrderTransaction(
				paymentType,
				-sum, session, cashier, fakeOrderId,
				accountFrom, cashInTheWay, Brarovo.Data.TransactionType.REVENUE_RETURN,
				paymentMapping.RegisterId, paymentMapping.IsDefaultNonCash, null, sum < decimal.Zero, false
			)
			{
				BankTransactionDetails = bankTransactionDetails
			};
		}

		/// <summary>
		/// Writes the session, payment event and sale events as one debug entry, prefixed with the
		/// caller's text.
		/// </summary>
		private void LogOrderPaymentAndItemSaleEvents(Guid sesionId, int sessionNumber, OrderPaymentEvent orderPaymentEvent, IEnumerable<ItemSaleEvent> itemSaleEvents, string predefinedText)
		{
			var sb = new System.Text.StringBuilder(predefinedText + " - Log  (OrderPaymentEvent, ItemSaleEvents) pair data․");
			sb.Append(string.Format("[Session Id :  {0} , Session Number : {1}],", sesionId, sessionNumber));
			sb.Append(EntityLogHelper.CollectOrderPaymentLogData(orderPaymentEvent));
			sb.Append(EntityLogHelper.CollectItemSaleEventsLogData(itemSaleEvents));
			Log.Debug(sb.ToString());
		}

		/// <summary>
		/// Lazy: each product is yielded first, then its direct children, which get the product's
		/// event as parent. Deeper children are not walked.
		/// </summary>
		private static IEnumerable<ItemSaleEvent> BuildReturnItemSaleEvents(IReadOnlyCollection<Data.ReturnProductData> products, Data.IUser cashier, Data.IRemovalType removalType, bool deletedWithWriteoff, Data.IConfigurablePaymentType documentPaymentType, DateTime now, Data.IOrderPaymentEvent ope, Data.IOrderDeletionMethod deletionMethod)
		{
			foreach (var product in products)
			{
				var ise = BuildReturnItemSaleEvent(cashier, removalType, deletedWithWriteoff, documentPaymentType, now, ope, deletionMethod, product);
				yield return ise;
				foreach (var modifier in product.Children)
				{
					yield return BuildReturnItemSaleEvent(cashier, removalType, deletedWithWriteoff, documentPaymentType, now, ope, deletionMethod, modifier, ise);
				}
			}
		}

		/// <summary>
		/// Builds one negative sale event for a returned product. The discount is added back to the
		/// price and VAT charged on top is taken out of it.
		/// </summary>
		private static ItemSaleEvent BuildReturnItemSaleEvent(
			Data.IUser cashier,
			Data.IRemovalType removalType,
			bool deletedWithWriteoff,
			Data.IConfigurablePaymentType documentPaymentType,
			DateTime now,
			Data.IOrderPaymentEvent ope,
			Data.IOrderDeletionMethod deletionMethod,
			Data.ReturnProductData product,
			ItemSaleEvent parent = null)
		{
			// Included and excluded local taxes both come out of the returned sum. Example: Sum
			// 110 with 4 included and 6 excluded gives 100 after discount.
			var localTaxSum = product.LocalTaxes?.GetIncludedTaxesSum() ?? 0;
			var noneIncludedLocalTaxSum = product.LocalTaxes?.GetExcludedTaxesSum() ?? 0;
			var localTaxesTotalSum = localTaxSum + noneIncludedLocalTaxSum;
			var dishSumAfterDiscount = product.Sum - localTaxesTotalSum;
			// Included VAT is already in the price, so nothing is taken out of it.
			var vat = product.IsVatIncluded ? 0M : product.VatSum;
			// The line VAT is spread per unit before it is taken out of the unit price.
			// Example: amount 0.5 and VatSum 2 take 4 off the price, while amount 2
			// and VatSum 2 take 1 off.
			if (product.Amount != 0M)
			{
				vat /= product.Amount;
			}
			// Example: Price 100, DiscountSum 0, VatSum 10 not included and Amount 2 give vat 5
			// and dishPrice 95.
			var dishPrice = product.Price + product.DiscountSum - vat;
			var dishSum = dishPrice * product.Amount;
			// Continuing the example with Nds 10 and no local taxes: dishSum 190 becomes 190 + 19
			// = 209, and DishSum is stored as -209 after rounding.
			var dishSumFiscal = dishSum - localTaxSum + (product.IsVatIncluded ? 0M : dishSum * product.Nds / 100M);
			
			// Amounts and sums are stored with the sign reversed, and both VAT fields get the same
			// negated VatSum.
			var itemSaleEvent = new ItemSaleEvent
			{
				CookingPlaceType = product.CookingPlaceType,
				CookingPlace = product.CookingPlace,
				PrintTime = now,
				DeliverTime = now,
				Date = now,
				OrderId = ope.OrderId,
				DishOrderEntryId = Guid.NewGuid(),
				Dish = product.Dish,
				ProductSizeId = product.Size?.Id,
				DishPrice = dishPrice.CurrencySpecificFractionalMoneyRound(),
				DishAmount = -product.Amount,
				PayableAmount = -product.PayableAmount,
				DishSum = -dishSumFiscal.CurrencySpecificFractionalMoneyRound(),
				DishSumAfterDiscount = -dishSumAfterDiscount,
				BoughtFromCashdesk = product.Dish.IsForPurchase,
				SessionId = ope.SessionId,
				ComboId = Guid.Empty,
				SourceEventId = product.SourceEventId,
				ComboProgramId = Guid.Empty,
				Waiter = cashier,
				Nds = product.Nds,
				NdsEnabled = FrontCorporatedProperties.Instance.NdsAccount != null,
				NdsSum = -product.VatSum,
				NdsSumFiscal = -product.VatSum,
				LocalTaxInfo = GetLocalTaxes(
					product.LocalTaxes, dishPrice, product.PayableAmount,
					product.Nds, product.IsVatIncluded
					)?.InverseSums(),
				DeletedWithWriteoff = deletedWithWriteoff,
				DeletionComment = deletionMethod.Comment,
				TaxCategory = product.TaxCategory,
				RemovalType = removalType,
				DocumentPaymentType = documentPaymentType,
				DeletionMethodId = deletionMethod.Id,
				DestinationStore = product.Store,
				VersionCompatibility = ope.VersionCompatibility,
			};
			// Children link to the parent's dish and event id.
			if (parent != null)
			{
				itemSaleEvent.SoldWithDish = parent.Dish;
				itemSaleEvent.SoldWithItem = parent.Id;
			}
			return itemSaleEvent;
		}

		/// <summary>
		/// Closed-order taxes are returned as they are; past-order taxes are rebuilt; with neither,
		/// or with no taxes at all, the result is null.
		/// </summary>
		private static Data.IOrderEntryLocalTax GetLocalTaxes(Data.Orders.IClosedOrderItemLocalTaxes orderTaxes,
			decimal itemPrice, decimal amount, decimal vat, bool isVatIncluded)
		{
			if (orderTaxes == null)
				return null;
			if (orderTaxes.ClosedOrderTaxes != null)
				return orderTaxes.ClosedOrderTaxes;
			if (orderTaxes.PastOrderTaxes != null)
			{
				// The price goes in as it stands: VAT charged on top is already out of it, and
				// OrderEntryLocalTax takes included VAT out itself.
				var totalLocalTaxSum = itemPrice;
				var localTaxInfos = new Dictionary<int, Data.ILocalTaxInfo>();
				// Slots Tax1 to Tax5 are read in turn. Empty slots are skipped, so the keys keep
				// slot numbers: only Tax2 and Tax4 give keys 2 and 4.
				for (var index = 1; index <= 5; index++)
				{
					Data.PastOrders.PastOrderLocalTaxInfo localTax = null;
					switch (index)
					{
						case 1:
							localTax = orderTaxes.PastOrderTaxes.Tax1;
							break;

						case 2:
							localTax = orderTaxes.PastOrderTaxes.Tax2;
							break;

						case 3:
							localTax = orderTaxes.PastOrderTaxes.Tax3;
							break;

						case 4:
							localTax = orderTaxes.PastOrderTaxes.Tax4;
							break;

						case 5:
							localTax = orderTaxes.PastOrderTaxes.Tax5;
							break;
					}

					// The ratio is checked before the tax, so a zero TaxRatio throws even when all
					// five slots are empty.
					var localTaxInfo = CreateOrderEntryLocalTax(localTax?.Info, amount, orderTaxes.PastOrderTaxes.TaxRatio);
					if (localTaxInfo != null)
						localTaxInfos[index] = localTaxInfo;
				}

				// The two zero arguments are passed as fixed values.
				return new EntitiesSrv.OrderEntryLocalTax(localTaxInfos, totalLocalTaxSum, amount, 0, 0, vat, isVatIncluded);
			}

			return null;
		}

		private static Data.ILocalTaxInfo CreateOrderEntryLocalTax(Brarovo.Data.LocalTaxInfo tax, decimal amount, decimal ratio)
		{
			// Rejected first, because the sums below are divided by it.
			if (ratio == 0)
				throw new ArgumentException("ratio");
			if (tax == null)
				return null;
			var orderEntryLocalTax = new EntitiesSrv.LocalTax { Id = tax.LocalTax.Id };
			// A zero amount keeps the percents but zeroes all three sums.
			if (amount == 0)
			{
				return new EntitiesSrv.LocalTaxInfo(orderEntryLocalTax, tax.Percent, 0, 0, 0, tax.VatPercent, null, null, null);
			}

			// Example: Sum 12, ratio 2 and amount 3 give taxSum 6 and singleUnitTaxSum 18, each
			// rounded after its step.
			var taxSum = (tax.Sum / ratio).CurrencySpecificFractionalMoneyRound();
			var singleUnitTaxSum = (taxSum * amount).CurrencySpecificFractionalMoneyRound();
			decimal? singleUnitVatTaxSum = null;
			decimal? vatTaxSum = null;
			// VAT sums are worked the same way only when the tax has one; otherwise both stay
			// null.
			if (tax.VatSum != null)
			{
				singleUnitVatTaxSum = (tax.VatSum.Value / ratio).CurrencySpecificFractionalMoneyRound();
				vatTaxSum = (singleUnitVatTaxSum.Value * amount).CurrencySpecificFractionalMoneyRound();
			}

			return new EntitiesSrv.LocalTaxInfo(orderEntryLocalTax, tax.Percent, 0, taxSum, singleUnitTaxSum, tax.VatPercent, null, singleUnitVatTaxSum, vatTaxSum);
		}
	}

	#endregion
}
