/*
 * Gets the kitchen products model; ReleaseModel is the paired release call.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IAllKitchenProductsModelWrapper
	{
		IAllKitchenProductsModel GetModel();

		void ReleaseModel();
	}
}
