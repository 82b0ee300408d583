/*
 * Re-validates orders already held as front entities and either closes or storns them.
 * ValidateExistingOrders runs ValidateOrder over every order entity, logs how many returned true,
 * and catches any exception. The closing path recomputes fixed prices, discounts and taxes, builds
 * the payment event, transactions and item sale events, and checks the payment sum. Only then does
 * it touch the session, transactions and order. The storning path needs an existing storned
 * payment event and negative transactions, storns on the session, locks a clone and marks the
 * original closed. Separate helpers split order items by cooking place and collect the taxation
 * systems of split parts.
 */
namespace Brarovo.CashServer.Services
{
	#region Using

	using System;
	using System.Reactive.Subjects;
	using CrossplatformLog = CrossPlatformUtils.CrossplatformLog;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using Data;
	using Data.Cooking;
	using Data.Discounts;
	using Data.Events;
	using Data.Exceptions;
	using Data.Orders;
	using Data.Payments;
	using Data.PriceList;
	using Data.Processing;
	using Data.Kitchen;
	using Data.Services;
	using Data.LockInfo;
	using EntityBuilders.Orders;
	using Exceptions;
	using Extensions;
	using Utils;
	using IxteMex.Localization;
	using IxteMex.Localization.Resources;
	using Framework.Common;
	using Brarovo.CashServer.Data;
	using Brarovo.CashServer.Configs;
	using Brarovo.Data;
	using Data.Discounts.Coupons;
	using Data.Versioning;
	using Microsoft.Extensions.DependencyInjection;
	using Timer = System.Threading.Timer;
	using Brarovo.CashServer.Data.Entities.Events.Transactions;
	using Brarovo.CashServer.Data.Entities.Events;
	using Brarovo.CashServer.Data.Entities.Events.ItemSaleEvents;
	using Brarovo.CashServer.Data.Entities.Filters;
	using Brarovo.CashServer.Data.Entities.Filters.Orders;
	using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
	using Brarovo.Framework.Common;
	using CreditOrderTransaction = Brarovo.CashServer.Data.CreditOrderTransaction;
	using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
	using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;
	using ItemSaleEvent = Brarovo.CashServer.Data.ItemSaleEvent;

	#endregion

	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Closes an order with values recomputed from its fixed prices, and passes the caller's
		/// lock holder through to saving and close handling.
		/// </summary>
		void ValidateClosingOrder(IBaseOrderBuilder orderBuilder,
								  ICafeSession currentCafeSession,
								  ILockHolder<IBaseOrderEntity> lockHolder)
		{
			// Prices come first because the payment-system discounts and the taxes below both take
			// them as input.
			IOrderPrices fixedOrderPrices = Services.PriceList.GetFixedOrderPrices(orderBuilder);
			IReadOnlyCollection<IAppliedDiscountItem> fixedAppliedDiscounts = orderBuilder.Discounts.FixedAppliedDiscounts;
			// Only payments for which IsProcessedAsDiscount returns true are turned into discount
			// items here.
			IReadOnlyCollection<IAppliedDiscountItem> paymentSystemDiscounts = orderBuilder.GetPaymentDiscountsForOrder(
				p => p.IsProcessedAsDiscount(), fixedAppliedDiscounts, fixedOrderPrices);
			IOrderTaxes fixedOrderTaxes = Services.PriceList
				.GetFixedOrderTaxes(orderBuilder, fixedOrderPrices, fixedAppliedDiscounts);
			GetOrCreateOrderPaymentEventAndPaymentTransactions(orderBuilder,
															   currentCafeSession,
															   fixedOrderPrices,
															   fixedOrderTaxes,
															   paymentSystemDiscounts,
															   out IOrderPaymentEvent orderPaymentEvent,
															   out List<IOrderPaymentTransaction> paymentTransactions);

			IReadOnlyCollection<ItemSaleEvent> itemSaleEvents =
				GenerateItemSaleEvents(orderBuilder,
									   orderPaymentEvent,
									   paymentTransactions,
									   orderBuilder.IsStorned(),
									   null,
									   fixedOrderPrices,
									   fixedOrderTaxes,
									   paymentSystemDiscounts);
			IBaseOrderEntity order;
			try
			{
				// The sum check comes after the payment event, transactions and item sale events
				// are obtained, but before anything below changes the session, saves transactions
				// or changes the order.
				CheckPaymentsSum(orderBuilder, paymentTransactions, fixedOrderPrices, fixedOrderTaxes);
			}
			catch (BrarovoException e)
			{
				// A BrarovoException from the check ends validation of this order with a warning,
				// leaving it unclosed; other exception types are not caught here.
				Log.Warn("CheckPaymentsSum failed for order " + orderBuilder.ToLogString(), e);
				return;
			}

			// The session records the close before the transactions are saved and before the order
			// status changes.
			currentCafeSession.ProcessOrderClose(orderBuilder, paymentTransactions, orderPaymentEvent, itemSaleEvents);

			LocalTransactionManager.SaveTransactions(paymentTransactions);

			// An order without a session id takes the current session's id; an id that is already
			// set is kept.
			if (orderBuilder.SessionId == Guid.Empty)
			{
				orderBuilder.SessionId = currentCafeSession.Id;
			}

			orderBuilder.BillInProgress = false;
			orderBuilder.IsShutdownOnClosing = false;
			ChangeOrderStatusToClosed(orderBuilder, null, orderPaymentEvent.Cashier, _serviceProvider);
			order = orderBuilder.ToBaseOrder();
			// Saving uses the objects already locked by the caller's lock holder.
			order.Save(false, lockHolder.LockedObjects);
			// One paid-on-credit event is fired for each CreditOrderTransaction among the payment
			// transactions.
			foreach (CreditOrderTransaction paymentTransaction in paymentTransactions.OfType<CreditOrderTransaction>().ToList())
			{
				Brarovo.CashServer.Data.FrontEvents.OrderEventHelper.FireOrderPaidCredit(order, paymentTransaction, (OrderPaymentEvent)orderPaymentEvent);
			}
			// The no-cash paid event fires only when the payment event's WriteoffRatio is
			// non-zero.
			if (orderPaymentEvent.WriteoffRatio != 0)
			{
				Brarovo.CashServer.Data.FrontEvents.OrderEventHelper.FireOrderPaidNoCash(order, (OrderPaymentEvent)orderPaymentEvent);
			}
			OnOrderClosed(orderBuilder, lockHolder.LockedObjects);
			Log.Info($"Order {order.ToLogString()} was closed on validation" +
					 $" in session Number = {currentCafeSession.Number}, Id = {currentCafeSession.Id}.");
		}

