/*
 * Holds a flyer discount together with the sums it took off individual order entries, keyed by
 * entry id. The constructor copies the given id/sum pairs into its own dictionary.
 * ClearFixedDiscountsExceptOfEntries builds a fresh instance limited to the given entries.
 * ConvertToServerType turns the discount into a Brarovo.Data.FlyerDiscountItem that carries the
 * flyer count, auth data and converted type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class AppliedFlyerDiscountItem : AppliedDiscountItemBase
	{
		private readonly IFlyerDiscountItem discount;

		/// <summary>
		/// The field initializer runs for every constructor, including the private parameterless
		/// one, so this dictionary is never null; the base class reads it through DiscountSums.
		/// </summary>
		private readonly IDictionary<Guid, decimal> discountSums = new CloneSafeSynchronizedDictionary<Guid, decimal>();

		private AppliedFlyerDiscountItem()
		{
		}

		public AppliedFlyerDiscountItem(IFlyerDiscountItem discount, IEnumerable<Pair<Guid, decimal>> discountSums)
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

			// Each pair's First is an order entry id and Second is the sum taken off that entry.
			foreach (var d in discountSums)
			{
				this.discountSums.Add(d.First, d.Second);
			}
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

		/// <summary>
		/// Given entries without a stored sum here are dropped, as the payment variant
		/// filters them too.
		/// </summary>
		public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
		{
			// The current instance is left unchanged, and kept entries carry their stored sums
			// over: sums {A: 10, B: 5} with entries A and C give a new item holding only {A: 10}.
			return new AppliedFlyerDiscountItem(this.discount, orderEntries.Where(orderEntry => this.discountSums.ContainsKey(orderEntry.Id)).Select(orderEntry => Tuples.Pair(orderEntry.Id, this.discountSums[orderEntry.Id])));
		}

		public override OrderSumCorrection ConvertToServerType(decimal orderSum)
		{
			// The as cast yields null when the type does not implement IRmsCompatible, and that
			// null is what then reaches NullSafeConvertTo.
			var type = (this.Discount.Type as IRmsCompatible<Brarovo.Data.FlyerDiscountType>).NullSafeConvertTo();

			// Discount must be a FlyerDiscountItem instance and its AuthData an AuthData or null,
			// otherwise the casts throw InvalidCastException; the result is created with Removed
			// status.
			return new Brarovo.Data.FlyerDiscountItem(null, ((AuthData)this.Discount.AuthData).NullSafeConvertTo(), !this.Discount.Type.IsAutomatic, type, DiscountItemStatus.Removed, ((FlyerDiscountItem)this.Discount).FlyersCount);
		}

	}
}
