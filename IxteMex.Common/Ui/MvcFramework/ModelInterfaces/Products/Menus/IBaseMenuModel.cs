/*
 * Disposable menu base with settable switches for stop-list info, showing prices and hiding prices
 * automatically.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IBaseMenuModel : IDisposable
    {
        Boolean ShowStopListInfo { get; set; }
        Boolean ShowPrices { get; set; }
        Boolean AutoHidePrices { get; set; }
    }
}
