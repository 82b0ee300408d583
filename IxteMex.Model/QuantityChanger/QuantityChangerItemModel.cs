/*
 * Holds one row's quantity between fixed bounds and exposes three derived flags that a static
 * tracker recomputes: CanAddOne, CanRemoveOne and IsValid. The tracker rules are built once for
 * the type in the static constructor and attached to each instance by StartTracking at the end of
 * the constructor, after every value they read has been set. CanAddOne also watches the parent's
 * CanAddOne through an object path, so once the parent's total reaches its maximum, the add action
 * is off on every row.
 */
namespace IxteMex.Model.QuantityChanger
{
  using Brarovo.Framework;
  using System.Windows;
  using Common.Ui.DependencyTracking;
  using Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
  using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

  /// <summary>
  /// One row in the quantity splitter, limited by its own min and max and by the parent's total
  /// limit.
  /// </summary>
  internal sealed class QuantityChangerItemModel : DisposableModelBase<QuantityChangerItemModel>, IQuantityChangerItemModel
  {
    /// <summary>
    /// Static, so the rules are defined once for the type; each instance is attached to them in its
    /// constructor.
    /// </summary>
    private static readonly DependenciesTracker<QuantityChangerItemModel> Tracker;

    private readonly IQuantityChangerModel parent;

    public string Name { get; }

    public int MinimalQuantity { get; }

    public int MaximalQuantity { get; }

    /// <summary>
    /// Quantity is the only writable property here; the three read-only flags derive from it, so
    /// each set re-evaluates them.
    /// </summary>
    public static readonly DependencyProperty QuantityProperty = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerItemModel>.Register(m => m.Quantity);
    public int Quantity
    {
      get { return (int)GetValue(QuantityProperty); }
      set { SetValue(QuantityProperty, value); }
    }

    private static readonly DependencyPropertyKey CanAddOnePropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerItemModel>.RegisterReadOnly(m => m.CanAddOne);
    public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;
    public bool CanAddOne
    {
      get { return (bool)GetValue(CanAddOneProperty); }
    }

    private static readonly DependencyPropertyKey CanRemoveOnePropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerItemModel>.RegisterReadOnly(m => m.CanRemoveOne);
    public static readonly DependencyProperty CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;
    public bool CanRemoveOne
    {
      get { return (bool)GetValue(CanRemoveOneProperty); }
    }

    private static readonly DependencyPropertyKey IsValidPropertyKey = Brarovo.Framework.Common.DependencyPropertyHelper<QuantityChangerItemModel>.RegisterReadOnly(m => m.IsValid);
    public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;
    public bool IsValid
    {
      get { return (bool)GetValue(IsValidProperty); }
    }

    static QuantityChangerItemModel()
    {
      var parentPath = ObjectPath.Create((QuantityChangerItemModel m) => m.parent);

      // Example with min 1 and max 5: at Quantity 5, CanAddOne is false and CanRemoveOne true; at
      // Quantity 0, IsValid is false and CanRemoveOne is false, since 0 is not above 1.
      Tracker = new DependenciesTracker<QuantityChangerItemModel>()
        .AddDependency(
          CanAddOnePropertyKey,
          m => m.Quantity < m.MaximalQuantity && m.parent.CanAddOne,
          QuantityProperty,
          parentPath.Combine(QuantityChangerModel.CanAddOneProperty))
        .AddDependency(
          CanRemoveOnePropertyKey,
          m => m.Quantity > m.MinimalQuantity,
          QuantityProperty)
        .AddDependency(
          IsValidPropertyKey,
          m => m.Quantity >= m.MinimalQuantity && m.Quantity <= m.MaximalQuantity,
          QuantityProperty);
    }

    public QuantityChangerItemModel(string name, int quantity, int minimalQuantity, int maximalQuantity, IQuantityChangerModel parent)
    {
      Name = name;
      // Quantity is not clamped to the bounds, so an out-of-range starting value is kept and shows
      // up as IsValid false.
      Quantity = quantity;
      MinimalQuantity = minimalQuantity;
      MaximalQuantity = maximalQuantity;
      // parent is assigned before StartTracking, because the CanAddOne rule reads
      // parent.CanAddOne.
      this.parent = parent;

      StartTracking(Tracker);
    }
  }
}
