/*
 * Keeps an observable list of existing hardware devices in step with the server. The list is
 * rebuilt from the hardware service at construction and again whenever the agent or device
 * services raise DevicesChanged, or a cash register, printing device or scale entity changes.
 * Devices whose ids are in RemovingIds are left out, and the rest are sorted by type and then by
 * name. The UI dispatcher clears and refills the collection, and each event subscription is undone
 * when the model is disposed.
 */
namespace IxteMex.Model
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Reactive.Disposables;

  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.Hardware;
  using Brarovo.Framework.Common;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

  public class HardwareListModel : DisposableModelBase<HardwareListModel>, IHardwareListModel
  {
    public ObservableCollection<IHardwareListInfo> Devices { get; set; }
    public HashSet<Guid> RemovingIds { get; set; } = new HashSet<Guid>();

    public HardwareListModel()
    {
      Devices = new ObservableCollection<IHardwareListInfo>();
      RefreshDevices();
      SubscribeOnServerEntityChange<IAgentDevice>((e, _) => OnEntityChanged(e));
      Services.Agent.DevicesChanged += OnDevicesChanged;
      // The same handler serves both services, and each subscription has a matching disposable so
      // that disposing the model unhooks it.
      AddDisposable(Disposable.Create(() => Services.Agent.DevicesChanged -= OnDevicesChanged));
      Services.Devices.DevicesChanged += OnDevicesChanged;
      AddDisposable(Disposable.Create(() => Services.Devices.DevicesChanged -= OnDevicesChanged));
    }

    public void RefreshDevices()
    {
      // Where and OrderBy are deferred, so RemovingIds is checked only when AddRange enumerates
      // the query inside the dispatcher call.
      var devices = ServiceFactory.Instance.Hardware.GetExistingDevices()
        .Where(device => !RemovingIds.Contains(device.Id))
        .OrderBy(d => d.Type)
        .ThenBy(d => d.Name);

      UiDispatcher.Execute(() =>
        {
          // The collection is replaced as a whole rather than merged, so items that are gone or
          // newly removing drop out.
          Devices.Clear();
          Devices.AddRange(devices);
        });
    }

    private void OnEntityChanged(IAgentDevice agentDevice)
    {
      // Changes to any other IAgentDevice kind are ignored.
      if (agentDevice is ICashRegister || agentDevice is IPrintingDevice || agentDevice is IScaleDevice)
        RefreshDevices();
    }

    private void OnDevicesChanged(object sender, EventArgs e)
    {
      RefreshDevices();
    }
  }
}
