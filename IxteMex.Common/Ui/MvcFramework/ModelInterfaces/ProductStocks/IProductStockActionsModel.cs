/*
 * Disposable model for acting on one product stock. It offers a numeric value input, the stock and
 * its tile model, WPF text runs for batches, and a settable action from ProductStockAction. It
 * also exposes enabled flags and button texts for the actions, and a settable barcode error
 * string.
 */
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks
{
    /// <summary>
    /// Implicit values 0 to 3 in declaration order; only Writeoff and the two edit actions have
    /// enabled flags in the model below, Cook has none.
    /// </summary>
    public enum ProductStockAction
    {
        Cook,
        Writeoff,
        EditCook,
        EditWriteoff
    }


    public interface IProductStockActionsModel : IDisposable
    {
        INumberValueInputModel ValueInput { get; }
        IProductStockModel ProductStockModel { get; }
        ProductStock ProductStock { get; }

        void UpdateProductStock();

        void CheckPriceTicketAndBarcode();

        IEnumerable<Run> BatchesFormula { get; }

        ProductStockAction Action { get; set; }
        Boolean WriteoffEnabled { get; }
        Boolean EditCookEnabled { get; }
        Boolean EditWriteoffEnabled { get; }
        String EditCookButtonText { get; }
        String EditWriteoffButtonText { get; }
        String BarcodeErrorString { get; set; }
    }
}
