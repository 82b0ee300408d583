using IxteMex.Api.Devices;
using IxteMex.Api.V10.Device;
using IxteMex.Api.V10.Extensions;
using System;
using Brarovo.Data;

namespace IxteMex.Api.V10.Device
{
    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        private readonly IScale scale;

        /// <summary>
        /// The base constructor already rejects a null device, so this check never sees a null
        /// scale. The typed field gives access to the scale-specific calls.
        /// </summary>
        public ScaleWrapper(IScale scale, Guid deviceId, string factoryCode)
            : base(scale, deviceId, factoryCode)
        {
            if (scale == null)
                throw new ArgumentNullException(nameof(scale));
            this.scale = scale;
        }

        #region Implementation of IScale

        public ScaleWeightResult MeasureWeight()
        {
            return SafeExecute(() => scale.MeasureWeight()).ConvertToBrarovo(DeviceId);
        }

        public bool ClearPlu()
        {
            // Only the Success flag is returned, and any other detail in the plugin's result is
            // dropped.
            return SafeExecute(() => scale.ClearPlu()).Success;
        }

        public SendPluResult SendPlu(SendPluTask task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // The task is converted inside the lock, and the result is converted after the lock is
            // released.
            return SafeExecute(() => scale.SendPlu(task.ConvertToApi())).ConvertToBrarovo(DeviceId);
        }

        #endregion

        /// <summary>
        /// A plug-in scale has no settings search in this API (only the cash register is an
        /// autosearch device), so both settings operations are refused as the cash register's are
        /// when its plug-in lacks the interface.
        /// </summary>
        public override AgentPostResult SearchSettings(AgentTask task)
        {
            throw new NotSupportedException("Interface IAutosearchDevice not supported");
        }

        public override AgentPostResult ConfigureSettings(AgentTask task)
        {
            throw new NotSupportedException("Interface IAutosearchDevice not supported");
        }
    }
}
