/*
 * Adds a product price provider to the base menu switches.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IBaseSubMenuModel : IBaseMenuModel
    {
        IProductPriceProvider ProductPriceProvider { get; }
    }
}
