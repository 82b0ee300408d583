/*
 * Disposable barcode model around a settable selected product: a list of barcode containers with
 * settable default and selected entries, the menu and section, a flag to show all menu products,
 * and flags for printing price tickets. UpdateContainers is the only method and takes no
 * arguments.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IBarcodeModel : IDisposable
    {
        IProduct SelectedProduct { get; set; }
        ObservableCollectionEx<BarcodeContainer> Containers { get; }
        BarcodeContainer DefaultContainer { get; set; }
        BarcodeContainer SelectedContainer { get; set; }
        IMenuModel Menu { get; }

        bool CanPrintPriceTicket { get; }
        bool CanSetAmountAndPrintPriceTicket { get; }
        void UpdateContainers();
        bool ShowAllProductsInMenu { get; set; }
        ISectionModel Section { get; }
    }
}
