using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        private static readonly object ProductBarcodeSlidedKey = new object();
        private static readonly object ProductWithAmountBarcodeSlidedKey = new object();
        private static readonly object HierarchicalMenuProductSelectedKey = new object();

        #region ProductBarcodeSlided

        /// <summary>
        /// A scanned barcode named a product; the arguments carry the product and the scanned barcode.
        /// </summary>
        public static void OnProductBarcodeSlided(object sender, ModelEventArgs<IProductModel, BarcodeContainer> e)
        {
            RaiseEvent(ProductBarcodeSlidedKey, nameof(ProductBarcodeSlided), sender, e);
        }

        public static event EventHandler<ModelEventArgs<IProductModel, BarcodeContainer>> ProductBarcodeSlided
        {
            add { AddHandler(ProductBarcodeSlidedKey, value); }
            remove { RemoveHandler(ProductBarcodeSlidedKey, value); }
        }

        #endregion

        #region ProductWithAmountBarcodeSlided

        /// <summary>
        /// A scanned weight or piece barcode named a product and its amount.
        /// </summary>
        public static void OnProductWithAmountBarcodeSlided(object sender, ModelEventArgs<IProductModel, decimal> e)
        {
            RaiseEvent(ProductWithAmountBarcodeSlidedKey, nameof(ProductWithAmountBarcodeSlided), sender, e);
        }

        public static event EventHandler<ModelEventArgs<IProductModel, decimal>> ProductWithAmountBarcodeSlided
        {
            add { AddHandler(ProductWithAmountBarcodeSlidedKey, value); }
            remove { RemoveHandler(ProductWithAmountBarcodeSlidedKey, value); }
        }

        #endregion

        #region HierarchicalMenuProductSelected

        /// <summary>
        /// A product was chosen in the hierarchical menu.
        /// </summary>
        public static void OnHierarchicalMenuProductSelected(object sender, IProductModel e)
        {
            RaiseEvent(HierarchicalMenuProductSelectedKey, nameof(HierarchicalMenuProductSelected), sender, new ModelEventArgs<IProductModel>(e));
        }

        public static event EventHandler<ModelEventArgs<IProductModel>> HierarchicalMenuProductSelected
        {
            add { AddHandler(HierarchicalMenuProductSelectedKey, value); }
            remove { RemoveHandler(HierarchicalMenuProductSelectedKey, value); }
        }

        #endregion
    }
}
