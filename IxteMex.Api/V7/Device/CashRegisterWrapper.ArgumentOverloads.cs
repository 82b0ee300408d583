extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ICashRegister = IxteMexApiV7::IxteMex.Api.Devices.ICashRegister;

namespace IxteMex.Api.V7.Device
{
    /// <summary>
    /// Forwards every cash register call to the add-on driver one at a time, converting tasks to
    /// the add-on API and results back with this wrapper's DeviceId attached.
    /// </summary>
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        private readonly ICashRegister cashRegister;
        /// <summary>
        /// Shared by every driver call on this instance, so a receipt, report, deposit or drawer
        /// command never overlaps another on the same register.
        /// </summary>
        private readonly object transactionOperationLock = new object();

        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");
            this.cashRegister = cashRegister;
        }

        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");

            // Conversion runs before the lock is taken, so a failing conversion throws without
            // waiting for a driver call in progress.
            var apiTask = chequeTask.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The view manager is created outside the lock and disposed only after SafeExecute
                // returns, so it stays alive for the whole driver call.
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoZReport(ICafeSession cafeSession, IUser cashier, bool printEklzReport)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // One projector serves both the session and the cashier projections of this
                // report.
                var projector = new Data.Projector();
                return SafeExecute(() => cashRegister
                    .DoZReport(projector.CreateFrom(cafeSession), projector.CreateFrom(cashier), printEklzReport, viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            if (statusFields == null) throw new ArgumentNullException("statusFields");

            return SafeExecute(() => cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister
                    .DoXReport(new Data.Projector().CreateFrom(cashier), viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public void PrintText(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            SafeExecute(() => cashRegister.PrintText(text));
        }

        public void DoOpenSession(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister
                    .DoOpenSession(new Data.Projector().CreateFrom(cashier), viewManager));
            }
        }

        public CashRegisterResult DoPayIn(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoPayIn(sum, new Data.Projector().CreateFrom(cashier), viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister
                    .DoPayOut(sum, new Data.Projector().CreateFrom(cashier), viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public void OpenDrawer(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister
                    .OpenDrawer(new Data.Projector().CreateFrom(cashier), viewManager));
            }
        }

        public CashDrawerResult IsDrawerOpened()
        {
            var drawerOpened = SafeExecute(() => cashRegister.IsDrawerOpened());

            // Only the drawer state comes from the driver; agent id, the current Unix time in
            // milliseconds and the machine name are filled in here, and drawerOpened is passed for
            // two separate fields.
            return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId, drawerOpened, drawerOpened);
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null) throw new ArgumentNullException("task");

            var apiTask = task.ConvertToApi();

            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null) throw new ArgumentNullException("billTask");

            var apiTask = billTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

#if OLDER_CORRECTION_API
        // An older form of DoFfd10Correction (Device/CashRegisterWrapper.cs, the one ICashRegisterWrapper names): in no interface, called by nothing.
        public void DoCorrection(CorrectionTask task)
        {
            if (task == null) throw new ArgumentNullException("task");

            var apiTask = task.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }
#endif

        public DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            return SafeExecute(() => cashRegister.DirectIo(execute.ConvertToApi())
                .ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Unlike the other task methods there is no null check, so a null task fails inside the
        /// conversion, which runs under the lock.
        /// </summary>
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task)
        {
            return SafeExecute(() => cashRegister.CheckFfd12Marking(task.ConvertToApi())
                .ConvertToBrarovo(DeviceId));
        }

        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(System.Guid? existingDriverParametersId)
        {
            // The driver's parameters are copied field by field into a host-side object tied to
            // this DeviceId; existingDriverParametersId is passed through unchanged and may be
            // null.
            var parameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());

            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                DeviceId,
                parameters.Font0Width,
                parameters.Font1Width,
                parameters.Font2Width,
                // A V7 driver reports no page size, resolution, margins or image printing.
                null, null, null, 0, 0, 0, 0,
                parameters.CanPrintText,
                parameters.CanPrintBarcode,
                parameters.CanPrintLogo,
                parameters.CanPrintQRCode,
                false,
                parameters.CanUseFontSizes,
                parameters.ZeroCashOnClose,
                parameters.IsCancellationSupported,
                parameters.IsBillTaskSupported,
                parameters.NeedToCheckBillNumber,
                parameters.IsRegisterStatusSupported,
                parameters.PrintNonFiscalPrepayCheque,
                parameters.PrintDatailedChequeWithPrepay,
                parameters.IsCustomDuplicateCheckSupported,
                existingDriverParametersId);
        }

        /// <summary>
        /// Takes the lock inside WrapExpectedExceptions, so the lock is released before driver
        /// exceptions are translated, and one failed call never blocks later calls.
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
        /// Same ordering as the generic overload, for driver calls with no result.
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
    }
}
