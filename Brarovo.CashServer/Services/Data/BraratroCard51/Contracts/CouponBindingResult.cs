/*
 * Five plain values numbered 0 to 4 in declaration order, so reordering them changes their
 * numbers.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public enum CouponBindingResult
	{
		Applied,
		Invalid,
		Unapplied,
		UnknownSeries,
		UnknownCoupon
	}
}
