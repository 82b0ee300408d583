/*
 * Builds and settles the discounts of an order. When the order is paid, each fixed applied
 * discount goes to its driver. On storno each one is cancelled, and a failure is logged rather
 * than stopping the loop. A cash rounding adjustment to a 0.05 step is computed from the payments.
 * Flyer discounts, service charges, regular discounts and last-priority discounts each turn order
 * entries and their prices into applied discount items. GetAvailableDiscountItems gathers the
 * candidate items for an order from its own discounts, the automatic types and the card discount
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data.Trackers;
using IDiscountService = Brarovo.CashServer.Services.IDiscountService;

namespace Brarovo.CashServer.DiscountSystem {
	internal sealed partial class DiscountService : ServiceBase, IDiscountService {
		[NotNull]
		public IBaseDiscountType TryGetIncompatibleDiscountType(
			[NotNull] IEnumerable<IAppliedDiscountItem> orderDiscounts, [NotNull] IPaymentType paymentType) {
			if(ReferenceEquals(null, orderDiscounts)) {
				throw new ArgumentNullException("orderDiscounts");
			}
			if(ReferenceEquals(null, paymentType)) {
				throw new ArgumentNullException("paymentType");
			}
			// Types are checked in the order of the applied discounts. The first type that fails
			// CheckCompatibility with the payment type is returned, and null is returned when
			// every type passes.
			return orderDiscounts.Select((IAppliedDiscountItem item) => item.Discount.Type)
				.FirstOrDefault((IBaseDiscountType discountType) => !CheckCompatibility(paymentType, discountType));
		}

		public void OrderPayment(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token) {
			// There is no null check here, and an exception from one driver ends the loop, so
			// later fixed discounts are not processed.
			foreach(IAppliedDiscountItem fixedAppliedDiscount in orderBuilder.Discounts.FixedAppliedDiscounts) {
				GetDiscountDriver(fixedAppliedDiscount).ProcessDiscount(orderBuilder, fixedAppliedDiscount, token);
			}
		}

		public void OrderStorno([NotNull] IBaseOrderBuilder orderBuilder) {
			if(ReferenceEquals(null, orderBuilder)) {
				throw new ArgumentNullException("orderBuilder");
			}
			foreach(IAppliedDiscountItem fixedAppliedDiscount in orderBuilder.Discounts.FixedAppliedDiscounts) {
				// Each cancellation is isolated so that one failing driver does not keep the
				// remaining discounts from being cancelled.
				try {
					GetDiscountDriver(fixedAppliedDiscount).CancelDiscount(orderBuilder, fixedAppliedDiscount);
				} catch(Exception exception) {
					base.Log.Error("Can't cancel discount or increase: " + fixedAppliedDiscount, exception);
				}
			}
		}

		public decimal GetNondiscountRoundingSum([NotNull] IEnumerable<IPaymentItem> payments, decimal resultSum) {
			if(ReferenceEquals(null, payments)) {
				throw new ArgumentNullException("payments");
			}
			// The result is zero when there are no payments, when the licensed module is absent,
			// or when the total is at most 0.04, so small sums are never rounded.
			if(payments.IsEmpty() || !ServiceBase.Services.License.IsModulePresent(21097101) ||
			   resultSum <= 0.04m) {
				return decimal.Zero;
			}
			// Only real cash counts: prepayments and preliminary payments are excluded even when
			// their type is cash.
			List<IPaymentItem> cashPayments = (from p in payments
				where p.Type.TransactionType == TransactionType.CASH && !p.Prepay && !p.IsPreliminary
				select p).ToList();
			if(cashPayments.IsEmpty()) {
				return decimal.Zero;
			}
			// This is the part of resultSum left for cash after the non-cash payments, taken
			// modulo 0.05. For example, resultSum 10.03 with 5.00 paid by card leaves 5.03, a
			// remainder of 0.03, so the result is +0.02, rounding up to 5.05. A remainder of 0.01
			// gives -0.01.
			decimal remainder = (resultSum - (payments.Sum((IPaymentItem p) => p.Sum) - cashPayments.Sum((IPaymentItem p) => p.Sum))) % 0.05m;
			// Any remainder other than exactly 0.01 to 0.04 yields zero. That includes a negative
			// remainder, where non-cash payments exceed resultSum, because decimal % keeps the
			// dividend's sign, and it includes fractions such as 0.025.
			return remainder <= 0.02m
				? ((remainder == 0.01m || remainder == 0.02m) ? (-remainder) : decimal.Zero)
				: ((remainder == 0.03m || remainder == 0.04m) ? (0.05m - remainder) : decimal.Zero);
		}

		private static IEnumerable<IAppliedDiscountItem> ApplyFlyerDiscounts(
			[NotNull] IEnumerable<IProductOrderItem> orderItems, [NotNull] IOrderPrices orderPrices) {
			// Items are grouped by their flyer discount. Each group collects an (entry id, cost)
			// pair for every entry, including included children. Entries with a cost of zero or
			// less are dropped, and a group left empty is not applied at all. The query is
			// deferred until enumerated.
			return from itemsByDiscount in orderItems.GroupBy((IProductOrderItem orderItem) => orderItem.FlyerDiscount)
				let orderEntries = (from pair in itemsByDiscount.SelectMany((IProductOrderItem orderItem) => from orderEntry in orderItem.WithIncludedChildren()
						select Tuples.Pair(orderEntry.Id, orderPrices[orderEntry].Cost))
					where pair.Second > 0m
					select pair).ToList()
				where orderEntries.Count != 0
				select itemsByDiscount.Key.Apply(orderEntries);
		}

		private static IReadOnlyCollection<IAppliedDiscountItem> ApplyServiceCharge(
			[NotNull] ICollection<IDiscountItem> serviceCharges,
			IReadOnlyCollection<IRootOrderItem> orderItems, DateTime printTime, DateTime prechequeTime,
			IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = null) {
			if(ReferenceEquals(null, serviceCharges)) {
				throw new ArgumentNullException("serviceCharges");
			}
			// All service charges go into one sequence, and the result is materialised so that
			// later use does not recalculate it.
			DiscountsSequence discountsSequence = new DiscountsSequence(serviceCharges);
			return discountsSequence.ApplyServiceCharge(orderItems, orderPrices, appliedDiscounts, printTime, prechequeTime).ToList();
		}

		private static IReadOnlyDictionary<IEntity, decimal> GetOrderEntryCosts(
			[NotNull] [ItemNotNull] IEnumerable<IRootOrderItem> orderItems, IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts) {
			// Each entry's cost is its price minus the discounts already applied to it.
			// ToDictionary throws if the comparer sees the same entry twice.
			return orderItems.WithIncludedChildren().ToDictionary<IDishOrderEntry, IEntity, decimal>((IDishOrderEntry orderEntry) => orderEntry,
				(IDishOrderEntry orderEntry) => GetOrderEntryCost(orderEntry, orderPrices, appliedDiscounts), EntityEqualityComparer.Default);
		}

		private static decimal GetOrderEntryCost(
			IDishOrderEntry orderEntry, IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts) {
			return orderPrices[orderEntry].Cost - appliedDiscounts.GetDiscountSumFor(orderEntry);
		}

		private static IEnumerable<IAppliedDiscountItem> ApplyLastPriorityDiscounts([NotNull] ICollection<IDiscountItem> discountItems, [NotNull] IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, [NotNull][ItemNotNull] IReadOnlyCollection<IRootOrderItem> orderItems, DateTime printTime, DateTime prechequeTime, IOrderPrices orderPrices) {
			if(discountItems == null) {
				throw new ArgumentNullException("discountItems");
			}
			if(appliedDiscounts == null) {
				throw new ArgumentNullException("appliedDiscounts");
			}
			if(orderItems == null) {
				throw new ArgumentNullException("orderItems");
			}
			if(ReferenceEquals(null, orderPrices)) {
				throw new ArgumentNullException("orderPrices");
			}
			// An empty order yields no discounts before any calculation runs.
			if(orderItems.Count == 0) {
				return Array.Empty<IAppliedDiscountItem>();
			}
			// The net-cost table is filled on the first cost request and then shared by every
			// discount's first calculation pass.
			IReadOnlyDictionary<IEntity, decimal> orderEntryCostCache = null;
			// The first pass keeps only discounts whose calculation yields something. The filter
			// then drops entry-restricted discounts, periodical types and categorized card
			// discounts. Because periodical types are already filtered out, the OrderBy on
			// IsPeriodical changes nothing and the type comparer decides the order. The survivors
			// are recalculated with uncached costs and applied. All of this is deferred, so each
			// enumeration repeats it.
			return discountItems.Cast<ISimpleDiscountItem>().Select(delegate(ISimpleDiscountItem d) {
					return new {
						discount = d,
						res = d.CalculateBySum(orderItems, appliedDiscounts, delegate(IDishOrderEntry orderEntry) {
							if(orderEntryCostCache == null) {
								orderEntryCostCache = GetOrderEntryCosts(orderItems, orderPrices, appliedDiscounts);
							}
							return orderEntryCostCache[orderEntry];
						}, printTime, prechequeTime)
					};
				})
				.Where(d => d.res.Count > 0).Where((discountItem) => discountItem.discount.ApplicableEntryIds == null && !discountItem.discount.Type.IsPeriodical && discountItem.discount.CardDiscountType?.DiscountKind.IsCategorized != true).OrderBy((discountItem) => discountItem.discount.Type.IsPeriodical).ThenBy((discountItem) => discountItem.discount.Type, DiscountTypesComparer.Instance)
				.Select(
					d => d.discount.Apply(d.discount.CalculateBySum(orderItems,appliedDiscounts, (IDishOrderEntry x) => GetOrderEntryCost(x, orderPrices, appliedDiscounts), printTime, prechequeTime)));
		}

		/// <summary>
		/// The combinable discounts make one sequence, in the order of their types; every other
		/// discount is a sequence of its own. Each entry takes the sequence that gives it the
		/// largest discount (on a tie, the one whose types come first); every discount is applied
		/// with the sums of the entries that took it.
		/// </summary>
		private static IEnumerable<IAppliedDiscountItem> ApplyRegularDiscounts([NotNull] ICollection<IDiscountItem> discountItems, [NotNull] IReadOnlyCollection<IRootOrderItem> orderItems, DateTime printTime, DateTime prechequeTime, [NotNull] IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = null) {
			if(discountItems == null) {
				throw new ArgumentNullException("discountItems");
			}
			if(orderItems == null) {
				throw new ArgumentNullException("orderItems");
			}
			if(ReferenceEquals(null, orderPrices)) {
				throw new ArgumentNullException("orderPrices");
			}
			// This sort fixes both the order inside the combinable sequence and the order of the
			// returned applied items.
			List<IDiscountItem> sortedItems = discountItems.OrderBy(d => d.Type, DiscountTypesComparer.Instance).ToList();
			// Every non-combinable discount becomes a sequence of its own. The single combinable
			// sequence comes last, even when it has no members.
			List<DiscountsSequence> sequences = sortedItems.Where(d => !d.Type.IsCombinable)
				.Select(d => new DiscountsSequence(d.AsSequence()))
				.Concat(new DiscountsSequence(sortedItems.Where(d => d.Type.IsCombinable)).AsSequence())
				.ToList();
			var sumsByItem = new Dictionary<IDiscountItem, List<Pair<Guid, decimal>>>();
			foreach(IRootOrderItem orderItem in orderItems) {
				foreach(IDishOrderEntry orderEntry in orderItem.WithIncludedChildren()) {
					List<Pair<IDiscountItem, Pair<Guid, decimal>>> bestSums = null;
					decimal bestSum = 0m;
					DiscountsSequence bestSequence = null;
					foreach(DiscountsSequence sequence in sequences) {
						sequence.Calculate(orderEntry, orderItem, printTime, prechequeTime, orderPrices, appliedDiscounts);
						// An empty sequence is never chosen. A later sequence wins only with a
						// larger sum, or with an equal sum when it compares lower, so the first
						// non-empty sequence is taken even if its sum is 0.
						if(sequence.IsEmpty || bestSequence != null &&
						   (sequence.DiscountSum < bestSum || sequence.DiscountSum == bestSum && sequence.CompareTo(bestSequence) >= 0)) {
							continue;
						}
						bestSequence = sequence;
						bestSum = sequence.DiscountSum;
						// The sums are copied into a list at once, because the same sequence
						// objects are recalculated for the next entry.
						bestSums = sequence.GetDiscountSums(orderEntry).ToList();
					}
					// An entry for which every sequence was empty adds no sums to any discount.
					bestSums?.ForEach(s => sumsByItem.GetOrAdd(s.First, _ => new List<Pair<Guid, decimal>>()).Add(s.Second));
				}
			}
			// Every sorted discount is applied, including one that won no entry, which gets an
			// empty list.
			return sortedItems.Select(d => d.Apply(sumsByItem.TryGetValue(d, out var sums) ? sums : new List<Pair<Guid, decimal>>())).ToList();
		}

		private IEnumerable<IDiscountItem> GetAvailableDiscountItems([NotNull] IBaseOrder order) {
			if(order == null) {
				throw new ArgumentNullException("order");
			}
			// Service fee entities are loaded at most once, and only if some order discount is a
			// service fee.
			Lazy<IReadOnlyList<IServiceFee>> serviceFeeCache = new Lazy<IReadOnlyList<IServiceFee>>(() => _entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>().ToList());
			// Service-fee discounts on the order are kept only when a matching service fee entity
			// is found.
			List<IDiscountItem> orderDiscountItems = (from d in order.Discounts.Items
				where !d.IsServiceFee() || TryGetServiceChargeServiceFee(d.Type, serviceFeeCache.Value) != null
				select d).ToList();
			IEnumerable<IServiceFee> serviceFees = from d in orderDiscountItems.Where((IDiscountItem d) => d.IsServiceFee())
				select TryGetServiceChargeServiceFee(d.Type, serviceFeeCache.Value)
				into sf
				where sf != null
				select sf;
			IEnumerable<IBaseDiscountType> discountTypes = from d in _entitiesManager.ServerEntities.GetAllNotDeleted<IBaseDiscountType>()
				where d.IsAutomatic && d.IsActive()
				select d;
			// For manual-strategy service fees not already on the order, the first non-deleted
			// discount type they serve is taken. Fees with no such type are skipped.
			IEnumerable<IBaseDiscountType> dontNeedTrackers = from type in _entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(
						(IServiceFee s) => s.Strategy == ServiceFeeStrategyMode.Manual)
					.Except(serviceFees).Select((IServiceFee s) => s.DiscountTypeToService.Keys.FirstOrDefault(t => !t.Deleted)
				)
				where type != null
				select type;
			List<IBraratroCardDiscountItem> cardDiscountItems = _braratroCard51DiscountsCachingService.GetDiscountsFor(order).ToList();
			// New items with source Auto are created only for types that are not disabled on the
			// order and not already present on it.
			IEnumerable<IDiscountItem> newDiscountItems =
				from discountType in discountTypes.Concat(dontNeedTrackers).Except(order.Discounts.DisabledItems)
						.Except(orderDiscountItems.Select((IDiscountItem discountItem) => discountItem.Type))
					select discountType.CreateDiscountItem(DiscountSource.Auto, null);
			if (order.BraratroCard51Info.HasFixedDiscounts)
			{
				// When the card has fixed discounts and both the order and the cache hold card
				// items, the order's own card items are replaced by the cached ones. Otherwise
				// both are returned.
				if (orderDiscountItems.Any(d => d.Type.IsBraratroCard51()) && cardDiscountItems.Any())
				{
					return newDiscountItems.Concat(cardDiscountItems)
						.Concat(orderDiscountItems.Where((IDiscountItem d) => !d.Type.IsBraratroCard51()));
				}
			}
			return newDiscountItems.Concat(cardDiscountItems).Concat(orderDiscountItems);
		}

	}

}
