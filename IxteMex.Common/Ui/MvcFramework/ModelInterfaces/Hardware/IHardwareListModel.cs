/*
 * Disposable model for the hardware list: an observable collection of IHardwareListInfo entries, a
 * RefreshDevices call, and a HashSet of ids marked for removal, in which adding the same id twice
 * keeps a single entry.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Brarovo.CashServer.Services.Data.Hardware;

    public interface IHardwareListModel : IDisposable
    {
        ObservableCollection<IHardwareListInfo> Devices { get; }

        HashSet<Guid> RemovingIds { get; }

        void RefreshDevices();
    }
}
