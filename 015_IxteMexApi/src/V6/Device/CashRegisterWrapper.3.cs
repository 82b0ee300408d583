/*
 * Adapts a V6 ICashRegister driver to the cash server's ICashRegisterWrapper contract. Each
 * operation converts incoming Brarovo objects to API types, calls the driver through SafeExecute,
 * and converts the driver's result back, tagging it with DeviceId. SafeExecute runs each driver
 * call under one per-instance lock and passes it through the base class's WrapExpectedExceptions.
 * Operations that hand a view manager to the driver create one with
 * PluginViewManager.CreateInObsoleteWay and dispose it after the synchronous call returns.
 */
extern alias IxteMexApiV6;
namespace IxteMex.Api.V6.Device
{
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services.Data;
    using IxteMex.Api.Common;
    using IxteMex.Api.Devices;
    using IxteMexApiV6::IxteMex.Api.Devices;
    using IxteMex.Api.Data.Common;
    using IxteMexApiV6::IxteMex.Api.Data.Common;
    using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
    using IxteMex.Api.UI;
    using IxteMexApiV6::IxteMex.Api.UI;

    using agent = Brarovo.CashServer.Services.Data.AgentTasks;
    using api = IxteMexApiV6::IxteMex.Api.V6;
    using IxteMex.Api.V6.Data;
    using IxteMex.Api.V6.Extensions;
    using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
    using CashDrawerResult = Brarovo.Data.CashDrawerResult;
    using CashRegisterResult = Brarovo.Data.CashRegisterResult;
    using QueryInfoResult = Brarovo.Data.QueryInfoResult;
    using Brarovo.CashServer.Services;

    internal sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        /// <summary>
        /// Both SafeExecute overloads share this lock. Only one driver call per wrapper instance
        /// runs at a time, and a second thread waits until the first call and its result conversion
        /// finish.
        /// </summary>
        private readonly object transactionOperationLock = new object();
        private readonly ICashRegister cashRegister;

        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
        {
            // The base constructor runs before this check, so it has already received the argument
            // when a null one is rejected here.
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            this.cashRegister = cashRegister;
        }

        #region ICashRegisterWrapper

