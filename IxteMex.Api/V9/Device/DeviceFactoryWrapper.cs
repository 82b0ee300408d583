extern alias IxteMexApiV9;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Обертка фабрики устройств.
    /// </summary>
    internal abstract partial class DeviceFactoryWrapper : IxteMex.Api.Devices.IDeviceFactoryWrapper
    {
        private readonly IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableDeviceFactory deviceFactory;

        /// <summary>
        /// Создает экземпляр класса <see cref="DeviceFactoryWrapper"/>.
        /// </summary>
        /// <param name="deviceFactory">Фабрика устройств.</param>
        protected DeviceFactoryWrapper(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableDeviceFactory deviceFactory)
        {
            // deviceFactory is not checked for null; a null value fails on the next line.
            this.deviceFactory = deviceFactory;
            // Code and description are copied once, so FactoryInfo stays fixed for the lifetime of
            // the wrapper.
            FactoryInfo = new IxteMex.Api.Devices.Factory(deviceFactory.FactoryCode, deviceFactory.Description);
        }

        /// <summary>
        /// Информация о фабрике устройств.
        /// </summary>
        public IxteMex.Api.Devices.Factory FactoryInfo { get; }

        /// <summary>
        /// Получает информацию о настройках устройства по умолчанию.
        /// </summary>
        public Brarovo.Data.ExternalDeviceSettings DefaultDeviceSettings
        {
            get
            {
                // This object comes from the plugin; the factory code is filled in on it before it
                // is converted.
                var defaultDeviceSettings = this.deviceFactory.DefaultDeviceSettings;
                var facroryCode = this.FactoryInfo.FactoryCode;

                // Пытаемся подставить код фабрики, если он недоопределён плагином.
                if (string.IsNullOrWhiteSpace(defaultDeviceSettings.FactoryCode) &&
                    !string.IsNullOrWhiteSpace(facroryCode))
                {
                    defaultDeviceSettings.FactoryCode = facroryCode;
                }

                return defaultDeviceSettings.ConvertToBrarovo();
            }
        }
    }
}
