/*
 * Fast-menu cell that holds a product rather than a group.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IFastMenuItemProductModel: IFastMenuItemModelBase
  {
    IProductModel Product { get; }
  }
}
