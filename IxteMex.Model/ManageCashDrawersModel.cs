/*
 * Wraps one cash register and a caller-supplied drawer list. Only the selected drawer is a
 * dependency property; the register is fixed at construction, and the list can be replaced.
 */
namespace IxteMex.Model
{
  using System.Collections.ObjectModel;
  using System.Windows;
  using IxteMex.Common.Ui.MvcFramework;
  using Brarovo.Data;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

  /// <summary>
  /// Holds a cash register and its drawer list together with the drawer currently selected on
  /// screen.
  /// </summary>
  internal class ManageCashDrawersModel : DisposableModelBase<ManageCashDrawersModel>, IManageCashDrawersModel
  {
    /// <summary>
    /// Both references are stored as given, without a null check, so drawer changes made through
    /// CashDrawers appear in the caller's collection.
    /// </summary>
    public ManageCashDrawersModel(CashRegister cashRegister, ObservableCollection<CashDrawerHolder> cashDrawers)
    {
      (CashRegister, CashDrawers) = (cashRegister, cashDrawers);
    }

    public CashRegister CashRegister { get; }
    public ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

    public CashDrawerHolder SelectedCashDrawerHolder
    {
      get => (CashDrawerHolder)GetValue(SelectedCashDrawerHolderProperty);
      set => SetValue(SelectedCashDrawerHolderProperty, value);
    }

    public static readonly DependencyProperty SelectedCashDrawerHolderProperty = Register<CashDrawerHolder>(o => o.SelectedCashDrawerHolder);
  }
}
