/*
 * Creates scale wrappers from a V7 scale factory. The base class receives the factory for its
 * descriptor and default settings.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.Device
{
    internal sealed class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        private readonly IScaleFactory scaleFactory;

        public ScaleFactoryWrapper(IScaleFactory scaleFactory) : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        /// <summary>
        /// Settings are converted together with the device id before the factory builds the scale.
        /// The result is wrapped under the same id, and null settings are rejected before any
        /// conversion.
        /// </summary>
        public IScaleWrapper Create(Guid deviceId, DeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            return new ScaleWrapper(scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId);
        }
    }
}
