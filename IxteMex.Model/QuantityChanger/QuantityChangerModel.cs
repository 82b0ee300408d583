/*
 * Builds a dialog model that owns one item model per input tuple and derives the total Quantity as
 * the sum of the items' quantities. The tracker chains the rules: a change to any item's Quantity
 * updates the total, the total drives CanAddOne, which each item reads back as its parent limit,
 * and IsValid combines every item's IsValid with the total's own bounds. The constructor fills the
 * collection before StartTracking.
 */
namespace IxteMex.Model.QuantityChanger
{
  using System.Collections.Generic;
  using System.Linq;
  using Brarovo.Framework;
  using System.Windows;
  using Common.Ui.Core.Collections;
  using Common.Ui.CustomControls;
  using Common.Ui.DependencyTracking;
  using Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
  using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;
  using Res = IxteMex.Localization.Resources.CommonUILocalResources;

  /// <summary>
  /// Dialog model for splitting a total quantity among several items within overall minimum and
  /// maximum limits.
  /// </summary>
  internal sealed class QuantityChangerModel : DisposableModelBase<QuantityChangerModel>, IQuantityChangerModel
  {
    private static readonly DependenciesTracker<QuantityChangerModel> Tracker;

    public string Title { get; }

    public string Text { get; }

    public int MinimalQuantity { get; }

    public int MaximalQuantity { get; }

    public string OkButtonText { get; }

    public string CancelButtonText { get; }

    /// <summary>
    /// Writable only inside this class; callers get it through Items as a read-only view.
    /// </summary>
    private readonly ObservableCollectionEx<IQuantityChangerItemModel> items;

    public IReadOnlyObservableCollection<IQuantityChangerItemModel> Items => items.ReadOnlyView;

    public ScrollProxyList<IQuantityChangerItemModel> ItemsProxy { get; }

    private static readonly DependencyPropertyKey QuantityPropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerModel>.RegisterReadOnly(m => m.Quantity);
    public static readonly DependencyProperty QuantityProperty = QuantityPropertyKey.DependencyProperty;
    public int Quantity
    {
      get { return (int)GetValue(QuantityProperty); }
    }

    private static readonly DependencyPropertyKey CanAddOnePropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerModel>.RegisterReadOnly(m => m.CanAddOne);
    public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;
    public bool CanAddOne
    {
      get { return (bool)GetValue(CanAddOneProperty); }
    }

    private static readonly DependencyPropertyKey IsValidPropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerModel>.RegisterReadOnly(m => m.IsValid);
    public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;
    public bool IsValid
    {
      get { return (bool)GetValue(IsValidProperty); }
    }

    static QuantityChangerModel()
    {
      // The path lets the rules below depend on a property of each element of items rather than on
      // the field alone.
      var itemsPath = ObjectPath.Create((QuantityChangerModel o) => o.items);

      // Example: items at 2, 3 and 0 give Quantity 5; with MaximalQuantity 5, CanAddOne turns
      // false, and with MinimalQuantity 6, IsValid is false even though every item is within its
      // own bounds. An empty list sums to 0, and All is true on it, so IsValid then depends only
      // on 0 lying between the total bounds.
      Tracker = new DependenciesTracker<QuantityChangerModel>()
        .AddDependency(
          QuantityPropertyKey,
          m => m.items.Sum(i => i.Quantity),
          itemsPath.Combine(QuantityChangerItemModel.QuantityProperty))
        .AddDependency(
          CanAddOnePropertyKey,
          m => m.Quantity < m.MaximalQuantity,
          QuantityProperty)
        .AddDependency(
          IsValidPropertyKey,
          m => m.items.All(i => i.IsValid) && m.Quantity >= m.MinimalQuantity && m.Quantity <= m.MaximalQuantity,
          QuantityProperty,
          itemsPath.Combine(QuantityChangerItemModel.IsValidProperty));
    }

    public QuantityChangerModel(
      string title,
      string text,
      int minimalQuantity,
      int maximalQuantity,
      IReadOnlyCollection<(string Name, int Quantity, int Min, int Max)> items,
      string okBtnText = null, string cancelBtnText = null)
    {
      Title = title;
      Text = text;
      MinimalQuantity = minimalQuantity;
      MaximalQuantity = maximalQuantity;
      // Only null falls back to the localized OK and Cancel texts; an empty string is kept as
      // given.
      OkButtonText = okBtnText ?? Res.OK;
      CancelButtonText = cancelBtnText ?? Res.CANCEL;

      this.items = AddCollectionWithDisposableItems(new ObservableCollectionEx<IQuantityChangerItemModel>());
      // Each item receives this model as its parent, so its CanAddOne follows the total limit; the
      // tuple fields are name, quantity, min and max.
      this.items.Set(items.Select(i => new QuantityChangerItemModel(i.Item1, i.Item2, i.Item3, i.Item4, this)));
      // The items and the proxy are registered for disposal together with this model.
      ItemsProxy = AddDisposable(ScrollProxyList<IQuantityChangerItemModel>.Create(this.items, true));

      StartTracking(Tracker);
    }
  }
}
