/*
 * Handles the fast menu's events: selecting a page sets the current page, and selecting a product
 * or product group is passed on as a general product selection or drill-down event. Holding a
 * product for one second by mouse or touch opens its full product info popup.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    internal sealed class FastMenuController : Controller
    {
        private readonly IFastMenuModel menu;

        public FastMenuController(IFastMenuModel menu)
        {
            if (menu == null) throw new ArgumentNullException("menu");
            this.menu = menu;
            Events.FastMenuPageSelected += FastMenuPageSelected;
            Events.FastMenuProductSelected += ProductSelected;
            Events.FastMenuProductMouseHold += ProductMouseHold;
            Events.FastMenuProductTouchHold += ProductTouchHold;
            Events.FastMenuProductGroupSelected += ProductGroupSelected;
        }

        private void FastMenuPageSelected(object sender, ModelEventArgs<IFastMenuPageModel> args)
        {
            menu.CurrentPage = args.Model;
        }

        private void ProductSelected(object sender, ModelEventArgs<IProductModel> e)
        {
            // A metric is recorded for each selection before the selection event is raised again.
            BrarovoMetrics.Record("brarovo.fast_menu.product_selected");
            Events.OnProductSelected(sender, e.Model);
        }

        private void ProductMouseHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // The helper yields a task whose result is true once the hold lasts the full second;
            // the continuation is not bound to the UI thread, so the popup is opened through
            // UiDispatcher.Execute.
            TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() =>
                        {
                            Controller.ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct);
                        });
                    }
                });
        }

        private void ProductTouchHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // Same as the mouse path, but the original touch event args are passed to the helper.
            TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() =>
                        {
                            Controller.ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct);
                        });
                    }
                });
        }


        private void ProductGroupSelected(object sender, ModelEventArgs<IFastMenuItemProductGroupModel> e)
        {
            // A product group tile becomes a drill-down into that group rather than a selection.
            Events.OnDrillDown(sender, e.Model.ProductGroup);
        }
    }
}
