/*
 * A copied compound order item in a block, with its modifiers schema name.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockCompoundCopyModel : IKitchenBlockOrderItemModel
	{
		string ModifiersSchemaName { get; }
	}
}
