/*
 * Declares the cash server's device layer, which sends tasks to cash registers, scales, customer
 * displays and other agent devices. Nearly every executing command returns an AgentPostResult, and
 * PrintText is the only one returned as a Task. Cash register operations are bracketed by paired
 * hooks: a Before hook that runs ahead of the command and an After hook that receives the
 * command's AgentPostResult. The hooks take the same device and progress-message callback as the
 * command. The interface also covers document formatting, managing the device list with its change
 * event, and checking and verifying product identification codes for orders and modifiers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Orders;

using AgentPostResult = Brarovo.Data.AgentPostResult;
using ChequeTask = Brarovo.Data.ChequeTask;
using DocumentType = Brarovo.Data.DocumentType;
using SendPluTask = Brarovo.Data.SendPluTask;
using System.Xml.Linq;
using Brarovo.Data;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    public interface IDevicesService
    {
        #region Комманды выполняемые до отправки задания устройству

        /// <summary>
        /// Returns a bool, unlike most other Before hooks, which return void. It receives the
        /// cheque task together with the register's cheque extensions.
        /// </summary>
        bool BeforeDoChequeAction(
            ChequeTask chequeTask,
            ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage);

        bool BeforeDoFfd11CorrectionAction(
            Ffd11CorrectionTask correctionTask,
            ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage);

        void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage);
        /// <summary>
        /// Returns a decimal and takes both the cash sum and the requested sum, so the amount
        /// actually paid out can differ from the one requested.
        /// </summary>
        decimal BeforePayOut(
            ICashRegister device,
            decimal cashSum,
            decimal sum,
            bool isCloseSession,
            IUser cashier,
            Action<string> changeProgressBarMessage);
        /// <summary>
        /// The sum is passed by ref, so the hook may change the amount that is later paid in.
        /// </summary>
        void BeforePayIn(
            ICashRegister device,
            ref decimal sum,
            bool isCloseSession,
            IUser cashier,
            Action<string> changeProgressBarMessage);
        /// <summary>
        /// Receives the cash rest before the Z report.
        /// </summary>
        void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage);
        void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage);

        #endregion

        #region Комманды выполняемые после получения ответа от исполнительного устройства об исполнении задания

        /// <summary>
        /// Gets the device result and a locked-objects token, so follow-up work on the cheque can
        /// run under the caller's locks.
        /// </summary>
        void AfterDoChequeAction(
            ChequeTask chequeTask,
            AgentPostResult result,
            ICashRegister device,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage);
        
        void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage);
        void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage);
        void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage);
        void AfterDoFfd11CorrectionAction(
            Ffd11CorrectionTask correctionTask,
            AgentPostResult result,
            ICashRegister device,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage);

        void AfterZReport(
            ICashRegister device,
            AgentPostResult result,
            IUser authUser,
            Action<string> changeProgressBarMessage);
        void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage);

        #endregion

        /// <summary>
        /// Reports whether any cheque task processors are present.
        /// </summary>
        bool HasChequeTaskProcessors();

        #region Исполнительные комманды

        /// <summary>
        /// Each command in this region targets a device by its Guid, except the first DoZReport
        /// overload, which takes an ICafeSession.
        /// </summary>
        AgentPostResult MeasureWeight(Guid deviceId);

        AgentPostResult ClearPlu(Guid deviceId);

        AgentPostResult SendPlu(Guid deviceId, SendPluTask task);

        /// <summary>
        /// Unlike the other executing commands, the cheque command takes a locked-objects token but
        /// no cashier.
        /// </summary>
        AgentPostResult DoCheque(
            Guid deviceId,
            ChequeTask chequeTask,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage);

        AgentPostResult GetCashRegisterData(Guid deviceId);

        AgentPostResult DoZReport(
            ICafeSession cafeSession,
            ZReportTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// Marked Obsolete. The attribute text points cash devices to the ICafeSession overload
        /// above, so that the device can learn about the active cash session.
        /// </summary>
        [Obsolete("Для кассовых устройств используйте перегрузку DoZReport(ICafeSession ...), чтобы кассовое устройство могло узнать об активной кассовой сессии.")]
        AgentPostResult DoZReport(Guid deviceId, ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// skipAutorun is passed along with the status task.
        /// </summary>
        AgentPostResult GetCashRegisterStatus(Guid deviceId, GetCashRegisterStatusTask task, bool skipAutorun);

        AgentPostResult DoXReport(Guid deviceId, XReportTask task, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// The only executing command that returns a Task of AgentPostResult instead of the result
        /// itself.
        /// </summary>
        Task<AgentPostResult> PrintText(Guid deviceId, PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoOpenSession(Guid deviceId, OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoPayIn(Guid deviceId, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoPayOut(Guid deviceId, PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult OpenDrawer(Guid deviceId, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult IsDrawerOpened(Guid deviceId);

        /// <summary>
        /// Takes the time span after which the customer display goes idle.
        /// </summary>
        AgentPostResult CustomerDisplayIdle(Guid deviceId, TimeSpan timeToIdle);

		AgentPostResult CustomerDisplayText(Guid deviceId, CustomerDisplayTextTask task);

        AgentPostResult DoBillCheque(Guid deviceId, BillTask task, Action<string> changeProgressBarMessage);

        AgentPostResult DirectIo(Guid deviceId, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult AutosearchSettings(Guid deviceId, AutosearchDeviceSettingsTask task, IUser cashier);

        AgentPostResult ConfigureSettings(Guid deviceId, ConfigureDeviceSettingsTask task, IUser cashier);

        AgentPostResult CheckFfd12Marking(Guid deviceId, CheckFfd12MarkingTask task, IUser cashier);

        AgentPostResult GetQueryInfo(Guid deviceId);

        AgentPostResult DoFfd10Correction(Guid deviceId, Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult DoFfd11Correction(Guid deviceId, Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        AgentPostResult GetDocumentFiscalTags(Guid deviceId, GetFiscalTagsTask task, IUser cashier);
        #endregion

        #region Документы

        /// <summary>
        /// The three document members take a device and an XElement. BeforePrintDocument yields
        /// TextDocumentExtensions, while the formatting pair returns a possibly different XElement.
        /// </summary>
        TextDocumentExtensions BeforePrintDocument(IAgentDevice device, XElement document);

        XElement BeforeFormatDocument(IAgentDevice device, XElement document);

        XElement AfterFormatDocument(IAgentDevice device, XElement document);

        #endregion

        #region Устройства
        IReadOnlyCollection<AgentDeviceInfo> GetDevicesInfos();

        AgentPostResult Add(IAgentDevice device);

        AgentPostResult Remove(Guid deviceId);

        /// <summary>
        /// allowExceptions defaults to false for both Start and Stop.
        /// </summary>
        AgentPostResult Start(Guid deviceId, bool allowExceptions = false);

        AgentPostResult Stop(Guid deviceId, bool allowExceptions = false);

        AgentPostResult Setup(IAgentDevice device);

        /// <summary>
        /// Returns a nullable bool, so there are three possible answers: true, false or no value.
        /// </summary>
        bool? GetIsAgentDevice(Guid deviceId);

        void SetIsAgentDevice(Guid deviceId, bool isAgent);

        /// <summary>
        /// A plain EventHandler event with no device-specific arguments.
        /// </summary>
        event EventHandler DevicesChanged;
        #endregion

        #region Кодировка идентификационных кодов товаров для ФФД 3.1

        /// <summary>
        /// Takes the raw code string and an isDeleteMark flag. The overload below handles a
        /// modifier item, which is identified together with its parent order item.
        /// </summary>
        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IProductOrderItem orderItem, string code, bool isDeleteMark);

        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, string code, bool isDeleteMark);

        /// <summary>
        /// Verifies an OrderItemIdentifierCode instead of a raw string, and has the same order-item
        /// and modifier overloads as the support check.
        /// </summary>
        CodeVerificationResult VerifyIdentifierCode(
            IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code);

        CodeVerificationResult VerifyIdentifierCode(
            IBaseOrderEntity order,
            IChoiceBindingEntry modifierItem,
            IProductOrderItem parentOrderItem,
            OrderItemIdentifierCode code);

        /// <summary>
        /// Reports whether any identifier code handlers are present.
        /// </summary>
        bool HasIdentifierCodeHandlers();

        #endregion
    }
}
