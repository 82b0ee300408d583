/*
 * Adapts a V8 cash register plugin to the server-side ICashRegisterWrapper contract. Each public
 * method turns server tasks into API types and calls the plugin through one of the two SafeExecute
 * overloads. Most methods then convert the plugin's answer back with ConvertToBrarovo, tagged with
 * DeviceId. Every plugin call made through one wrapper instance goes through the same lock, so
 * these operations run one at a time even when several threads call in. Methods that take a
 * PluginViewManager create it before the call and dispose it once SafeExecute returns or throws.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview1.Data;
using IxteMex.Api.V8Preview1.Extensions;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V8Preview1.Device
{
    internal sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        #region Fields

        /// <summary>
        /// Guards every plugin call made through this wrapper; it is per instance, so it does not
        /// serialize calls made through a second wrapper around the same plugin.
        /// </summary>
        private readonly object transactionOperationLock = new object();
        private readonly ICashRegister cashRegister;

        #endregion

        #region Constructor

        public CashRegisterWrapper(
            ICashRegister cashRegister,
            Guid deviceId)
            : base(cashRegister, deviceId)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            this.cashRegister = cashRegister;
        }

        #endregion

        #region ICashRegisterWrapper

        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            // The conversion runs before SafeExecute, so it happens outside the lock and a failure
            // here is not routed through WrapExpectedExceptions.
            var apiTask = chequeTask.ConvertToApi();

            // The view manager stays alive for the whole locked plugin call and is disposed only
            // after SafeExecute has returned or thrown.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(
                    () => cashRegister
                        .DoCheque(apiTask, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// A plain query with no view manager; the plugin result is converted and tagged with
        /// DeviceId while the lock is still held.
        /// </summary>
        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(
                () => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoZReport(ICafeSession cafeSession, IUser cashier, bool printEklzReport)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // Only the projector is created here; the session and cashier projections run
                // inside the lambda, under the lock and inside the exception wrapping.
                var projector = new Projector();

                return SafeExecute(
                    () => cashRegister
                        .DoZReport(
                            projector.CreateFrom(cafeSession),
                            projector.CreateFrom(cashier),
                            printEklzReport,
                            viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            // Unlike DoCheque, statusFields is converted inside the lambda, so the conversion is
            // covered by both the lock and the exception wrapping.
            return SafeExecute(
                () => cashRegister
                    .GetCashRegisterStatus(statusFields.ConvertToApi())
                    .ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(
                    () => cashRegister
                        .DoXReport(
                            new Projector().CreateFrom(cashier),
                            viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public void PrintText(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            // Only null is rejected; an empty string passes the check and goes to the plugin
            // unchanged.
            SafeExecute(() => cashRegister.PrintText(text));
        }

        public void DoOpenSession(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(
                    () => cashRegister
                        .DoOpenSession(
                            new Projector().CreateFrom(cashier),
                            viewManager));
            }
        }

        /// <summary>
        /// The sum is forwarded as given; this wrapper checks neither its sign nor zero.
        /// </summary>
        public CashRegisterResult DoPayIn(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(
                    () => cashRegister
                        .DoPayIn(
                            sum,
                            new Projector().CreateFrom(cashier),
                            viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(
                    () => cashRegister
                        .DoPayOut(
                            sum,
                            new Projector().CreateFrom(cashier),
                            viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public void OpenDrawer(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(
                    () => cashRegister
                        .OpenDrawer(
                            new Projector().CreateFrom(cashier),
                            viewManager));
            }
        }
        public CashDrawerResult IsDrawerOpened()
        {
            // Only the plugin query holds the lock; the result record below is built after the
            // lock is released.
            var isOpened = SafeExecute(
                () => cashRegister.IsDrawerOpened());

            // The timestamp is Unix milliseconds taken when the record is built, not when the
            // plugin answered, and isOpened fills both of the last two positions.
            return new CashDrawerResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                DeviceId,
                isOpened,
                isOpened);
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            // timeToIdle is passed through without a range check here, so a zero or negative span
            // reaches the plugin as is.
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            // Converted before SafeExecute, as in DoCheque, so conversion errors are not wrapped.
            var apiTask = task.ConvertToApi();

            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null)
            {
                throw new ArgumentNullException(nameof(billTask));
            }

            var apiTask = billTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(
                    () => cashRegister
                        .DoBillCheque(apiTask, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(
                () => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

        public void DoCorrection(CorrectionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var apiTask = task.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(
                    () => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        public DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            return SafeExecute(
                () => cashRegister
                    .DirectIo(execute.ConvertToApi())
                    .ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// task.ConvertToApi runs inside the lambda, so a failure in it passes through
        /// WrapExpectedExceptions and happens under the lock.
        /// </summary>
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task)
        {
            return SafeExecute(
                () => cashRegister
                    .CheckFfd12Marking(task.ConvertToApi())
                    .ConvertToBrarovo(DeviceId));
        }

        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // The plugin is queried under the lock; building the server record through DataFactory
            // happens after the lock is released.
            var driverParameters = SafeExecute(
                () => cashRegister.GetCashRegisterDriverParameters());
            // Each capability value is copied field by field from the plugin's answer, and
            // existingDriverParametersId is forwarded unchanged, null included.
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
                driverParameters.PrintNonFiscalPrepayCheque,
                driverParameters.PrintDatailedChequeWithPrepay,
                existingDriverParametersId);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Returns whatever func produces; the lock is taken inside the delegate given to
        /// WrapExpectedExceptions, so it is released before that helper sees any exception.
        /// </summary>
        private T SafeExecute<T>(Func<T> func)
        {
            // Все обращения к V8 плагинам выполняются при заблокированной транзакции
            return DeviceWrapper.WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                {
                    return func();
                }
            });
        }

        /// <summary>
        /// Same ordering as the generic overload, for plugin calls whose result is not returned to
        /// the caller.
        /// </summary>
        private void SafeExecute(Action action)
        {
            // Все обращения к V8 плагинам выполняются при заблокированной транзакции
            DeviceWrapper.WrapExpectedExceptions(() =>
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
