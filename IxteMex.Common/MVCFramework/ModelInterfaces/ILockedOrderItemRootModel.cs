/*
 * Saleable locked-order item that adds IntegerAmountPart and FractionalAmountPart strings.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderItemRootModel : ILockedOrderSaleableItemModel
	{
		string IntegerAmountPart { get; }
		string FractionalAmountPart { get; }
	}
}
