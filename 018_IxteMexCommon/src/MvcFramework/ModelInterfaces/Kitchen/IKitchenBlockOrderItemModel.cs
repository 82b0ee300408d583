/*
 * A block item wrapping one kitchen order item, with its amount, its selection and a settable
 * parent block.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockOrderItemModel : IKitchenBlockItemModel
	{
		IKitchenBlock ParentBlockItem { get; set; }
		IKitchenOrderItemModel OrderItem { get; }
		bool IsSelected { get; }
		decimal Amount { get; }
	}
}
