/*
 * Adds an amount, a sum and a Deleted flag to the locked-order item name.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderSaleableItemModel : ILockedOrderItemModel
	{
		decimal Amount { get; }
		decimal Sum { get; }
		bool Deleted { get; }
	}
}
