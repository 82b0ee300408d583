/*
 * Product search model: a barcode numpad, flags for which search methods to use, the found
 * products with their count and status, a scroll proxy, the visibility flag and a selection
 * callback.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IProductSearchModel : IDisposable
    {
        IDigitStringValueInputModel BarcodeNumpadState { get; }
        // searching parameters
        bool NeedSearchByNumber { get; set; }
        /// <summary>
        /// Each search method is switched on by its own settable flag.
        /// </summary>
        bool NeedSearchByFastCode { get; set; }
        bool NeedSearchByBarcode { get; set; }

        // results
        IProductItemSearchModel SelectedProduct { get; set; }
        /// <summary>
        /// Found results are observable and read-only; SelectedProduct is settable.
        /// </summary>
        IReadOnlyObservableCollection<IProductItemSearchModel> FoundProducts { get; }
        ProductSearchStatus SearchStatus { get; }
        int FoundProductsCount { get; }

        bool IsProductSearchVisible { get; set; }
        IReadOnlyCollection<IProductModel> Products { get; }
        IScrollProxyList ScrollProxyFoundProducts { get; }
        /// <summary>
        /// Predicate applied to a product model on selection.
        /// </summary>
        Func<IProductModel, bool> SelectProductFunc { get; }

        /// <summary>
        /// Resets the search state.
        /// </summary>
        void ResetSearch();
    }
}
