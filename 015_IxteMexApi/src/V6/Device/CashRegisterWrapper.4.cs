/*
 * Exposes a plugin API cash register through the server's ICashRegisterWrapper interface. Each
 * operation converts its server-side arguments to API types, calls the device, and converts an API
 * result back with ConvertToBrarovo, tagged with DeviceId. Every device call runs through
 * SafeExecute, which holds one lock per instance so calls on the same register never overlap, and
 * wraps the call with the base class's WrapExpectedExceptions. Operations that may show UI create
 * a view manager for the duration of the call and dispose it afterwards.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Framework.Data.Exceptions;
using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.V6.Data.Device;
using IxteMex.Api.V6.Extensions;
using ICashRegister = IxteMexApiV6::IxteMex.Api.Devices.ICashRegister;
using IPrinterRef = IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef;
using IViewManager = IxteMexApiV6::IxteMex.Api.UI.IViewManager;
using ChequeTask = Brarovo.Data.ChequeTask;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using CashRegisterStatusField = Brarovo.Data.CashRegisterStatusField;
using CashDrawerResult = Brarovo.Data.CashDrawerResult;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using CommandExecute = Brarovo.Data.CommandExecute;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using ICashRegisterDriverParameters = Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using BillTask = Brarovo.CashServer.Services.Data.AgentTasks.BillTask;
using CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.CorrectionTask;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.V6.Device
{
    /// <summary>
    /// Обертка для <see cref="ICashRegister"/>.
    /// </summary>
    internal sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        /// <summary>
        /// Both SafeExecute overloads share this lock. It serializes all device calls made through
        /// this instance, and a second thread waits until the current call returns or throws.
        /// </summary>
        private readonly object transactionOperationLock = new object();
        private readonly ICashRegister cashRegister;

        /// <summary>
        /// The device is also handed to DeviceWrapper, and is kept here with its cash-register type
        /// for the calls below.
        /// </summary>
        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
        {
            if (cashRegister is null)
                throw new ArgumentNullException(nameof(cashRegister));
            this.cashRegister = cashRegister;
        }

        /// <summary>
        /// A null task is rejected before any view manager is created or the lock is taken.
        /// </summary>
        public CashRegisterResult DoCheque(ChequeTask chequeTask)
        {
            if (chequeTask is null)
                throw new ArgumentNullException(nameof(chequeTask));

            // The task is converted before the locked call, so a conversion failure is raised
            // outside SafeExecute and does not pass through WrapExpectedExceptions.
            var apiTask = chequeTask.ConvertToApi();

            // The using block outlives SafeExecute, so the view manager is disposed only after the
            // device call and its lock have finished, including when the call throws.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// The method takes no arguments; both the device read and the result conversion happen
        /// under the lock.
        /// </summary>
        public CashRegisterResult GetCashRegisterData() => SafeExecute(() =>
                cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));

        public CashRegisterResult DoZReport(string cashierName, string cashierTaxpayerId, bool printEklzReport)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoZReport(cashierName, cashierTaxpayerId, printEklzReport, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            if (statusFields is null)
                throw new ArgumentNullException(nameof(statusFields));

            // Here the field list is converted inside the lambda, so that conversion runs under
            // the lock and inside WrapExpectedExceptions.
            return SafeExecute(() =>
                    cashRegister.GetCashRegisterStatus(statusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoXReport(cashierName, cashierTaxpayerId, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public void PrintText(string text, IUser cashier)
        {
            if (text is null)
                throw new ArgumentNullException(nameof(text));

            // Only the text reaches the device. Nothing is converted, and the call holds the lock
            // like the others.
            SafeExecute(() => cashRegister.PrintText(text));
        }

        public void DoOpenSession(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // Opening a shift returns nothing here, so no result is converted.
                SafeExecute(() => cashRegister.DoOpenSession(cashierName, cashierTaxpayerId, viewManager));
            }
        }

        public CashRegisterResult DoPayIn(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The cashier is projected to the API user type inside the locked call, using a
                // new Projector on each call.
                return SafeExecute(() =>
                    cashRegister.DoPayIn(sum, new V6.Data.Projector().CreateFrom(cashier), viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(IUser cashier, decimal sum)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoPayOut(sum, new V6.Data.Projector().CreateFrom(cashier), viewManager)
                    .ConvertToBrarovo(DeviceId));
            }
        }

        public void OpenDrawer(string cashierName, string cashierTaxpayerId)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.OpenDrawer(cashierName, cashierTaxpayerId, viewManager));
            }
        }

        public CashDrawerResult IsDrawerOpened()
        {
            // The method group binds to the Func<T> overload, so the bool result comes back out of
            // the lock.
            var isDrawerOpened = SafeExecute(cashRegister.IsDrawerOpened);

            // The result is assembled here rather than by the device. The agent id comes from the
            // server config, the timestamp is the current instant in Unix milliseconds, the
            // machine name serves as the parent client id, and both drawer flags take the device's
            // answer.
            return new CashDrawerResult(
                cashDeskServerId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                timestamp: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                parentClientId: Environment.MachineName,
                managerAuthorizeSessionId: null,
                shouldShowDrawerErrorDialog: true,
                errorMessage: null,
                isInternalScheduledPrint: false,
                deviceId: DeviceId,
                drawerOpened: isDrawerOpened,
                drawerWasOpenedManually: isDrawerOpened);
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle) => SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task is null)
                throw new ArgumentNullException(nameof(task));

            // The task is converted before the lock is taken, so its conversion errors bypass
            // WrapExpectedExceptions.
            var apiTask = task.ConvertToApi();

            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask ==null) throw new ArgumentNullException(nameof(billTask));

            // The task is converted outside the lock, as in DoCheque.
            var apiTask = billTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo() => SafeExecute(() =>
            cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));

        public void DoCorrection(CorrectionTask task)
        {
            if (task is null)
                throw new ArgumentNullException(nameof(task));

            // The correction task is converted outside the lock, and the device call returns
            // nothing to convert.
            var apiTask = task.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        public DirectIoResult DirectIo(CommandExecute execute)
        {
            if (execute is null)
                throw new ArgumentNullException(nameof(execute));

            // Both the command conversion and the result conversion run inside the lock.
            return SafeExecute(() => cashRegister.DirectIo(execute.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // Only the driver query runs under the lock. The DataFactory call that builds the
            // server object runs after the lock is released and passes existingDriverParametersId
            // through unchanged.
            var parameters = SafeExecute(cashRegister.GetCashRegisterDriverParameters);
            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                DeviceId,
                parameters.Font0Width,
                parameters.Font1Width,
                parameters.Font2Width,
                parameters.CanPrintText,
                parameters.ZeroCashOnClose,
                parameters.CanPrintBarcode,
                parameters.CanPrintLogo,
                parameters.CanPrintQRCode,
                parameters.CanUseFontSizes,
                parameters.IsCancellationSupported,
                parameters.IsBillTaskSupported,
                false,
                parameters.IsRegisterStatusSupported,
                existingDriverParametersId);
        }

        /// <summary>
        /// The lock is taken inside the WrapExpectedExceptions delegate, so the base class handles
        /// an exception only after the lock is released; the lock statement releases the lock even
        /// when func throws.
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
        /// Same as the generic overload, for calls that return no result.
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
