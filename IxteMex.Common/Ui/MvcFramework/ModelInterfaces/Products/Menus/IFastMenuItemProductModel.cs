/*
 * Fast menu cell whose node is a single product.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IFastMenuItemProductModel : IFastMenuItemModelBase
    {
        IProductModel Product { get; }
    }
}
