/*
 * A discount item that records a number of flyers. Its per-entry Calculate always returns zero, so
 * the amounts come only from the sums passed to Apply, which wraps them together with this item in
 * an AppliedFlyerDiscountItem. Cloning copies the flyer count after the base fields.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

using Brarovo.CashServer.Data.Utils;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Validation;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public sealed class FlyerDiscountItem : DiscountItem, IFlyerDiscountItem
	{
		public int FlyersCount => flyersCount;
		private int flyersCount;

		/// <summary>
		/// Used only by CreateInstance when cloning.
		/// </summary>
		private FlyerDiscountItem()
		{
		}

		public FlyerDiscountItem(IBaseDiscountType type, DiscountSource source, IAuthData authData, int flyersCount) : base(type, source, authData)
		{
			// The count is stored as given, with no range check.
			this.flyersCount = flyersCount;
		}

		public override decimal Calculate(
			IDishOrderEntry orderEntry,
			IRootOrderItem parent,
			DateTime printTime,
			DateTime prechequeTime, decimal entryCost,
			decimal discountSumLimit)
		{
			// Returns zero for every entry, whatever its cost or limit.
			return decimal.Zero;
		}

		public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
		{
			return new AppliedFlyerDiscountItem(this, discountSums);
		}

		protected override DiscountItem CreateInstance()
		{
			return new FlyerDiscountItem();
		}

		protected override void SetFields(DiscountItem clone)
		{
			base.SetFields(clone);
			((FlyerDiscountItem)clone).flyersCount = flyersCount;
		}
	}
}
