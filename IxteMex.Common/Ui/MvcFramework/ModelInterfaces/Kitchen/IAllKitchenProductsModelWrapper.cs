/*
 * Hands out the all-kitchen-products model through GetModel and takes it back through
 * ReleaseModel, so access to the shared model goes through this pair.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IAllKitchenProductsModelWrapper
    {
        IAllKitchenProductsModel GetModel();

        void ReleaseModel();
    }
}
