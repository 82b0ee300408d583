using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Comparers
{
	/// <summary>
	/// Equality comparer for grouping cheque sales. Two sales match when they agree on code, guest
	/// name, comment, discount, increase and NameInfo, have no codes and no commodity mark, have
	/// whole amounts, and also match either on name and price or on rounded NameInfo real amount.
	/// Instance is a shared stateless comparer.
	/// </summary>
	public sealed class ChequeSaleGroupingComparer : IEqualityComparer<ChequeSale>
	{
		public static readonly ChequeSaleGroupingComparer Instance = new ChequeSaleGroupingComparer();

		public bool Equals(ChequeSale first, ChequeSale second)
		{
			// Amount % 1 == 0 tests for a whole amount: 3 passes, while 2.5 leaves 0.5 and fails.
			const int FIRST = 1;

			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first is null || second is null)
			{
				return false;
			}

			// A sale that has codes or a commodity mark is never equal to a different instance, so
			// such sales stay ungrouped.
			if (first.Code != second.Code ||
			first.GuestName != second.GuestName ||
			first.Comment != second.Comment ||
			first.Codes?.Any() == true ||
			second.Codes?.Any() == true ||
			first.CommodityMark is not null ||
			second.CommodityMark is not null ||
			first.Discount != second.Discount ||
			first.Increase != second.Increase)
			{
				return
					false;
			}

			if (!Equals(first.NameInfo, second.NameInfo))
				return false;

			// && binds tighter than ||, so whole amounts are always required. After that, either
			// name and price match, or the rounded real amounts match (for example 1.4 and 0.6
			// both round to 1).
			return first.Amount % FIRST == 0 && second.Amount % FIRST == 0 && (first.Name == second.Name && first.Price == second.Price ||
			first.NameInfo is not null && first.NameInfo.RealAmount.Round(RoundMode.MATH) == second.NameInfo?.RealAmount.Round(RoundMode.MATH));
		}

		public int GetHashCode(ChequeSale obj)
		{
			unchecked
			{
				// Hash built as hash*23+field from seed 17 inside unchecked, so overflow wraps
				// instead of throwing.
				var hash = 17;

				hash = hash * 23 + (obj.Code?.GetHashCode() ?? 0);
				hash = hash * 23 + (obj.GuestName?.GetHashCode() ?? 0);
				hash = hash * 23 + (obj.Comment?.GetHashCode() ?? 0);
				hash = hash * 23 + (obj.Codes?.Any() == true ? 1 : 0);
				hash = hash * 23 + (obj.CommodityMark?.GetHashCode() ?? 0);
				hash = hash * 23 + obj.Discount.GetValueOrDefault().GetHashCode();
				hash = hash * 23 + obj.Increase.GetValueOrDefault().GetHashCode();
				hash = hash * 23 + (obj.NameInfo?.GetHashCode() ?? 0);
				// Name and price are mixed in only when NameInfo is null, because otherwise
				// equality may rest on the rounded real amount instead.
				hash = hash * 23 + (obj.NameInfo is null ? (obj.Name?.GetHashCode() ?? 0) : 0);
				hash = hash * 23 + (obj.NameInfo is null ? obj.Price.GetValueOrDefault().GetHashCode() : 0);
				hash = hash * 23 + (obj.Amount % 1 == 0 ? 1 : 0);
				if (obj.NameInfo is not null)
				{
					hash = hash * 23 + obj.NameInfo.RealAmount.Round(RoundMode.MATH).GetHashCode();
				}
				return hash;
			}
		}
	}
}
