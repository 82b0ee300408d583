/*
 * A block item showing a product comment, with a conventional height for layout.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockProductCommentModel : IKitchenBlockItemModel
	{
		IKitchenOrderItemProductCommentModel Comment { get; }
		double ConventionalHeight { get; }
	}
}
