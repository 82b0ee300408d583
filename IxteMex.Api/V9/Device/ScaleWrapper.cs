extern alias IxteMexApiV9;
using System;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Устройство - весы.
    /// </summary>
    internal sealed partial class ScaleWrapper : DeviceWrapper, IxteMex.Api.Devices.IScaleWrapper
    {
        private readonly IxteMexApiV9::IxteMex.Api.Devices.IScale scale;

        /// <summary>
        /// The base constructor has already rejected a null device, so this check is reached only
        /// in the same case and adds nothing new.
        /// </summary>
        public ScaleWrapper(IxteMexApiV9::IxteMex.Api.Devices.IScale scale, Guid deviceId, string factoryCode) : base(scale, deviceId, factoryCode)
        {
            if (scale == null)
            {
                throw new ArgumentNullException(nameof(scale));
            }

            this.scale = scale;
        }

        /// <summary>
        /// Выполняет измерение веса текущего товара, лежащего на весах.
        /// </summary>
        /// <returns>Результат <see cref="Data.ScaleWeightResult"/>.</returns>
        public Brarovo.Data.ScaleWeightResult MeasureWeight()
        {
            // The measurement runs under the device lock and with exception translation; the id of
            // this device is attached to the result.
            return SafeExecute(() => scale.MeasureWeight()).ConvertToBrarovo(this.DeviceId);
        }

        /// <summary>
        /// Выполняет очистку динамической базы данных позиций, намеряемых весами.
        /// </summary>
        public bool ClearPlu()
        {
            // The plugin interface for scales offers no PLU operations, so this always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Выполняет добавление АРМ-кодов в динамическую базу данных весов.
        /// </summary>
        /// <param name="task">Параметры загрузки данных в весы.</param>
        /// <returns>Результат <see cref="SendPluResult"/>.</returns>
        public Brarovo.Data.SendPluResult SendPlu(Brarovo.Data.SendPluTask task)
        {
            // Always throws, for the same reason as ClearPlu.
            throw new NotSupportedException();
        }

        /// <summary>
        /// A plug-in scale has no settings search in this API (only the cash register is an
        /// autosearch device), so both settings operations are refused as the cash register's are
        /// when its plug-in lacks the interface.
        /// </summary>
        public override Brarovo.Data.AgentPostResult SearchSettings(Brarovo.Data.AgentTask task)
        {
            throw new NotSupportedException("Interface IAutosearchDevice not supported");
        }

        public override Brarovo.Data.AgentPostResult ConfigureSettings(Brarovo.Data.AgentTask task)
        {
            throw new NotSupportedException("Interface IAutosearchDevice not supported");
        }
    }
}
