/*
 * Connects the V8 plugin API's scales to the host. ScaleFactoryWrapper converts host settings,
 * asks the remotable factory for a scale, and wraps it in a ScaleWrapper tagged with the device id
 * and factory code. ScaleWrapper runs weighing through the base SafeExecute, so measurements are
 * serialized with the device's other operations. PLU loading is not supported.
 */
extern alias IxteMexApiV8;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Device
{

    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        /// <summary>
        /// A separate typed reference is kept because the base class's factory field is private and
        /// typed only as a general device factory.
        /// </summary>
        private readonly IRemotableScaleFactory scaleFactory;

        public ScaleFactoryWrapper(IRemotableScaleFactory scaleFactory)
            : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        /// <summary>
        /// A null settings value throws before the remote factory is called. The same deviceId goes
        /// to the factory, to the settings conversion and to the new wrapper.
        /// </summary>
        public IScaleWrapper Create(Guid deviceId, Brarovo.Data.DeviceSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            return new ScaleWrapper(scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId, scaleFactory.FactoryCode);
        }
    }

    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        private readonly IxteMexApiV8::IxteMex.Api.Devices.IScale scale;

        /// <summary>
        /// The base constructor runs first, so a null scale fails there with the parameter name
        /// "device", before this method's own check.
        /// </summary>
        public ScaleWrapper(IxteMexApiV8::IxteMex.Api.Devices.IScale scale, Guid deviceId, string factoryCode) : base(scale, deviceId, factoryCode)
        {
            if (scale == null) throw new ArgumentNullException(nameof(scale));
            this.scale = scale;
        }
        public Brarovo.Data.ScaleWeightResult MeasureWeight()
        {
            // The measurement runs under the device lock with exception translation, and the
            // result is converted to the host type, tagged with DeviceId, after the lock is
            // released.
            return SafeExecute(() =>
            {
                return scale.MeasureWeight();
            }).ConvertToBrarovo(DeviceId);
        }
        /// <summary>
        /// ClearPlu always throws NotSupportedException, so callers cannot clear PLU data through
        /// this wrapper.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public bool ClearPlu()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// SendPlu likewise always throws NotSupportedException and never reaches the scale.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public SendPluResult SendPlu(SendPluTask task)
        {
            throw new NotSupportedException();
        }
    }
}
