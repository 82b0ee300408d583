/*
 * Drives stop-list editing. Scanned barcodes, product selection and product search each open the
 * amount-edit popup for the chosen base product, while other UI events clear the stop list, remove
 * an item or print it through the stop-list service. Holding a product for one second by mouse or
 * touch opens the full product info popup instead. The two scan subscriptions go to AddDisposable,
 * and the Events handlers are attached in the constructor.
 */
using System;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using UiDispatcher = Brarovo.Framework.Common.UiDispatcher;

namespace IxteMex.Controllers
{
    public sealed class StopListEditController : Controller
    {
        public StopListEditController(IInputObservable inputEvents)
        {
            // Both scan streams, with or without an amount, open the same popup for the scanned
            // product's model.
            AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(e =>
                ShowStopListProductAmountEditPopup(e.Model)));

            AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Subscribe(e =>
                ShowStopListProductAmountEditPopup(e.Model)));

            Events.RemoveFromStopList += Events_RemoveFromStopList;
            Events.ProductSelected += (s, e) => ShowStopListProductAmountEditPopup(e.Model);

            Events.ProductMouseHold += Events_ProductMouseHold;
            Events.ProductTouchHold += Events_ProductTouchHold;

            Events.ShowStopListSettingstPopup += EventsOnShowStopListSettingstPopup;

            Events.ClearStopList += Events_ClearStopList;
            Events.PrintStopList += Events_PrintStopList;

            Events.FindProductPopup += Events_FindProduct;
        }

        private void EventsOnShowStopListSettingstPopup(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null result from the permission check ends the handler without opening the
            // settings.
            if (MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_SESSION)==null)
                return;

            ViewManager.ShowStopListSettings();
        }

        private void Events_ProductMouseHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // The continuation may run on a pool thread, so the popup is opened through
            // UiDispatcher, and only when the helper's task result is true.
            IxteMex.Common.Ui.Helpers.TapAndHoldHelper.MouseHold((System.Windows.FrameworkElement)sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct));
                });
        }

        private void Events_ProductTouchHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // Same flow as the mouse hold, except that the original event args are also passed to
            // the helper.
            IxteMex.Common.Ui.Helpers.TapAndHoldHelper.TouchHold((System.Windows.FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct));
                });
        }

        private void ShowStopListProductAmountEditPopup(IProductModel product)
        {
            ViewManager.ShowStopListProductAmountEditPopup(product.BaseProduct);
        }

        private void Events_ClearStopList(object sender, System.Windows.RoutedEventArgs e)
        {
            bool confirmation = MessageBox.ShowOkCancel(
                IxteMex.Localization.Resources.StopListLocalResources.ClearStopListConfirmation,
                IxteMex.Localization.Resources.CommonUILocalResources.StopList);

            // Cancel leaves the stop list unchanged.
            if (!confirmation)
                return;

            // CurrentUser may be null, and the interpolation then logs an empty name and id.
            Log.Info($"Clearing stop list from UI. User: '{CurrentUser?.Name}' ({CurrentUser?.Id})");
            Services.StopList.ClearStopList(true);
        }

        private void Events_RemoveFromStopList(object sender, ModelEventArgs<IStopListItemModel> e)
        {
            Log.Info($"Removing product from stop list from UI. User: '{CurrentUser?.Name}' ({CurrentUser?.Id})");
            Services.StopList.RemoveProductFromStopList(e.Model.Product, e.Model.ProductSize, true);
        }

        private void Events_FindProduct(object sender, ModelEventArgs<IDynamicRegionModel> e)
        {
            var filter = ViewManager.ShowProductSearchPopup(
                    e.Model.Filter, e.Model.HierarchicalMenu.ProductPriceProvider,
                    false, true, false);

            // A null result from the search popup means no product was chosen, so nothing opens.
            if (filter == null)
                return;

            ViewManager.ShowStopListProductAmountEditPopup(filter.Product.BaseProduct);
        }

        private void Events_PrintStopList(object sender, ModelEventArgs<IStopListEditModel> e)
        {
            // The receipt is printed from the model first, and the stop-list-printed front event
            // is raised after that.
            PrintManager.PrintStopListCheque(e.Model);
            Services.FrontEvents.FireStopListPrinted();
        }
    }
}
