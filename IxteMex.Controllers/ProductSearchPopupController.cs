/*
 * Runs the product search popup, which closes with a result when a product is picked. A product
 * can be picked by clicking it, by confirming the selected product, or by scanning a barcode. Each
 * pick first goes through the model's optional SelectProductFunc, which can veto it and keep the
 * popup open. The popup can also close with a request to switch to advanced search that carries
 * the barcode numpad text, or close with no result on Escape. Hold and all-filters events are
 * forwarded to ProductSearchHelper.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    internal sealed class ProductSearchPopupController : PopupController, IKeyboardController
    {
        private readonly IProductSearchModel model;

        public ProductSearchPopupController(IProductSearchModel model, IInputObservable inputEvents, Core.Interfaces.IPopup popup)
            : base(popup)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (inputEvents == null)
                throw new ArgumentNullException("inputEvents");
            
            this.model = model;

            // Scans arrive through the input observable rather than Events, and the subscription
            // is disposed with the controller.
            AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(ProductBarcodeScanned));

            Events.ProductSearchOk += ProductSearchOk;
            Events.ProductSearchProductClick += ProductSearchProductClick;
            Events.ProductSearchMouseHold += ProductSearchMouseHold;
            Events.ProductSearchTouchHold += ProductSearchTouchHold;
            Events.ProductSearchAllFilters += Events_ProductSearchAllFilters;
            Events.SwitchToAdvancedProductSearch += OnSwitchToAdvancedProductSearch;
        }

        private void Events_ProductSearchAllFilters(object sender, RoutedEventArgs e)
        {
            ProductSearchHelper.OnProductSearchAllFilters(model);
        }

        private void ProductSearchProductClick(object sender, ModelEventArgs<IProductItemSearchModel> e)
        {
            // A null SelectProductFunc counts as approval; a false return keeps the popup open.
            if (model.SelectProductFunc?.Invoke(e.Model.Product) ?? true)
            {
                CloseDialog(e.Model);
            }
        }

        private void ProductSearchMouseHold(object sender, ModelEventArgs<IProductItemSearchModel> e)
        {
            ProductSearchHelper.OnProductSearchMouseHold(sender, e.Model.Product, ViewManager);
        }

        private void ProductSearchTouchHold(object sender, ModelEventArgs<IProductItemSearchModel> e)
        {
            ProductSearchHelper.OnProductSearchTouchHold(sender, e.Model.Product, ViewManager, e.OriginalEventArgs);
        }

        private void ProductSearchOk(object sender, RoutedEventArgs e)
        {
            // Assumes SelectedProduct is set; it is dereferenced without a null check.
            if (model.SelectProductFunc?.Invoke(model.SelectedProduct.Product) ?? true)
            {
                CloseDialog(model.SelectedProduct);   
            }
        }

        private void ProductBarcodeScanned(ModelEventArgs<IProductModel, Brarovo.CashServer.Services.Data.BarcodeContainer> e)
        {
            if (model.SelectProductFunc?.Invoke(e.Model) ?? true)
            {
                // A scan closes with the scanned barcode and the amount stored in its container,
                // rather than an item's amount.
                CloseDialog(e.Model, e.Value, e.Value.Container.Amount);   
            }
        }

        private void OnSwitchToAdvancedProductSearch(object sender, RoutedEventArgs e)
        {
            // The typed numpad text is handed over so the advanced dialog can continue from it.
            ClosePopup(ProductSearchResult.SwitchTo(ProductSearchDialogResult.SwitchToAdvancedDialog, model.BarcodeNumpadState.StringValue));
        }

        private void CloseDialog(IProductItemSearchModel item)
        {
            CloseDialog(item.Product, item.Barcode, item.Amount);
        }

        /// <summary>
        /// All found-product results are funnelled through here as FoundProductInfo.
        /// </summary>
        private void CloseDialog(IProductModel product, Brarovo.CashServer.Services.Data.BarcodeContainer barcode, decimal amount)
        {
            ClosePopup(ProductSearchResult.Found(new FoundProductInfo(product, barcode, amount)));
        }
 
        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ClosePopup();
                    break;

                case Key.LeftAlt:
                case Key.RightAlt:
                // WPF reports a bare Alt press as Key.System with the real key in SystemKey, so
                // both forms are matched.
                case Key.System when (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt):
                    Events.OnSwitchToAdvancedProductSearch(null, e);
                    break;
            }

            // Every key is marked handled, not only Escape and Alt, so no key press goes past this
            // popup.
            e.Handled = true;
        }
    }
}
