/*
 * Applied discount for sum rounding that must carry a service product: the base rejects a
 * non-service product and this constructor also rejects null. ClearFixedDiscountsExceptOfEntries
 * returns the same instance unchanged.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class AppliedRoundSumDiscountItem : AppliedSimpleDiscountItem, IAppliedRoundSumDiscountItem
	{
		private AppliedRoundSumDiscountItem()
		{
		}

		public AppliedRoundSumDiscountItem(IDiscountItem discount, IEnumerable<Pair<Guid, decimal>> discountSums, IProduct service)
			: base(discount, discountSums, service)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}
		}

		public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
		{
			// No filtering or cloning happens, so all stored sums stay whatever entries are given.
			return this;
		}
	}
}
