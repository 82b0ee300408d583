namespace IxteMex.Model
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.Data;
  using Brarovo.Framework.Common;
  using IxteMex.Common.Ui.DependencyTracking;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
  using IxteMex.Model.Hardware;

  /// <summary>
  /// Edits an emulated cash register: the register's own fields as NullCashRegisterEditModel edits
  /// them, plus the emulation switches and the printer of its setup-UI driver stub.
  /// </summary>
  internal class VirtualCashRegisterEditModel : DisposableModelBase<VirtualCashRegisterEditModel>, IVirtualCashRegisterEditModel
  {
    private static readonly DependenciesTracker<VirtualCashRegisterEditModel> Tracker;

    static VirtualCashRegisterEditModel()
    {
      // Name: not blank, at most 100 characters; number: none of the other registers' numbers.
      Tracker = new DependenciesTracker<VirtualCashRegisterEditModel>()
      .AddDependency(IsValidNamePropertyKey, c => !c.Name.IsNullOrWhiteSpace() && !(c.Name.NullSafeLength() > 100), NameProperty)
      .AddDependency(IsValidCashNumberPropertyKey, c => !c.usedCashRegisterNumbersMap.Values.Contains(c.CashNumber), CashNumberProperty)
      .AddDependency(IsValidInputPropertyKey, c => c.IsValidName && c.IsValidCashNumber, IsValidNameProperty, IsValidCashNumberProperty);
    }

    private readonly IDictionary<Guid, int> usedCashRegisterNumbersMap;
    private readonly ICashServerDriverSub driver;

    public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);
    public static readonly DependencyProperty CashNumberProperty = Register<int>(o => o.CashNumber);
    public static readonly DependencyProperty EmulateDayShiftProperty = Register<bool>(o => o.EmulateDayShift);
    public static readonly DependencyProperty EmulateFiscalChequesProperty = Register<bool>(o => o.EmulateFiscalCheques);
    public static readonly DependencyProperty EmulateFiscalReportsProperty = Register<bool>(o => o.EmulateFiscalReports);
    public static readonly DependencyProperty PrintFullChequeProperty = Register<bool>(o => o.PrintFullCheque);
    public static readonly DependencyProperty PrintVatProperty = Register<bool>(o => o.PrintVat);
    public static readonly DependencyProperty CashDrawersProperty = Register<ObservableCollection<CashDrawerHolder>>(o => o.CashDrawers);
    public static readonly DependencyProperty CashDrawerDenyIfOpenProperty = Register<bool>(o => o.CashDrawerDenyIfOpen);
    public static readonly DependencyProperty PrinterProperty = Register<IPrintingDeviceHolder>(o => o.Printer);
    public static readonly DependencyProperty RemoveButtonVisibleProperty = Register<bool>(o => o.RemoveButtonVisible);
    public static readonly DependencyProperty ChangeModelVisibleProperty = Register<bool>(o => o.ChangeModelVisible);

    private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName, false);
    public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;
    private static readonly DependencyPropertyKey IsValidCashNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCashNumber, false);
    public static readonly DependencyProperty IsValidCashNumberProperty = IsValidCashNumberPropertyKey.DependencyProperty;
    private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
    public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

    public VirtualCashRegisterEditModel(CashRegister device, bool isNewDevice)
    {
      Device = device ?? throw new ArgumentNullException(nameof(device));
      // The setup UI hands an emulated register over with its driver stub, whose switches are edited here.
      driver = (ICashServerDriverSub)device.Driver;
      RemoveButtonVisible = !isNewDevice;
      ChangeModelVisible = !isNewDevice;
      Name = Device.NameLocal;
      CashNumber = Device.Number;
      CashDrawers = new ObservableCollection<CashDrawerHolder>(Device.CashDrawers);
      CashDrawerDenyIfOpen = Device.CheckCashDrawer;
      PrintFullCheque = Device.FullCheque;
      PrintVat = Device.PrintNds;
      EmulateDayShift = driver.EmulateDayShift;
      EmulateFiscalCheques = driver.EmulateFiscalCheques;
      EmulateFiscalReports = driver.EmulateFiscalReports;
      Printer = new PrintingDeviceHolder(driver.PrintingDevice?.FriendlyName, driver.PrintingDevice);
      usedCashRegisterNumbersMap = Services.Hardware.GetUsedCashRegisterNumbers(Device.Id);
      StartTracking(Tracker);
    }

    /// <summary>
    /// A new DeviceItem is built on every read, so two reads give different instances.
    /// </summary>
    public DeviceItem DeviceItem => new DeviceItem(Device);
    public CashRegister Device { get; }
    public bool IsCashServer => driver.IsCashServer;

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public int CashNumber { get => (int)GetValue(CashNumberProperty); set => SetValue(CashNumberProperty, value); }
    public bool EmulateDayShift { get => (bool)GetValue(EmulateDayShiftProperty); set => SetValue(EmulateDayShiftProperty, value); }
    public bool EmulateFiscalCheques { get => (bool)GetValue(EmulateFiscalChequesProperty); set => SetValue(EmulateFiscalChequesProperty, value); }
    public bool EmulateFiscalReports { get => (bool)GetValue(EmulateFiscalReportsProperty); set => SetValue(EmulateFiscalReportsProperty, value); }
    public bool PrintFullCheque { get => (bool)GetValue(PrintFullChequeProperty); set => SetValue(PrintFullChequeProperty, value); }
    public bool PrintVat { get => (bool)GetValue(PrintVatProperty); set => SetValue(PrintVatProperty, value); }
    public ObservableCollection<CashDrawerHolder> CashDrawers { get => (ObservableCollection<CashDrawerHolder>)GetValue(CashDrawersProperty); set => SetValue(CashDrawersProperty, value); }
    public bool CashDrawerDenyIfOpen { get => (bool)GetValue(CashDrawerDenyIfOpenProperty); set => SetValue(CashDrawerDenyIfOpenProperty, value); }
    public IPrintingDeviceHolder Printer { get => (IPrintingDeviceHolder)GetValue(PrinterProperty); set => SetValue(PrinterProperty, value); }
    public bool RemoveButtonVisible { get => (bool)GetValue(RemoveButtonVisibleProperty); set => SetValue(RemoveButtonVisibleProperty, value); }
    public bool ChangeModelVisible { get => (bool)GetValue(ChangeModelVisibleProperty); set => SetValue(ChangeModelVisibleProperty, value); }
    public bool IsValidName => (bool)GetValue(IsValidNameProperty);
    public bool IsValidCashNumber => (bool)GetValue(IsValidCashNumberProperty);
    public bool IsValidInput => (bool)GetValue(IsValidInputProperty);

    /// <summary>
    /// Copies the edited values onto the device and its driver stub; it does not check IsValidInput itself.
    /// </summary>
    public void Save()
    {
      Device.NameLocal = Name;
      Device.Number = CashNumber;
      Device.CashDrawers.Clear();
      Device.CashDrawers.AddRange(CashDrawers);
      Device.CheckCashDrawer = CashDrawerDenyIfOpen;
      Device.FullCheque = PrintFullCheque;
      Device.PrintNds = PrintVat;
      driver.EmulateDayShift = EmulateDayShift;
      driver.EmulateFiscalCheques = EmulateFiscalCheques;
      driver.EmulateFiscalReports = EmulateFiscalReports;
      driver.PrintingDevice = Printer?.Device;
    }
  }
}
