/*
 * One kitchen item change to announce: the item, whether it is a product, modifier or comment,
 * whether it was added, the old status name and display text.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenItemNotificationModel
	{
		IKitchenOrderItemModel UpdatedItem { get; }
		bool IsProduct { get; }
		bool IsModifier { get; }
		bool IsComment { get; }
		bool IsAdded { get; }
		string OldStatusName { get; }
		string DishWithModifiersString { get; }
	}
}
