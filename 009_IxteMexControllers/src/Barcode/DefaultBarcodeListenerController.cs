/*
 * Turns barcode scans and product-search results into product-selection events, and does not add
 * to any order itself. Each incoming scan is dropped while the search popup is open. A scan that
 * carries an amount is also dropped when no order is selected. The scan handlers are attached in
 * the constructor and removed in DisposeCore. WithoutBarcodeSlided detaches only the two scan
 * handlers until its returned disposable is disposed.
 */
using System;
using System.Reactive.Disposables;
using JetBrains.Annotations;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers.Barcode
{
    /// <summary>
    /// Базовый контроллер сканирования штрихкодов. Его задача - заменять барконд на продукт с подходящим блюдом
    /// </summary>
    internal class DefaultBarcodeListenerController : Controller, IDefaultBarcodeListenerController
    {
        /// <summary>
        /// Set only while the search popup call runs, so scans arriving in the meantime are ignored
        /// instead of being added next to the search result.
        /// </summary>
        protected bool productSearchPopupActive;
        
        public DefaultBarcodeListenerController()
        {
            Events.ProductBarcodeSlided += ProductBarcodeSlided;
            Events.ProductWithAmountBarcodeSlided += ProductWithAmountBarcodeSlided;
            Events.FindProduct += FindProduct;
        }

        protected override void DisposeCore()
        {
            Events.ProductBarcodeSlided -= ProductBarcodeSlided;
            Events.ProductWithAmountBarcodeSlided -= ProductWithAmountBarcodeSlided;
            Events.FindProduct -= FindProduct;
            base.DisposeCore();
        }

        /// <summary>
        /// Wrap a section in a using on the result to suspend scan handling; FindProduct stays
        /// subscribed, and disposing the result reattaches both scan handlers.
        /// </summary>
        public IDisposable WithoutBarcodeSlided()
        {
            Events.ProductBarcodeSlided -= ProductBarcodeSlided;
            Events.ProductWithAmountBarcodeSlided -= ProductWithAmountBarcodeSlided;
            return Disposable.Create(() =>
                {
                    Events.ProductBarcodeSlided += ProductBarcodeSlided;
                    Events.ProductWithAmountBarcodeSlided += ProductWithAmountBarcodeSlided;
                });
        }

        private void ProductWithAmountBarcodeSlided(object sender, ModelEventArgs<IProductModel, decimal> e)
        {
            if (productSearchPopupActive) return;
            // Only the amount variant checks for a selected order; the plain scan path below does
            // not.
            if (ModelFactory.AllOrders.SelectedOrderInfo == null) return;

            AddProduct(e.Model, e.Value);
        }

        private void FindProduct(object sender, ModelEventArgs<IProductPriceAndFilterProvider> e)
        {
            FoundProductInfo productInfo;

            try
            {
                // Cleared in finally, so a popup that throws or is cancelled cannot leave scans
                // blocked.
                productSearchPopupActive = true;
                productInfo = ViewManager.ShowProductSearchPopup(e.Model.Filter, e.Model.ProductPriceProvider);
                // A null result means nothing was chosen; the return still runs the finally block
                // first.
                if (productInfo == null) return;
            }
            finally
            {
                productSearchPopupActive = false;
            }

            // A result with a barcode goes out with its amount; one without raises the plain
            // selection event, leaving the quantity to whoever handles that event.
            if (productInfo.Barcode != null)
                AddProduct(productInfo.Product, productInfo.Amount);
            else
                Events.OnProductSelected(this, new ModelEventArgs<IProductModel>(productInfo.Product));
        }

        private void ProductBarcodeSlided(object sender, ModelEventArgs<IProductModel, Brarovo.CashServer.Services.Data.BarcodeContainer> e)
        {
            if (productSearchPopupActive) return;

            ProductBarcodeSlidedImpl(e.Model, e.Value);
        }

        /// <summary>
        /// Реализация слайдинга продукта по-умолчанию
        /// </summary>
        protected virtual void ProductBarcodeSlidedImpl(IProductModel product, Brarovo.CashServer.Services.Data.BarcodeContainer barcodeContainer)
        {
            // Subclasses may override this to use the barcode container differently; by default
            // its amount is taken as is.
            AddProduct(product, barcodeContainer.Container.Amount);
        }
        
        /// <summary>
        /// Добавить продукт в текущий заказ
        /// </summary>
        /// <param name="product">Модель продукта</param>
        /// <param name="amount">Количество</param>
        protected virtual void AddProduct([NotNull] IProductModel product, decimal amount)
        {
            // Adding means raising the selection event; the handler of that event does the actual
            // work on the order.
            Events.OnProductWithAmountSelected(this, new ModelEventArgs<IProductModel, decimal>(product, amount));
        }
    }
}
