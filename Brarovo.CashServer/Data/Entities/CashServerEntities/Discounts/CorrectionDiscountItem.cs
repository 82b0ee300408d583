/*
 * Correction discount built from a service-fee discount type and a correction value that is stored
 * through SetSum. Its source is always Auto, with no auth data or service. Apply wraps it with the
 * entry sums in an AppliedCorrectionDiscountItem.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public sealed class CorrectionDiscountItem : CorrectionDiscountItemBase, ICorrectionDiscountItem
	{
		private CorrectionDiscountItem()
		{
		}

		public CorrectionDiscountItem(IServiceFeeDiscountType type, decimal correctionValue)
			: base(type, DiscountSource.Auto, null, null)
		{
			this.SetSum(correctionValue);
		}

		public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
		{
			if (discountSums == null)
			{
				throw new ArgumentNullException("discountSums");
			}
			return new AppliedCorrectionDiscountItem(this, discountSums);
		}

		/// <summary>
		/// Returns a bare instance, which the inherited SetFields fills during Clone.
		/// </summary>
		protected override DiscountItem CreateInstance()
		{
			return new CorrectionDiscountItem();
		}
	}
}
