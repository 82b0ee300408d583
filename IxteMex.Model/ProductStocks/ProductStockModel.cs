/*
 * Presents one product's cell in a stock grid: its grid position, its batch amounts as a formula
 * of text runs, the total, and expiration state taken from the oldest batch's cook time. Update
 * takes fresh stock data, sorts batches by cook time, fills the reused Run objects and stores the
 * cook times. The expiration methods then derive the remaining-time timer and mark expired amounts
 * as problem values through RunProperties. Time-dependent values change only when a caller passes
 * the current time, either on a tick or after the product's shelf life changes.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.AttachedServices;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Model.ProductStocks
{
  [DebuggerDisplay("{ToActionLogString()}")]
  sealed class ProductStockModel : ModelBase<ProductStockModel>, IActionLogDisplayable, IProductStockModel
  {
    /// <summary>
    /// A batch counts as expired once less than one second remains before it expires, so zero and
    /// negative remaining times are both expired.
    /// </summary>
    [NotNull]
    private static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);

    #region Записи для разметки DataTemplates других моделей

    /// <summary>Колонка в сетке на складе</summary>
    [NotNull]
    private static readonly DependencyPropertyKey ColumnIndexPropertyKey = RegisterReadOnly((ProductStockModel o) => o.ColumnIndex);
    public static readonly DependencyProperty ColumnIndexProperty = ColumnIndexPropertyKey.DependencyProperty;

    /// <summary>Строка в сетке на складе</summary>
    [NotNull]
    private static readonly DependencyPropertyKey RowIndexPropertyKey = RegisterReadOnly((ProductStockModel o) => o.RowIndex);
    public static readonly DependencyProperty RowIndexProperty = RowIndexPropertyKey.DependencyProperty;

    /// <summary>Таймер для отсчета времени до признания первой партии устаревшей</summary>
    [NotNull]
    private static readonly DependencyPropertyKey ExpirationTimerPropertyKey = RegisterReadOnly((ProductStockModel o) => o.ExpirationTimer);
    public static readonly DependencyProperty ExpirationTimerProperty = ExpirationTimerPropertyKey.DependencyProperty;

    /// <summary>Есть ли у позиции просроченные партии</summary>
    [NotNull]
    private static readonly DependencyPropertyKey ContainsExpiredBatchPropertyKey = RegisterReadOnly((ProductStockModel o) => o.ContainsExpiredBatch);
    public static readonly DependencyProperty ContainsExpiredBatchProperty = ContainsExpiredBatchPropertyKey.DependencyProperty;

    /// <summary>Остаток меньше нуля</summary>
    [NotNull]
    private static readonly DependencyPropertyKey IsTotalAmountNegativePropertyKey = RegisterReadOnly((ProductStockModel o) => o.IsTotalAmountNegative);
    public static readonly DependencyProperty IsTotalAmountNegativeProperty = IsTotalAmountNegativePropertyKey.DependencyProperty;

    /// <summary>Отражение партий блюда в виде формулы</summary>
    [NotNull]
    private static readonly DependencyPropertyKey BatchesFormulaPropertyKey = RegisterReadOnly((ProductStockModel o) => o.BatchesFormula);
    public static readonly DependencyProperty BatchesFormulaProperty = BatchesFormulaPropertyKey.DependencyProperty;

    /// <summary>Данные склада по позиции</summary>
    [NotNull]
    private static readonly DependencyPropertyKey ProductStockPropertyKey = RegisterReadOnly((ProductStockModel o) => o.ProductStock);
    public static readonly DependencyProperty ProductStockProperty = ProductStockPropertyKey.DependencyProperty;

    /// <summary>
    /// Выбрана ли эта строка в сетке
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty = Register((ProductStockModel o) => o.IsSelected);

    public static readonly DependencyProperty PrintPriceTicketOnCookProperty = Register((ProductStockModel o) => o.PrintPriceTicketOnCook, defaultValue: false);

    #endregion

    /// <summary>Срок годности продукта; null, если он не задан или задан как 00:00:00</summary>
    [CanBeNull]
    private TimeSpan? productExpirationTime;

    /// <summary>
    /// Runs for up to MaxBatchesInFormula batch amounts are created once and rewritten in place on
    /// each Update, so the formula always reuses the same objects.
    /// </summary>
    [NotNull]
    private readonly Run[] batchRuns = Enumerable.Repeat(Unit.Default, MaxBatchesInFormula).Select(_ => new Run()).ToArray();
    [NotNull]
    private readonly Run[] plusRuns = Enumerable.Repeat(Unit.Default, MaxBatchesInFormula - 1).Select(_ => new Run("+")).ToArray();

    [NotNull]
    private readonly Run equalRun = new Run("=");
    /// <summary>
    /// Run showing the total; it is always the last element of BatchesFormula, and stands alone
    /// when there are fewer than two batches.
    /// </summary>
    [NotNull]
    private readonly Run totalRun = new Run { Tag = true };

    private const int MaxBatchesInFormula = 3;

    /// <summary>
    /// Cook times of the current batches, oldest first, so index 0 is the batch that expires
    /// earliest; an empty list means there are no batches and the expiration logic is skipped.
    /// </summary>
    [NotNull]
    private readonly List<DateTime> batchCookTimes = new List<DateTime>();

    /// <summary>
    /// Starts as a zero total with no batches; the final call only sets the total's problem flag
    /// from IsTotalAmountNegative, which still holds its default here.
    /// </summary>
    internal ProductStockModel([NotNull] IProductModel product)
    {
      if (product == null)
        throw new ArgumentNullException("product");

      Product = product;
      productExpirationTime = GetExpirationTime(product);
      totalRun.Text = AmountToString(0);
      BatchesFormula = new[] { totalRun };
      UpdateProblemValuesInFormula(DateTime.Now);
    }

    /// <summary>Позиция продукта</summary>
    [NotNull]
    public IProductModel Product { get; }

    #region Свойства

    public int ColumnIndex
    {
      get { return (int)GetValue(ColumnIndexProperty); }
      private set { SetValue(ColumnIndexPropertyKey, value); }
    }

    public int RowIndex
    {
      get { return (int)GetValue(RowIndexProperty); }
      private set { SetValue(RowIndexPropertyKey, value); }
    }

    public TimeSpan? ExpirationTimer
    {
      get { return (TimeSpan?)GetValue(ExpirationTimerProperty); }
      private set { SetValue(ExpirationTimerPropertyKey, value); }
    }

    public bool ContainsExpiredBatch
    {
      get { return (bool)GetValue(ContainsExpiredBatchProperty); }
      private set { SetValue(ContainsExpiredBatchPropertyKey, value); }
    }

    public bool IsTotalAmountNegative
    {
      get { return (bool)GetValue(IsTotalAmountNegativeProperty); }
      private set { SetValue(IsTotalAmountNegativePropertyKey, value); }
    }

    public IEnumerable<Run> BatchesFormula
    {
      get { return (IEnumerable<Run>)GetValue(BatchesFormulaProperty); }
      private set { SetValue(BatchesFormulaPropertyKey, value); }
    }

    public ProductStock ProductStock
    {
      get { return (ProductStock)GetValue(ProductStockProperty); }
      private set { SetValue(ProductStockPropertyKey, value); }
    }

    public bool IsSelected
    {
      get { return (bool)GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }

    public bool PrintPriceTicketOnCook
    {
      get { return (bool)GetValue(PrintPriceTicketOnCookProperty); }
      set { SetValue(PrintPriceTicketOnCookProperty, value); }
    }

    #endregion

    #region Обновление данных

    /// <summary>
    /// Refreshes the cell from a stock record whose product must be the same instance as
    /// Product.BaseProduct. The index is the position in a row-major grid, so index 7 with 3
    /// columns gives column 1, row 2.
    /// </summary>
    internal void Update([NotNull] ProductStock productStock, int columnsCount, int index, DateTime now)
    {
      if (productStock == null)
        throw new ArgumentNullException("productStock");
      if (columnsCount < 1)
        throw new ArgumentOutOfRangeException("columnsCount", columnsCount, "columnsCount cannot be less than 1");
      if (!ReferenceEquals(productStock.Product, Product.BaseProduct))
        throw new ArgumentException(string.Format("Model was created for “{0}” ({1}) and cannot be updated to “{2}” ({3}).", Product.Name, Product.Id, productStock.Product.Name, productStock.Product.Id), "productStock");

      ProductStock = productStock;
      ColumnIndex = index % columnsCount;
      RowIndex = index / columnsCount;

      // Sorting by cook time puts the oldest batch first, which both the formula order and the
      // expiration timer depend on.
      var batches = productStock.Batches.OrderBy(batch => batch.CookingTime).ToList();
      // With batches, the total is their sum, so amounts 2 and 3 give 5. With no batches, it is
      // the negated value of GetTotalUndistributedAmount.
      var totalAmount = batches.Count > 0 ? batches.Sum(batch => batch.Amount) : -productStock.GetTotalUndistributedAmount();
      IsTotalAmountNegative = totalAmount < 0;
      totalRun.Text = AmountToString(totalAmount);
      if (batches.Count <= 1)
      {
        BatchesFormula = new[] { totalRun };
      }
      else
      {
        // В ячейках с большим количеством партий уменьшаем количество видимых, чтобы формулу было удобнее читать. Пишем только первые две и троеточие.
        if (batches.Count > MaxBatchesInFormula)
        {
          // With more than three batches, say amounts 1, 2, 3 and 4, the runs read 1, 2 and an
          // ellipsis, and the formula becomes 1 + 2 + … = 10.
          for (var i = 0; i < MaxBatchesInFormula - 1; i++)
          {
            batchRuns[i].Text = AmountToString(batches[i].Amount);
          }
          batchRuns[MaxBatchesInFormula - 1].Text = "…";
        }
        else
        {
          // With two or three batches every amount gets its own run; runs past batches.Count keep
          // their old text but are not added to the formula below.
          for (var i = 0; i < batches.Count; i++)
          {
            batchRuns[i].Text = AmountToString(batches[i].Amount);
          }
        }

        // count runs, interleaved with count - 1 plus signs and followed by the equal sign and the
        // total, make count * 2 + 1 elements, the capacity reserved here. Two batches of 2 and 3
        // yield 2 + 3 = 5.
        var count = Math.Min(batches.Count, MaxBatchesInFormula);
        var formula = new List<Run>(count * 2 + 1) { batchRuns[0] };
        for (var i = 1; i < count; i++)
        {
          formula.Add(plusRuns[i - 1]);
          formula.Add(batchRuns[i]);
        }
        formula.Add(equalRun);
        formula.Add(totalRun);
        BatchesFormula = formula;
      }

      batchCookTimes.Set(batches.Select(batch => batch.CookingTime));
      UpdateExpirationProperties(now);
    }

    #endregion

    #region Обработка срока годности
    /// <summary>Обновляет данные, зависящие от текущего времени</summary>
    internal void UpdateTimeDependentProperties(DateTime now)
    {
      // Does nothing without batches or without a shelf life, leaving earlier values as they were;
      // UpdateExpirationProperties is the path that clears them.
      if (batchCookTimes.Count == 0 || productExpirationTime == null)
        return;
      // Remaining time is the first cook time minus (now minus shelf life). With a two-hour shelf
      // life, a batch cooked at 10:00 and now 11:30, the timer is 30 minutes.
      var threshold = now - productExpirationTime.Value;
      ExpirationTimer = batchCookTimes[0] - threshold;
      ContainsExpiredBatch = ExpirationTimer.Value < OneSecond;
      UpdateProblemValuesInFormula(now);
    }

    /// <summary>
    /// Rereads the shelf life from the product and recomputes expiration state only when it
    /// changed, including a change to or from no shelf life.
    /// </summary>
    internal void UpdateProductExpirationTimeIfRequired(DateTime now)
    {
      var oldExpirationTime = productExpirationTime;
      productExpirationTime = GetExpirationTime(Product);
      if (oldExpirationTime != productExpirationTime)
        UpdateExpirationProperties(now);
    }

    private void UpdateExpirationProperties(DateTime now)
    {
      // Without batches or a shelf life there is nothing to count down, so the timer is cleared
      // and the expired flag reset.
      if (batchCookTimes.Count == 0 || productExpirationTime == null)
      {
        ExpirationTimer = null;
        ContainsExpiredBatch = false;
        UpdateProblemValuesInFormula(now);
      }
      else
      {
        UpdateTimeDependentProperties(now);
      }
    }

    /// <summary>Обновляет состояние проблемных значений в формуле остатка</summary>
    private void UpdateProblemValuesInFormula(DateTime now)
    {
      // With no batches only the total can be flagged, and only for a negative amount.
      if (batchCookTimes.Count == 0)
      {
        RunProperties.SetIsProblemValue(totalRun, IsTotalAmountNegative);
        return;
      }
      // No shelf life means nothing can expire, so every batch run and the total are cleared.
      if (productExpirationTime == null)
      {
        for (var index = 0; index < batchRuns.Length; index++)
        {
          RunProperties.SetIsProblemValue(batchRuns[index], false);
        }
        RunProperties.SetIsProblemValue(totalRun, false);
        return;
      }
      var threshold = now - productExpirationTime.Value;
      // Only the visible runs are flagged. With more than three batches the third run is the
      // ellipsis, and it takes the third batch's state.
      var count = Math.Min(batchCookTimes.Count, MaxBatchesInFormula);
      var allIsExpired = true;
      for (var i = 0; i < count; i++)
      {
        var isExpired = batchCookTimes[i] - threshold < OneSecond;
        RunProperties.SetIsProblemValue(batchRuns[i], isExpired);
        if (!isExpired)
          allIsExpired = false;
      }
      // The total is flagged only when every batch has expired, including batches hidden behind
      // the ellipsis; the loop stops at the first batch that has not expired.
      if (allIsExpired)
      {
        for (var i = count; i < batchCookTimes.Count; i++)
        {
          if (!(batchCookTimes[i] - threshold < OneSecond))
          {
            allIsExpired = false;
            break;
          }
        }
      }
      RunProperties.SetIsProblemValue(totalRun, allIsExpired);
    }
    #endregion

    #region IActionLogDisplayable members

    public string ToActionLogString()
    {
      return Product.Name;
    }
    #endregion

    #region Locals helpers

    private static TimeSpan? GetExpirationTime([NotNull] IProductModel product)
    {
      // A zero shelf life in the base product means none is set, so it becomes null.
      return product.BaseProduct.ExpirationTime == TimeSpan.Zero ? null : product.BaseProduct.ExpirationTime;
    }

    private static string AmountToString(decimal amount)
    {
      // Shows up to three decimals without trailing zeros and uses the Unicode minus sign for
      // negatives, in the current thread's culture. With a point separator, 2.50 gives 2.5 and
      // -1.25 gives −1.25.
      return amount.ToString("0.###;−0.###", Thread.CurrentThread.CurrentCulture);
    }

    #endregion
  }
}
