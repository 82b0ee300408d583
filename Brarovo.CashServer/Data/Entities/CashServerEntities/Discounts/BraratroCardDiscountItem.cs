/*
 * Holds a card discount as fixed amounts per order item, keyed by order item id, along with
 * optional selective amounts and the campaigns applied. CalculateBySum matches the order's items
 * against this map and caps each amount at the item's cost. The per-entry Calculate, SetSum and
 * SetSumForcibly all throw, so the map is the only source of amounts. The map can be re-keyed,
 * merged into or scaled down after construction, and cloning builds a new instance and then fills
 * its fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Data.Utils;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Discounts;
using Brarovo.Framework.Common.Validation;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	/// <summary>
	/// Скидка, полученная с braratroCard.
	/// </summary>
	public sealed class BraratroCardDiscountItem : SimpleDiscountItem, IBraratroCardDiscountItem
	{
		public BraratroCardDiscountItem(
			ICardDiscountType type,
			Dictionary<Guid, decimal> itemsDiscounts,
			Dictionary<Guid, decimal> selectiveAmounts,
			List<IAppliedBraratroCard5Campaign> braratroCard5Campaigns,
			IProduct service,
			DiscountSource source) : base(type, source, null, service)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (itemsDiscounts == null)
				throw new ArgumentNullException(nameof(itemsDiscounts));
			if (braratroCard5Campaigns == null)
				throw new ArgumentNullException(nameof(braratroCard5Campaigns));

			// The caller's dictionary is stored as is, not copied, so later edits made through
			// this item also reach that dictionary.
			discountsByItems = itemsDiscounts;
			// An empty selective map is stored as null, so SelectiveAmounts returns null instead
			// of an empty dictionary.
			this.selectiveAmounts = selectiveAmounts.Count > 0 ? selectiveAmounts : null;
			appliedBraratroCard5Campaigns = braratroCard5Campaigns.AsReadOnly();
		}

		/// <summary>
		/// Used only by CreateInstance for cloning; the campaigns and selective amounts stay null
		/// until SetFields assigns them.
		/// </summary>
		private BraratroCardDiscountItem()
		{
			discountsByItems = new Dictionary<Guid, decimal>();
		}

		public IReadOnlyCollection<IAppliedBraratroCard5Campaign> AppliedBraratroCard5Campaigns => appliedBraratroCard5Campaigns;

		[DefaultCollectionItemType(typeof(AppliedBraratroCard5Campaign))]
		private ReadOnlyCollection<IAppliedBraratroCard5Campaign> appliedBraratroCard5Campaigns;

		public IReadOnlyDictionary<Guid, decimal> SelectiveAmounts => selectiveAmounts;

		/// <summary>
		/// Ключ - Id OrderItem'а
		/// </summary>
		private readonly Dictionary<Guid, decimal> discountsByItems;

		private Dictionary<Guid, decimal> selectiveAmounts = null;

		public override decimal Calculate(IDishOrderEntry orderEntry,
										   IRootOrderItem parent,
										   DateTime printTime,
										   DateTime prechequeTime,
										   decimal entryCost,
										   decimal discountSumLimit)
		{
			// Card amounts are known per order item, so only CalculateBySum yields this discount.
			throw new NotSupportedException("Calculate method can be applied only for regular discounts.");
		}

		public override IReadOnlyCollection<Pair<Guid, decimal>> CalculateBySum(IEnumerable<IRootOrderItem> orderItems,
			IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
			Func<IDishOrderEntry, decimal> getOrderEntryCost,
			DateTime printTime,
			DateTime prechequeTime)
		{
			if (discountsByItems.IsEmpty())
				return Array.Empty<Pair<Guid, decimal>>();

			// Items whose cost is negative are left out, so no amount is ever distributed onto
			// them.
			var itemsToDistributeOn = orderItems
				.WithIncludedChildren()
				.Select(i => new { OrderItemId = i.Id, Sum = getOrderEntryCost(i) })
				.Where(i => i.Sum >= decimal.Zero)
				.ToList();
			if (itemsToDistributeOn.IsEmpty())
				return Array.Empty<Pair<Guid, decimal>>();

			// In the left outer join every bill item stays and an item with no stored amount gets
			// zero. Each amount is capped at the item's cost: a 500 discount on an item costing
			// 300 yields 300. Stored ids that match no item are dropped.
			return itemsToDistributeOn
				.LeftOuterJoin(
					discountsByItems,
					item => item.OrderItemId,
					i => i.Key)
				//left item - item in bill, right - discount item
				.Select(pair => new
				{
					OrderItemId = pair.First.OrderItemId,
					Sum = pair.First.Sum,
					Discount = pair.Second.HasValue ? pair.Second.Value.Value : decimal.Zero
				})
				.ToList()
				.Select(i => new Pair<Guid, decimal>(i.OrderItemId, Math.Min(i.Sum, i.Discount)))
				.ToList();
		}

		/// <summary>
		/// Заменяет Id скидки по позиции, если по указанному ключу есть соответствующее значение
		/// </summary>
		public void UpdateDiscountItemId(Guid newItemGuid, Guid oldItemGuid)
		{
			decimal discount;
			// If the old id is missing this is a no-op; if the new id already exists, its amount
			// is overwritten.
			if (!discountsByItems.TryGetValue(oldItemGuid, out discount))
				return;

			discountsByItems.Remove(oldItemGuid);
			discountsByItems[newItemGuid] = discount;
		}

		/// <summary>
		/// Уменьшает общую сумму внесенных позиций на заранее известное значение
		/// </summary>
		public void DecreaseDiscountItemsSum(decimal totalSum, decimal reducedSum)
		{
			// The new total is the share of the current stored total that falls to the second
			// segment, totalSum minus reducedSum. That new total is then spread back over the
			// items, using their current amounts as the segments.
			var totalSumInDiscountItems = discountsByItems.Values.Sum();

			var reducedSumX = totalSum - reducedSum;
			var segments = new[] { reducedSum, reducedSumX };

			var collectedSegments = CurrencyHelper.CurrencySpecificDistributeUniformly(segments, totalSumInDiscountItems);
			var result = collectedSegments.Last();

			// The snapshot list fixes a single order, so each key is zipped with the share
			// computed from its own value. The dictionary can then be written in the loop, because
			// only the list is being enumerated.
			var discountItems = discountsByItems.ToList();
			var discountItemsWithModifiedDiscountSum = discountItems
				.Zip(CurrencyHelper
						.CurrencySpecificDistributeUniformly(
							discountItems.Select(x => x.Value).ToArray(),
							result),
					(origKvp, modifiedSum) => (origKvp.Key, modifiedSum));

			foreach (var itemWithModifiedDiscountSum in discountItemsWithModifiedDiscountSum)
				discountsByItems[itemWithModifiedDiscountSum.Key] = itemWithModifiedDiscountSum.modifiedSum;
		}

		public Dictionary<Guid, decimal> GetDiscountsByItems()
		{
			// Returns a new dictionary, so callers can't change the internal map.
			return discountsByItems.ToDictionary(i => i.Key, i => i.Value);
		}

		/// <summary>
		/// Добавляет элементы скидок по позициям.
		/// <para />
		/// Ключ - ID позиции из заказа, значение - сумма скидки.
		/// </summary>
		public void AddDiscountsByItems(Dictionary<Guid, decimal> discountsByItemsToAdd)
		{
			if (discountsByItemsToAdd == null)
				throw new ArgumentNullException(nameof(discountsByItemsToAdd));

			discountsByItems.AddRange(discountsByItemsToAdd);
		}

		#region Implementation of ICloneable

		protected override DiscountItem CreateInstance()
		{
			return new BraratroCardDiscountItem();
		}

		protected override void SetFields(DiscountItem clone)
		{
			// The clone and the original share one read-only campaigns collection, while the
			// selective amounts get a new dictionary per clone.
			base.SetFields(clone);

			((BraratroCardDiscountItem)clone).discountsByItems.Set(discountsByItems);
			((BraratroCardDiscountItem)clone).appliedBraratroCard5Campaigns = appliedBraratroCard5Campaigns;
			((BraratroCardDiscountItem)clone).selectiveAmounts = selectiveAmounts == null ? null : new Dictionary<Guid, decimal>(selectiveAmounts);
		}

		#endregion

		public override void SetSum(decimal discount)
		{
			// Both setters throw because amounts come only from the per-item map.
			throw new InvalidOperationException("Can't set sum for braratroCard DiscountItem.");
		}

		public override void SetSumForcibly(decimal discount)
		{
			throw new InvalidOperationException("Can't set sum for braratroCard DiscountItem.");
		}
	}
}
