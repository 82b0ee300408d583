/*
 * Adapts a plugin ICashRegister to the host's ICashRegisterWrapper. Each host call converts its
 * argument to plugin API types, invokes the device, and converts the device result back to host
 * result types tagged with DeviceId. Every device call in this class goes through one of the two
 * SafeExecute overloads. These hold a per-instance lock around the call and hand it to the
 * inherited WrapExpectedExceptions, so calls from several threads on one wrapper instance reach
 * the device one at a time. Operations that take a view manager create one in a using block, and
 * it is disposed once SafeExecute returns.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Api.Devices;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview5.Data;
using IxteMex.Api.V7Preview5.Extensions;

namespace IxteMex.Api.V7Preview5.Device
{
    /// <summary>
    ///     Обертка для кассового аппарата плагина
    /// </summary>
    sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        /// <summary>
        /// Typed reference to the plugin device, used by every operation in this class. The
        /// constructor rejects null before storing it.
        /// </summary>
        private readonly ICashRegister cashRegister;
        /// <summary>
        /// Per-instance lock object taken by both SafeExecute overloads, so at most one device
        /// operation of this wrapper runs at a time. Because it is private, no outside code can
        /// lock on it.
        /// </summary>
        private readonly object transactionOperationLock = new object();

        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId)
            : base(cashRegister, deviceId)
        {
            // The base constructor runs before this check, so it receives cashRegister even when
            // it is null.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            this.cashRegister = cashRegister;
        }

        #region ICashRegisterWrapper

        /// <summary>
        ///     Пробить чек
        /// </summary>
        /// <param name="chequeTask">Задача печати</param>
        /// <returns>Результат печати</returns>
        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            // The task is converted before SafeExecute, outside the lock. A conversion failure is
            // therefore thrown directly rather than passing through WrapExpectedExceptions.
            var apiTask = chequeTask.ConvertToApi();
            // The view manager lives only for this call: the using block disposes it after
            // SafeExecute returns the converted result.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Считать информацию о состоянии ККМ
        /// </summary>
        public CashRegisterResult GetCashRegisterData()
        {
            // Both the device query and the conversion of its result run inside the lock.
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        ///     Пробить Z-отчет
        /// </summary>
        /// <param name="cashierName">ФИО кассира</param>
        /// <param name="cashierTaxpayerId">ИНН кассира</param>
        /// <param name="printEklzReport">Нужно ли распечатывать отчет ЭКЛЗ в Z-отчете</param>
        /// <returns>Результат печати</returns>
        public CashRegisterResult DoZReport(string cashierName, string cashierTaxpayerId, bool printEklzReport)
        {
            // cashierName and cashierTaxpayerId are forwarded without any null check here.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoZReport(cashierName, cashierTaxpayerId, printEklzReport, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Получить состояние кассового аппарата
        /// </summary>
        /// <param name="statusFields">Перечень полей, для которых нужно получить состояние</param>
        /// <returns>Состояние кассового аппарата</returns>
        public CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            // Unlike DoCheque, the field list is converted inside the lambda. Conversion therefore
            // runs under the lock, and its errors pass through WrapExpectedExceptions.
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            return SafeExecute(() => cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        ///     Пробить X-отчет
        /// </summary>
        /// <param name="cashierName">ФИО кассира</param>
        /// <param name="cashierTaxpayerId">ИНН кассира</param>
        /// <returns>Результат печати</returns>
        public CashRegisterResult DoXReport(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoXReport(cashierName, cashierTaxpayerId, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Напечатать текст
        /// </summary>
        /// <param name="text">Текст, который нужно напечатать</param>
        /// <param name="cashier">Кассир</param>
        public void PrintText(string text, IUser cashier)
        {
            // Only text is checked for null here.
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            SafeExecute(() => cashRegister.PrintText(text));
        }

        /// <summary>
        ///     Выполнить открытие смены
        /// </summary>
        /// <param name="cashierName">ФИО кассира</param>
        /// <param name="cashierTaxpayerId">ИНН кассира</param>
        public void DoOpenSession(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.DoOpenSession(cashierName, cashierTaxpayerId, viewManager));
            }
        }

        /// <summary>
        ///     Выполнить внесение денег
        /// </summary>
        /// <param name="cashier">Кассир, выполняющий внесение</param>
        /// <param name="sum">Сумма внесения</param>
        public CashRegisterResult DoPayIn(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The cashier is projected to the plugin's user type inside the lambda, so the
                // projection runs under the lock and a failure there goes through
                // WrapExpectedExceptions. A new Projector is created on each call.
                return SafeExecute(() => cashRegister.DoPayIn(sum, new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Выполнить изъятие денег
        /// </summary>
        /// <param name="cashier">Кассир, выполняющий изъятие</param>
        /// <param name="sum">Сумма изъятия</param>
        public CashRegisterResult DoPayOut(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoPayOut(sum, new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Открыть денежный ящик
        /// </summary>
        /// <param name="cashierName">ФИО кассира</param>
        /// <param name="cashierTaxpayerId">ИНН кассира</param>
        public void OpenDrawer(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.OpenDrawer(cashierName, cashierTaxpayerId, viewManager));
            }
        }

        /// <summary>
        ///     Проверить, открыт/закрыт денежный ящик
        /// </summary>
        /// <returns>Состояние ящика</returns>
        public CashDrawerResult IsDrawerOpened()
        {
            // Only the device query runs under the lock; the result below is built after the lock
            // is released.
            var isDrawerOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
            // The result is stamped with the configured agent id, the current time in Unix
            // milliseconds and the machine name. The drawer flag returned by the device is passed
            // for both of the last two arguments.
            return new CashDrawerResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                DeviceId,
                isDrawerOpened,
                isDrawerOpened);
        }

        /// <summary>
        ///     Вывести приветствие
        /// </summary>
        /// <param name="timeToIdle">Через какое время вернуть приветствие после возникновения бездействия</param>
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            // timeToIdle is passed through unchanged, with no range check.
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        /// <summary>
        ///     Вывести текст
        /// </summary>
        /// <param name="task">Задача вывода</param>
        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            // Conversion happens after the null check and outside the lock, as in DoCheque.
            var apiTask = task.ConvertToApi();

            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        /// <summary>
        ///     Пробить пречек
        /// </summary>
        /// <param name="billTask">
        ///     Данные пречека
        /// </param>
        /// <returns>Результат печати</returns>
        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null)
            {
                throw new ArgumentNullException(nameof(billTask));
            }

            // Same pattern as DoCheque: convert outside the lock, then print with a view manager
            // that is disposed when the using block ends.
            var apiTask = billTask.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        ///     Запросить текущее состояние чека
        /// </summary>
        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        ///     Пробить чек коррекции
        /// </summary>
        /// <param name="task">Задача печати</param>
        public void DoCorrection(CorrectionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var apiTask = task.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // This method returns nothing, so callers learn of a failure only through
                // exceptions.
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        /// <summary>
        ///     Передать драйверу команду выполнения произвольного задания
        /// </summary>
        /// <param name="execute">Задание</param>
        /// <returns>Результат выполнения задания</returns>
        public DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            // The command is converted inside the lambda, so both the conversion and the
            // conversion of the result run under the lock.
            return SafeExecute(() => cashRegister.DirectIo(execute.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Получить настройки драйвера кассового аппарата.
        /// </summary>
        /// <param name="existingDriverParametersId"> Идентификатор драйвера кассового аппарата.</param>
        /// <returns>Настройки драйвера кассового аппарата</returns>
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // The plugin must return a non-null parameters object, because its fields are read
            // below without a check. Only this query runs under the lock.
            var driverParameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());

            // The host data factory builds the parameters from the device's font widths and
            // capability flags. existingDriverParametersId is forwarded as is and may be null.
            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                DeviceId,
                driverParameters.Font0Width,
                driverParameters.Font1Width,
                driverParameters.Font2Width,
                driverParameters.CanPrintText,
                driverParameters.ZeroCashOnClose,
                driverParameters.CanPrintBarcode,
                driverParameters.CanPrintLogo,
                driverParameters.CanPrintQRCode,
                driverParameters.CanUseFontSizes,
                driverParameters.IsCancellationSupported,
                driverParameters.IsBillTaskSupported,
                driverParameters.NeedToCheckBillNumber,
                driverParameters.IsRegisterStatusSupported,
                existingDriverParametersId);
        }

        /// <summary>
        /// Wraps func in the lock and passes that to WrapExpectedExceptions, so the exception
        /// handling surrounds lock acquisition. The lock statement releases the lock in its finally
        /// block before any exception reaches WrapExpectedExceptions.
        /// </summary>
        private T SafeExecute<T>(Func<T> func)
        {
            return WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                {
                    return func();
                }
            });
        }

        /// <summary>
        /// Void counterpart of the overload above, used for operations with no result. It orders
        /// the lock and the exception wrapping the same way.
        /// </summary>
        private void SafeExecute(Action action)
        {
            WrapExpectedExceptions(() =>
           {
               lock (transactionOperationLock)
               {
                   action();
               }
           });
        }

        #endregion
    }
}
