/*
 * A block item for a course number, linked back to its parent block.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockCourseItemModel : IKitchenBlockItemModel
	{
		int Course { get; }
		IKitchenBlock ParentBlockItem { get; set; }
	}
}
