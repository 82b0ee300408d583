/*
 * Splits an order among cash registers and taxation systems. The source items are grouped by split
 * info. When only one group holds items, or none do, the source builder is returned unchanged with
 * the source lock. Otherwise a copy of the source is made for each group, and its items, guests,
 * combos, prepays, donations, payments, discounts, reserve and delivery are handed out to those
 * copies. The copies are saved in one batch, move and delete events are fired, and the source is
 * deleted. Two locks are involved: the source lock is taken first, and a second lock over the
 * source's objects and all new orders must succeed before the source is changed and saved.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис для <see cref="Data.Orders.IOrder"/>.
	/// </summary>
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		#region  Split between Cash Registers

		/// <summary>
		/// Разделяет заказ <paramref name="sourceOrderBuilder"/> между кассами и системами налогообложения, формируя для
		/// каждой кассы и системы налогообложения свой заказ для предъявления.
		/// </summary>
		/// <returns>
		/// Набор заказов <see cref="OrderPaymentInfo"/>, содержащих в себе: <see cref="OrderSplitInfo"/> — инфо
		/// о разделении, заказ и блокировку, которые являются результатом разделения <paramref name="sourceOrderBuilder"/>.
		/// Сформированные заказы уже сохранены.
		/// </returns>
		private IReadOnlyCollection<OrderPaymentInfo> SplitOrderBetweenCashRegistersAndTaxationSystems(
			IBaseOrderBuilder sourceOrderBuilder,
			IUser cashier,
			ILockedObjectsToken token,
			CallerDeterminator determinator,
			ICashRegister? defaultCashRegister = null,
			ICashRegister? cashRegisterForReturnCheque = null)
		{
			// sourceOrder is built before any change and is used throughout for lookups: sums,
			// prepay and donation transactions, and the moved, deleted and split notifications.
			var sourceOrder = sourceOrderBuilder.ToBaseOrder();
			var lockTokenForSourceOrder = sourceOrder.GetLock(token);
			// If the source order cannot be locked, nothing is split and an empty collection is
			// returned.
			if (!lockTokenForSourceOrder.IsSuccessLock)
			{
				return Array.Empty<OrderPaymentInfo>();
			}

			var group = Services.Config.Group.Current;
			var orderSplitInfoToBaseOrderItems = GetOrderSplitInfoWithOrderItems(sourceOrderBuilder, defaultCashRegister);

			// Sums are taken before empty groups are dropped, so every group gets a sum entry. The
			// result is copied into a mutable dictionary so that prepay-only split infos can be
			// added below with a zero sum.
			var (prevOrderSum, orderSumAfterSplit) = GetOrderSumsBeforeAndAfterSplit(sourceOrder, orderSplitInfoToBaseOrderItems);
			var orderSumAfterSplitByOrderSplitInfo = orderSumAfterSplit.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

			// Groups with no items are dropped before the prepay entries are added.
			orderSplitInfoToBaseOrderItems = orderSplitInfoToBaseOrderItems
				.Where(kvp => kvp.Value.Any())
				.ToDictionary(a => a.Key, a => a.Value);

			// Every local cash register that holds a prepay gets its own split entry, even when it
			// has no items, so that its prepays and transactions have an order to move onto. An
			// entry that already exists for such a split info is kept as it is.
			foreach (var ti in sourceOrderBuilder
							.GetPrepayDictionary()
							.Keys
							.Select(GetCashRegisterInfo)
							.Where(ti => ti.IsLocal()))
			{
				var info = new OrderSplitInfo(ti);
				if (!orderSplitInfoToBaseOrderItems.ContainsKey(info))
				{
					orderSplitInfoToBaseOrderItems.Add(info, new List<IRootOrderItemBuilder>(0));
				}

				if (!orderSumAfterSplitByOrderSplitInfo.ContainsKey(info))
				{
					orderSumAfterSplitByOrderSplitInfo.Add(info, decimal.Zero);
				}
			}

			// Only groups that hold items count from here on, so a split info added above for a
			// prepay alone never yields a new order of its own.
			var filledSplitInfoOrderItems = orderSplitInfoToBaseOrderItems.Where(kvp => kvp.Value.Any()).ToList();

			if (filledSplitInfoOrderItems.Count == 0)
			{
				// Считаем, что исходный заказ был пуст изначально, поэтому создаем заказ с пустой кассой и пустой системой налогообложения.
				// Для безналичных заказ будет фискализирован через какую-нибудь ТС. Например, через ТС локальной кассы или ТС чека возврата.
				return new[] { new OrderPaymentInfo(sourceOrderBuilder, new OrderSplitInfo(DefaultCashRegister), lockTokenForSourceOrder) };
			}

			// With exactly one group there is no split. The source builder keeps its items and its
			// lock token and is paired with that group's split info.
			if (filledSplitInfoOrderItems.Count == 1)
			{
				var singleSplitAndItems = filledSplitInfoOrderItems.Single();
				return new[] { new OrderPaymentInfo(sourceOrderBuilder, singleSplitAndItems.Key, lockTokenForSourceOrder) };
			}

			// An order fiscalized before payment may need a return cheque first, computed from the
			// source's prices, discounts and taxes. If that fails, the source lock is disposed
			// before rethrowing, because the using block that would release it has not been
			// entered yet.
			if (sourceOrderBuilder.IsFiscalizedBeforePayment())
			{
				try
				{
					var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrderBuilder);
					ReturnChequeForFiscalizedBeforePaymentOrderIfRequired(
						sourceOrderBuilder,
						token,
						cashier,
						orderPrices,
						Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrderBuilder, orderPrices, Services.Discounts.ApplyOrGetFixedDiscounts(sourceOrderBuilder, orderPrices).ToList()),
						determinator: determinator,
						receiptCashRegister: cashRegisterForReturnCheque);
				}
				catch
				{
					lockTokenForSourceOrder.Dispose();
					throw;
				}
			}

			// Prepays and donations are split by whether their cash register is local. These
			// dictionaries are consumed as entries are assigned, so each register's entries reach
			// at most one new order, and whatever remains afterwards is only logged.
			var localPrepays = sourceOrderBuilder
				.GetPrepayDictionary()
				.Where(cr => cr.Key.IsLocal())
				.ToDictionary(p => p.Key, p => p.Value);

			var remotePrepays = sourceOrderBuilder
				.GetPrepayDictionary()
				.Where(cr => !cr.Key.IsLocal())
				.ToDictionary(p => p.Key, p => p.Value);

			var localDonations = sourceOrderBuilder
				.GetDonationDictionary()
				.Where(cr => cr.Key.IsLocal())
				.ToDictionary(p => p.Key, p => p.Value);

			var remoteDonations = sourceOrderBuilder
				.GetDonationDictionary()
				.Where(cr => !cr.Key.IsLocal())
				.ToDictionary(p => p.Key, p => p.Value);

			// Payment items are split into those whose type can give change and the rest. Both
			// lists are emptied as the new orders take them.
			sourceOrderBuilder
				.GetPaymentItems()
				.Split(item => item.Type.CanGiveChange, out var paymentItemsWhichCanGiveChange, out var nonChangeableItems);

			// Removed items are set aside here and end up on the first new order only.
			var removedItems = sourceOrderBuilder.RemovedOrderItems.ToList();

			// From here on the source lock is disposed when the block exits, including on the
			// early returns below.
			using (lockTokenForSourceOrder)
			{
				var deliveryOrder = sourceOrderBuilder as IDeliveryOrderBuilder;
				int[] newOrderNumbers;

				// A delivery keeps its number in every part; for example, number 57 split over 3
				// groups gives [57, 57, 57]. Other orders draw one fresh number per group from the
				// main cash info, in group order.
				if (deliveryOrder != null)
				{
					newOrderNumbers = Enumerable.Repeat(deliveryOrder.Number, filledSplitInfoOrderItems.Count).ToArray();
				}
				else
				{
					try
					{
						newOrderNumbers = filledSplitInfoOrderItems
							.Select(_ => Services.MainCashInfo.GetNextOrderNumber())
							.ToArray();
					}
					catch (FrontConnectionException)
					{
						// If no order numbers can be obtained from the main cash, the split is
						// abandoned with an empty result.
						return Array.Empty<OrderPaymentInfo>();
					}
				}

				var prepaysPayment = new List<OrderPaymentInfo>();
				var newOrderData = filledSplitInfoOrderItems
					.Select((splitInfoAndItems, index) =>
					{
						// The new order is a copy of the source under a new id and number, its
						// guests under new ids; it keeps no items of its own and only the guests
						// of its items. Items with an empty guest are assigned to the first
						// guest of the new order at line 226.
						IBaseOrderBuilder newOrder = CreateNewOrderBasedOn(sourceOrderBuilder, newOrderNumbers[index], out var guestIdsToNewIds);
						// Maps each distinct non-empty guest id of this group's items to its id in
						// the copy. Copied guests are pruned only when at least one such guest
						// exists; otherwise the copy keeps all of its guests.
						var newGuestIds = splitInfoAndItems.Value
							.Select(orderItem => orderItem.GuestId)
							.Where(guestId => guestId != Guid.Empty)
							.Distinct()
							.ToDictionary(oldGuestId => oldGuestId, oldGuestId => guestIdsToNewIds[oldGuestId]);
						newOrder.Items.Clear();
						if (newGuestIds.Count > 0)
							newOrder.Guests.RemoveAll(guest => !newGuestIds.ContainsValue(guest.Id));

						return new
						{
							Order = newOrder,
							OrderSplitInfo = splitInfoAndItems.Key,
							OrderItems = splitInfoAndItems.Value,
							NewGuestIds = newGuestIds
						};
					})
					.ToArray();

				var delivery = deliveryOrder?.Delivery;
				if (deliveryOrder != null)
				{
					// Every part's delivery points back to the original through SourceId. The
					// first new order takes the original delivery itself. The others are cleared
					// here and are given copies under new ids only after the second lock succeeds.
					delivery!.SourceId = delivery.Id;
					((IDeliveryOrderBuilder)newOrderData.First().Order).Delivery = delivery;
					newOrderData.Skip(1).ForEach(order => ((IDeliveryOrderBuilder)order.Order).Delivery = null);
				}

				// The second lock covers the source's locked objects plus every new order. If it
				// fails, an empty result is returned before the source's items are cleared.
				var lockTokenAfterSavings = Services.Locks
					.GetLock(lockTokenForSourceOrder.LockedObjects, newOrderData.Select(x => x.Order.ToBaseOrder()).ToArray<ILockable>());

				if (!lockTokenAfterSavings.IsSuccessLock)
				{
					return Array.Empty<OrderPaymentInfo>();
				}

				if (delivery != null)
				{
					newOrderData.Skip(1).ForEach(order => AttachDeliveryToSplitOrder((IDeliveryOrderBuilder)order.Order, delivery));
				}

				// Bonus items stay on the first new order only.
				newOrderData.Skip(1).ForEach(order => order.Order.BonusItems.Clear());

				// The source's item builders are not discarded; they are added to the new orders
				// below.
				sourceOrderBuilder.Items.Clear();

				foreach (var orderData in newOrderData)
				{
					var newOrder = orderData.Order;
					// This group's after-split sum, computed earlier from the source's discounts,
					// is used when the discounts are split.
					var newOrderSum = orderSumAfterSplitByOrderSplitInfo[orderData.OrderSplitInfo];

					newOrder.ReserveId = Guid.Empty;
					newOrder.SourceOrderInfo = null;
					// All parts share one group reference: the source's, if it has one, else the
					// id and number of the first new order, so that order also references itself.
					newOrder.GroupOrderInfo = sourceOrderBuilder.GroupOrderInfo
						?? new OrderIdAndNum(newOrderData[0].Order.Id, newOrderData[0].Order.Number);

					foreach (var orderItem in orderData.OrderItems)
					{
						orderItem.GuestId = orderItem.GuestId == Guid.Empty
							? newOrder.Guests[0].Id
							: orderData.NewGuestIds[orderItem.GuestId];
					}

					// Combos are chosen from the copy's combos before the list is cleared. A combo
					// whose items lie in several groups is kept by each of those orders.
					var combos = newOrder.Combos
						.Where(combo => IsComboInOrderItems(combo, orderData.OrderItems))
						.ToArray();
					newOrder.Combos.Clear();
					orderData.OrderItems.ForEach(orderItem => newOrder.Items.Add(orderItem));
					combos.ForEach(combo => newOrder.Combos.Add(combo));

					// Removed items go to the first new order and the list is then emptied, so
					// later orders get none.
					newOrder.RemovedOrderItems.Clear();
					if (removedItems.Count > 0)
					{
						newOrder.RemovedOrderItems.AddRange(removedItems);
						removedItems.Clear();
					}

					var cashRegister = orderData.OrderSplitInfo.CashRegister;
					// Copied prepays are dropped. Only this register's local prepays, and remote
					// prepays that this register stands in for, are added back, and the
					// transactions of their sessions are moved onto the new order's id.
					newOrder.Payments.RemoveAll(i => i.Prepay);

					if (localPrepays.ContainsKey(cashRegister))
					{
						var cashRegisterPrepays = localPrepays[cashRegister];
						newOrder.Payments.AddRange(cashRegisterPrepays);
						localPrepays.Remove(cashRegister);
						MoveTransactionsToNewOrder(
							cashRegisterPrepays
								.Select(p => p.SessionId)
								.Distinct()
								.SelectMany(sessionId => GetPrepayTransactionsBySessionId(sourceOrder, sessionId))
								.ToList(),
							newOrder.Id,
							_serviceProvider);
					}

					// ToDictionary materializes the matches first, so removing entries from
					// remotePrepays inside the loop does not disturb the enumeration.
					foreach (var remotePrepay in remotePrepays
						.Where(rp => IsSuitableRemoteCashRegister(rp.Key, cashRegister))
						.ToDictionary(rp => rp.Key, rp => rp.Value))
					{
						newOrder.Payments.AddRange(remotePrepay.Value);
						remotePrepays.Remove(remotePrepay.Key);
					}

					// Donations follow the same rules as prepays: the copied ones are cleared,
					// then local and matching remote ones are added, with their transactions
					// moved.
					newOrder.Donations.Clear();

					if (localDonations.ContainsKey(cashRegister))
					{
						var cashRegisterDonations = localDonations[cashRegister];
						newOrder.Donations.AddRange(cashRegisterDonations);
						localDonations.Remove(cashRegister);
						MoveTransactionsToNewOrder(
							cashRegisterDonations
								.Select(p => p.SessionId)
								.Distinct()
								.SelectMany(sessionId => GetDonationTransactionsBySessionId(sourceOrder, sessionId))
								.ToList(),
							newOrder.Id,
							_serviceProvider);
					}

					foreach (var remoteDonation in remoteDonations
						.Where(rp => IsSuitableRemoteCashRegister(rp.Key, cashRegister))
						.ToDictionary(rp => rp.Key, rp => rp.Value))
					{
						newOrder.Donations.AddRange(remoteDonation.Value);
						remoteDonations.Remove(remoteDonation.Key);
					}

					// paidSum is read while Payments holds only prepays; the copied non-prepay
					// payments are removed right after.
					var paidSum = newOrder.GetPrepaySum();
					newOrder.Payments.RemoveAll(i => !i.Prepay);

					// All non-changeable payments go in full to the first new order, whatever its
					// sum, and count towards its paid sum.
					if (nonChangeableItems.Count > 0)
					{
						newOrder.Payments.AddRange(nonChangeableItems);
						paidSum += nonChangeableItems.Sum(item => item.Sum);
						nonChangeableItems.Clear();
						Log.Warn(string.Format(
							"All nonchangeable payments moved from order #{0} ({1}) to order #{2} ({3}).",
							sourceOrderBuilder.Number, sourceOrderBuilder.Id, newOrder.Number, newOrder.Id));
					}

					// Example: result sum 1000 and prepays 300 give a remaining sum of 700. A
					// changeable payment of 500 is moved whole, leaving 200. A following payment
					// of 400 is then split: 200 goes to this order and 200 stays for the next one.
					var remainingSum = GetResultSum(newOrder, null, null, null) - paidSum;
					while (remainingSum > decimal.Zero && paymentItemsWhichCanGiveChange.Count > 0)
					{
						var changeablePayment = paymentItemsWhichCanGiveChange.First();
						if (changeablePayment.Sum > remainingSum)
						{
							// The split-off part uses the same payment type (with currency for
							// cash), takes the remaining sum and copies the preliminary and
							// external flags. The original payment keeps the rest.
							var newPayment = changeablePayment.Type is ICashPaymentType cashPaymentType && changeablePayment.CurrencyInfo != null
								? CreatePaymentItem(cashPaymentType, changeablePayment.CurrencyInfo, null)
								: CreatePaymentItem(changeablePayment.Type, null);
							newPayment.Sum = remainingSum;
							changeablePayment.Sum -= remainingSum;
							remainingSum = decimal.Zero;
							newPayment.IsPreliminary = changeablePayment.IsPreliminary;
							newPayment.IsExternal = changeablePayment.IsExternal;
							newPayment.IsProcessedExternally = changeablePayment.IsProcessedExternally;
							newOrder.Payments.Add(newPayment);
							Log.WarnFormat(
								"Changeable payment ({0}) split and moved from order ({1}) to order ({2}). New payment ({3}).",
								changeablePayment.Id, sourceOrderBuilder.Id, newOrder.Id, newPayment.Id);
						}
						else
						{
							// The moved payment gets a new id, and both ids are logged so the
							// source payment can be traced.
							var oldPaymentId = changeablePayment.Id;
							((Entity)changeablePayment).Id = Guid.NewGuid();
							newOrder.Payments.Add(changeablePayment);
							remainingSum -= changeablePayment.Sum;
							paymentItemsWhichCanGiveChange.Remove(changeablePayment);
							Log.WarnFormat(
								"Changeable payment ({0}) moved from order ({1}) to order ({2}). New payment ({3}).",
								oldPaymentId, sourceOrderBuilder.Id, newOrder.Id, changeablePayment.Id);
						}
					}

					// Discounts of the new order are split using this group's sum against the
					// source's sum.
					SplitDiscountsProportionally(newOrder, newOrderSum, prevOrderSum);
					// Every result shares the second lock token, not the source's.
					prepaysPayment.Add(new OrderPaymentInfo(newOrder, orderData.OrderSplitInfo, lockTokenAfterSavings));
					Log.Info(string.Format(
						"New order #{0} ({1}) created from order #{2} ({3}).",
						newOrder.Number, newOrder.Id, sourceOrderBuilder.Number, sourceOrderBuilder.Id));
				}

				// Changeable payments that no order needed, such as overpayment meant for change,
				// go to the last new order. They are merged into that order's payment of the same
				// type when it has one; otherwise they are added under a new id, and round
				// discounts are refixed when the order is at BILL status.
				if (paymentItemsWhichCanGiveChange.Count > 0)
				{
					var lastOrder = newOrderData.Last().Order;
					foreach (var paymentItem in paymentItemsWhichCanGiveChange)
					{
						var samePayment = lastOrder.GetPaymentItems().SingleOrDefault(item => item.Type == paymentItem.Type);
						if (samePayment != null)
						{
							samePayment.Sum += paymentItem.Sum;
							Log.WarnFormat(
								"Changeable payment ({0}) from order ({1}) added to last order ({2}). Same payment ({3}).",
								paymentItem.Id, sourceOrderBuilder.Id, lastOrder.Id, samePayment.Id);
						}
						else
						{
							var oldPaymentId = paymentItem.Id;
							((Entity)paymentItem).Id = Guid.NewGuid();
							lastOrder.Payments.Add(paymentItem);
							if (lastOrder.Status == OrderStatus.BILL)
							{
								lastOrder.Discounts.RefixRoundDiscounts(lastOrder);
							}

							Log.WarnFormat(
								"Changeable payment ({0}) moved from order ({1}) to last order ({2}). New payment ({3}).",
								oldPaymentId, sourceOrderBuilder.Id, lastOrder.Id, paymentItem.Id);
						}
					}

					paymentItemsWhichCanGiveChange.Clear();
				}

				// Runs once all new orders are formed and before anything is saved.
				ProcessBraratroCard51LogicAfterOrderWasSplitted(sourceOrderBuilder, prepaysPayment.Select(x => x.OrderBuilder));

				// The batch saver gets the locked objects of the result tokens together with the
				// source's.
				var lockedObjects = prepaysPayment
					.Select(paymentInfo => paymentInfo.Token)
					.ContinueWith(lockTokenForSourceOrder.LockedObjects)
					.Concat();

				using (var batchSaver = Services.FrontEntities.GetBatchSaver(lockedObjects))
				{
					IReserveBuilder? reserveBuilder = null;
					// Copies had ReserveId cleared; if the source has a reserve, every new order
					// points to it again and the reserve's order becomes the first new order.
					var reserve = Services.FrontEntities.TryGet<IReserveEntity>(sourceOrderBuilder.ReserveId);
					if (reserve != null)
					{
						reserveBuilder = reserve.CreateBuilder();
						prepaysPayment.ForEach(r => r.OrderBuilder.ReserveId = reserve.Id);
						reserveBuilder.OrderId = prepaysPayment.First().OrderBuilder.Id;
					}

					// New orders and the reserve are saved through the batch saver, which is
					// disposed when the block ends.
					prepaysPayment.ForEach(paymentInfo => batchSaver.Save(paymentInfo.OrderBuilder.ToBaseOrder()));

					if (reserveBuilder != null)
					{
						batchSaver.Save(reserveBuilder.ToReserve());
					}
				}

				// Prepays that no new order took are only logged here, not moved.
				if (localPrepays.Any())
				{
					Log.WarnFormat("Local prepay on sum {0} may be lost.", localPrepays.SelectMany(s => s.Value).Sum(p => p.Sum));
				}

				if (remotePrepays.Any())
				{
					Log.WarnFormat("Remote prepay on sum {0} may be lost.", remotePrepays.SelectMany(s => s.Value).Sum(p => p.Sum));
				}

				// Each new order's moved entries are priced with that order's own prices before
				// the move event is fired.
				foreach (var orderData in newOrderData)
				{
					var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderData.Order);
					var movedEntries = GetIncludedItems(orderData.Order)
						.SelectMany(item => BaseOrderEntryForEventHelper.GetLinearEventEntries(item, orderPrices))
						.ToList();
					OrderEventHelper.FireDishMovedBetweenOrders(sourceOrder, orderData.Order, movedEntries);
				}

				if (delivery != null)
				{
					newOrderData
						.Select(d => d.Order)
						.Cast<IDeliveryOrderBuilder>()
						.Select(d => d.ToBaseOrder())
						.ForEach(order => NotifyDeliveryOrderSplitted(order, cashier));
				}

				// The deletion event text lists the new order numbers joined with commas.
				OrderEventHelper.FireOrderDeletedOnSplitBetweenCashRegisters(
					sourceOrderBuilder,
					string.Format(
						CommonLocalResources.NewOrderNumbersOnSplittingFormat,
						newOrderData.Select(o => o.Order.Number.ToString()).Join(", ")));
				Log.Info(string.Format("Order #{0} ({1}) deleted.", sourceOrderBuilder.Number, sourceOrderBuilder.Id));

				// The source is marked deleted and its entity is removed under the source's locked
				// objects.
				sourceOrderBuilder.Status = OrderStatus.DELETED;
				Services.FrontEntities.Delete(
					Services.FrontEntities.Get<IBaseOrderEntity>(sourceOrderBuilder.Id),
					lockTokenForSourceOrder.LockedObjects);

				var newOrderIds = prepaysPayment.Select(paymentInfo => paymentInfo.OrderBuilder.Id).ToArray();
				Services.ApiExtensions.Notifications.OnOrderSplittedByCashRegisters(sourceOrder, newOrderIds, cashier);

				// Purchase splits come first, then the others; within each part the group order is
				// kept.
				return prepaysPayment
					.Where(opi => opi.OrderSplitInfo.IsForPurchase)
					.Concat(prepaysPayment.Where(opi => !opi.OrderSplitInfo.IsForPurchase))
					.ToList();
			}
		}

		/// <summary>
		/// The source order's result sum, and the result sum of each split's items (its own prices
		/// and taxes, the source's discounts on those items).
		/// </summary>
		private (decimal prevOrderSum, IReadOnlyDictionary<OrderSplitInfo, decimal> orderSumAfterSplit) GetOrderSumsBeforeAndAfterSplit(
			IBaseOrder sourceOrder,
			IDictionary<OrderSplitInfo, IList<IRootOrderItemBuilder>> orderSplitInfoToOrderItems)
		{
			// The source's total uses its own prices and discounts. The same discount list is
			// reused for every group, while prices and taxes are computed over the group's items
			// alone.
			var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder);
			var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(sourceOrder, orderPrices).ToList();
			var orderSumAfterSplit = orderSplitInfoToOrderItems.ToDictionary(kvp => kvp.Key, kvp =>
			{
				var prices = Services.PriceList.CalculateOrderPrices(kvp.Value, sourceOrder);
				var taxes = Services.PriceList.CalculateOrderTaxes(kvp.Value, sourceOrder, prices, discounts);
				// Each group's sum includes the included children of its root items.
				return kvp.Value.WithIncludedChildren().Sum(entry => GetOrderEntryResultSum(entry, sourceOrder, prices, discounts, taxes));
			});
			return (GetResultSum(sourceOrder, orderPrices, discounts), orderSumAfterSplit);
		}

		/// <summary>
		/// The cash register of a prepay as this cash server knows it (its entity), else as the
		/// prepay keeps it.
		/// </summary>
		private static ICashRegister GetCashRegisterInfo(ICashRegister cashRegister)
		{
			return Services.ServerEntities.TryGet<ICashRegister>(cashRegister.Id) ?? cashRegister;
		}

		/// <summary>
		/// A remote cash register's prepays and donations go to the split of the local cash register
		/// that stands in for it (the group's fiscal group override, else the default one).
		/// </summary>
		private static bool IsSuitableRemoteCashRegister(ICashRegister remoteCashRegister, ICashRegister cashRegister)
		{
			return Equals(Services.Config.Group.Current.GetLocalCashRegisterForRemoteCashRegister(remoteCashRegister), cashRegister);
		}

		/// <summary>
		/// A combo goes with the split that holds one of its items.
		/// </summary>
		private static bool IsComboInOrderItems(IOrderComboBuilder combo, IList<IRootOrderItemBuilder> orderItems)
		{
			// Items are matched by id against the root item ids the combo holds per group.
			return combo.OrderRootItemsByGroups.Values.Any(itemId => orderItems.Any(item => item.Id == itemId));
		}

		/// <summary>
		/// A further part of a split delivery gets a copy of the delivery under an id of its own; the
		/// delivery's SourceId ties the parts together (see IDeliveryService.GetSplitDeliveryOrders).
		/// </summary>
		private static void AttachDeliveryToSplitOrder(IDeliveryOrderBuilder order, IDelivery delivery)
		{
			order.Delivery = ((Brarovo.CashServer.Data.Entities.CashServerEntities.Delivery)delivery).CopyWithId(Guid.NewGuid());
		}

		/// <summary>
		/// The delivery split event of a part of the split delivery.
		/// </summary>
		private static void NotifyDeliveryOrderSplitted(IDeliveryOrderEntity order, IUser cashier)
		{
			Services.FrontEvents.FireDeliverySplit(order, cashier, order.Delivery.TryGetCustomer());
		}

		#endregion
	}
}