		/// <summary>
		/// Completes a storno found during validation. It needs a storned OrderPaymentEvent for
		/// this order and at least one of its payment transactions with a negative sum. If either
		/// is missing, it logs an error and returns without changing anything.
		/// </summary>
		void ValidateStorningOrder(IBaseOrderBuilder orderBuilder,
								   ICafeSession currentCafeSession,
								   ILockHolder<IBaseOrderEntity> lockHolder)
		{
			var orderPaymentEvent = EventsManager.SelectServerEvent<OrderPaymentEvent>(entity =>
				entity.OrderId == orderBuilder.Id && entity.Storned);
			if (orderPaymentEvent == null)
			{
				Log.Error(
					$"Storning on validation skipped for order {orderBuilder.ToLogString()}. No order payment event.");
				return;
			}

			// Only negative-sum transactions belong to the storno, so the order's original
			// positive payments are not picked up.
			List<IOrderPaymentTransaction> orderPaymentTransactions =
				LocalTransactionManager
					.GetTransactions<OrderPaymentTransaction>(transaction =>
						transaction.TransactionOrderId == orderBuilder.Id &&
						transaction.Sum < decimal.Zero).ToList<IOrderPaymentTransaction>();
			if (orderPaymentTransactions.IsEmpty())
			{
				Log.Error($"Storning on validation skipped for order {orderBuilder.ToLogString()}. No transactions.");
				return;
			}

			IOrderPrices fixedOrderPrices = Services.PriceList.GetFixedOrderPrices(orderBuilder);
			IReadOnlyCollection<IAppliedDiscountItem> fixedAppliedDiscounts = orderBuilder.Discounts.FixedAppliedDiscounts;
			IReadOnlyCollection<IAppliedDiscountItem> paymentSystemDiscounts =
				orderBuilder.GetPaymentDiscountsForOrder(p => p.IsProcessedAsDiscount(), fixedAppliedDiscounts, fixedOrderPrices);
			IOrderTaxes fixedOrderTaxes =
				Services.PriceList.GetFixedOrderTaxes(orderBuilder, fixedOrderPrices, fixedAppliedDiscounts);

			StornoOnSession(null,
							currentCafeSession,
							orderBuilder,
							orderBuilder.StornoEvent.Auth,
							orderBuilder.StornoEvent.Cashier,
							true,
							null,
							fixedOrderPrices,
							fixedOrderTaxes,
							paymentSystemDiscounts);
			// The clone is locked inside a using block, so its lock is released when the block
			// ends.
			using (ILockHolder<IBaseOrderBuilder> clonedOrder =
				GetClonedOrderForStorning(orderBuilder.ToBaseOrder(), lockHolder.LockedObjects))
			{
				// If the clone cannot be created or locked, the method returns before the original
				// order is marked closed and saved, even though StornoOnSession has already run.
				if (!clonedOrder.IsSuccessLock)
				{
					Log.Warn($"Storning on validation skipped for order {orderBuilder.ToLogString()}. " +
							 "Cannot create or lock clone for storned order.");
					return;
				}
				Log.Info($"Order {orderBuilder.ToLogString()} was storned on validation " +
						 $"in session Number = {currentCafeSession.Number}, Id = {currentCafeSession.Id}. " +
						 $"New order Number = {clonedOrder.Target.Number}, Id = {clonedOrder.Target.Id} created.");

				// The returned-order event carries a reason that names the clone's number.
				var storningReason = string.Format(CashServerLocalResources.StornoCommentForEvent,
												   clonedOrder.Target.Number);
				Brarovo.CashServer.Data.FrontEvents.OrderEventHelper.FireOrderReturned(orderBuilder, currentCafeSession, null, storningReason, false);
			}

			// The status is set to CLOSED directly, with no ChangeOrderStatusToClosed call, and
			// the reserve id is cleared.
			orderBuilder.BillInProgress = false;
			orderBuilder.IsShutdownOnClosing = false;
			orderBuilder.ReserveId = Guid.Empty;
			orderBuilder.Status = OrderStatus.CLOSED;

			orderBuilder.ToBaseOrder().Save(false, lockHolder.LockedObjects);
		}
		
