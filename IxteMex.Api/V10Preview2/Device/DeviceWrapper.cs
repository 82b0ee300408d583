extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Reactive;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Device;
    using Brarovo.Data;
    using IxteMexApiV10::IxteMex.Api.Devices;
    using IxteMex.Api.Devices;
    using IxteMexApiV10::IxteMex.Api.Exceptions;
    using IxteMex.Api.V10Preview2.Extensions;

    /// <summary>
    /// Обертка для устройства.
    /// </summary>
    internal abstract partial class DeviceWrapper : IDeviceWrapper
    {
        private readonly IxteMexApiV10::IxteMex.Api.Devices.IDevice device;

        /// <summary>
        /// Идентификатор устройства.
        /// </summary>
        protected readonly Guid DeviceId;

        /// <summary>
        /// Код фабрики.
        /// </summary>
        protected readonly string FactoryCode;

        /// <summary>
        /// Объект блокировки транзакционных вызовов и работы устройства.
        /// </summary>
        protected readonly object TransactionOperationLock;

        /// <summary>
        /// Создает экземпляр <see cref="DeviceWrapper"/>.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="deviceId">Идентификатор устройства.</param>
        /// <param name="factoryCode">Код фабрики.</param>
        protected DeviceWrapper(IxteMexApiV10::IxteMex.Api.Devices.IDevice device, Guid deviceId, string factoryCode)
        {
            // The lock object is created before the null check so the field is always set, even
            // though an exception leaves the object unused.
            this.TransactionOperationLock = new object();

            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            this.device = device;
            this.DeviceId = deviceId;
            this.FactoryCode = factoryCode;
        }

        /// <summary>
        /// Первичная инициализация и получение статус-кода работы.
        /// </summary>
        /// <returns>Информация об устройстве.</returns>
        /// <exception cref="ExternalDeviceConnectionLostException">Нет подключения к устройству.</exception>
        /// <exception cref="ExternalDeviceFirmwareException">Ошибка микрокода устройства. Рекомендуется перезапустить сервер/терминал.</exception>
        /// <exception cref="ExternalDeviceMechanicalException">Внутренняя ошибка или неисправность устройства. Рекомендуется обратиться в сервисный центр.</exception>
        /// <exception cref="ExternalDeviceNotSetupedException">Отсутствуют настройки устройства.</exception>
        /// <exception cref="DeviceFailureException">Внутренняя ошибка устройства (C# несовместимо с IronPython).</exception>
        public DeviceInfo GetDeviceInfo()
        {
            // Every call into the device holds TransactionOperationLock, so one device never has
            // two operations running at once; a call that blocks inside the device holds up all
            // the others, ToString included.
            lock (TransactionOperationLock)
            {
                return this.device.GetDeviceInfo().ConvertToBrarovo();
            }
        }

        /// <summary>
        /// Старт устройства.
        /// </summary>
        /// <exception cref="ExternalDeviceConnectionLostException">Нет подключения к устройству.</exception>
        /// <exception cref="ExternalDeviceNotSetupedException">Отсутствуют настройки устройства.</exception>
        /// <exception cref="DeviceFailureException">Внутренняя ошибка устройства (C# несовместимо с IronPython).</exception>
        public void Start()
        {
            lock (TransactionOperationLock)
            {
                this.device.Start();
            }
        }

        /// <summary>
        /// Остановка устройства.
        /// </summary>
        public void Stop()
        {
            lock (TransactionOperationLock)
            {
                this.device.Stop();
            }
        }

        /// <summary>
        /// Установка настроек устройства.
        /// </summary>
        /// <param name="settings">Настройки.</param>
        public void Setup(DeviceSettings settings)
        {
            lock (TransactionOperationLock)
            {
                this.device.Setup(settings.ConvertToApi(DeviceId));
            }
        }

        /// <summary>
        /// Удаление устройства.
        /// </summary>
        public void RemoveDevice()
        {
            lock (TransactionOperationLock)
            {
                this.device.RemoveDevice();
            }
        }

        /// <summary>
        /// Настройки устройства.
        /// </summary>
        /// <param name="task">Задача, соответствующая настройкам устройства.</param>
        /// <returns>Результат выполнения.</returns>
        public abstract AgentPostResult SearchSettings(AgentTask task);

        /// <summary>
        /// Конфигуратор устройства.
        /// </summary>
        /// <param name="task">Задача, соответствующая настройкам устройства.</param>
        /// <returns>Результат выполнения.</returns>
        public abstract AgentPostResult ConfigureSettings(AgentTask task);

        /// <summary>
        /// Состояние устройства.
        /// </summary>
        public DeviceStateCode State
        {
            // State is not guarded by the lock, unlike the device calls.
            get; set;
        }

        /// <summary>
        /// Информация об устройстве.
        /// </summary>
        /// <returns>Строковое представление устройства.</returns>
        public override string ToString()
        {
            // The device name is read under the lock as well, so ToString waits while any device
            // operation is running.
            lock (TransactionOperationLock)
            {
                return this.device.DeviceName;
            }
        }

        /// <summary>
        /// Выполняет <paramref name="action"></paramref>, заворачивая ожидаемые исключения в обертки для IronPython.
        /// </summary>
        /// <param name="action">Выполняемое действие.</param>
        /// <exception cref="DeviceNotStartedWrapperException">Устройство не запущено.</exception>
        private static void WrapExpectedExceptions(Action action)
        {
            WrapExpectedExceptions(
                () =>
                    {
                        action();
                        // Unit.Default lets the Action overload reuse the generic overload, which
                        // needs a return value.
                        return Unit.Default;
                    });
        }

        /// <summary>
        /// Выполняет <paramref name="func"></paramref>, заворачивая ожидаемые исключения в обертки для IronPython.
        /// </summary>
        /// <typeparam name="T">Тип результата, который возвращает выполняемая функция.</typeparam>
        /// <param name="func">Выполняемая функция.</param>
        /// <returns>Результат выполнения функции.</returns>
        /// <exception cref="DeviceNotStartedWrapperException">Устройство не запущено.</exception>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                // Only DeviceNotStartedException is wrapped; any other exception passes through
                // unchanged.
                return func();
            }
            catch (DeviceNotStartedException ex)
            {
                throw new IxteMex.Api.Exceptions.DeviceNotStartedWrapperException(ex);
            }
        }

        /// <summary>
        /// Выполняет <paramref name="func"></paramref>, в транзакционной операции.
        /// </summary>
        /// <typeparam name="T">Тип результата, который возвращает выполняемая функция.</typeparam>
        /// <param name="func">Выполняемая функция.</param>
        /// <returns>Результат выполнения функции.</returns>
        /// <exception cref="DeviceNotStartedWrapperException">Устройство не запущено.</exception>
        protected T SafeExecute<T>(Func<T> func)
        {
            // The lock is taken inside the wrapper, so a DeviceNotStartedException is wrapped
            // after the lock has already been released.
            return WrapExpectedExceptions(
                () =>
                    {
                        lock (this.TransactionOperationLock)
                        {
                            return func();
                        }
                    });
        }

        /// <summary>
        /// Выполняет <paramref name="action"></paramref>, в транзакционной операции.
        /// </summary>
        /// <param name="action">Выполняемое действие.</param>
        /// <exception cref="DeviceNotStartedWrapperException">Устройство не запущено.</exception>
        protected void SafeExecute(Action action)
        {
            WrapExpectedExceptions(
                () =>
                    {
                        lock (this.TransactionOperationLock)
                        {
                            action();
                        }
                    });
        }
    }
}
