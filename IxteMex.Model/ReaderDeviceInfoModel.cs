using System;
using System.Windows;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// A registered reader as the list shows it; the list's controller keeps IsConnected up to date.
    /// </summary>
    internal sealed class ReaderDeviceInfoModel : DisposableModelBase<ReaderDeviceInfoModel>, IReaderDeviceInfoModel
    {
        public static readonly DependencyProperty IsConnectedProperty = Register<bool>(o => o.IsConnected);

        public ReaderDeviceInfoModel(ReaderDevice readerDevice)
        {
            if (readerDevice == null) throw new ArgumentNullException(nameof(readerDevice));
            Id = readerDevice.Id;
            Name = readerDevice.Name;
            Type = readerDevice.Type;
            DeviceId = readerDevice.DeviceId;
        }

        public Guid Id { get; }
        public string Name { get; }
        public ReaderDeviceType Type { get; }
        public string DeviceId { get; }
        public bool IsConnected { get { return (bool)GetValue(IsConnectedProperty); } set { SetValue(IsConnectedProperty, value); } }
    }
}
