/*
 * Keeps the stock grid's collection of per-product stock models in step with the server's stock
 * matrix and drives their time-dependent state. The constructor subscribes to matrix changes
 * delivered on the UI dispatcher and loads the current matrix if one exists. It also subscribes to
 * one-second ticks that refresh expiration timers and to product changes that reread shelf lives.
 * Update reuses existing models keyed by product, creates models for new products and drops models
 * whose products are gone, then keeps a selection that still exists. Selection is mirrored into
 * each model's IsSelected flag.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.Core.CommandManagement;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Model.ProductStocks
{
  sealed class ProductStocksModel : DisposableModelBase<ProductStocksModel>, IProductStocksModel
  {
    #region Записи для сетки позиций на складе

    /// <summary>Количество колонок позиций на складе</summary>
    [NotNull]
    private static readonly DependencyPropertyKey ColumnsCountPropertyKey = RegisterReadOnly((ProductStocksModel o) => o.ColumnsCount, defaultValue: 1);
    public static readonly DependencyProperty ColumnsCountProperty = ColumnsCountPropertyKey.DependencyProperty;

    /// <summary>Количество строк позиций на складе</summary>
    [NotNull]
    private static readonly DependencyPropertyKey RowsCountPropertyKey = RegisterReadOnly((ProductStocksModel o) => o.RowsCount, defaultValue: 1);
    public static readonly DependencyProperty RowsCountProperty = RowsCountPropertyKey.DependencyProperty;

    /// <summary>Выбранная позиция на складе</summary>
    public static readonly DependencyProperty SelectedStockProperty = Register((ProductStocksModel o) => o.SelectedStock, (o, e) => o.SelectedStockChanged(e));

    #endregion

    #region Локальные свойства

    /// <summary>Позиции на складе</summary>
    [NotNull]
    private readonly ObservableCollectionEx<IProductStockModel> stocks;
    #endregion

    #region Конструктор класса

    internal ProductStocksModel()
    {
      stocks = new ObservableCollectionEx<IProductStockModel>();
      AddDisposable(UiFrontEntityChanged<IProductStocksContainer>.UiDispatcherObservable.Subscribe(e =>
                                                                                                  {
                                                                                                    Update(e.Entity.ProductStocks);
                                                                                                    return;
                                                                                                  }));
      // TryGetSingleton may return no container, and Update treats the resulting null matrix as an
      // empty grid.
      var productStocksContainer = Services.FrontEntities.TryGetSingleton<IProductStocksContainer>();
      Update(productStocksContainer?.ProductStocks);
      AddDisposable(ModelFactory.CurrentTime.OneSecondNotifications.Subscribe(UpdateExpirationTimers));
      SubscribeOnServerEntityChange<IProduct>(UpdateProductsExpirationTimeIfRequired);
    }
    #endregion

    #region IProductStocksModel members

    /// <inheritdoc />
    public IReadOnlyObservableCollection<IProductStockModel> Stocks => stocks.ReadOnlyView;

    public int ColumnsCount
    {
      get { return (int)GetValue(ColumnsCountProperty); }
      private set { SetValue(ColumnsCountPropertyKey, value); }
    }

    public int RowsCount
    {
      get { return (int)GetValue(RowsCountProperty); }
      private set { SetValue(RowsCountPropertyKey, value); }
    }

    public IProductStockModel SelectedStock
    {
      get { return (IProductStockModel)GetValue(SelectedStockProperty); }
      set { SetValue(SelectedStockProperty, value); }
    }

    #endregion

    #region Основная логика

    /// <summary>
    /// A null matrix resets the grid to one cell with no stocks and no selection.
    /// </summary>
    private void Update(ProductStocksMatrix productStocks)
    {
      if (productStocks == null)
      {
        ColumnsCount = 1;
        RowsCount = 1;
        stocks.Clear();
        SelectedStock = null;
        return;
      }

      ColumnsCount = productStocks.ColumnsCount;
      RowsCount = productStocks.RowsCount;

      var now = DateTime.Now;
      // Existing models are keyed by product; entries still in this dictionary after the loop are
      // models whose products no longer appear in the matrix.
      var existingStocksByProduct = stocks.ToDictionary(stock => stock.Product);
      var newStocks = new List<IProductStockModel>();
      // The index advances for every slot, including null ones, so each model's row and column
      // match its slot in the matrix. With two columns, the slots A, empty, B put B at row 1,
      // column 0.
      var index = -1;
      foreach (var productStock in productStocks.Stocks)
      {
        index++;
        if (productStock == null)
          continue;
        var product = ModelFactory.AllProducts.GetProduct(productStock.Product.Id);
        IProductStockModel model;
        if (existingStocksByProduct.TryGetValue(product, out model))
        {
          // Removing the match marks the model as kept, so the same object stays in the collection
          // and is updated in place.
          existingStocksByProduct.Remove(product);
          ((ProductStockModel)model).Update(productStock, ColumnsCount, index, now);
        }
        else
        {
          var newModel = new ProductStockModel(product);
          newModel.Update(productStock, ColumnsCount, index, now);
          newStocks.Add(newModel);
        }
      }
      // Collection order is not grid order: new models are appended at the end, and position comes
      // from each model's RowIndex and ColumnIndex.
      stocks.RemoveRange(existingStocksByProduct.Values);
      stocks.AddRange(newStocks);

      // Перевыделяем selection, если выделенная позиция была удалена
      if (SelectedStock == null || !stocks.Contains(SelectedStock))
        SelectedStock = stocks.OrderBy(stock => stock.RowIndex).ThenBy(stock => stock.ColumnIndex).FirstOrDefault();
    }

    /// <summary>
    /// Runs on each one-second tick; every item in stocks is created in Update as a
    /// ProductStockModel, which the cast in the loop relies on.
    /// </summary>
    private void UpdateExpirationTimers(DateTime now)
    {
      foreach (ProductStockModel stock in stocks)
      {
        stock.UpdateTimeDependentProperties(now);
      }
    }

    /// <summary>
    /// Runs on product changes; each model compares the product's shelf life with its stored value
    /// and recomputes only on a difference, all against a single current time.
    /// </summary>
    private void UpdateProductsExpirationTimeIfRequired()
    {
      var now = DateTime.Now;
      foreach (ProductStockModel stock in stocks)
      {
        stock.UpdateProductExpirationTimeIfRequired(now);
      }
    }

    /// <summary>
    /// Keeps IsSelected on the models in step with SelectedStock, clearing the old model's flag
    /// before setting the new one.
    /// </summary>
    private void SelectedStockChanged([NotNull] DpChangedEventArgs<IProductStockModel> args)
    {
      if (args.OldValue != null)
        args.OldValue.IsSelected = false;
      if (args.NewValue != null)
        args.NewValue.IsSelected = true;
    }
    #endregion
  }
}
