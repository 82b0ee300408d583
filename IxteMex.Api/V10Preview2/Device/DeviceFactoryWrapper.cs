/*
 * Base for device-factory wrappers around a plugin's IRemotableDeviceFactory. It captures the
 * factory's code and description once as FactoryInfo. It also serves the factory's default device
 * settings in server form, filling a blank factory code from FactoryInfo first.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using Brarovo.Data;
    using IxteMexApiV10::IxteMex.Api.Devices;
    using IxteMex.Api.Devices;
    using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.V10Preview2.Extensions;

    /// <summary>
    /// Обертка фабрики устройств.
    /// </summary>
    internal abstract partial class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        private readonly IRemotableDeviceFactory deviceFactory;

        /// <summary>
        /// Создает экземпляр <see cref="DeviceFactoryWrapper"/>.
        /// </summary>
        /// <param name="deviceFactory">Фабрика устройств.</param>
        protected DeviceFactoryWrapper(IRemotableDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
            // Code and description are read once here; later changes on the factory do not reach
            // FactoryInfo.
            this.FactoryInfo = new Factory(deviceFactory.FactoryCode, deviceFactory.Description);
        }

        /// <summary>
        /// Информация о фабрике.
        /// </summary>
        public Factory FactoryInfo { get; }

        /// <summary>
        /// Устройство с параметрами поумолчанию.
        /// </summary>
        public ExternalDeviceSettings DefaultDeviceSettings
        {
            get
            {
                // Fetched from the factory on every get, not cached.
                var apiSettings = this.deviceFactory.DefaultDeviceSettings;

                var factoryCode = this.FactoryInfo.FactoryCode;

                // For example, with settings code " " and factory code "X", the settings get "X".
                // A non-blank settings code is kept. If both are blank, nothing changes.
                if (string.IsNullOrWhiteSpace(apiSettings.FactoryCode) && !string.IsNullOrWhiteSpace(factoryCode))
                {
                    apiSettings.FactoryCode = factoryCode;
                }

                return apiSettings.ConvertToBrarovo();
            }
        }
    }
}
