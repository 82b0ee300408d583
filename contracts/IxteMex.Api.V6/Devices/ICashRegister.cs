using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A cash register a plug-in drives for the front.
    /// </summary>
    public interface ICashRegister : IDevice
    {
        CashRegisterResult DoCheque(ChequeTask task, IViewManager viewManager);

        CashRegisterResult DoBillCheque(BillTask task, IViewManager viewManager);

        void DoCorrection(CorrectionTask task, IViewManager viewManager);

        CashRegisterResult GetCashRegisterData();

        CashRegisterStatus GetCashRegisterStatus(IReadOnlyList<CashRegisterStatusField> statusFields);

        QueryInfoResult GetQueryInfo();

        CashRegisterDriverParameters GetCashRegisterDriverParameters();

        CashRegisterResult DoOpenSession(string cashierName, string cashierTaxpayerId, IViewManager viewManager);

        CashRegisterResult DoXReport(string cashierName, string cashierTaxpayerId, IViewManager viewManager);

        CashRegisterResult DoZReport(string cashierName, string cashierTaxpayerId, bool printEklzReport, IViewManager viewManager);

        CashRegisterResult DoPayIn(decimal sum, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoPayOut(decimal sum, IUser cashier, IViewManager viewManager);

        void OpenDrawer(string cashierName, string cashierTaxpayerId, IViewManager viewManager);

        bool IsDrawerOpened();

        void PrintText(string text);

        void CustomerDisplayIdle(TimeSpan timeToIdle);

        void CustomerDisplayText(CustomerDisplayTextTask task);

        DirectIoResult DirectIo(CommandExecute command);
    }
}
