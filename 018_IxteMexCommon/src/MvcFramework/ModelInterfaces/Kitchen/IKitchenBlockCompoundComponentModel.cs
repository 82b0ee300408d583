/*
 * A compound component shown in a kitchen block, with its product and the IsSingle and IsLeft
 * flags.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlockCompoundComponentModel : IKitchenBlockOrderItemModel
	{
		IProductModel Product { get; }
		bool IsSingle { get; }
		bool IsLeft { get; }
	}
}
