/*
 * Saleable locked-order item that adds AmountString alongside the numeric Amount.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderItemModifierModel : ILockedOrderSaleableItemModel
	{
		string AmountString { get; }
	}
}
