/*
 * Describes a product-list kitchen screen: a collection of independent item entries, a selected
 * entry, a screen height, two ways to select and page-up and page-down scrolling.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductsByProductsModel :
        IKitchenProductsBaseModel,
        IDisposable
    {
        ICollection<IKitchenOrderItemIndependentWithAdditionalInfoModel> Items { get; }

        IKitchenOrderItemIndependentWithAdditionalInfoModel SelectedItem { get; }

        int ScreenHeight { get; }

        /// <summary>
        /// One overload takes a kitchen order item model and the other the screen entry, so
        /// selection works from either side.
        /// </summary>
        void SelectItem(IKitchenOrderItemModel selectedOrderItem);

        void SelectItem(IKitchenOrderItemIndependentWithAdditionalInfoModel selectedItem);

        /// <summary>
        /// Scrolling moves by a page, and ScreenHeight gives the screen height as an int.
        /// </summary>
        void ScrollPageUp();

        void ScrollPageDown();
    }
}
