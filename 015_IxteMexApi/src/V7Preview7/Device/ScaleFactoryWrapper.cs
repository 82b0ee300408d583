/*
 * Creates scale wrappers from a plugin scale factory.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        public ScaleFactoryWrapper(IScaleFactory scaleFactory) : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        /// <summary>
        /// Settings are required. The same deviceId goes to the factory, to the settings conversion
        /// and to the wrapper, so the id stays consistent for later Setup calls and weight results.
        /// </summary>
        public IScaleWrapper Create(Guid deviceId, DeviceSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            var scale = scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId));
            return new ScaleWrapper(scale, deviceId);
        }
    }
}
