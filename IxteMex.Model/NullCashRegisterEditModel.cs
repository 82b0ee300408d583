/*
 * Backs an edit form for a CashRegister: its settings are copied into dependency properties,
 * edited there, and written back to the device only by Save. A static tracker recomputes three
 * read-only flags as the inputs change. The name must be non-blank and at most 100 characters, and
 * the cash number must not appear among the numbers returned by the hardware service for this
 * device's id. IsValidInput combines the name and number flags. Remove and change-model controls
 * are shown only for a device that already exists.
 */
namespace IxteMex.Model
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;

  using Brarovo.Data;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.Common.ObjectPaths;
  using IxteMex.Common.Ui.DependencyTracking;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

  internal class NullCashRegisterEditModel : DisposableModelBase<NullCashRegisterEditModel>, INullCashRegisterEditModel
  {
    #region Tracker

    private static readonly DependenciesTracker<NullCashRegisterEditModel> Tracker;

    static NullCashRegisterEditModel()
    {
      // Each read-only flag is recomputed by its Calculate method when the properties listed after
      // it change, and its value is set through the private key.
      Tracker = new DependenciesTracker<NullCashRegisterEditModel>()
      .AddDependency(IsValidNamePropertyKey, c => c.CalculateIsValidName(), NameProperty)
      .AddDependency(IsValidCashNumberPropertyKey, c => c.CalculateIsValidCashNumber(), CashNumberProperty)
      .AddDependency(IsValidInputPropertyKey, c => c.CalculateIsValidInput(), IsValidInputProperty, IsValidNameProperty, CashNumberProperty);
    }

    #endregion

    private readonly IDictionary<Guid, int> usedCashRegisterNumbersMap;

    /// <summary>
    /// A new wrapper is built on every read.
    /// </summary>
    public DeviceItem DeviceItem => new DeviceItem(Device);
    public CashRegister Device { get; }
    #region DependencyProperties and reactions on change

    public string Name
    {
      get => (string)GetValue(NameProperty);
      set => SetValue(NameProperty, value);
    }

    public int CashNumber
    {
      get => (int)GetValue(CashNumberProperty);
      set => SetValue(CashNumberProperty, value);
    }

    public bool PrintFullCheque
    {
      get => (bool)GetValue(PrintFullChequeProperty);
      set => base.SetValue(PrintFullChequeProperty, value);
    }

    public ObservableCollection<CashDrawerHolder> CashDrawers
    {
      get => (ObservableCollection<CashDrawerHolder>)GetValue(CashDrawersProperty);
      set => SetValue(CashDrawersProperty, value);
    }

    public bool CashDrawerDenyIfOpen
    {
      get => (bool)GetValue(CashDrawerDenyIfOpenProperty);
      set => base.SetValue(CashDrawerDenyIfOpenProperty, value);
    }

    public bool RemoveButtonVisible
    {
      get => (bool)GetValue(RemoveButtonVisibleProperty);
      set => base.SetValue(RemoveButtonVisibleProperty, value);
    }

    public bool ChangeModelVisible
    {
      get => (bool)GetValue(ChangeModelVisibleProperty);
      set => base.SetValue(ChangeModelVisibleProperty, value);
    }

    public bool IsValidName => (bool)GetValue(IsValidNameProperty);

    public bool IsValidCashNumber => (bool)GetValue(IsValidCashNumberProperty);

    public bool IsValidInput => (bool)GetValue(IsValidInputProperty);

    public static readonly DependencyProperty CashNumberProperty = Register<int>(o => o.CashNumber);
    public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);
    public static readonly DependencyProperty PrintFullChequeProperty = Register<bool>(o => o.PrintFullCheque);
    public static readonly DependencyProperty CashDrawersProperty = Register<ObservableCollection<CashDrawerHolder>>(o => o.CashDrawers);
    public static readonly DependencyProperty CashDrawerDenyIfOpenProperty = Register<bool>(o => o.CashDrawerDenyIfOpen);
    public static readonly DependencyProperty RemoveButtonVisibleProperty = Register<bool>(o => o.RemoveButtonVisible);
    public static readonly DependencyProperty ChangeModelVisibleProperty = Register<bool>(o => o.ChangeModelVisible);

    /// <summary>
    /// The validity flags default to false and can be set only through their private keys, which
    /// the tracker uses.
    /// </summary>
    private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName, false);
    public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidCashNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCashNumber, false);
    public static readonly DependencyProperty IsValidCashNumberProperty = IsValidCashNumberPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
    public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

    #endregion DependencyProperties and reactions on change

    public NullCashRegisterEditModel(CashRegister device, bool isNewDevice)
    {
      if (device == null)
        throw new ArgumentNullException(nameof(device));
      Device = device;
      // A device that is being created has nothing to remove or change yet, so both controls are
      // hidden.
      RemoveButtonVisible = !isNewDevice;
      ChangeModelVisible = !isNewDevice;
      ReadSettings();
      // This is fetched before StartTracking so that the number check has its map once the tracker
      // evaluates.
      usedCashRegisterNumbersMap = Services.Hardware.GetUsedCashRegisterNumbers(Device.Id);
      StartTracking(Tracker);
    }

    private void ReadSettings()
    {
      Name = Device.NameLocal;
      CashNumber = Device.Number;
      // The drawers are copied into a new collection, so edits stay off the device until Save.
      CashDrawers = new ObservableCollection<CashDrawerHolder>(Device.CashDrawers);
      CashDrawerDenyIfOpen = Device.CheckCashDrawer;
      PrintFullCheque = Device.FullCheque;
    }

    /// <summary>
    /// Save writes every edited value back whether or not IsValidInput is true.
    /// </summary>
    public void Save()
    {
      Device.NameLocal = Name;
      Device.Number = CashNumber;
      // The device's drawer list keeps its identity and is emptied and refilled from the edited
      // copy.
      Device.CashDrawers.Clear();
      Device.CashDrawers.AddRange(CashDrawers);
      Device.CheckCashDrawer = CashDrawerDenyIfOpen;
      Device.FullCheque = PrintFullCheque;
    }

    private bool CalculateIsValidInput()
    {
      return IsValidName && IsValidCashNumber;
    }

    private bool CalculateIsValidName()
    {
      // For example, a name of only spaces fails, a 100-character name passes and a 101-character
      // one fails.
      return !Name.IsNullOrWhiteSpace() && !(Name.NullSafeLength() > 100);
    }

    private bool CalculateIsValidCashNumber()
    {
      // Only the values are checked, not the Guid keys: with used numbers {1, 3}, CashNumber 3 is
      // invalid and 2 is valid.
      return !usedCashRegisterNumbersMap.Values.Contains(CashNumber);
    }
  }
}
