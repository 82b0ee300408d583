/*
 * Wraps a plugin scale so that weighing runs under the device lock with exception translation, and
 * returns the result in server form.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.V8Preview7.Extensions;

namespace IxteMex.Api.V8Preview7.Device {
    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper {
        public ScaleWrapper(IScale scale, Guid deviceId, string factoryCode) : base(scale, deviceId, factoryCode) {
            if (scale == null) {
                throw new ArgumentNullException(nameof(scale));
            }
            
            this.scale = scale;
        }

        /// <summary>
        /// The plugin call runs inside SafeExecute. The conversion to the server result, tagged
        /// with DeviceId, happens after the lock is released.
        /// </summary>
        public ScaleWeightResult MeasureWeight() {
            return SafeExecute(() => scale.MeasureWeight()).ConvertToBrarovo(DeviceId);
        }
    }
}
