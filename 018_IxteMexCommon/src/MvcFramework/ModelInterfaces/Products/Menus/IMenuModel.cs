/*
 * Top-level menu model joining a dynamic region and a fast menu.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IMenuModel: IBaseMenuModel
  {
    IDynamicRegionModel DynamicRegion { get; }
    IFastMenuModel FastMenu { get; }
  }
}
