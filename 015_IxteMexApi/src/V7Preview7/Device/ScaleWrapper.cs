/*
 * Wraps a plugin scale so the server can read weights from it.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        public ScaleWrapper(IScale scale, Guid deviceId) : base(scale, deviceId)
        {
            if (scale == null) throw new ArgumentNullException(nameof(scale));

            this.scale = scale;
        }

        public ScaleWeightResult MeasureWeight()
        {
            // A scale that has not been started surfaces as the wrapper exception, and the reading
            // is stamped with this wrapper's DeviceId during conversion.
            var weightResult = WrapExpectedExceptions(() => scale.MeasureWeight());
            return weightResult.ConvertToBrarovo(DeviceId);
        }
    }
}