        public CashRegisterResult DoCheque(Brarovo.Data.ChequeTask chequeTask)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            // The conversion runs before the view manager is created and outside the lock. A
            // conversion failure therefore throws without creating a view manager or blocking
            // other callers.
            var apiTask = chequeTask.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // ConvertToBrarovo runs inside the lambda, so result conversion also happens while
                // the lock is held.
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult GetCashRegisterData() =>
            SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));

        /// <summary>
        /// A null cashier or a null name or taxpayer number is sent to the driver as an empty
        /// string. For example, a cashier with Name "Ann" and no taxpayer number gives the driver
        /// ("Ann", "").
        /// </summary>
        public CashRegisterResult DoZReport(ICafeSession cafeSession, IUser cashier, bool printEklzReport)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister
                    .DoZReport(cashier?.Name ?? String.Empty, cashier?.TaxpayerIdNumber ?? String.Empty, printEklzReport, viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public Brarovo.CashServer.Services.Data.Device.CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<Brarovo.Data.CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));

            // Unlike the task methods, the status fields are converted inside the lambda.
            // Conversion therefore happens under the lock, and a conversion failure also goes
            // through WrapExpectedExceptions.
            return SafeExecute(() => cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // Uses the same empty-string defaults for the cashier as DoZReport, but has no
                // EKLZ flag.
                return SafeExecute(() => cashRegister
                    .DoXReport(cashier?.Name ?? String.Empty, cashier?.TaxpayerIdNumber ?? String.Empty, viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public void PrintText(String text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            // Only null is rejected. An empty string is passed to the driver unchanged.
            SafeExecute(() => cashRegister.PrintText(text));
        }

        public void DoOpenSession(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.DoOpenSession(cashier?.Name ?? String.Empty,
                    cashier?.TaxpayerIdNumber ?? String.Empty,
                    viewManager));
            }
        }

        public CashRegisterResult DoPayIn(IUser cashier, Decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The cashier is projected inside the lock. The sum is passed through without any
                // range or sign check in this method.
                return SafeExecute(() => cashRegister.DoPayIn(sum,
                        new Projector().CreateFrom(cashier),
                        viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(IUser cashier, Decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // Mirrors DoPayIn, calling the driver's pay-out operation instead.
                return SafeExecute(() => cashRegister.DoPayOut(sum,
                        new Projector().CreateFrom(cashier),
                        viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public void OpenDrawer(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.OpenDrawer(cashier?.Name ?? String.Empty,
                    cashier?.TaxpayerIdNumber ?? String.Empty,
                    viewManager));
            }
        }

        public CashDrawerResult IsDrawerOpened()
        {
            var isOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
            // The driver's answer is the only value read from the device. The agent ID, the
            // current Unix time in milliseconds, the machine name and the fixed flags are filled
            // in here, outside the lock. isOpened is passed for two separate constructor
            // arguments.
            return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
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

        public void CustomerDisplayIdle(TimeSpan timeToIdle) => SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));

        public void CustomerDisplayText(agent.CustomerDisplayTextTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Conversion happens before the lock is taken, so an invalid task fails without
            // waiting for other driver calls.
            CustomerDisplayTextTask apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(agent.BillTask billTask)
        {
            if (billTask == null) throw new ArgumentNullException(nameof(billTask));
            // Follows the same order as DoCheque: convert, then create the view manager, then call
            // the driver under the lock.
            BillTask apiTask = billTask.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo() => SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));

        public void DoCorrection(agent.CorrectionTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            CorrectionTask apiTask = task.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The driver's outcome is not returned. Only an exception thrown by the driver
                // reaches the caller.
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        public agent::DirectIoResult DirectIo(Brarovo.Data.CommandExecute execute)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            
            // Both the command conversion and the result conversion run inside the lock.
            return SafeExecute(() => cashRegister.DirectIo(execute.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        #endregion

        #region IDeviceWrapper
        
        public Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId = null)
        {
            // Only the driver query runs under the lock. The data factory call that follows runs
            // outside it, copies the driver's font widths and capability flags, and fills three
            // positions with false. It passes existingDriverParametersId through unchanged, which
            // is null by default.
            var apiCashRegisterDriverParameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());

            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(DeviceId,
                apiCashRegisterDriverParameters.Font0Width,
                apiCashRegisterDriverParameters.Font1Width,
                apiCashRegisterDriverParameters.Font2Width,
                apiCashRegisterDriverParameters.CanPrintText,
                apiCashRegisterDriverParameters.ZeroCashOnClose,
                apiCashRegisterDriverParameters.CanPrintBarcode,
                apiCashRegisterDriverParameters.CanPrintLogo,
                apiCashRegisterDriverParameters.CanPrintQRCode,
                apiCashRegisterDriverParameters.CanUseFontSizes,
                apiCashRegisterDriverParameters.IsCancellationSupported,
                apiCashRegisterDriverParameters.IsBillTaskSupported,
                false,
                apiCashRegisterDriverParameters.IsRegisterStatusSupported,
                false,
                false,
                existingDriverParametersId);
        }
        #endregion
        
        /// <summary>
        /// Выполняет колбэк с синхронизацией операций.
        /// Следует использовать для любых вызовов из driver.cs, чтобы избегать вызовов методов одновременно из разных потоков.
        /// </summary>
        private T SafeExecute<T>(Func<T> func)
        {
            // The lock is taken inside the WrapExpectedExceptions callback. The lock statement
            // releases it even when func throws, so the lock is free again before
            // WrapExpectedExceptions receives the exception.
            return WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                {
                    return func();
                }
            });
        }

        /// <summary>
        /// Выполняет колбэк с синхронизацией операций.
        /// Следует использовать для любых вызовов из driver.cs, чтобы избегать вызовов методов одновременно из разных потоков.
        /// </summary>
        private void SafeExecute(Action action)
        {
            // The void counterpart of the generic overload, with the same lock placement and
            // exception path.
            WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                {
                    action();
                }
            });
        }
    }
}
