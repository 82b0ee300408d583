/*
 * Passes cash register and cash drawer operations to the device service
 * (`ServiceFactory.Instance.Devices`), addressing each device by its id. Most operations check
 * their arguments, convert the front-agent task DTO into the matching agent task type with
 * `ConvertFromDTO`, and make one device call. For cheques, reports, session opening, pay-in,
 * pay-out, status and bill cheques, the result then goes through `SynchronizeStatusIfRequired`, so
 * that any `CashRegisterResult` also updates the stored register status. Opening a drawer chooses
 * between queuing a task for an external drawer and opening the register's own drawer, depending
 * on the drawer-mapping setting. Capability queries read a `QueryInfoResult`, and the class keeps
 * no state of its own.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.DeviceServices;
using Brarovo.CashServer.Services.RemoteControlService;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;
using OpenCashDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.OpenCashDrawerTask;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Implements `IChequePrinterBridge` with no instance fields, so one instance can serve any
    /// number of registers.
    /// </summary>
    internal sealed class ExternalDeviceChequePrinterBridge : IChequePrinterBridge
    {
        /// <summary>
        /// Yields null when there is no active session. Only `OpenDrawerInternal` reads it, because
        /// `OpenDrawer` takes no cashier argument.
        /// </summary>
        private static IUser CurrentCashier => ServiceFactory.Instance.CurrentUser.ActiveSession?.User;

        /// <summary>
        /// The bill number must be assigned before the cheque is sent. `orderPrices`, `orderTaxes`,
        /// `chequeExtensions` and `chequeAdditionalInfo` are not passed on to the device call.
        /// </summary>
        public AgentPostResult DoCheque(
            ICashRegister device,
            Services.Data.FrontAgentMessages.ChequeTask chequeTask,
            CashRegisterChequeExtensions chequeExtensions,
            ChequeAdditionalInfo chequeAdditionalInfo,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (token == null) throw new ArgumentNullException(nameof(token));

            // When no bill number can be obtained, nothing is printed and the caller gets a failed
            // result with a localized message instead of an exception.
            if(!ChequePrinterDriverHelper.SetBillNumber(device, chequeTask, changeProgressBarMessage))
            {
                return new AgentErrorResult
                {
                    Success = false,
                    Message = CashServerLocalResources.CannotGetBillNumber
                };
            }
                  
            // The profiling scope covers the device call and the status sync, keyed by the order
            // id.
            using (var doChequeProfiler = Profiler.Start(
                       "Payment.PrintCheque",
                       chequeTask.OrderId.ToString(),
                       logIfTraceLevelEnabled: false))
            {
                // The cheque is converted to `Brarovo.Data.ChequeTask`, not to a type from the
                // `AgentTasks` namespace used by the other operations. The lock token goes to the
                // device service as it was received.
                var result = ServiceFactory.Instance.Devices.DoCheque(
                    device.Id,
                    chequeTask.ConvertFromDTO<Brarovo.Data.ChequeTask>(),
                    token,
                    changeProgressBarMessage);
                return SynchronizeStatusIfRequired(device, result);
            }
        }

        public AgentPostResult GetCashRegisterData(ICashRegister device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.GetCashRegisterData(
                device.Id);
            return SynchronizeStatusIfRequired(device, result);
        }
        /// <summary>
        /// This overload targets a cafe session rather than a device id. The status is synchronized
        /// against the session's `CashRegister`, so that property must be set for the sync to reach
        /// a register.
        /// </summary>
        public AgentPostResult DoZReport(ICafeSession cafeSession, ZReportTask task, System.Xml.Linq.XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));

            var result = ServiceFactory.Instance.Devices.DoZReport(
                cafeSession,
                task.ConvertFromDTO<AgentTasks.ZReportTask>(),
                cashier,
                changeProgressBarMessage);
            return SynchronizeStatusIfRequired(cafeSession.CashRegister, result);
        }

        /// <summary>
        /// Device overload of the Z report; it differs from the session overload only in passing
        /// `device.Id` to the device service.
        /// </summary>
        public AgentPostResult DoZReport(
            ICashRegister device,
            ZReportTask task,
            System.Xml.Linq.XElement zReportMarkup,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.DoZReport(
                device.Id,
                task.ConvertFromDTO<AgentTasks.ZReportTask>(),
                cashier,
                changeProgressBarMessage);
            return SynchronizeStatusIfRequired(device, result);
        }

        /// <summary>
        /// `skipAutorun` defaults to true and is forwarded unchanged, so callers must pass false
        /// explicitly to get the other behaviour.
        /// </summary>
        public AgentPostResult GetCashRegisterStatus(ICashRegister device, GetCashRegisterStatusTask task, bool skipAutorun = true)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            var result = ServiceFactory.Instance.Devices.GetCashRegisterStatus(
                device.Id,
                task.ConvertFromDTO<AgentTasks.GetCashRegisterStatusTask>(), skipAutorun: skipAutorun);
            return SynchronizeStatusIfRequired(device, result);
        }

        public AgentPostResult DoXReport(
            ICashRegister device,
            XReportTask task,
            System.Xml.Linq.XElement xReportMarkup,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.DoXReport(
                device.Id,
                task.ConvertFromDTO<AgentTasks.XReportTask>(),
                cashier,
                changeProgressBarMessage);

            // The status update here follows the same rule as `SynchronizeStatusIfRequired`: only
            // a `CashRegisterResult` is synchronized, and the result is returned unchanged.
            if (result is CashRegisterResult statusResult)
                ServiceFactory.Instance.CashRegister.SynchronizeStatus(device, statusResult);
            return result;
        }

        /// <summary>
        /// Opens a fiscal session on the register and then synchronizes its status from the result.
        /// </summary>
        public AgentPostResult DoOpenSession(
            ICashRegister device,
            OpenSessionTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.DoOpenSession(
                device.Id,
                task.ConvertFromDTO<AgentTasks.OpenSessionTask>(),
                cashier,
                changeProgressBarMessage);
            return SynchronizeStatusIfRequired(device, result);
        }

        /// <summary>
        /// Pay-in and pay-out reject a null task up front, before any conversion.
        /// </summary>
        public AgentPostResult DoPayIn(
            ICashRegister device,
            PayInTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            var result = ServiceFactory.Instance.Devices.DoPayIn(
                device.Id,
                task.ConvertFromDTO<AgentTasks.PayInTask>(),
                cashier,
                changeProgressBarMessage);
            return SynchronizeStatusIfRequired(device, result);
        }

        public AgentPostResult DoPayOut(
            ICashRegister device,
            PayOutTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            var result = ServiceFactory.Instance.Devices.DoPayOut(
                device.Id,
                task.ConvertFromDTO<AgentTasks.PayOutTask>(),
                cashier,
                changeProgressBarMessage);
            return SynchronizeStatusIfRequired(device, result);
        }

        /// <summary>
        /// With mapping off, the `cashDrawer` argument is ignored, and both the register's first
        /// external drawer (if any) and its internal drawer are opened. With mapping on, exactly
        /// one opens: the given drawer if there is one, otherwise the register's own.
        /// </summary>
        public void OpenDrawer(ICashRegister device, ICashDrawer cashDrawer, Action<string> changeProgressBarMessage)
        {
            // для старой версии
            if (!ServiceFactory.Instance.CashDrawers.UseCashDrawersMapping)
            {
                // Looked up per call through the cash drawer service, so a drawer newly attached
                // to the register is picked up without restarting.
                var сashDrawer = ServiceFactory.Instance.CashDrawers.GetFirstExternalCashDrawer(device);
                if (сashDrawer != null)
                {
                    OpenDrawerExternal(сashDrawer);
                }
                // Runs even after an external drawer was queued, so in this mode both drawers
                // open.
                OpenDrawerInternal(device, changeProgressBarMessage);
                return;
            }

            // для новой
            if (cashDrawer != null)
            {
                // A mapped drawer is handled only as an external task, and the register's internal
                // drawer stays closed.
                OpenDrawerExternal(cashDrawer);
            }
            else
            {
                OpenDrawerInternal(device, changeProgressBarMessage);
            }
        }

        /// <summary>
        /// The cashier sent with the command can be null, through `CurrentCashier`, when nobody is
        /// logged in.
        /// </summary>
        private static void OpenDrawerInternal(ICashRegister device, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            ServiceFactory.Instance.Devices.OpenDrawer(device.Id,
                CurrentCashier,
                changeProgressBarMessage);
        }

        /// <summary>
        /// The drawer is queued as an agent task rather than opened directly. The task has a new
        /// random id on every call and the drawer's own id as its device.
        /// </summary>
        private static void OpenDrawerExternal(ICashDrawer сashDrawer)
        {
            if (сashDrawer == null) throw new ArgumentNullException(nameof(сashDrawer));
            AgentChequePrinterBridge.PutTask(сashDrawer,
                new OpenCashDrawerTask(
                    success: true,
                    id: Guid.NewGuid(),
                    deviceId: сashDrawer.Id));
        }

        /// <summary>
        /// The register is required even when a drawer is given, although only one of the two is
        /// queried.
        /// </summary>
        public bool IsDrawerOpened(ICashRegister device, ICashDrawer cashDrawer)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            // A given drawer is checked through the cash drawer service; without one, the
            // register's drawer is checked through the device service. Any result that is not a
            // `CashDrawerResult`, such as an error result, casts to null.
            var result = (cashDrawer != null
                ? ServiceFactory.Instance.CashDrawers.CheckIsDrawerOpened(cashDrawer)
                : ServiceFactory.Instance.Devices.IsDrawerOpened(device.Id)) as CashDrawerResult;

            // A null cast therefore reads as "not opened" rather than raising an error.
            return result != null && result.IsOpened;
        }

        public void CustomerDisplayIdle(ICashRegister device, CustomerDisplayIdleTask task)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            // The delay is sent as a `TimeSpan`; for example, a `TimeToIdleMillis` of 5000 becomes
            // 5 seconds.
            ServiceFactory.Instance.Devices.CustomerDisplayIdle(
                device.Id,
                TimeSpan.FromMilliseconds(task.TimeToIdleMillis));
        }

        public void CustomerDisplayText(ICashRegister device, CustomerDisplayTextTask task)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            // Sends the text task to the register's customer display and returns nothing, so the
            // outcome of the display call is not reported to the caller.
            ServiceFactory.Instance.Devices.CustomerDisplayText(
                device.Id,
                task.ConvertFromDTO<AgentTasks.CustomerDisplayTextTask>());
        }

        /// <summary>
        /// Tape support is inferred from the electronic-journal-by-last-session capability reported
        /// in the register's query info.
        /// </summary>
        public bool IsCashRegisterTapeSupported(ICashRegister device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.GetQueryInfo(device.Id) as QueryInfoResult;
            // Gives false on three cases: a non-`QueryInfoResult`, a failed query, or a cleared
            // capability flag.
            return result != null && result.Success && result.CapQueryElectronicJournalByLastSession;
        }

        /// <summary>
        /// A bill cheque skips the bill-number and profiling steps of `DoCheque`, but its result is
        /// still synchronized.
        /// </summary>
        public AgentPostResult DoBillCheque(ICashRegister device, BillTask billTask, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.DoBillCheque(device.Id,
                billTask.ConvertFromDTO<AgentTasks.BillTask>(), changeProgressBarMessage);

            return SynchronizeStatusIfRequired(device, result);
        }

        public AgentPostResult DirectIo(ICashRegister device, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            // Direct I/O, the settings operations, marking checks, corrections and fiscal tag
            // reads return the device result untouched, with no status synchronization.
            return ServiceFactory.Instance.Devices.DirectIo(
                device.Id,
                task.ConvertFromDTO<AgentTasks.DirectIoTask>(),
                cashier,
                changeProgressBarMessage);
        }

        /// <summary>
        /// Requires both device and task; the cashier is passed through and may be null.
        /// </summary>
        public AgentPostResult AutosearchSettings(ICashRegister device, AutosearchDeviceSettingsTask task, IUser cashier)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            return ServiceFactory.Instance.Devices.AutosearchSettings(
                device.Id,
                task.ConvertFromDTO<AgentTasks.AutosearchDeviceSettingsTask>(),
                cashier);
        }

        public AgentPostResult ConfigureSettings(ICashRegister device, ConfigureDeviceSettingsTask task, IUser cashier)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            return ServiceFactory.Instance.Devices.ConfigureSettings(
                device.Id,
                task.ConvertFromDTO<AgentTasks.ConfigureDeviceSettingsTask>(),
                cashier);
        }

        /// <summary>
        /// A null task reaches `ConvertFromDTO` here, since only the device is checked.
        /// </summary>
        public AgentPostResult CheckFfd12Marking(ICashRegister device, CheckFfd12MarkingTask task, IUser cashier)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return ServiceFactory.Instance.Devices.CheckFfd12Marking(
                device.Id,
                task.ConvertFromDTO<AgentTasks.CheckFfd12MarkingTask>(),
                cashier);
        }

        /// <summary>
        /// The FFD 1.0 and FFD 1.1 corrections follow the same pattern and differ only in their
        /// task types.
        /// </summary>
        public AgentPostResult DoFfd10Correction(
            ICashRegister device,
            Ffd10CorrectionTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return ServiceFactory.Instance.Devices.DoFfd10Correction(
                device.Id,
                task.ConvertFromDTO<AgentTasks.Ffd10CorrectionTask>(),
                cashier,
                changeProgressBarMessage);
        }

        public AgentPostResult DoFfd11Correction(
            ICashRegister device,
            Ffd11CorrectionTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return ServiceFactory.Instance.Devices.DoFfd11Correction(
                device.Id,
                task.ConvertFromDTO<AgentTasks.Ffd11CorrectionTask>(),
                cashier,
                changeProgressBarMessage);
            
        }

        /// <summary>
        /// Fiscal tag reads go to the device service without a progress callback.
        /// </summary>
        public AgentPostResult GetDocumentFiscalTags(ICashRegister device, GetFiscalTagsTask task, IUser cashier)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return ServiceFactory.Instance.Devices.GetDocumentFiscalTags(
                device.Id,
                task.ConvertFromDTO<AgentTasks.GetFiscalTagsTask>(),
                cashier);
        }

        /// <summary>
        /// Returns null rather than an empty collection when query info is unavailable or failed,
        /// so callers must check for null before enumerating.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var result = ServiceFactory.Instance.Devices.GetQueryInfo(device.Id) as QueryInfoResult;
            if (result == null || !result.Success)
                return null;

            return result.SupportedCommands;
        }

        /// <summary>
        /// Unlike the two capability helpers above, this returns the raw result, whatever its type,
        /// including error results.
        /// </summary>
        public AgentPostResult GetQueryInfo(ICashRegister device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return ServiceFactory.Instance.Devices.GetQueryInfo(device.Id);
        }

        /// <summary>
        /// Results of any other type, including error results, pass through unchanged, and the same
        /// instance is returned in every case.
        /// </summary>
        private static AgentPostResult SynchronizeStatusIfRequired(ICashRegister device, AgentPostResult result)
        {
            if (result is CashRegisterResult statusResult)
                ServiceFactory.Instance.CashRegister.SynchronizeStatus(device, statusResult);

            return result;
        }
    }
}