		/// <summary>
		/// Picks the closed-order or open-order rollback message by isStorning, fills in the order
		/// number and posts it as an error message.
		/// </summary>
		private static void ShowWarning(int orderNumber, bool isStorning)
		{
			string messageText = String.Format(isStorning
												? CommonUILocalResources.RollingBackClosedOrderWarningMessageFormat
												: CommonUILocalResources.RollingBackOrderWarningMessageFormat, orderNumber);
			Services.Messages.AddErrorMessage(messageText, "velvoBex");
		}

		/// <summary>
		/// Posts the prepay rollback message for the given order number as an error message with
		/// the same second argument as ShowWarning.
		/// </summary>
		private static void ShowFailedPrepayWarning(int orderNumber)
		{
			string messageText = String.Format(
				CommonUILocalResources.PrepayRollingBackOrderWarningMessageFormat,
				orderNumber);
			Services.Messages.AddErrorMessage(messageText, "velvoBex");
		}

		/// <summary>
		/// Any exception is caught and logged, so a failure in one run never escapes this method;
		/// orders counted before the failure are not reported.
		/// </summary>
		private void ValidateExistingOrders()
		{
			try
			{
				Log.Debug("Start validate existing orders.");
				var orders = Services.FrontEntities.GetAll<IBaseOrderEntity>();
				if (orders.Count == 0)
				{
					Log.Debug("Finish validate existing orders. No existing orders.");
					return;
				}
				// Count with ValidateOrder as the predicate validates each order once; for
				// example, 5 orders with 3 true results log Validated: 3, Failed: 2.
				var validatedCount = orders.Count(ValidateOrder);
				Log.Debug($"Finish validate existing orders. Total: {orders.Count}, " +
						  $"Validated: {validatedCount}, Failed: {orders.Count - validatedCount}.");
			}
			catch (Exception e)
			{
				Log.Error("Orders validation failed with unexpected error.", e);
			}
		}

