/*
 * A copied compound component in a block: its kitchen name and the IsLeft and IsSingle flags.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockCompoundComponentCopyModel : IKitchenBlockOrderItemModel
	{
		string KitchenName { get; }
		bool IsLeft { get; }
		bool IsSingle { get; }
	}
}
