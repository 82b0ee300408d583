/*
 * Adapts a cash-register plugin to the host's cash-register interface. Most public operations
 * follow one path: convert the host's argument to its API counterpart, create a PluginViewManager
 * scoped to the call, invoke the device through SafeExecute, and convert the reply back to a host
 * result tagged with DeviceId. SafeExecute runs every device call under one per-instance lock and
 * passes it through WrapExpectedExceptions from the DeviceWrapper base. As a result, device calls
 * on one wrapper never overlap, and exceptions are handled in one place.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal sealed class CashRegisterWrapper : DeviceWrapper, IxteMex.Api.Devices.ICashRegisterWrapper
    {
        /// <summary>
        /// The single lock taken by both SafeExecute overloads. It belongs to this instance only,
        /// so two wrappers around the same register would not exclude each other.
        /// </summary>
        private readonly object transactionOperationLock;
        private readonly IxteMex.Api.Devices.ICashRegister cashRegister;

        public CashRegisterWrapper(IxteMex.Api.Devices.ICashRegister cashRegister, Guid deviceId)
            : base(cashRegister, deviceId)
        {
            this.transactionOperationLock = new Object();
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }
            this.cashRegister = cashRegister;
        }

        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException("chequeTask");
            }
            // Conversion happens before SafeExecute, so it runs outside the lock, and an exception
            // it throws does not reach WrapExpectedExceptions.
            IxteMex.Api.Data.Device.Tasks.ChequeTask apiTask = chequeTask.ConvertToApi();
            // The lambda captures viewManager, and the using block disposes it only after
            // SafeExecute returns. That point follows both the device call and the result
            // conversion. The manager is created before the lock is taken, so a call waiting on
            // the lock already holds its own manager.
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return this.SafeExecute(() =>
                                        this.cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(this.DeviceId));
            }
        }

        public CashRegisterResult GetCashRegisterData()
        {
            // Result conversion sits inside the lambda, so it runs under the lock and its
            // exceptions are wrapped like the device call's.
            return this.SafeExecute(() => this.cashRegister.GetCashRegisterData().ConvertToBrarovo(this.DeviceId));
        }

        public CashRegisterResult DoZReport(Brarovo.CashServer.Services.Data.ICafeSession cafeSession, Brarovo.CashServer.Services.Data.IUser cashier, bool printEklzReport)
        {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // Unlike the task conversion in DoCheque, the projector's CreateFrom calls run
                // inside the lambda, so converting the session and the cashier happens under the
                // lock and inside the exception wrapping.
                IxteMex.Api.V7Preview7.Data.Projector projector = new IxteMex.Api.V7Preview7.Data.Projector();
                return this.SafeExecute(() =>
                                        this.cashRegister.DoZReport(
                                            projector.CreateFrom(cafeSession),
                                            projector.CreateFrom(cashier),
                                            printEklzReport,
                                            viewManager).ConvertToBrarovo(this.DeviceId));
            }
        }

        public Brarovo.CashServer.Services.Data.Device.CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
            {
                throw new ArgumentNullException("statusFields");
            }
            // statusFields is converted inside the lambda, after the null check above has run
            // outside it.
            return this.SafeExecute(() =>
                                    this.cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi()).ConvertToBrarovo(
                                        this.DeviceId));
        }

        public CashRegisterResult DoXReport(Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return this.SafeExecute(() =>
                                        this.cashRegister.DoXReport(
                                            new IxteMex.Api.V7Preview7.Data.Projector().CreateFrom(cashier),
                                            viewManager).ConvertToBrarovo(this.DeviceId));
            }
        }

        public void PrintText(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            // A bare text print takes no view manager; only the lock and exception wrapping apply.
            SafeExecute(() => this.cashRegister.PrintText(text));
        }

        public void DoOpenSession(Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(
                    () =>
                    this.cashRegister.DoOpenSession(
                        new IxteMex.Api.V7Preview7.Data.Projector().CreateFrom(cashier),
                        viewManager));
            }
        }

        public CashRegisterResult DoPayIn(Brarovo.CashServer.Services.Data.IUser cashier, decimal sum)
        {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return this.SafeExecute(() =>
                                        this.cashRegister.DoPayIn(
                                            sum,
                                            new IxteMex.Api.V7Preview7.Data.Projector().CreateFrom(cashier),
                                            viewManager).ConvertToBrarovo(this.DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(Brarovo.CashServer.Services.Data.IUser cashier, decimal sum)
        {    
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return this.SafeExecute(() =>
                                        this.cashRegister.DoPayOut(
                                            sum,
                                            new IxteMex.Api.V7Preview7.Data.Projector().CreateFrom(cashier),
                                            viewManager).ConvertToBrarovo(this.DeviceId));
            }
        }

        public void OpenDrawer(Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(
                    () => 
                    this.cashRegister.OpenDrawer(new IxteMex.Api.V7Preview7.Data.Projector().CreateFrom(cashier),
                        viewManager));
            }
        }

        /// <summary>
        /// Only the device query runs under SafeExecute. The result is then assembled here from the
        /// agent id in the service configuration, the current time in Unix milliseconds and the
        /// machine name. The drawer flag fills two of the constructor's arguments.
        /// </summary>
        public CashDrawerResult IsDrawerOpened()
        {
            bool isDrawerOpened = this.SafeExecute(() => this.cashRegister.IsDrawerOpened());
            return new CashDrawerResult(Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                                        DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null,
                                        false, this.DeviceId, isDrawerOpened, isDrawerOpened);
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            // No argument check: timeToIdle is a value type and is passed to the device unchanged.
            SafeExecute(() => this.cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            // As in DoCheque, the task is converted before SafeExecute, outside the lock and
            // exception wrapping.
            IxteMex.Api.Data.Device.Tasks.CustomerDisplayTextTask apiTask = task.ConvertToApi();
            SafeExecute(() => this.cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null)
            {
                throw new ArgumentNullException("billTask");
            }
            IxteMex.Api.Data.Device.Tasks.BillTask apiTask = billTask.ConvertToApi();
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return this.SafeExecute(() =>
                                        this.cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(
                                            this.DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo()
        {
            return this.SafeExecute(() => this.cashRegister.GetQueryInfo().ConvertToBrarovo(this.DeviceId));
        }

        public void DoCorrection(CorrectionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            // Conversion precedes the view manager and the lock. The device call returns nothing,
            // so no result is converted back.
            IxteMex.Api.Data.Device.Tasks.CorrectionTask apiTask = task.ConvertToApi();
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => this.cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        public Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            // Here the command conversion is inside the lambda, so it runs under the lock.
            return this.SafeExecute(() =>
                                    this.cashRegister.DirectIo(execute.ConvertToApi()).ConvertToBrarovo(this.DeviceId));
        }

        public Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters
            GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // Only this device query runs under the lock. Building the host object below happens
            // after the lock is released.
            IxteMex.Api.Data.Device.Settings.CashRegisterDriverParameters driverParameters =
                this.SafeExecute(() => this.cashRegister.GetCashRegisterDriverParameters());
            // Copies the driver's reported capabilities field by field into a host object for this
            // DeviceId. One argument is a constant false that the driver does not report, and
            // existingDriverParametersId is passed through unchanged.
            return Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(this.DeviceId,
                driverParameters.Font0Width, driverParameters.Font1Width, driverParameters.Font2Width,
                driverParameters.CanPrintText, driverParameters.ZeroCashOnClose, driverParameters.CanPrintBarcode,
                driverParameters.CanPrintLogo, driverParameters.CanPrintQRCode, driverParameters.CanUseFontSizes,
                driverParameters.IsCancellationSupported, driverParameters.IsBillTaskSupported,
                driverParameters.NeedToCheckBillNumber, driverParameters.IsRegisterStatusSupported,
                driverParameters.PrintNonFiscalPrepayCheque, false, existingDriverParametersId);
        }

        /// <summary>
        /// Takes the lock inside the delegate given to WrapExpectedExceptions. Because a lock
        /// statement releases in a finally block, the lock is always free again before
        /// WrapExpectedExceptions sees an exception from func.
        /// </summary>
        private T SafeExecute<T>(Func<T> func)
        {
            return WrapExpectedExceptions(() =>
                                              {
                                                  lock (this.transactionOperationLock)
                                                  {
                                                      return func();
                                                  }
                                              });
        }

        /// <summary>
        /// Overload for device calls without a result. It keeps the same order: lock inside,
        /// exception wrapping outside.
        /// </summary>
        private void SafeExecute(Action action)
        {
            WrapExpectedExceptions(() =>
                                       {
                                           lock (this.transactionOperationLock)
                                           {
                                               action();
                                           }
                                       });
        }
    }
}
