/*
 * Declares a disposable model for choosing a product from a section's menu and a barcode container
 * for it, with flags that gate price ticket printing.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IBarcodeModel : IDisposable
    {
        ObservableCollectionEx<BarcodeContainer> Containers { get; }

        /// <summary>
        /// Containers has no setter, so a new list must come through this method or by changing the
        /// collection itself.
        /// </summary>
        void UpdateContainers();

        IProduct SelectedProduct { get; set; }

        BarcodeContainer DefaultContainer { get; set; }

        BarcodeContainer SelectedContainer { get; set; }

        IMenuModel Menu { get; }

        bool CanPrintPriceTicket { get; }

        bool CanSetAmountAndPrintPriceTicket { get; }

        bool ShowAllProductsInMenu { get; set; }

        ISectionModel Section { get; }
    }
}
