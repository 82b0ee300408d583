/*
 * Backs the actions a user can take on one product stock: cook, write off, and edit the last cook
 * or write-off. UpdateProductStock copies the stock from the wrapped IProductStockModel and
 * derives from its last edit info which edit actions are enabled and what their buttons say.
 * Changing Action resets the value input's default amount and reruns the barcode check, which also
 * ends every UpdateProductStock. A static tracker keeps BatchesFormula as a list of copies of the
 * stock model's formula runs, rebuilt when that model's BatchesFormula changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.AttachedServices;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.ProductStocks
{
  internal sealed class ProductStockActionsModel : DisposableModelBase<ProductStockActionsModel>
    , IProductStockActionsModel
  {
    #region Dependency Properties

    /// <summary>
    /// Shared by every instance. It is built once in the static constructor and attached to each
    /// instance by StartTracking.
    /// </summary>
    private static readonly DependenciesTracker<ProductStockActionsModel> Tracker;

    private static readonly DependencyPropertyKey BatchesFormulaPropertyKey
      = RegisterReadOnly(o => o.BatchesFormula);

    private static readonly DependencyPropertyKey WriteoffEnabledPropertyKey
      = RegisterReadOnly(o => o.WriteoffEnabled);

    private static readonly DependencyPropertyKey EditCookEnabledPropertyKey
      = RegisterReadOnly(o => o.EditCookEnabled);

    private static readonly DependencyPropertyKey EditWriteoffEnabledPropertyKey
      = RegisterReadOnly(o => o.EditWriteoffEnabled);

    private static readonly DependencyPropertyKey EditCookButtonTextPropertyKey
      = RegisterReadOnly(o => o.EditCookButtonText);

    private static readonly DependencyPropertyKey EditWriteoffButtonTextPropertyKey
      = RegisterReadOnly(o => o.EditWriteoffButtonText);

    public static readonly DependencyProperty BatchesFormulaProperty
      = BatchesFormulaPropertyKey.DependencyProperty;

    /// <summary>
    /// Starts as Cook. Every change goes through ActionChanged_UpdateCache, which resets the input
    /// default and rechecks the barcode.
    /// </summary>
    public static readonly DependencyProperty ActionProperty
      = Register(o => o.Action, ProductStockAction.Cook, ActionChanged_UpdateCache);

    public static readonly DependencyProperty WriteoffEnabledProperty
      = WriteoffEnabledPropertyKey.DependencyProperty;

    public static readonly DependencyProperty EditCookEnabledProperty
      = EditCookEnabledPropertyKey.DependencyProperty;

    public static readonly DependencyProperty EditWriteoffEnabledProperty
      = EditWriteoffEnabledPropertyKey.DependencyProperty;

    public static readonly DependencyProperty EditCookButtonTextProperty
      = EditCookButtonTextPropertyKey.DependencyProperty;

    public static readonly DependencyProperty EditWriteoffButtonTextProperty
      = EditWriteoffButtonTextPropertyKey.DependencyProperty;

    public static readonly DependencyProperty BarcodeErrorStringProperty
      = Register(o => o.BarcodeErrorString);

    #endregion

    #region Static methods

    static ProductStockActionsModel()
    {
      // The path runs through ProductStockModel to its BatchesFormulaProperty, so the list is
      // recomputed from fresh copies whenever the source formula changes.
      Tracker = new DependenciesTracker<ProductStockActionsModel>()
        .AddDependency(BatchesFormulaPropertyKey, m => m.ProductStockModel.BatchesFormula.Select(GetCopy).ToList(),
          ObjectPath.Create((ProductStockActionsModel m) => m.ProductStockModel).Combine(IxteMex.Model.ProductStocks.ProductStockModel.BatchesFormulaProperty));
    }

    /// <summary>
    /// Builds a new Run with the same text and tag rather than reusing the source. IsProblemValue
    /// is bound to the source run, so the copy follows later changes to that flag.
    /// </summary>
    private static Run GetCopy(Run source)
    {
      if (source == null)
        throw new ArgumentNullException("source");
      var result = new Run(source.Text) { Tag = source.Tag };
      var binding = new Binding { Path = new PropertyPath(RunProperties.IsProblemValueProperty), Source = source };
      result.SetBinding(RunProperties.IsProblemValueProperty, binding);
      return result;
    }

    #endregion

    #region Non-static methods

    /// <summary>
    /// The order matters. ProductStockModel and ValueInput must be set before UpdateProductStock,
    /// because the barcode check reads both. Tracking starts last, once the instance is fully set
    /// up.
    /// </summary>
    internal ProductStockActionsModel([NotNull] IProductStockModel productStockModel)
    {
      if (productStockModel == null)
        throw new ArgumentNullException("productStockModel");

      ProductStockModel = productStockModel;
      // Weight mode with an upper limit of 999.999. AddDisposable ties the input's lifetime to
      // this model.
      ValueInput = AddDisposable(ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Weight, 999.999M));
      UpdateProductStock();
      StartTracking(Tracker);
    }

    [NotNull]
    public INumberValueInputModel ValueInput { get; }

    [NotNull]
    public IProductStockModel ProductStockModel { get; }

    [NotNull]
    public ProductStock ProductStock { get; private set; }

    /// <summary>
    /// Public, so callers can refresh the cached ProductStock and every value derived from it after
    /// the stock model changes.
    /// </summary>
    public void UpdateProductStock()
    {
      ProductStock = ProductStockModel.ProductStock;
      EditCookEnabled = ProductStock.LastEditInfo is ProductStockCookingEditInfo;
      EditWriteoffEnabled = ProductStock.LastEditInfo is ProductStockWriteoffEditInfo;
      // Write-off needs at least one batch; an empty Batches sequence disables it.
      WriteoffEnabled = ProductStock.Batches.Any();
      EditCookButtonText = CalculateEditCookButtonText(ProductStock);
      EditWriteoffButtonText = CalculateEditWriteoffButtonText(ProductStock);
      CheckPriceTicketAndBarcode();
    }

    public void CheckPriceTicketAndBarcode()
    {
      if (ProductStockModel.PrintPriceTicketOnCook)
      {
        // The flag is true when the product sells by balance or the entered amount has a fraction.
        // For example, 1.5 rounds to 2 and differs, giving true, while 2.0 gives false.
        var maxAmount = BarcodeCode128.GetMaxAmount(ProductStockModel.Product.BaseProduct.UseBalanceForSell || ValueInput.DecimalValue != Math.Round(ValueInput.DecimalValue));
        // Write-offs and write-off edits print no price ticket, so they never show a
        // barcode error; zero is rejected only when editing a cook, before the article and amount
        // checks run.
        BarcodeErrorString = Action == ProductStockAction.Writeoff || Action == ProductStockAction.EditWriteoff
          ? null
          : Action == ProductStockAction.EditCook && ValueInput.DecimalValue == 0
            ? ProductStocksLocalResources.NoPriceTicketForZeroAmount
            : !ProductStockModel.Product.BaseProduct.IsValidForBarcode
              ? string.Format(CultureInfo.CurrentCulture, ProductStocksLocalResources.InvalidArticleToPrintBarcode, 12)
              : ValueInput.DecimalValue > maxAmount
                ? string.Format(CultureInfo.CurrentCulture, ProductStocksLocalResources.TooLargeAmountToPrintBarcode, maxAmount)
                : null;
      } 
      else
        BarcodeErrorString = null;
    }

    /// <summary>
    /// Without a cooking edit as the last edit, the button shows only the action label. Otherwise a
    /// second line is added, filled from the template with the edit's create time, amount and the
    /// product's measuring unit name.
    /// </summary>
    private static string CalculateEditCookButtonText(ProductStock productStock)
    {
      var lastEditInfo = productStock.LastEditInfo as ProductStockCookingEditInfo;
      if (lastEditInfo == null)
        return ProductStocksLocalResources.EditCookAction;
      return string.Concat(ProductStocksLocalResources.EditCookAction, Environment.NewLine,
        string.Format(CultureInfo.CurrentCulture, ProductStocksLocalResources.LastCookInfoTemplate,
          lastEditInfo.CreateTime, lastEditInfo.Amount, productStock.Product.MeasuringUnit.Name));
    }

    /// <summary>
    /// Mirrors the cook version but reads TotalAmount from a write-off edit.
    /// </summary>
    private static string CalculateEditWriteoffButtonText(ProductStock productStock)
    {
      var lastEditInfo = productStock.LastEditInfo as ProductStockWriteoffEditInfo;
      if (lastEditInfo == null)
        return ProductStocksLocalResources.EditWriteoffAction;
      return string.Concat(ProductStocksLocalResources.EditWriteoffAction, Environment.NewLine,
        string.Format(CultureInfo.CurrentCulture, ProductStocksLocalResources.LastWriteoffInfoTemplate,
          lastEditInfo.CreateTime, lastEditInfo.TotalAmount, productStock.Product.MeasuringUnit.Name));
    }

    /// <summary>
    /// Sets the amount the value input starts from for the chosen action: zero for a new cook or
    /// write-off, and the previous amount when editing.
    /// </summary>
    private void ActionChanged()
    {
      switch (Action)
      {
        case ProductStockAction.Writeoff:
        case ProductStockAction.Cook:
          ValueInput.DefaultValue = 0;
          break;
        case ProductStockAction.EditCook:
          // The cast requires the last edit to be a cooking edit, the same condition that sets
          // EditCookEnabled.
          ValueInput.DefaultValue = ((ProductStockCookingEditInfo)ProductStock.LastEditInfo).Amount;
          break;
        case ProductStockAction.EditWriteoff:
          // The cast requires the last edit to be a write-off edit, matching EditWriteoffEnabled.
          ValueInput.DefaultValue = ((ProductStockWriteoffEditInfo)ProductStock.LastEditInfo).TotalAmount;
          break;
        default:
          // Reached only for an Action value outside the four handled cases.
          throw new InvalidOperationException();
      }
      // Rerun because the barcode result depends on both Action and the amount.
      CheckPriceTicketAndBarcode();
    }

    #endregion

    #region Dependency property callbacks

    /// <summary>
    /// Static change callback registered with ActionProperty; it forwards to the instance method.
    /// </summary>
    private static void ActionChanged_UpdateCache(
      ProductStockActionsModel self,
      DpChangedEventArgs<ProductStockAction> e)
    {
      self.ActionChanged();
    }

    #endregion

    #region Dependency properties

    /// <summary>
    /// Read-only to callers; only the tracker sets its value.
    /// </summary>
    public IEnumerable<Run> BatchesFormula
    {
      get { return (IEnumerable<Run>)GetValue(BatchesFormulaProperty); }
    }

    public ProductStockAction Action
    {
      get { return (ProductStockAction)GetValue(ActionProperty); }
      set { SetValue(ActionProperty, value); }
    }

    public bool WriteoffEnabled
    {
      get { return (bool)GetValue(WriteoffEnabledProperty); }
      // Set only inside UpdateProductStock.
      private set { SetValue(WriteoffEnabledPropertyKey, value); }
    }

    public bool EditCookEnabled
    {
      get { return (bool)GetValue(EditCookEnabledProperty); }
      private set { SetValue(EditCookEnabledPropertyKey, value); }
    }

    public bool EditWriteoffEnabled
    {
      get { return (bool)GetValue(EditWriteoffEnabledProperty); }
      private set { SetValue(EditWriteoffEnabledPropertyKey, value); }
    }

    public string EditCookButtonText
    {
      get { return (string)GetValue(EditCookButtonTextProperty); }
      private set { SetValue(EditCookButtonTextPropertyKey, value); }
    }

    public string EditWriteoffButtonText
    {
      get { return (string)GetValue(EditWriteoffButtonTextProperty); }
      private set { SetValue(EditWriteoffButtonTextPropertyKey, value); }
    }

    /// <summary>
    /// Null means there is no barcode problem. The setter is public, but CheckPriceTicketAndBarcode
    /// overwrites the value on each run.
    /// </summary>
    public string BarcodeErrorString
    {
      get { return (string)GetValue(BarcodeErrorStringProperty); }
      set { SetValue(BarcodeErrorStringProperty, value); }
    }

    #endregion
  }
}
