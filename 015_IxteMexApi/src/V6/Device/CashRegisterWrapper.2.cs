/*
 * Adapts a V6 plugin cash register to the host's ICashRegisterWrapper. Most operations first
 * convert the host task into its API form, then call the plugin device inside SafeExecute, then
 * convert the device result back with ConvertToBrarovo, tagging it with DeviceId. Operations that
 * hand UI to the device open a PluginViewManager in a using block, so the manager exists only for
 * that one device call. A few methods build their result here instead of converting one. The FFD
 * 1.1 correction and FFD 1.2 marking check throw NotSupportedException without touching the
 * device.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using IxteMex.Api.V6.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.V6.Extensions;
using AgentResultsExtensions = Brarovo.Data.AgentResultsExtensions;

namespace IxteMex.Api.V6.Device
{
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        #region public functions

        /// <summary>
        /// A null device raises ArgumentNullException, and the same reference is also passed to the
        /// base wrapper. Each wrapper instance gets its own transaction lock object.
        /// </summary>
        public CashRegisterWrapper(Api.Devices.ICashRegister cashRegister, Guid deviceId)
            : base(cashRegister, deviceId)
        {
            transactionOperationLock = new object();
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            this.cashRegister = cashRegister;
        }

        /// <summary>
        /// The task is converted before the view manager is created, so a null task or a failed
        /// conversion stops the call before any UI object exists. The using block disposes the
        /// manager only after SafeExecute returns, because the device call receives it.
        /// </summary>
        public Brarovo.Data.CashRegisterResult DoCheque(ChequeTask chequeTask, ILongRunningOperation operation,
            ILockedObjectsToken token)
        {
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");

            var apiTask = chequeTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoCheque(apiTask, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// A plain query with no view manager and no task. The result is tagged with DeviceId so
        /// the caller can tell which register produced it.
        /// </summary>
        public Brarovo.Data.CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// The cashier name, taxpayer id and tape-printing flag all come from the task rather than
        /// from the cashier argument. The device result is converted inside the view manager's
        /// lifetime.
        /// </summary>
        public Brarovo.Data.CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoZReport(task.CashierName, task.CashierTaxpayerId,
                            task.PrintCashRegisterTape, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Unlike DoCheque, the status fields are converted inside the lambda, so that conversion
        /// runs under SafeExecute.
        /// </summary>
        public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return SafeExecute(() =>
                cashRegister.GetCashRegisterStatus(task.StatusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public Brarovo.Data.CashRegisterResult DoXReport(XReportTask task, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoXReport(task.CashierName, task.CashierTaxpayerId, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// The device call returns nothing to convert, so the success result is built here. That
        /// line is reached only if SafeExecute returns without throwing.
        /// </summary>
        public Brarovo.Data.CashRegisterResult PrintText(PrintTextTask task, IUser cashier)
        {
            SafeExecute(() => cashRegister.PrintText(task.Text));
            return new Brarovo.Data.CashRegisterResult {Success = true};
        }

        /// <summary>
        /// The using statement has no braces, so it covers only the SafeExecute line. The view
        /// manager is disposed before the success result is created.
        /// </summary>
        public Brarovo.Data.CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
                SafeExecute(() => cashRegister.DoOpenSession(task.CashierName, task.CashierTaxpayerId, viewManager));
            return new Brarovo.Data.CashRegisterResult {Success = true};
        }

        /// <summary>
        /// The cashier is turned into its API form by a new Projector on each call. DoPayOut below
        /// follows the same steps with the payout call.
        /// </summary>
        public Brarovo.Data.CashRegisterResult DoPayIn(PayInTask task, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                   cashRegister.DoPayIn(task.Sum, new Projector().CreateFrom(cashier), viewManager)
                       .ConvertToBrarovo(DeviceId));
            }
        }

        public Brarovo.Data.CashRegisterResult DoPayOut(PayOutTask task, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                   cashRegister.DoPayOut(task.Sum, new Projector().CreateFrom(cashier), viewManager)
                       .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// A null cashier is sent as two empty strings for name and taxpayer id instead of failing.
        /// The view manager is disposed once the drawer call returns.
        /// </summary>
        public void OpenDrawer(IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.OpenDrawer(cashier?.Name ?? string.Empty,
                    cashier?.TaxpayerIdNumber ?? string.Empty, viewManager));
            }
        }

        /// <summary>
        /// Only the open/closed flag comes from the device. Everything else is filled in locally:
        /// the agent id from configuration, the current time in Unix milliseconds (1.5 s after the
        /// epoch would be 1500), the machine name and DeviceId. The same flag is passed as both of
        /// the last two arguments.
        /// </summary>
        public CashDrawerResult IsDrawerOpened()
        {
            var isOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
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
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        /// <summary>
        /// The conversion runs outside SafeExecute, so a conversion failure surfaces directly to
        /// the caller.
        /// </summary>
        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            var apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        /// <summary>
        /// Follows the DoCheque pattern: a null check, conversion before the view manager, and a
        /// converted result returned from inside the using block.
        /// </summary>
        public Brarovo.Data.CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null)
                throw new ArgumentNullException("billTask");
            var apiTask = billTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoBillCheque(apiTask, viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() =>
                cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// The Ffd10 task is sent to the device's single DoCorrection call. Nothing is returned, so
        /// completion is signalled only by the absence of an exception.
        /// </summary>
        public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var apiTask = task.ConvertToApi();
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
            }
        }

        /// <summary>
        /// Always throws, with an empty message, and never reaches the device.
        /// </summary>
        public void DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier)
        {
            throw new NotSupportedException("");
        }

        /// <summary>
        /// The command is converted inside the lambda, so its conversion runs under SafeExecute
        /// along with the device call.
        /// </summary>
        public DirectIoResult DirectIo(DirectIoTask task, IUser cashier)
        {
            return SafeExecute(() =>
                cashRegister.DirectIo(task.Command.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Always throws, without consulting the device.
        /// </summary>
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each capability the device reports is copied into a host parameters object keyed by
        /// DeviceId. The four flags the device is not asked about are fixed at false. The existing
        /// parameters id is passed through unchanged as the last argument.
        /// </summary>
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            var parameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());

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
                false, // IsCustomerCountSupported
                parameters.IsRegisterStatusSupported,
                false, // IsCashRegisterReportEmulatedlSupported
                false, // IsRegisterStatusReportEmulatedlSupported
                false, // IsBillTaskReportEmulatedlSupported
                existingDriverParametersId);
        }

        #endregion

    }
}