		/// <summary>
		/// Keeps only the items whose cooking place is in cookingPlaceTypes and strips from each
		/// kept item the modifiers that belong elsewhere. Those modifiers are appended to
		/// freeModifiers, paired with their item. The builders passed in are changed in place,
		/// while items that are not kept are left untouched.
		/// </summary>
		private static IList<IRootOrderItemBuilder> GetAndModifyOrderItemsByCookingPlaceTypes(
			IReadOnlyCollection<IRootOrderItemBuilder> orderItems,
			IReadOnlyCollection<ICookingPlaceType> cookingPlaceTypes,
			ICollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> freeModifiers,
			IReadOnlyDictionary<IRootOrderItemBuilder, ICookingPlaceType> comboCookingPlaceOverrides)
		{
			var result = new List<IRootOrderItemBuilder>();
			// A combo override takes precedence: an item found in comboCookingPlaceOverrides is
			// matched by its override type, even if its own CookingPlaceType is in the set.
			foreach (var orderItem in orderItems.Where(item => comboCookingPlaceOverrides.ContainsKey(item)
																	? cookingPlaceTypes.Contains(comboCookingPlaceOverrides[item])
																	: cookingPlaceTypes.Contains(item.CookingPlaceType)))
			{
				result.Add(orderItem);
				if (orderItem is IProductOrderItemBuilder productOrderItemBuilder)
				{
					ModifyOrderItemByCookingPlaceType(productOrderItemBuilder.ChoiceBindingEntries, cookingPlaceTypes, freeModifiers, productOrderItemBuilder);
				}
				if (orderItem is ICompoundOrderItemBuilder compoundOrderItemBuilder)
				{
					ModifyOrderItemByCookingPlaceType(compoundOrderItemBuilder.CommonModifiers, cookingPlaceTypes, freeModifiers, compoundOrderItemBuilder);
					ModifyOrderItemByCookingPlaceType(compoundOrderItemBuilder.PrimaryComponent.Modifiers, cookingPlaceTypes, freeModifiers, compoundOrderItemBuilder);
					// A compound item may lack a secondary component, and only then are its
					// modifiers skipped.
					if(compoundOrderItemBuilder.SecondaryComponent != null)
						ModifyOrderItemByCookingPlaceType(compoundOrderItemBuilder.SecondaryComponent.Modifiers, cookingPlaceTypes, freeModifiers, compoundOrderItemBuilder);
				}
			}
			return result;
		}

		private static void ModifyOrderItemByCookingPlaceType(IList<IChoiceBindingEntryBuilder> choiceBindingEntryBuilders,
			IReadOnlyCollection<ICookingPlaceType> cookingPlaceTypes,
			ICollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> freeModifiers,
			ICookingOrderItem cookingOrderItem)
		{
			// Deleted entries and entries cooked with the main dish stay in place. ToList takes a
			// snapshot so that removing from the list during the loop does not break enumeration.
			foreach (var choiceBindingEntry in choiceBindingEntryBuilders.Where(m => !m.IsDeleted() && !m.GetCookWithMainDish() && !cookingPlaceTypes.Contains(m.GetCookingPlaceType())).ToList())
			{
				choiceBindingEntryBuilders.Remove(choiceBindingEntry);
				freeModifiers.Add(Tuples.Pair<ICookingOrderItem, IChoiceBindingEntry>(cookingOrderItem, choiceBindingEntry));
			}
		}

		/// <summary>
		/// A split part counts as non-empty if it has items. Otherwise it counts only when the
		/// prepay for the remote cash register that maps to the part's local register sums to more
		/// than zero; for example, prepays of 100 and -100 sum to 0 and give false.
		/// </summary>
		private static bool CheckNotEmptyOrderList(
			KeyValuePair<OrderSplitInfo, IList<IRootOrderItemBuilder>> orderSplitInfoWithItems,
			IBaseOrder order,
			IGroup group)
		{
			if (orderSplitInfoWithItems.Value.Count > 0)
			{
				return true;
			}

			var prepayDictionary = order.GetPrepayDictionary();
			// SingleOrDefault throws if more than one remote register maps to the same local
			// register, and returns null when none does.
			var remoteCashRegister = prepayDictionary.Keys.SingleOrDefault(cr => group.GetLocalCashRegisterForRemoteCashRegister(cr).Equals(orderSplitInfoWithItems.Key.CashRegister));
			if (remoteCashRegister == null)
				return false;
			else
				return prepayDictionary[remoteCashRegister].Sum(p => p.Sum) > 0;
		}

		/// <summary>
		/// Retrieves the distinct taxation systems of the order's split parts that contain items.
		/// </summary>
		/// <returns>A list of taxation systems.</returns>
		public IReadOnlyCollection<TaxationSystem> GetOrderTaxationSystems(IBaseOrderBuilder orderBuilder, ICashRegister defaultCashRegister = null)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}
			
			// Only split parts with at least one item contribute, and Distinct collapses parts
			// that share a taxation system into one entry.
			var taxationSystemsList = GetOrderSplitInfoWithOrderItems(orderBuilder, defaultCashRegister)
				.Where(kvp => kvp.Value.Any())
				.Select(kvp => kvp.Key.TaxationSystem)
				.Distinct()
				.ToList();

			return taxationSystemsList;
		}
	}
}
