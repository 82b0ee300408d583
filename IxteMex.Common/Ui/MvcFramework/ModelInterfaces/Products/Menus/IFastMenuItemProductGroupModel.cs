/*
 * Fast menu cell whose node is a product group.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IFastMenuItemProductGroupModel : IFastMenuItemModelBase
    {
        IProductGroupModel ProductGroup { get; }
    }
}
