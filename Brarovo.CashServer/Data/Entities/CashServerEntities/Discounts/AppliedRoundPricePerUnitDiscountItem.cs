/*
 * Applied discount for per-unit price rounding that must carry a service product: the base rejects
 * a non-service product and this constructor also rejects null. ClearFixedDiscountsExceptOfEntries
 * returns the same instance, so every per-entry sum is kept whatever entries remain.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class AppliedRoundPricePerUnitDiscountItem : AppliedSimpleDiscountItem, IAppliedRoundPricePerUnitDiscountItem
	{
		private AppliedRoundPricePerUnitDiscountItem()
		{
		}

		public AppliedRoundPricePerUnitDiscountItem(IDiscountItem discount, IEnumerable<Pair<Guid, decimal>> discountSums, IProduct service)
			: base(discount, discountSums, service)
		{
			// The base constructor accepts a null service, so null is only caught here.
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}
		}

		public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
		{
			return this;
		}
	}
}
