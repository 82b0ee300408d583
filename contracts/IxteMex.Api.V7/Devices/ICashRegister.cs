using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in cash register: cheques, bills, corrections, reports, sessions, cash in and out,
    /// the drawer, the customer display and driver commands.
    /// </summary>
    public interface ICashRegister : IDevice
    {
        CashRegisterResult DoCheque(ChequeTask task, IViewManager viewManager);

        CashRegisterResult DoBillCheque(BillTask task, IViewManager viewManager);

        void DoCorrection(CorrectionTask task, IViewManager viewManager);

        CashRegisterResult GetCashRegisterData();

        CashRegisterStatus GetCashRegisterStatus(IReadOnlyCollection<CashRegisterStatusField> statusFields);

        QueryInfoResult GetQueryInfo();

        CashRegisterDriverParameters GetCashRegisterDriverParameters();

        void DoOpenSession(IUser cashier, IViewManager viewManager);

        CashRegisterResult DoXReport(IUser cashier, IViewManager viewManager);

        CashRegisterResult DoZReport(ICafeSession cafeSession, IUser cashier, bool printCashRegisterTape, IViewManager viewManager);

        CashRegisterResult DoPayIn(decimal sum, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoPayOut(decimal sum, IUser cashier, IViewManager viewManager);

        void PrintText(string text);

        void OpenDrawer(IUser cashier, IViewManager viewManager);

        bool IsDrawerOpened();

        void CustomerDisplayIdle(TimeSpan timeToIdle);

        void CustomerDisplayText(CustomerDisplayTextTask task);

        DirectIoResult DirectIo(CommandExecute command);

        CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task);
    }
}
