/*
 * Core discount contract: cloneable and equatable, it computes a sum for one order entry through
 * Calculate and turns per-entry sums into an applied discount through Apply.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary>
	/// ICloneable's Clone returns object, so callers must cast the result back to IDiscountItem.
	/// </summary>
	public interface IDiscountItem : ICloneable, IEquatable<IDiscountItem>
	{
		IBaseDiscountType Type { get; }
		DiscountSource Source { get; }
		IAuthData AuthData { get; }
		bool ApplyBeforeExcludedVat { get; }
		/// <summary>
		/// Entry cost, limit and both times come from the caller, so the same entry can be priced
		/// under different inputs.
		/// </summary>
		decimal Calculate(
			IDishOrderEntry orderEntry,
			IRootOrderItem parent,
			DateTime printTime,
			DateTime prechequeTime,
			decimal entryCost,
			decimal discountSumLimit);
		/// <summary>
		/// Each Pair holds an entry Guid with its decimal sum, and the result is an
		/// IAppliedDiscountItem.
		/// </summary>
		IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums);
		IPaymentItem TryGetDiscountPaymentItem();
		IPaymentItem GetDiscountPaymentItem();
	}
}
