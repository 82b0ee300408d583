/*
 * Model for acting on one product stock: Action chooses the operation, with enable flags and
 * button texts for the edit operations, a number input for the quantity, the batches formula as
 * text runs and a barcode error message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ProductStocks
{
  public interface IProductStockActionsModel: IDisposable
  {
    IEnumerable<Run> BatchesFormula { get; }
    ProductStockAction Action { get; set; }
    bool WriteoffEnabled { get; }
    bool EditCookEnabled { get; }
    bool EditWriteoffEnabled { get; }
    string EditCookButtonText { get; }
    string EditWriteoffButtonText { get; }
    string BarcodeErrorString { get; set; }

    INumberValueInputModel ValueInput { get; }
    IProductStockModel ProductStockModel { get;}
    ProductStock ProductStock { get; }

    void UpdateProductStock();
    void CheckPriceTicketAndBarcode();
  }

  /// <summary>
  /// EditCook and EditWriteoff pair with the EditCookEnabled and EditWriteoffEnabled flags and
  /// their button texts.
  /// </summary>
  public enum ProductStockAction
  {
    Cook,
    Writeoff,
    EditCook,
    EditWriteoff
  }
}
