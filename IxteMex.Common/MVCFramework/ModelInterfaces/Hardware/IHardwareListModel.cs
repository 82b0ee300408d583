/*
 * Declares a disposable device list: an observable Devices collection, a set of ids being removed,
 * and RefreshDevices to refresh the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data.Hardware;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IHardwareListModel : IDisposable
	{
		ObservableCollection<IHardwareListInfo> Devices { get; }

		HashSet<Guid> RemovingIds { get; }

		void RefreshDevices();
	}
}
