/*
 * Display switches shared by menu models: stop-list info, prices and automatic price hiding.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IBaseMenuModel : IDisposable
  {
    bool ShowStopListInfo { get; set; }
    bool ShowPrices { get; set; }
    bool AutoHidePrices { get; set; }
  }
}
