using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Bridge of a virtual register: the cash server's register with no fiscal device. A cheque
    /// becomes receipt markup, printed on the printing device the register is bound to; the
    /// register's session, cash and income sums and sale counter are kept here, in memory, and
    /// answered as a fiscal register's would be. Commands only a fiscal device carries out are
    /// answered as unsupported.
    /// </summary>
    internal sealed class VirtualChequePrinterBridge : IChequePrinterBridge
    {
        private const string UnsupportedCommandTemplate = "Unsupported command '{0}'";

        // 21058901: with this module the receipt of a virtual register is printed later, by
        // CashRegisterService.PrintDelayedReceiptChequeIfRequired, with the order's number.
        private const int DelayedReceiptModuleId = 21058901;

        private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(VirtualChequePrinterBridge));

        private static ILog Log => LogWrapper.Log;

        private readonly Dictionary<Guid, RegisterState> states = new Dictionary<Guid, RegisterState>();

        private sealed class RegisterState
        {
            public bool SessionOpened;
            public int SessionNumber;
            public int SaleNumber;
            public decimal CashSum;
            public decimal TotalIncomeSum;
        }

        /// <summary>
        /// The receipt markup of a cheque task, full or short, as the cash cheque service builds it.
        /// </summary>
        public static XElement GetChequeMarkup(Brarovo.Data.ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, bool fullCheque,
            ICashRegister cashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            return ServiceFactory.Instance.CashCheques.GetReceiptMarkup(chequeTask, chequeExtensions, fullCheque, cashRegister, orderPrices, orderTaxes);
        }

        /// <summary>
        /// A register first seen here takes its session from the register's cafe session.
        /// </summary>
        private RegisterState GetState(ICashRegister device)
        {
            if (!states.TryGetValue(device.Id, out var state))
            {
                var cafeSession = ServiceFactory.Instance.CafeSessions[device];
                state = new RegisterState
                {
                    SessionOpened = cafeSession != null && !cafeSession.IsClosed,
                    SessionNumber = cafeSession?.CashRegisterSessionNumber ?? 0
                };
                states.Add(device.Id, state);
            }

            return state;
        }

        private AgentPostResult CreateResult(ICashRegister device)
        {
            lock (states)
            {
                var state = GetState(device);
                return new CashRegisterResult
                {
                    Success = true,
                    DeviceId = device.Id,
                    CashSum = state.CashSum,
                    HaveCashSum = true,
                    TotalIncomeSum = state.TotalIncomeSum,
                    HaveTotalIncomeSum = true,
                    Session = state.SessionNumber,
                    HaveSession = true,
                    SaleNumber = state.SaleNumber,
                    HaveSaleNumber = true
                };
            }
        }

        private static AgentPostResult Unsupported(object task)
        {
            return new AgentErrorDeviceResult
            {
                Message = string.Format(UnsupportedCommandTemplate, task)
            };
        }

        /// <summary>
        /// Prints a document on the register's printing device; null when it printed, else the
        /// failed answer.
        /// </summary>
        private static AgentPostResult Print(ICashRegister device, XElement markup)
        {
            if (markup == null)
            {
                return null;
            }

            return PrintManager.PrintReceiptCheque(device, markup, true).Result.FirstOrDefault(r => !r.Success);
        }

        public AgentPostResult DoCheque(ICashRegister device, ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions,
            ChequeAdditionalInfo chequeAdditionalInfo, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));

            var task = chequeTask.ConvertFromDTO<Brarovo.Data.ChequeTask>();
            var markup = GetChequeMarkup(task, chequeExtensions, device.FullCheque(), device, orderPrices, orderTaxes);

            if (!ServiceFactory.Instance.License.IsModulePresent(DelayedReceiptModuleId))
            {
                var printError = Print(device, markup);
                if (printError != null)
                {
                    return printError;
                }
            }

            // The cash kept is the cash tendered less the change; a storno takes the sums back.
            var sign = chequeTask.Storno ? -1 : 1;
            lock (states)
            {
                var state = GetState(device);
                state.SaleNumber++;
                state.CashSum += sign * (task.CashPayment - task.GetChangeSum());
                state.TotalIncomeSum += sign * chequeTask.ResultSum;
            }

            ServiceFactory.Instance.CashRegister.ProcessVirtualCrChequeAdditionalInfo(device, chequeAdditionalInfo, markup, task);
            return CreateResult(device);
        }

        public AgentPostResult GetCashRegisterData(ICashRegister device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return CreateResult(device);
        }

        public AgentPostResult DoZReport(ICafeSession cafeSession, ZReportTask task, XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));

            return DoZReport(cafeSession.CashRegister, task, zReportMarkup, cashier, changeProgressBarMessage);
        }

        /// <summary>
        /// Prints the report and closes the session.
        /// </summary>
        public AgentPostResult DoZReport(ICashRegister device, ZReportTask task, XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var printError = Print(device, zReportMarkup);
            if (printError != null)
            {
                return printError;
            }

            lock (states)
            {
                GetState(device).SessionOpened = false;
            }

            return CreateResult(device);
        }

        public AgentPostResult GetCashRegisterStatus(ICashRegister device, GetCashRegisterStatusTask task, bool skipAutorun)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            lock (states)
            {
                var state = GetState(device);
                return new CashRegisterStatus
                {
                    Success = true,
                    DeviceId = device.Id,
                    SessionStatus = (int)(state.SessionOpened ? SessionState.Open : SessionState.Closed),
                    HaveSessionStatus = true,
                    SessionNumber = state.SessionNumber,
                    HaveSessionNumber = true
                };
            }
        }

        public AgentPostResult DoXReport(ICashRegister device, XReportTask task, XElement xReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            return Print(device, xReportMarkup) ?? CreateResult(device);
        }

        /// <summary>
        /// Opens the next session.
        /// </summary>
        public AgentPostResult DoOpenSession(ICashRegister device, OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            lock (states)
            {
                var state = GetState(device);
                state.SessionOpened = true;
                state.SessionNumber++;
            }

            return CreateResult(device);
        }

        public AgentPostResult DoPayIn(ICashRegister device, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            lock (states)
            {
                GetState(device).CashSum += task.Sum;
            }

            return CreateResult(device);
        }

        public AgentPostResult DoPayOut(ICashRegister device, PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (task == null) throw new ArgumentNullException(nameof(task));

            lock (states)
            {
                GetState(device).CashSum -= task.Sum;
            }

            return CreateResult(device);
        }

        /// <summary>
        /// A virtual register has no drawer of its own: the given external drawer is opened, else
        /// the register's first external one.
        /// </summary>
        public void OpenDrawer(ICashRegister device, ICashDrawer cashDrawer, Action<string> changeProgressBarMessage)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var drawer = cashDrawer ?? ServiceFactory.Instance.CashDrawers.GetFirstExternalCashDrawer(device);
            if (drawer != null)
            {
                ServiceFactory.Instance.CashDrawers.OpenDrawer(drawer);
            }
        }

        public bool IsDrawerOpened(ICashRegister device, ICashDrawer cashDrawer)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            var drawer = cashDrawer ?? ServiceFactory.Instance.CashDrawers.GetFirstExternalCashDrawer(device);
            return drawer != null && ServiceFactory.Instance.CashDrawers.CheckIsDrawerOpened(drawer) is CashDrawerResult result && result.IsOpened;
        }

        /// <summary>
        /// A virtual register has no customer display.
        /// </summary>
        public void CustomerDisplayIdle(ICashRegister device, CustomerDisplayIdleTask task)
        {
            Log.Warn(string.Format(UnsupportedCommandTemplate, task));
        }

        public void CustomerDisplayText(ICashRegister device, CustomerDisplayTextTask task)
        {
            Log.Warn(string.Format(UnsupportedCommandTemplate, task));
        }

        /// <summary>
        /// A virtual register keeps no electronic journal.
        /// </summary>
        public bool IsCashRegisterTapeSupported(ICashRegister device)
        {
            return false;
        }

        public AgentPostResult DoBillCheque(ICashRegister device, BillTask billTask, Action<string> changeProgressBarMessage) => Unsupported(billTask);

        public AgentPostResult DirectIo(ICashRegister device, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage) => Unsupported(task);

        public AgentPostResult AutosearchSettings(ICashRegister device, AutosearchDeviceSettingsTask task, IUser cashier) => Unsupported(task);

        public AgentPostResult ConfigureSettings(ICashRegister device, ConfigureDeviceSettingsTask task, IUser cashier) => Unsupported(task);

        public AgentPostResult CheckFfd12Marking(ICashRegister device, CheckFfd12MarkingTask task, IUser cashier) => Unsupported(task);

        public AgentPostResult DoFfd10Correction(ICashRegister device, Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage) => Unsupported(task);

        public AgentPostResult DoFfd11Correction(ICashRegister device, Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage) => Unsupported(task);

        public AgentPostResult GetDocumentFiscalTags(ICashRegister device, GetFiscalTagsTask task, IUser cashier) => Unsupported(task);

        /// <summary>
        /// A virtual register has no extended commands.
        /// </summary>
        public IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister device)
        {
            return new SupportedCommand[0];
        }

        public AgentPostResult GetQueryInfo(ICashRegister device) => Unsupported(device);
    }
}
