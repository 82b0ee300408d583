using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The readers of the reader configuration, each marked connected when a hardware keyboard
    /// device is connected to it; Update rebuilds the list and keeps the selected reader selected.
    /// </summary>
    internal sealed class ReaderDevicesConfigurationModel : DisposableModelBase<ReaderDevicesConfigurationModel>, IReaderDeviceConfigurationModel
    {
        public static readonly DependencyProperty SelectedReaderDeviceInfoProperty = Register<IReaderDeviceInfoModel>(o => o.SelectedReaderDeviceInfo);

        public ReaderDevicesConfigurationModel()
        {
            Update();
        }

        public IReaderDeviceInfoModel SelectedReaderDeviceInfo
        {
            get { return (IReaderDeviceInfoModel)GetValue(SelectedReaderDeviceInfoProperty); }
            set { SetValue(SelectedReaderDeviceInfoProperty, value); }
        }

        public ObservableCollection<IReaderDeviceInfoModel> RegisteredReaderDevices { get; } = new ObservableCollection<IReaderDeviceInfoModel>();

        public void Update()
        {
            var selectedId = SelectedReaderDeviceInfo?.Id;
            var hardwareDevices = Services.KeyboardInputService.EnumerateHardwareKeyboardDevices();
            RegisteredReaderDevices.Clear();
            foreach (var readerDevice in Services.Config.ReaderDevicesConfig.GetReaderDevices())
            {
                var info = ModelFactory.GetReaderDeviceInfo(readerDevice);
                info.IsConnected = hardwareDevices.Any(device => device.IsConnectedTo(info.DeviceId));
                RegisteredReaderDevices.Add(info);
            }
            SelectedReaderDeviceInfo = RegisteredReaderDevices.FirstOrDefault(info => info.Id == selectedId);
        }
    }
}
