/*
 * Holds a discount together with the sums it took off order entries, and turns it into a
 * server-side order correction. The constructor copies the sums into a private dictionary.
 * ClearFixedDiscountsExceptOfEntries returns a new instance limited to the given entries.
 * ConvertToServerType expresses the total as a percentage of the order sum and produces an
 * OrderIncrease or a DiscountItem, depending on whether the item counts as a discount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public sealed class AppliedPaymentDiscountItem : AppliedDiscountItemBase
	{
		private readonly IDiscountItem discount;
		private readonly IDictionary<Guid, decimal> discountSums;

		/// <summary>
		/// Leaves both discount and discountSums null.
		/// </summary>
		private AppliedPaymentDiscountItem()
		{
		}

		public AppliedPaymentDiscountItem(IDiscountItem discount, IReadOnlyDictionary<Guid, decimal> discountSums)
		{
			if (discount == null)
			{
				throw new ArgumentNullException("discount");
			}

			if (discountSums == null)
			{
				throw new ArgumentNullException("discountSums");
			}

			this.discount = discount;
			// ToDictionary makes a separate copy, so later changes to the caller's dictionary do
			// not reach this item.
			this.discountSums = discountSums.ToDictionary(p => p.Key, p => p.Value);
		}

		public override IDiscountItem Discount
		{
			get
			{
				return this.discount;
			}
		}

		protected override IDictionary<Guid, decimal> DiscountSums
		{
			get
			{
				return this.discountSums;
			}
		}

		public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
		{
			// Entries without a stored sum are skipped, and ToDictionary throws ArgumentException
			// if two given entries share an id.
			return
				new AppliedPaymentDiscountItem(this.Discount,
					orderEntries.Where(i => this.discountSums.ContainsKey(i.Id))
						.ToDictionary(x => x.Id, x => this.discountSums[x.Id]));
		}

		public override OrderSumCorrection ConvertToServerType(decimal orderSum)
		{
			// The total from GetDiscountSum becomes a percentage of orderSum, and that percentage
			// feeds both result kinds below.
			var discountPercent = DiscountHelper.CalculateDiscountPercent(orderSum, this.GetDiscountSum(), true);

			// When the item is not a discount, the percentage is passed negated to OrderIncrease;
			// both branches use Removed status.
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
	}
}
