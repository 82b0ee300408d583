/*
 * Adapts a V9 plugin's scale factory to the server's interface: the base class reads factory info
 * and default settings from the same object, and Create converts the server settings, asks the
 * plugin for a scale and wraps it.
 */
extern alias IxteMexApiV9;
using System;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Обертка фабрики для весов.
    /// </summary>
    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IxteMex.Api.Devices.IScaleFactoryWrapper
    {
        /// <summary>
        /// Kept beside the base class's reference because only this typed reference exposes Create.
        /// </summary>
        private readonly IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableScaleFactory scaleFactory;

        public ScaleFactoryWrapper(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableScaleFactory scaleFactory) : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        public IxteMex.Api.Devices.IScaleWrapper Create(System.Guid deviceId, Brarovo.Data.DeviceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // Converted with the same device id that is passed to the plugin below.
            var apiSettings = settings.ConvertToApi(deviceId);

            var scale = this.scaleFactory.Create(deviceId, apiSettings);

            // The wrapper takes the plugin factory's code, not a code from the settings.
            return new ScaleWrapper(scale, deviceId, this.scaleFactory.FactoryCode);
        }
    }
}
