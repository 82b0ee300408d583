using System;
using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// Обёртка для фабрики весов плагина.
    /// </summary>
    internal interface IScaleFactoryWrapper : IDeviceFactoryWrapper
    {
        /// <summary>
        /// Builds the scale wrapper for one device from its id and its merged settings.
        /// </summary>
        IScaleWrapper Create(Guid deviceId, DeviceSettings settings);
    }
}
