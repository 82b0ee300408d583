using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Companies;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	/// <summary>
	/// Item of scanned discount card which corresponds to some DiscountKind
	/// </summary>
	public class SimpleDiscountItem: DiscountItem, ISimpleDiscountItem 
	{
		[Framework.Data.DefaultType(typeof(Dictionary<Guid, decimal>))]
		private IDictionary<Guid, decimal> applicableEntryIds;

		[Framework.Data.DefaultType(typeof(Dictionary<Guid, decimal>))]
		private IDictionary<Guid, decimal> applicableGuestIds;

		// if applicableEntryIds set - Guid - order entry Id, decimal - discount limit or decimal.Zero if there is no limit
		public IDictionary<Guid, decimal> ApplicableEntryIds => Algorithms.ReadOnly(applicableEntryIds);

		// if applicableGuestIds set - Guid - guest Id, decimal - discount limit or decimal.Zero if there is no limit
		public IDictionary<Guid, decimal> ApplicableGuestIds => Algorithms.ReadOnly(applicableGuestIds);

        /// <summary>
        /// Throws InvalidCastException if the type is not a card discount type.
        /// </summary>
        public virtual ICardDiscountType CardDiscountType => (ICardDiscountType)Type;
        protected virtual IDiscountKind DiscountKind => CardDiscountType?.DiscountKind;


        /// <summary>
        /// Product-service (can be null)
        /// </summary>
        public IProduct Service { get; private set; }

		/// <summary>
		/// Crutch to support user's discount sum in <see cref="CalculateBySum"/> between Cashier.Screen and Cashier.Gui
		/// </summary>
		[Framework.Data.DontSerializeIfDefaultValue]
		public decimal UserSum { get; private set; }

		/// <summary>
		/// Create the empty instance (for serialization only)
		/// </summary>
		protected SimpleDiscountItem()
		{
		}

		public SimpleDiscountItem(IBaseDiscountType type, DiscountSource source, IAuthData authData, IProduct service) :
			base(type, source, authData)
		{
			// Only service products may be attached; null is allowed and means no service.
			if (service != null && !service.IsService)
				throw new ArgumentException($"Product '{service.Name}' (Id = {service.Id}) should be SERVICE type, not {service.Type} type.");
			Service = service;
		}

		/// <summary>
		/// Calculate discount for entry
		/// </summary>
		/// <param name="orderEntry">Discounted dish product entry</param>
		/// <param name="parent">Discounted order item</param>
		/// <param name="printTime">Time of last salestab print</param>
		/// <param name="prechequeTime">Last scheduled precheque time</param>
		/// <param name="entryCost">Last entry cost without discounts</param>
		/// <param name="discountSumLimit">Limit of discount sum or 0 if no limit</param>
		public override decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime,
		    DateTime prechequeTime, decimal entryCost, decimal discountSumLimit)
		{
			if (CardDiscountType != null && CardDiscountType.IsPeriodical &&
			    !CheckPeriodMatch(CardDiscountType, parent, printTime, prechequeTime))
			{
				return 0;
			}

			// A null restriction set means no restriction by entry or guest; a non-null but empty
			// set excludes every entry.
			if (applicableEntryIds != null && !applicableEntryIds.ContainsKey(orderEntry.Id) ||
			    applicableGuestIds != null && !applicableGuestIds.ContainsKey(parent.GuestId))
			{
				return 0;
			}

			var discountValueByPercent = DiscountKind as IDiscountByPercent;
			if (discountValueByPercent == null)
			{
				return 0;
			}

			// A null result means the dish category has no percent in the category map, so the
			// entry gets no discount.
			return CalculateDependsCategory(orderEntry, discountValueByPercent, entryCost, discountSumLimit) ?? 0;
		}

		private decimal? CalculateDependsCategory(IDishOrderEntry orderEntry, IDiscountByPercent discountByPercent,
			decimal entryCost, decimal discountSumLimit)
		{
			// Without a category map the single percent applies to every entry; with one, dishes
			// with no category or an unlisted category get nothing.
			if (discountByPercent.CategoryToPercent == null)
			{
				return CalculateDiscount(entryCost, discountSumLimit, discountByPercent.Percent);
			}

			var category = orderEntry.Dish.Category;
			decimal discountByPercentForCategory;
			if (category != null && discountByPercent.CategoryToPercent.TryGetValue(category, out discountByPercentForCategory))
			{
				return CalculateDiscount(entryCost, discountSumLimit, discountByPercentForCategory);
			}
			return null;
		}

		/// <summary>
		/// Calculate discount sum for each order entry (like dish or modifier)
		/// </summary>
		/// <param name="orderItems">Discounted order item (dish or modifier) which item parent is a "root" item</param>
		/// <param name="regularDiscounts">Already calculated regular discounts</param>
		/// <param name="getOrderEntryCost">Function to get last entry cost without discounts by entry</param>
		/// <param name="printTime">Time of last salestab print</param>
		/// <param name="prechequeTime">Last scheduled precheque time</param>
		/// <returns>List of pairs: order entry Id and coresponded discount sum calculated for them</returns>
		public virtual IReadOnlyCollection<Pair<Guid, decimal>> CalculateBySum(IEnumerable<IRootOrderItem> orderItems,
			IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
			Func<IDishOrderEntry, decimal> getOrderEntryCost,
			DateTime printTime, DateTime prechequeTime)
		{
			if (orderItems == null)
				throw new ArgumentNullException(nameof(orderItems));
			if (regularDiscounts == null)
				throw new ArgumentNullException(nameof(regularDiscounts));
			if (getOrderEntryCost == null)
				throw new ArgumentNullException(nameof(getOrderEntryCost));

			var discountKind = DiscountKind;
			var discountBySum = discountKind as IDiscountBySum;
			if (discountBySum == null)
			{
				return Array.Empty<Pair<Guid, decimal>>();
			}

			// Period filtering happens on root items before children are expanded, so modifiers
			// follow their root item's period match. Entries with negative cost are dropped.
			var orderEntriesWithSum = orderItems
				.Where(i => !(CardDiscountType?.IsPeriodical == true) ||
					CheckPeriodMatch(CardDiscountType, i, printTime, prechequeTime))
				.WithIncludedChildrenAndParentGuestId()
				.Where(i => discountBySum.ProductCategories == null ||
					i.Item1.Dish.Category != null && discountBySum.ProductCategories.Contains(i.Item1.Dish.Category))
				.Select(i => (Id: i.Item1.Id, Sum: getOrderEntryCost(i.Item1), GuestId: i.Item2))
				.Where(i => i.Sum >= 0).ToList();

			if (orderEntriesWithSum.Count == 0)
			{
				return Array.Empty<Pair<Guid, decimal>>();
			}

			var discountByFixedSum = (discountBySum as IDiscountByFixedSum)?.Sum;

			if (applicableEntryIds != null)
			{
				return orderEntriesWithSum
				.Select(i => (i.Id, i.Sum, MaxDiscount: applicableEntryIds.GetOrDefault(i.Id, null)))
				.Where(i => i.MaxDiscount != null)
				.Select(i =>
				{
					// With more than one applicable entry the fixed sum is ignored and each
					// entry's own limit is used. A positive discount is capped at the entry cost,
					// e.g. limit 300 on a 250 entry gives 250; a negative value (surcharge) is
					// left uncapped.
					var entryDiscount = (applicableEntryIds.Count > 1 ? null : discountByFixedSum)
						// apply fixed sum only if discount card applicable to only one order entry, otherwise order entry limit
						?? i.MaxDiscount.Value;
					entryDiscount = CurrencyHelper.CurrencySpecificMoneyRound(entryDiscount);
					return new Pair<Guid, decimal>(i.Id, entryDiscount > 0 ? Math.Min(i.Sum, entryDiscount) : entryDiscount);
				})
				.Where(i => i.Second != 0)
				.ToList();
			}
			// Guest restriction is checked only when no entry restriction is set; the entry
			// restriction takes precedence.
			if (applicableGuestIds != null) // applicableGuestIds != null
			{
				// Each guest gets the fixed sum if set, otherwise its own limit, spread over that
				// guest's entries only.
				return applicableGuestIds
				.Select(x => (GuestId: x.Key, Discount: CurrencyHelper.CurrencySpecificMoneyRound(discountByFixedSum ?? x.Value)))
				.Where(x => x.Discount != 0)
				.SelectMany(x => CalculateBySum(x.Discount,
					orderEntriesWithSum.Where(i => i.GuestId == x.GuestId).ToList()))
				.ToList();
			}
			// else
			var discountSum = CurrencyHelper.CurrencySpecificMoneyRound(this.GetDiscountSum());
			if (discountSum == 0)
			{
				return Array.Empty<Pair<Guid, decimal>>();
			}
			return CalculateBySum(discountSum, orderEntriesWithSum).ToList();
		}

		private IReadOnlyCollection<Pair<Guid, decimal>> CalculateBySum(decimal sum,
			IReadOnlyCollection<(Guid Id, decimal Sum, Guid GuestId)> orderEntriesWithSumAndGuest)
		{
			var result = new List<Pair<Guid, decimal>>();
			decimal summarySum = 0;
			foreach (var orderEntry in orderEntriesWithSumAndGuest)
			{
				summarySum += orderEntry.Sum;
				result.Add(new Pair<Guid, decimal>(orderEntry.Id, orderEntry.Sum));
			}
			// A positive discount cannot be spread over entries that cost nothing in total, so
			// nothing is returned.
			if (summarySum == 0 && sum > 0)
			{
				return Array.Empty<Pair<Guid, decimal>>();
			}
			// When the discount equals the total cost, each entry is discounted by its full cost
			// and no distribution is needed.
			if (sum == summarySum)
			{
				return result;
			}
			return UniformDistributionOfDiscount(result, sum)
				.Where(i => i.Value != 0)
				.Select(i => new Pair<Guid, decimal>(i.Key, i.Value))
				.ToList();
		}

		/// <summary>
		/// Each order item will get equal amount of discounts.
		/// If there is not enough discounts(do not include discount limits), the last order items will not get discounts.
		/// </summary>
		/// <param name="orderEntriesWithSum">Order items with order total</param>
		/// <param name="totalDiscountSum">Total discount amount</param>
		/// <returns>Discount amount to their order item</returns>
		protected static Dictionary<Guid, decimal> UniformDistributionOfDiscount(
			List<Pair<Guid, decimal>> orderEntriesWithSum, decimal totalDiscountSum)
		{
			// Spreads proportionally to entry cost: total 1000 over entries 600 and 400 with
			// discount 100 gives coefficient 0.1, so 60 and 40.
			var summarySum = orderEntriesWithSum.Sum(i => i.Second);

			var coefficient = summarySum == 0 ? 0 : totalDiscountSum / summarySum;
			// Only when every entry costs zero is the sum split evenly by count instead.
			var defaultDiscount = summarySum == 0 && orderEntriesWithSum.Count > 0 ? totalDiscountSum / orderEntriesWithSum.Count : 0;

			var leftDiscount = totalDiscountSum;
			var discountSums = new Dictionary<Guid, decimal>();
			foreach (var entry in orderEntriesWithSum)
			{
				var calculatedDiscount = CurrencyHelper.CurrencySpecificMoneyRound(
					coefficient == 0 ? defaultDiscount : entry.Second * coefficient);
				// if we give discount, then check maximum discount value,
				// otherwise we take none discount.
				var entrySum = totalDiscountSum > 0
					? Math.Min(Math.Min(calculatedDiscount, entry.Second), leftDiscount)
					: Math.Max(calculatedDiscount, leftDiscount);
				leftDiscount -= entrySum;
				discountSums[entry.First] = entrySum;
			}
			// give discount, which is left out of previous operations
			if (leftDiscount != 0)
			{
				foreach (var pair in orderEntriesWithSum.Where(pair => pair.Second > discountSums[pair.First]))
				{
					var entrySum = Math.Min(pair.Second - discountSums[pair.First], leftDiscount);
					leftDiscount -= entrySum;
					discountSums[pair.First] += entrySum;
				}
			}
			return discountSums;
		}

		/// <summary>
		/// Apply discount with non-zero value to each order entry which can be discounted
		/// </summary>
		/// <param name="discountSums">Pair of Id order entry and discount sum</param>
		/// <returns>Applied discount</returns>
		public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
		{
			if (discountSums == null)
				throw new ArgumentNullException(nameof(discountSums));

			return new AppliedSimpleDiscountItem(this, discountSums, Service);
		}

		/// <summary>
		/// Create copy of discount (item will be applicable for passed order entries)
		/// </summary>
		/// <param name="orderEntryAndDiscounts">Order entries which could be discounted and its maximum limits for current client</param>
		/// <returns>Copy of discount which is applicable for passed order entries</returns>
		public ISimpleDiscountItem CreateCopyApplicableFor(IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts)
		{
			if (orderEntryAndDiscounts == null)
				throw new ArgumentNullException(nameof(orderEntryAndDiscounts));

			// Clone goes through SetFields, so the copy gets its own dictionaries and changing its
			// restriction leaves this item untouched.
			var copy = (SimpleDiscountItem)Clone();

			// Replaces any previous entry restriction; duplicate keys in the input make
			// ToDictionary throw.
			copy.applicableEntryIds = orderEntryAndDiscounts.ToDictionary(x => x.Key, x => x.Value, GuidComparer.Default);

			return copy;
		}

		/// <summary>
		/// Create copy of discount (item will be applicable for passed guests),
		/// it may be used for discounts which can be applied by guest only
		/// </summary>
		/// <param name="orderEntryAndDiscounts">Guests which could be discounted and its maximum limits for current client</param>
		/// <returns>Copy of discount which is applicable for passed guests</returns>
		public ISimpleDiscountItem CreateCopyApplicableGuestFor(IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts)
		{
			if (orderEntryAndDiscounts == null)
				throw new ArgumentNullException(nameof(orderEntryAndDiscounts));

			var copy = (SimpleDiscountItem)Clone();

			// Only the guest restriction is replaced; an existing entry restriction on the clone
			// still wins in CalculateBySum.
			copy.applicableGuestIds = orderEntryAndDiscounts.ToDictionary(x => x.Key, x => x.Value, GuidComparer.Default);

			return copy;
		}

		/// <summary>
		/// Create pairs of order entry Id and user sum
		/// </summary>
		/// <param name="orderEntryIds">Order entry Ids to set user sum for</param>
		/// <returns>Pairs of sum for each order item Id</returns>
		public IEnumerable<KeyValuePair<Guid, decimal>> GetWithUserSum(IEnumerable<Guid> orderEntryIds)
		{
			if (orderEntryIds == null)
				throw new ArgumentNullException(nameof(orderEntryIds));

			var sum = UserSum;
			// A fixed-sum kind overrides the user-entered sum for every entry.
			if (DiscountKind is IDiscountByFixedSum byFixedSum)
			{
				// Учитываем фикс. скидки
				sum = byFixedSum.Sum;
			}

			return orderEntryIds.Select(x => new KeyValuePair<Guid, decimal>(x, sum));
		}

		/// <summary>
		/// Create copy of discount in which applicable order entries are removed
		/// </summary>
		/// <returns>Copy of discount which has no applicable order entries</returns>
		public ISimpleDiscountItem CreateNonSelectiveCopy()
		{
			// Nothing to remove, so the same instance is returned instead of a copy.
			if (applicableEntryIds == null)
				return this;

			var copy = (SimpleDiscountItem)Clone();
			copy.applicableEntryIds = null;
			return copy;
		}

		public virtual void SetSum(decimal discount)
		{
			if (!(DiscountKind is IDiscountByFlexibleSum limit))
			{
				return;
			}
			// For a flexible sum that is not a discount the sign is flipped, so the stored value
			// is negative and acts as a surcharge.
			SetSumForcibly(limit.IsDiscount ? discount : -discount);
		}

		/// <summary>
		/// Sets sum value for the discount item.
		/// Sum can differ from sum of discount kind and has no effect on discount limit.
		/// Same as Limit property in Brarovo1 used for sessions.
		/// </summary>
		public virtual void SetSumForcibly(decimal discount)
		{
			UserSum = discount;
		}

		public decimal GetLastDiscount()
		{
			// Absolute value so callers see the amount regardless of discount or surcharge sign.
			return Math.Abs(UserSum);
		}

		protected override DiscountItem CreateInstance()
		{
			return new SimpleDiscountItem();
		}

		protected override void SetFields(DiscountItem clone)
		{
			base.SetFields(clone);

			var copy = (SimpleDiscountItem)clone;
			copy.applicableEntryIds = applicableEntryIds?.ToDictionary(
				entry => entry.Key, entry => entry.Value, GuidComparer.Default);
			copy.applicableGuestIds = applicableGuestIds?.ToDictionary(
				entry => entry.Key, entry => entry.Value, GuidComparer.Default);
			copy.UserSum = UserSum;
			copy.Service = Service;
		}

		/// <summary>
		/// Проверить, подходит ли текущий заказ для данной дисконтной системы.
		/// </summary>
		/// <param name="cardDiscountType">Дисконтная система.</param>
		/// <param name="orderItem">Заказ.</param>
		/// <param name="printTime">Время последнего пробития.</param>
		/// <param name="prechequeTime">Время запланированной предчековки.</param>
		protected virtual bool CheckPeriodMatch(ICardDiscountType cardDiscountType, IRootOrderItem orderItem, DateTime printTime, DateTime prechequeTime)
		{
			// prechequetime - время пробития предчека, если блюдо убирается из причала, а если блюдо сразу на пробитый причал, то раньше система не отдавала время печати,
			// которое соответсвенно = DataTime.MinValue
			if (cardDiscountType == null)
				return false;
			// In whole-order mode the period must overlap the span from print time to precheque
			// time; per-dish mode checks only the dish print time, falling back to the precheque
			// time.
			if (!cardDiscountType.MatchPeriodForEachDish)
				return cardDiscountType.DiscountPeriod.Intersects(printTime, prechequeTime);
			// если нет ни времени печати, ни времени предчека, то метод возвращает минимальное значение даты(DateTime.MinValue)
			return cardDiscountType.DiscountPeriod.ContainsTime(orderItem.PrintTime ?? prechequeTime);
		}
	}
}
