/*
 * Fast-menu cell that holds a product group rather than a product.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IFastMenuItemProductGroupModel : IFastMenuItemModelBase
  {
    IProductGroupModel ProductGroup { get; }
  }
}
