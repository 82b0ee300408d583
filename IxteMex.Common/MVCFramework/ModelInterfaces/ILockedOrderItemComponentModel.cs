/*
 * Saleable locked-order item that adds only an IsPrimary flag.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderItemComponentModel : ILockedOrderSaleableItemModel
	{
		bool IsPrimary { get; }
	}
}
