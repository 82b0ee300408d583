extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using System;

    using Brarovo.Data;
    using IxteMexApiV10::IxteMex.Api.Devices;
    using IxteMex.Api.Devices;
    using IxteMex.Api.V10Preview2.Extensions;

    /// <summary>
    /// Обертка весов.
    /// </summary>
    internal sealed partial class ScaleWrapper : DeviceWrapper, IScaleWrapper
    {
        private readonly IxteMexApiV10::IxteMex.Api.Devices.IScale scale;

        /// <summary>
        /// Создает обертку весов.
        /// </summary>
        /// <param name="scale">Весы.</param>
        /// <param name="deviceId">Идентификатор устройства.</param>
        /// <param name="factoryCode">Код фабрики.</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="scale"/> равно null.</exception>
        public ScaleWrapper(IxteMexApiV10::IxteMex.Api.Devices.IScale scale, Guid deviceId, string factoryCode)
            : base(scale, deviceId, factoryCode)
        {
            // The base constructor already rejects a null device, so this check is reached only
            // for a non-null scale; it stays so that this constructor lists its own exception.
            if (null == scale)
            {
                throw new ArgumentNullException("scale");
            }

            this.scale = scale;
        }

        /// <summary>
        /// Измерение веса.
        /// </summary>
        /// <returns>Результат измерения.</returns>
        public ScaleWeightResult MeasureWeight()
        {
            // The measurement runs under the device lock; the device id is attached to the result
            // only after the lock is released.
            var result = this.SafeExecute(() => this.scale.MeasureWeight());
            return result.ConvertToBrarovo(DeviceId);
        }

        /// <summary>
        /// Очистить PLU-файл на весах.
        /// </summary>
        /// <returns>Результат очистки.</returns>
        public bool ClearPlu()
        {
            var clearPluResult = this.SafeExecute(() => this.scale.ClearPlu());
            // Only the success flag is returned to the caller; any other data in the plugin's
            // result is dropped.
            return clearPluResult.Success;
        }

        /// <summary>
        /// Отправить PLU-файл на весы.
        /// </summary>
        /// <param name="task">Задача на отправку.</param>
        /// <returns>Результат отправки.</returns>
        public SendPluResult SendPlu(SendPluTask task)
        {
            if (null == task)
            {
                throw new ArgumentNullException("task");
            }

            // The task is converted inside the lock, so the time spent converting is also counted
            // as time the device is held.
            var result = this.SafeExecute(() => this.scale.SendPlu(task.ConvertToApi()));
            return result.ConvertToBrarovo(DeviceId);
        }

        /// <summary>
        /// A plug-in scale has no settings search in this API (only the cash register is an
        /// autosearch device), so both settings operations are refused (as V10's).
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
