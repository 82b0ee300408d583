/*
 * Lists registered reader devices in an observable collection with a settable selection; Update
 * refreshes the model.
 */
using System;
using System.Collections.ObjectModel;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IReaderDeviceConfigurationModel : IDisposable
    {
        IReaderDeviceInfoModel SelectedReaderDeviceInfo { get; set; }

        ObservableCollection<IReaderDeviceInfoModel> RegisteredReaderDevices { get; }

        void Update();
    }
}
