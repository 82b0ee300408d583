/*
 * Stores a discount, the sums it took off order entries and an optional service product; the
 * lucky-ticket and rounding variants build on it. Clone creates an instance through the virtual
 * CreateInstance and fills it through the virtual SetFields, so subclasses add their own fields.
 * ClearFixedDiscountsExceptOfEntries works on such a clone: it moves sums onto copied entries and
 * drops sums for entries no longer present. ConvertToServerType builds the server-side correction
 * from the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public class AppliedSimpleDiscountItem : AppliedDiscountItemBase, IAppliedSimpleDiscountItem, ICloneable
	{
		/// <summary>
		/// The DefaultType attribute names SimpleDiscountItem as the concrete type for this
		/// interface field.
		/// </summary>
		[DefaultType(typeof(SimpleDiscountItem))]
		private IDiscountItem discount;
		private ICloneableDictionary<Guid, decimal> discountSums;

		private IProduct service;

		protected AppliedSimpleDiscountItem()
		{
		}

		public AppliedSimpleDiscountItem(IDiscountItem discount, IEnumerable<Pair<Guid, decimal>> discountSums, IProduct service)
		{
			if (discount == null)
			{
				throw new ArgumentNullException("discount");
			}

			if (discountSums == null)
			{
				throw new ArgumentNullException("discountSums");
			}

			// A null service is allowed, but a non-null product must be a service, otherwise
			// ArgumentException is thrown.
			if (service != null && !service.IsService)
			{
				throw new ArgumentException(
					String.Format("Product '{0}' (Id = {1}) should be SERVICE type, not {2} type.", service.Name, service.Id,
						service.Type));
			}

			this.discount = discount;
			this.discountSums = new CloneSafeSynchronizedDictionary<Guid, decimal>();
			this.service = service;
			// The sums are copied into a new dictionary, so the caller's sequence is only read
			// here.
			discountSums.ForEach(pair => this.discountSums.Add(pair.First, pair.Second));
		}

		public sealed override IDiscountItem Discount
		{
			get
			{
				return this.discount;
			}
		}

		protected sealed override IDictionary<Guid, decimal> DiscountSums
		{
			get
			{
				return this.discountSums;
			}
		}

		public IProduct Service
		{
			get
			{
				return this.service;
			}
		}

		public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
		{
			// Works on a clone so that the original keeps its sums.
			var copy = (AppliedSimpleDiscountItem)Clone();

			// Cooking items without a sum of their own are candidates for taking over the sum of
			// the entry they were copied from.
			var closedItems = orderEntries.OfType<ICookingOrderItem>().Where(i => !copy.discountSums.ContainsKey(i.Id));

			// Проводим маппинг из clone - id Entry clone -> id Entry item, id item - id Entry origin
			foreach (var item in closedItems)
			{
				// Dictionary keys are unique, so SingleOrDefault finds at most one pair; with no
				// match it returns the default pair, which the key check skips.
				var kvp = copy.discountSums.SingleOrDefault(i => i.Key == item.CopiedFromItemId);
				if (kvp.Key != Guid.Empty)
				{
					// The value moved is the stored sum, re-keyed under the new entry's id: {A:
					// 10} with an item A' copied from A becomes {A': 10}.
					var id = kvp.Value;
					copy.discountSums.Remove(kvp);
					copy.discountSums.Add(item.Id, id);
				}
			}

			// Drops sums whose ids are not among the given entries; ToArray materializes the keys
			// first so the removals do not change the dictionary while its keys are enumerated.
			copy.discountSums.Keys.Except(orderEntries.Select(i => i.Id)).ToArray().ForEach(x => copy.discountSums.Remove(x));

			return copy;
		}

		public object Clone()
		{
			var clone = this.CreateInstance();

			this.SetFields(clone);

			return clone;
		}

		protected virtual void SetFields(AppliedSimpleDiscountItem clone)
		{
			clone.discount = this.discount;
			// The sums dictionary is cloned so the copy can change on its own, while discount and
			// service stay shared references.
			clone.discountSums = this.discountSums.Clone();
			clone.service = this.service;
		}

		public override OrderSumCorrection ConvertToServerType(decimal orderSum)
		{
			// The total from GetDiscountSum becomes a percentage of orderSum. A non-discount item
			// yields an OrderIncrease with that percentage negated; otherwise the result is a
			// DiscountItem. Both are created with Removed status.
			var discountPercent = DiscountHelper.CalculateDiscountPercent(orderSum, this.GetDiscountSum(), true);

			if (!AppliedDiscountItemExtensions.IsDiscount(this))
			{
				return new OrderIncrease(-discountPercent, ((AuthData)this.Discount.AuthData).NullSafeConvertTo(),
					!this.Discount.Type.IsAutomatic, this.Discount.Type.RmsDiscountType, DiscountItemStatus.Removed,
					string.Empty);
			}

			return new Brarovo.Data.DiscountItem(discountPercent, ((AuthData)this.Discount.AuthData).NullSafeConvertTo(),
				!this.Discount.Type.IsAutomatic, this.Discount.Type.RmsDiscountType,
				DiscountItemStatus.Removed);
		}

		/// <summary>
		/// Subclasses override this so that Clone returns their own type.
		/// </summary>
		protected virtual AppliedSimpleDiscountItem CreateInstance()
		{
			return new AppliedSimpleDiscountItem();
		}
	}
}
