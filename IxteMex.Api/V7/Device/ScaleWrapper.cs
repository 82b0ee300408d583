/*
 * Host-side wrapper for a V7 scale. Weighing goes through the base SafeExecute, so it runs under
 * the device lock and a not-started error surfaces as the wrapper exception. The reading is then
 * converted to host form with this device's id, and the PLU operations throw
 * NotSupportedException.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.Device
{
    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        private readonly IxteMexApiV7::IxteMex.Api.Devices.IScale scale;

        public ScaleWrapper(IxteMexApiV7::IxteMex.Api.Devices.IScale scale, Guid deviceId) : base(scale, deviceId)
        {
            if (scale == null)
                throw new ArgumentNullException(nameof(scale));
            this.scale = scale;
        }

        public ScaleWeightResult MeasureWeight()
        {
            return SafeExecute(() => scale.MeasureWeight()).ConvertToBrarovo(DeviceId);
        }

        public bool ClearPlu()
        {
            throw new NotSupportedException();
        }

        public SendPluResult SendPlu(SendPluTask task)
        {
            throw new NotSupportedException();
        }
    }
}
