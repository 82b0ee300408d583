/*
 * A comment on a cooking item, with its own status, deletion flag and owner.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenOrderItemProductCommentModel
	{
		string Comment { get; }
		KitchenProductStatus Status { get; }
		bool Deleted { get; }
		IKitchenOrderItemCookingModel Owner { get; }
	}
}
