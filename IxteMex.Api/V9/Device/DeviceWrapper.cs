extern alias IxteMexApiV9;
using System;
using System.Reactive;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Обертка устройства.
    /// </summary>
    internal abstract partial class DeviceWrapper : IxteMex.Api.Devices.IDeviceWrapper
    {
        /// <summary>
        /// Идентификатор устройства.
        /// </summary>
        protected readonly Guid DeviceId;

        private readonly IxteMexApiV9::IxteMex.Api.Devices.IDevice device;

        /// <summary>
        /// Код фабрики.
        /// </summary>
        protected readonly string FactoryCode;

        /// <summary>
        /// Объект синхронизации транзакций для выбранного устройства.
        /// </summary>
        protected readonly object TransactionOperationLock = new object();

        /// <summary>
        /// Создает экземпляр класса <see cref="DeviceWrapper" />.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="deviceId">Id устройства.</param>
        /// <param name="factoryCode">Код фабрики устройств.</param>
        protected DeviceWrapper(IxteMexApiV9::IxteMex.Api.Devices.IDevice device, Guid deviceId, string factoryCode)
        {
            // A null device is rejected here; deviceId and factoryCode are stored without any
            // check.
            if (device == null)
            {
                throw new System.ArgumentNullException(nameof(device));
            }

            this.device = device;
            this.DeviceId = deviceId;
            this.FactoryCode = factoryCode;
        }

        /// <summary>
        /// Получает основную информацию об устройстве.
        /// </summary>
        /// <returns>Результат <see cref="CashServer.Services.Data.Device.DeviceInfo" />.</returns>
        public Brarovo.CashServer.Services.Data.Device.DeviceInfo GetDeviceInfo()
        {
            lock (this.TransactionOperationLock)
            {
                // Even reads such as device info and the name in ToString take the lock, so they
                // wait for any operation that is running.
                return this.device.GetDeviceInfo().ConvertToBrarovo();
            }
        }

        /// <summary>
        /// Запускает устройство.
        /// </summary>
        public void Start()
        {
            lock (this.TransactionOperationLock)
            {
                this.device.Start();
            }
        }

        /// <summary>
        /// Останавливает устройство.
        /// </summary>
        public void Stop()
        {
            lock (this.TransactionOperationLock)
            {
                this.device.Stop();
            }
        }

        /// <summary>
        /// Производит настройку устройства.
        /// </summary>
        /// <param name="settings">Задача.</param>
        public void Setup(Brarovo.Data.DeviceSettings settings)
        {
            lock (this.TransactionOperationLock)
            {
                this.device.Setup(settings.ConvertToApi(this.DeviceId));
            }
        }

        /// <summary>
        /// Устанавливает состояние устройства.
        /// </summary>
        public Brarovo.CashServer.Services.Data.DeviceStateCode State { get; set; }

        /// <summary>
        /// Выполняет удаление настроек оборудования.
        /// </summary>
        public void RemoveDevice()
        {
            lock (this.TransactionOperationLock)
            {
                this.device.RemoveDevice();
            }
        }

        /// <summary>
        /// Запрашивает настройки для внешнего устройства.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <returns>DTO результат.</returns>
        public abstract Brarovo.Data.AgentPostResult SearchSettings(Brarovo.Data.AgentTask task);

        /// <summary>
        /// Конфигурирует внешнее устройство.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <returns>DTO результат.</returns>
        public abstract Brarovo.Data.AgentPostResult ConfigureSettings(Brarovo.Data.AgentTask task);

        /// <summary>
        /// Преобразует вернувшееся из плагина строковое значение к нужному формату.
        /// </summary>
        /// <returns>Отформатированная строка.</returns>
        public override string ToString()
        {
            lock (this.TransactionOperationLock)
            {
                return device.DeviceName;
            }
        }

        #region Private helper methods

        /// <summary>
        /// Является оберткой для метода, обрабатывающего <see cref="DeviceNotStartedException" />.
        /// </summary>
        private static void WrapExpectedExceptions(Action action)
        {
            // The action form is routed through the generic one by returning Unit, so both share
            // the same catch.
            WrapExpectedExceptions(() => { action.Invoke(); return Unit.Default; });
        }

        /// <summary>
        /// Ловит <see cref="IxteMexApiV9::IxteMex.Api.Exceptions.DeviceNotStartedException"/> и выбрасывает <see cref="IxteMex.Api.Exceptions.DeviceNotStartedWrapperException"/>.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            // Only DeviceNotStartedException is turned into the wrapper exception; every other
            // exception passes through unchanged.
            try
            {
                return func();
            }
            catch (IxteMexApiV9::IxteMex.Api.Exceptions.DeviceNotStartedException ex)
            {
                throw new IxteMex.Api.Exceptions.DeviceNotStartedWrapperException(ex);
            }
        }

        #endregion
        #region Protected helper methods
        /// <summary>
        /// Обеспечивает потокобезопасный и транзакционный вызов внутренних функций устройства.
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения из <see cref="func" />.</typeparam>
        /// <param name="func">The function.</param>
        /// <returns>Результат вызова выполнения от <see cref="func" />.</returns>
        protected T SafeExecute<T>(Func<T> func)
        {
            // The lock is taken inside the wrapping, so the exception is translated after the lock
            // has already been released.
            return WrapExpectedExceptions(() =>
            {
                lock (this.TransactionOperationLock)
                {
                    return func();
                }
            });
        }

        /// <summary>
        /// Обеспечивает потокобезопасный и транзакционный вызов внутренних функций устройства.
        /// </summary>
        /// <param name="action">The action.</param>
        protected void SafeExecute(Action action)
        {
            // Does the same as the generic overload for calls that return nothing.
            WrapExpectedExceptions(() =>
            {
                lock (this.TransactionOperationLock)
                {
                    action();
                }
            });
        }
        #endregion
    }
}
