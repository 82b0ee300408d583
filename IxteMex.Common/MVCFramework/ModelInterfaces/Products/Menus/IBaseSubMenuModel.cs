/*
 * Sub-menu model that adds a price provider to the base menu switches.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IBaseSubMenuModel : IBaseMenuModel, IDisposable
  {
    IProductPriceProvider ProductPriceProvider { get; }
  }
}
