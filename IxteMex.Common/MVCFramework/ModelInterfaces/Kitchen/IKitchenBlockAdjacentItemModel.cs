/*
 * A block item that carries only a text string.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockAdjacentItemModel : IKitchenBlockItemModel
	{
		string Text { get; }
	}
}
