/*
 * Adapts an API scale to the server's scale interface. A weight reading goes through the base
 * exception helper, so a scale that has not been started surfaces as the wrapper exception. The
 * result is then converted together with this wrapper's device id.
 */
using System;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview3.Extensions;

namespace IxteMex.Api.V7Preview3.Device
{
    internal sealed class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        private readonly IScale scale;

        public ScaleWrapper(IScale scale, Guid deviceId)
            : base(scale, deviceId)
        {
            if (scale == null)
            {
                throw new ArgumentNullException("scale");
            }

            this.scale = scale;
        }

        public Brarovo.Data.ScaleWeightResult MeasureWeight()
        {
            return WrapExpectedExceptions(MeasureScaleWeight).ConvertToBrarovo(DeviceId);
        }

        private ScaleWeightResult MeasureScaleWeight()
        {
            return scale.MeasureWeight();
        }
    }
}
