/*
 * Nine fault values with implicit numbers 0 through 8 in declaration order; inserting one shifts
 * every later value.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public enum CouponValidationFaultResult
	{
		InvalidFormat,
		AlreadyActivated,
		BoundToAnotherOrder,
		Deleted,
		OtherInvalidReason,
		Expired,
		Overdue,
		PurchaseForbidden,
		NotAvilableForPurchase
	}
}
