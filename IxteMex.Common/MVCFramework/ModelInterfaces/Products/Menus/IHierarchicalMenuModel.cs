/*
 * Tree-navigating menu over product groups: DrillDown takes a group, DrillUp and Home take none,
 * and IsCurrentLevelEmpty reports an empty level.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.CustomControls;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IHierarchicalMenuModel:  IBaseSubMenuModel, IBaseDynamicRegionMenuModel
  {
    bool IsCurrentLevelEmpty { get; }

    IScrollProxyList ScrollProxyListForChildren { get; }

    void DrillUp();
    void DrillDown(IProductGroupModel group);
    void Home();
  }
}
