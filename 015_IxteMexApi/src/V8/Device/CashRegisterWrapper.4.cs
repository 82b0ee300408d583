/*
 * Adapts a plugin cash-register device to the server's cash-register wrapper interface. Each
 * public method checks its arguments and converts server task types to API types with
 * ConvertToApi. It then calls the device through SafeExecute and converts the result back with
 * ConvertToBrarovo, stamped with DeviceId. SafeExecute holds one lock object per wrapper instance
 * around every device call, so operations on the same wrapper never overlap. Operations that take
 * a PluginViewManager create it for the call and dispose it once SafeExecute has returned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V8.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using CashRegisterDriverParameters = IxteMex.Api.Data.Device.Settings.CashRegisterDriverParameters;

namespace IxteMex.Api.V8.Device
{
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");
            
            this.cashRegister = cashRegister;
            // Created once per instance and used only by the SafeExecute overloads, so any two
            // device calls on this wrapper run one after another.
            transactionOperationLock = new object();
        }

        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");

            // The conversion runs before the lock and outside SafeExecute, so a conversion failure
            // throws before any device work and is not passed through WrapExpectedExceptions.
            var apiTask = chequeTask.ConvertToApi();
            // The using block ends only after SafeExecute returns, so the view manager stays alive
            // for the whole device call, including the wait for the lock.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoZReport(ICafeSession cafeSession, IUser cashier, bool printEklzReport)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // One projector instance builds both the session and the cashier projections for
                // the same call.
                var projector = new Data.Projector();
                return SafeExecute(() => cashRegister
                                             .DoZReport(projector.CreateFrom(cafeSession), projector.CreateFrom(cashier), printEklzReport, viewManager)
                                             .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            if (statusFields == null) throw new ArgumentNullException("statusFields");

            // Unlike DoCheque, the field list is converted inside the lock, so a conversion error
            // here does go through WrapExpectedExceptions.
            return SafeExecute(() => cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi())
                                                 .ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                return SafeExecute(() => cashRegister
                                             .DoXReport(new Data.Projector().CreateFrom(cashier), viewManager)
                                             .ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// The null check runs before the lock, so a missing text fails at once without touching
        /// the device.
        /// </summary>
        public void PrintText(String text)
        {
            if (text == null) throw new ArgumentNullException("text");

            SafeExecute(() => cashRegister.PrintText(text));
        }

        public void DoOpenSession(IUser cashier)
        {
            using(var viewManager = PluginViewManager.CreateInObsoleteWay())
                SafeExecute(() => cashRegister.DoOpenSession(new Data.Projector().CreateFrom(cashier), viewManager));
        }

        /// <summary>
        /// The sum is forwarded to the device unchanged, ahead of the projected cashier, and the
        /// device result is converted back with this wrapper's DeviceId.
        /// </summary>
        public CashRegisterResult DoPayIn(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                return SafeExecute(() => cashRegister
                                             .DoPayIn(sum, new Data.Projector().CreateFrom(cashier), viewManager)
                                             .ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoPayOut(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                return SafeExecute(() => cashRegister
                                             .DoPayOut(sum, new Data.Projector().CreateFrom(cashier), viewManager)
                                             .ConvertToBrarovo(DeviceId));
        }

        public void OpenDrawer(IUser cashier)
        {
            using(var viewManager = PluginViewManager.CreateInObsoleteWay())
                SafeExecute(() => cashRegister.OpenDrawer(new Data.Projector().CreateFrom(cashier), viewManager));
        }

        /// <summary>
        /// Only the device's boolean comes from the device call. It fills both of the last two
        /// result arguments. The agent id, the current time in Unix milliseconds and the machine
        /// name are read here, and the remaining arguments are fixed values.
        /// </summary>
        public CashDrawerResult IsDrawerOpened()
        {
            var isStatusOk = SafeExecute(() => cashRegister.IsDrawerOpened());
            return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                                        DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                                        Environment.MachineName,
                                        null,
                                        true,
                                        null,
                                        false,
                                        DeviceId,
                                        isStatusOk,
                                        isStatusOk);
        }

        /// <summary>
        /// No view manager is involved, and the idle time is passed to the device unchanged.
        /// </summary>
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null) throw new ArgumentNullException("task");
            // Converted outside the lock, as in DoCheque, so conversion errors surface before the
            // device is locked.
            var apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null) throw new ArgumentNullException("billTask");
            var apiTask = billTask.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
        }

        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// The device call returns nothing here, so success is signalled only by the absence of an
        /// exception.
        /// </summary>
        public void DoCorrection(CorrectionTask task)
        {
            if (task == null) throw new ArgumentNullException("task");

            var apiTask = task.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
        }

        public DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            // The command is converted inside the lock, and the device's reply is converted back
            // with DeviceId before the lock is released.
            return SafeExecute(() => cashRegister.DirectIo(execute.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task)
        {
            // Both the task conversion and the result conversion happen inside the lock.
            return SafeExecute(() => cashRegister.CheckFfd12Marking(task.ConvertToApi())
                                               .ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// The device's parameters are read under the lock. They are then copied field by field
        /// into a server-side object through the data factory, outside the lock.
        /// existingDriverParametersId is passed through unchanged, together with DeviceId.
        /// </summary>
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            var parameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());

            return ServiceFactory.Instance
                                 .DataFactory
                                 .CreateCashRegisterDriverParameters(DeviceId
                                                                   , parameters.Font0Width
                                                                   , parameters.Font1Width
                                                                   , parameters.Font2Width
                                                                   , parameters.CanPrintText
                                                                   , parameters.ZeroCashOnClose
                                                                   , parameters.CanPrintBarcode
                                                                   , parameters.CanPrintLogo
                                                                   , parameters.CanPrintQRCode
                                                                   , parameters.CanUseFontSizes
                                                                   , parameters.IsCancellationSupported
                                                                   , parameters.IsBillTaskSupported
                                                                   , parameters.NeedToCheckBillNumber
                                                                   , parameters.IsRegisterStatusSupported
                                                                   , parameters.PrintNonFiscalPrepayCheque
                                                                   , parameters.PrintDatailedChequeWithPrepay
                                                                   , existingDriverParametersId);
        }

        /// <summary>
        /// The lock is taken inside the delegate given to WrapExpectedExceptions. So an exception
        /// from func leaves the lock block, which releases the lock, before WrapExpectedExceptions
        /// receives it. The converted result is produced while the lock is still held.
        /// </summary>
        private T SafeExecute<T>(Func<T> func)
        {
            return WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                    return func();
            });
        }

        /// <summary>
        /// Same ordering as the generic overload, for device calls that return no value.
        /// </summary>
        private void SafeExecute(Action action)
        {
            WrapExpectedExceptions(() =>
            {
                lock (transactionOperationLock)
                    action();
            });
        }
    }
}
