/*
 * Implements the cheque printer bridge by sending each cash register operation to the agent as a
 * task message and returning the agent's result. Most public methods run the send through
 * AgentTaskExecuteHelper.ExecuteWithStartIfRequired. A few call PutTask directly: settings
 * autosearch, settings configuration and status queries with skipAutorun. Every task sent for a
 * register goes through the register PutTask, which pushes any CashRegisterResult into the
 * register service's status. Tasks for separate cash drawers go through the drawer PutTask, which
 * logs the result instead. Opening and checking drawers uses the register's own drawer or an
 * external one, depending on whether cash drawer mapping is enabled.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using IxteMex.Common;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;
using IxteMex.Api;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using OpenDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.OpenDrawerTask;
using OpenCashDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.OpenCashDrawerTask;
using CheckCashDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckCashDrawerTask;
using QueryInfoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.QueryInfoTask;
using BuildCashResultTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.BuildCashResultTask;

namespace Brarovo.CashServer.Agent.Print
{
    internal sealed class AgentChequePrinterBridge : IChequePrinterBridge
    {
        public AgentPostResult DoCheque(ICashRegister device, ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ChequeAdditionalInfo chequeAdditionalInfo, IOrderPrices orderPrices, IOrderTaxes orderTaxes, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The bill number must be set before the cheque task is sent; if that fails, no task
            // reaches the agent and the caller gets an error result with a localized message.
            var isSuccessful = ChequePrinterDriverHelper.SetBillNumber(device, chequeTask, changeProgressBarMessage);
            if (!isSuccessful)
            {
                var err = new AgentErrorResult { Success = false, Message = CashServerLocalResources.CannotGetBillNumber };
                return err;
            }

            // The profiler scope is keyed by the order id and covers the whole agent call. It is
            // disposed only after the result has been produced and returned.
            using (var profiler = Profiler.Start("Payment.PrintCheque", chequeTask.OrderId.ToString()))
            {
                return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, chequeTask));
            }
        }

        public AgentPostResult DoZReport(ICafeSession cafeSession, ZReportTask task, XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // The session overload only takes the register from the session and then behaves
            // exactly like the device overload below.
            var device = cafeSession.CashRegister;
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoZReport(ICashRegister device, ZReportTask task, XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoXReport(ICashRegister device, XReportTask task, XElement xReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoOpenSession(ICashRegister device, OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoPayIn(ICashRegister device, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoPayOut(ICashRegister device, PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult GetCashRegisterData(ICashRegister device)
        {
            // Each call builds a fresh task with a new Guid and the register id, so repeated calls
            // never share a task identity.
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new BuildCashResultTask(true, Guid.NewGuid(), device.Id)));
        }

        public AgentPostResult GetCashRegisterStatus(ICashRegister device, GetCashRegisterStatusTask task, bool skipAutorun = true)
        {
            // With the default skipAutorun of true, the status task is sent straight through
            // PutTask without the start-if-required wrapper; passing false wraps it like the other
            // operations.
            return skipAutorun ? PutTask(device, task) : AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public void OpenDrawer(ICashRegister device, ICashDrawer cashDrawer, Action<string> changeProgressBarMessage)
        {
            // With mapping on, only one drawer is opened: the passed one, or the register's own
            // drawer when null is passed.
            if (ServiceFactory.Instance.CashDrawers.UseCashDrawersMapping)
            {
                if (cashDrawer != null)
                {
                    OpenDrawerExternal(cashDrawer);
                }
                else
                {
                    // основной денежный ящик - подключен в модели терминала
                    OpenDrawerInternal(device);
                }
            }
            else
            {
                // With mapping off, the passed drawer is ignored. The first external drawer of the
                // register, if any, is opened, and then the register's own drawer is opened as
                // well, so one call can open both.
                var externalCashDrawer = ServiceFactory.Instance.CashDrawers.GetFirstExternalCashDrawer(device);
                if (externalCashDrawer != null)
                {
                    OpenDrawerExternal(externalCashDrawer);
                }

                OpenDrawerInternal(device);
            }
        }

        /// <summary>
        /// Hands the open command to the agent's async execution; the value returned by that call
        /// is discarded here, so the caller gets no result.
        /// </summary>
        private static void OpenDrawerInternal(ICashRegister device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            // Null when there is no active session, in which case the task is built with a null
            // cashier.
            var cashier = CurrentCashier;

            ServiceFactory.Instance.Agent.ExecuteTaskAsync(new OpenDrawerTask(device.Id, cashier));
        }

        /// <summary>
        /// Sends the open command synchronously through the drawer PutTask, so the result is logged
        /// against the drawer rather than synchronized into register status.
        /// </summary>
        private static void OpenDrawerExternal(ICashDrawer сashDrawer)
        {
            if (сashDrawer == null)
                throw new ArgumentNullException(nameof(сashDrawer));

            AgentTaskExecuteHelper.ExecuteWithStartIfRequired(сashDrawer, () => PutTask(сashDrawer, new OpenCashDrawerTask(true, Guid.NewGuid(), сashDrawer.Id)));
        }

        public bool IsDrawerOpened(ICashRegister device, ICashDrawer cashDrawer)
        {
            // With mapping off, the register's own drawer is checked first; an open answer returns
            // true at once without querying any external drawer.
            if (!ServiceFactory.Instance.CashDrawers.UseCashDrawersMapping)
            {
                if (IsCashDrawerOpened(AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new CheckCashDrawerTask(true, Guid.NewGuid(), device.Id))) as CashDrawerResult))
                {
                    return true;
                }

                // Only the first external drawer is checked; with none, a closed register drawer
                // means false.
                var externalCashDrawer = ServiceFactory.Instance.CashDrawers.GetFirstExternalCashDrawer(device);
                if (externalCashDrawer == null)
                {
                    return false;
                }

                // The task targets the external drawer's id, but the start-if-required wrapper is
                // given the register.
                return IsCashDrawerOpened(
                    AgentTaskExecuteHelper.ExecuteWithStartIfRequired(
                        device,
                        () => PutTask(externalCashDrawer, new CheckCashDrawerTask(true, Guid.NewGuid(), externalCashDrawer.Id))) as CashDrawerResult);
            }
            else
            {
                // With mapping on, exactly one drawer is checked: the passed one or, when null,
                // the register's own.
                if (cashDrawer != null)
                {
                    return IsCashDrawerOpened(
                        AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(cashDrawer, new CheckCashDrawerTask(true, Guid.NewGuid(), cashDrawer.Id))) as CashDrawerResult);
                }
                else
                {
                    // основной денежный ящик - подключен в модели терминала
                    return IsCashDrawerOpened(AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new CheckCashDrawerTask(true, Guid.NewGuid(), device.Id))) as CashDrawerResult);
                }
            }
        }

        public void CustomerDisplayIdle(ICashRegister device, CustomerDisplayIdleTask task)
        {
            // The agent result is discarded, both here and in CustomerDisplayText below.
            AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public void CustomerDisplayText(ICashRegister device, CustomerDisplayTextTask task)
        {
            AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public bool IsCashRegisterTapeSupported(ICashRegister device)
        {
            var result = AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new QueryInfoTask(true, Guid.NewGuid(), device.Id)));
            // False is returned when the query fails or the result is not a QueryInfoResult;
            // otherwise the electronic journal capability flag from the result decides.
            if (result.Success)
            {
                var queryInfoResult = result as QueryInfoResult;
                if (queryInfoResult != null)
                {
                    return queryInfoResult.CapQueryElectronicJournalByLastSession;
                }
            }

            return false;
        }

        public AgentPostResult DirectIo(ICashRegister device, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        /// <summary>
        /// Unlike most operations, settings autosearch and the configuration method below send the
        /// task directly without the start-if-required wrapper.
        /// </summary>
        public AgentPostResult AutosearchSettings(ICashRegister device, AutosearchDeviceSettingsTask task, IUser cashier)
        {
            return PutTask(device, task);
        }

        public AgentPostResult ConfigureSettings(ICashRegister device, ConfigureDeviceSettingsTask task, IUser cashier)
        {
            return PutTask(device, task);
        }

        public AgentPostResult CheckFfd12Marking(ICashRegister device, CheckFfd12MarkingTask task, IUser cashier)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoFfd10Correction(ICashRegister device, Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult DoFfd11Correction(ICashRegister device, Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // The cashier fields are written into the caller's task object before sending; with no
            // cashier they become empty strings and Guid.Empty rather than null.
            task.CashierName = cashier != null ? cashier.Name : string.Empty;
            task.CashierId = cashier != null ? cashier.Id : Guid.Empty;
            task.CashierTaxpayerId = cashier != null ? cashier.TaxpayerIdNumber : string.Empty;
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public AgentPostResult GetDocumentFiscalTags(ICashRegister device, GetFiscalTagsTask task, IUser cashier)
        {
            // Same cashier filling as the correction above, modifying the passed task.
            task.CashierName = cashier != null ? cashier.Name : string.Empty;
            task.CashierId = cashier != null ? cashier.Id : Guid.Empty;
            task.CashierTaxpayerId = cashier != null ? cashier.TaxpayerIdNumber : string.Empty;
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, task));
        }

        public IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister device)
        {
            var result = AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new QueryInfoTask(true, Guid.NewGuid(), device.Id))) as QueryInfoResult;
            // Returns null, not an empty collection, when the query fails or yields another result
            // type, so callers must check for null.
            if (result != null && result.Success)
            {
                return result.SupportedCommands;
            }

            return null;
        }

        public AgentPostResult GetQueryInfo(ICashRegister device)
        {
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, new QueryInfoTask(true, Guid.NewGuid(), device.Id)));
        }

        /// <summary>
        /// Runs the task synchronously. Only a CashRegisterResult is passed to status
        /// synchronization, and any result, including error results, is returned unchanged.
        /// </summary>
        private static AgentPostResult PutTask(ICashRegister device, AgentMessage task)
        {
            var result = ServiceFactory.Instance.Agent.ExecuteTask(task);
            var cashRegisterResult = result as CashRegisterResult;
            if (cashRegisterResult != null)
            {
                ProcessCashRegisterResult(cashRegisterResult, device);
            }

            return result;
        }

        private static void ProcessCashRegisterResult(CashRegisterResult cashRegisterResult, ICashRegister device)
        {
            ServiceFactory.Instance.CashRegister.SynchronizeStatus(device, cashRegisterResult);
        }

        /// <summary>
        /// Drawer counterpart of the register PutTask: every result, whatever its type or success,
        /// is logged together with the task instead of being synchronized.
        /// </summary>
        public static AgentPostResult PutTask(ICashDrawer cd, AgentMessage task)
        {
            var result = ServiceFactory.Instance.Agent.ExecuteTask(task);
            ServiceFactory.Instance.CashRegister.LogInternalCashDrawerResult(cd, result, task);
            return result;
        }

        private static bool IsCashDrawerOpened(CashDrawerResult result)
        {
            // A missing or non-drawer result counts as closed, as does a drawer whose Health is
            // false even if IsOpened is set.
            return result != null && result.Health && result.IsOpened;
        }

        private static IUser CurrentCashier => ServiceFactory.Instance.CurrentUser.ActiveSession?.User;

        public AgentPostResult DoBillCheque(ICashRegister device, BillTask billTask, Action<string> changeProgressBarMessage)
        {
            // Unlike DoCheque, no bill number is set before the bill task is sent.
            return AgentTaskExecuteHelper.ExecuteWithStartIfRequired(device, () => PutTask(device, billTask));
        }
    }
}
