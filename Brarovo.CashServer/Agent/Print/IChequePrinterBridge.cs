/*
 * Declares the commands a caller can send to a fiscal cash register: cheques and bills, X and Z
 * reports, session opening, pay-ins and pay-outs, Ffd10 and Ffd11 corrections, Ffd12 marking
 * checks, status, settings and fiscal-tag queries, and drawer and customer-display control. Most
 * methods take the target ICashRegister and return an AgentPostResult. Longer operations also take
 * an Action<string> that receives progress-bar text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;
using Brarovo.CashServer.Services.Data.LockInfo;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;


namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Основной интерфейс для отправки команд (для работы со счетом/открытия ящика)
    /// в рамках единого интерфейса для вызова Front.Agent.
    /// </summary>
    public interface IChequePrinterBridge
    {
        /// <summary>
        /// Besides the task, this receives receipt extensions, extra info, the order's prices and
        /// taxes, and an ILockedObjectsToken.
        /// </summary>
        AgentPostResult DoCheque(ICashRegister device, ChequeTask chequeTask,
            CashRegisterChequeExtensions chequeExtensions, ChequeAdditionalInfo chequeAdditionalInfo,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage);

        AgentPostResult GetCashRegisterData(ICashRegister device);

        /// <summary>
        /// This Z report is addressed by cafe session rather than by device; the overload below
        /// takes the register directly.
        /// </summary>
        AgentPostResult DoZReport(ICafeSession cafeSession, ZReportTask task, XElement zReportMarkup,
            IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoZReport(ICashRegister device, ZReportTask task, XElement zReportMarkup, IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// skipAutorun goes along with the status query, and this is the only method here with that
        /// switch.
        /// </summary>
        AgentPostResult GetCashRegisterStatus(ICashRegister device, GetCashRegisterStatusTask task, bool skipAutorun);

        /// <summary>
        /// X and Z reports both take the report markup as an XElement, along with the cashier who
        /// runs them.
        /// </summary>
        AgentPostResult DoXReport(ICashRegister device, XReportTask task, XElement xReportMarkup, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoOpenSession(ICashRegister device, OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoPayIn(ICashRegister device, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoPayOut(ICashRegister device, PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Drawer calls take the register and the drawer together and return no AgentPostResult:
        /// OpenDrawer is void and IsDrawerOpened is a plain bool.
        /// </summary>
        void OpenDrawer(ICashRegister device, ICashDrawer cashDrawer, Action<string> changeProgressBarMessage);

        bool IsDrawerOpened(ICashRegister device, ICashDrawer cashDrawer);

        /// <summary>
        /// Customer-display calls return nothing, so the caller gets no result object for them.
        /// </summary>
        void CustomerDisplayIdle(ICashRegister device, CustomerDisplayIdleTask task);

        void CustomerDisplayText(ICashRegister device, CustomerDisplayTextTask task);

        bool IsCashRegisterTapeSupported(ICashRegister device);

        /// <summary>
        /// A bill is printed from a BillTask and takes no cashier argument.
        /// </summary>
        AgentPostResult DoBillCheque(ICashRegister device, BillTask billTask, Action<string> changeProgressBarMessage);

        AgentPostResult DirectIo(ICashRegister device, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Settings autosearch, settings configuration and Ffd12 marking checks take a cashier but
        /// no progress callback.
        /// </summary>
        AgentPostResult AutosearchSettings(ICashRegister device, AutosearchDeviceSettingsTask task, IUser cashier);

        AgentPostResult ConfigureSettings(ICashRegister device, ConfigureDeviceSettingsTask task, IUser cashier);

        AgentPostResult CheckFfd12Marking(ICashRegister device, CheckFfd12MarkingTask task, IUser cashier);

        /// <summary>
        /// Ffd10 and Ffd11 corrections have separate methods and task types, and each takes a
        /// progress callback.
        /// </summary>
        AgentPostResult DoFfd10Correction(ICashRegister device, Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);
        
        AgentPostResult DoFfd11Correction(ICashRegister device, Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult GetDocumentFiscalTags(ICashRegister device, GetFiscalTagsTask task, IUser cashier);
        
        /// <summary>
        /// Returns the extended command set as a read-only collection rather than an
        /// AgentPostResult.
        /// </summary>
        IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister device);

        AgentPostResult GetQueryInfo(ICashRegister device);
    }
}
