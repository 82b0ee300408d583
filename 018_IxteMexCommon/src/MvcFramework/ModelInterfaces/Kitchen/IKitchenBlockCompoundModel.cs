/*
 * A compound order item in a kitchen block, with its modifiers schema name.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockCompoundModel : IKitchenBlockOrderItemModel
	{
		string ModifiersSchemaName { get; }
	}
}
