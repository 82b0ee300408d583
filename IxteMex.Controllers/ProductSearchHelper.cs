/*
 * Shared handlers for the product search controllers. One switches on all three search filters of
 * a model. The other two start a one-second mouse or touch hold on the sending element and open
 * the full product info popup when the hold task reports true.
 */
using System;
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Controllers
{
    internal static class ProductSearchHelper
    {
        public static void OnProductSearchAllFilters(IProductSearchModel model)
        {
            // Only sets flags to true, so calling it again changes nothing, and it never switches
            // a filter off.
            model.NeedSearchByBarcode = true;
            model.NeedSearchByFastCode = true;
            model.NeedSearchByNumber = true;
        }

        public static void OnProductSearchMouseHold(object sender,IProductModel productModel, IViewManager viewManager)
        {
            // The sender must be a FrameworkElement, otherwise the cast throws.
            TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1)).ContinueWith(t =>
            {
                if (t.Result)
                {
                    // The continuation may run off the UI thread, so the popup is shown through
                    // UiDispatcher.
                    UiDispatcher.Execute(() => viewManager.ShowFullProductInfoPopup(productModel.BaseProduct));
                }
            });
        }

        public static void OnProductSearchTouchHold(object sender, IProductModel productModel, IViewManager viewManager, RoutedEventArgs eventArgs)
        {
            TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), eventArgs).ContinueWith(t =>
            {
                if (t.Result)
                {
                    UiDispatcher.Execute(() => viewManager.ShowFullProductInfoPopup(productModel.BaseProduct));
                }
            });
        }
    }
}
