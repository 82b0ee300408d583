/*
 * Declares the operations a device wrapper must offer for a cash register, extending
 * IDeviceWrapper. Most operations take a task object describing the request, the cashier
 * performing it, and a callback that receives progress bar messages while the operation runs.
 * Results come back as CashRegisterResult or, for queries and special commands, a dedicated result
 * type. No implementation or required call order appears here.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.Devices
{
    internal interface ICashRegisterWrapper : IDeviceWrapper
    {
        /// <summary>
        /// Unlike most operations here it receives no cashier; instead the caller passes the lock
        /// token for the objects it has already locked.
        /// </summary>
        CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage);

        CashRegisterResult GetCashRegisterData();

        CashRegisterResult DoZReport(
            ICafeSession cafeSession,
            ZReportTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task);

        CashRegisterResult DoXReport(
            XReportTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        CashRegisterResult PrintText(
            PrintTextTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        CashRegisterResult DoOpenSession(
            OpenSessionTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        CashRegisterResult DoPayIn(PayInTask task, IUser cashier, Action<string> changeProgressBarMessage);

        CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Opening the drawer returns nothing, so callers learn the drawer state only through
        /// IsDrawerOpened.
        /// </summary>
        void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage);

        CashDrawerResult IsDrawerOpened();
        /// <summary>
        /// Takes the delay before the customer display goes idle as a TimeSpan.
        /// </summary>
        void CustomerDisplayIdle(TimeSpan timeToIdle);
        void CustomerDisplayText(CustomerDisplayTextTask task);

        CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage);

        DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage);

        CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier);

        QueryInfoResult GetQueryInfo();

        /// <summary>
        /// Unlike DoFfd11Correction, this correction returns no result object.
        /// </summary>
        void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage);

        FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier);

        /// <summary>
        /// The id is nullable, so a caller may pass null when it has no driver parameters id to
        /// give.
        /// </summary>
        ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId);
    }
}
