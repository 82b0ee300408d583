using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Devices;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in cash register as the front reaches it across the process boundary: cheques,
    /// reports, sessions, cash in and out, the drawer, the customer display, FFD corrections and
    /// settings search.
    /// </summary>
    public interface IRemotableCashRegister : IDevice
    {
        CashRegisterResult DoCheque(ChequeTask task, IViewManager viewManager);
        CashRegisterResult DoBillCheque(BillTask task, IViewManager viewManager);
        CashRegisterResult GetCashRegisterData();
        CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task);
        QueryInfoResult GetQueryInfo();
        CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult DoXReport(XReportTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult PrintText(PrintTextTask task, IUser cashier, IViewManager viewManager);
        void OpenDrawer(IUser cashier, IViewManager viewManager);
        bool IsDrawerOpened();
        void CustomerDisplayIdle(TimeSpan timeToIdle);
        void CustomerDisplayText(CustomerDisplayTextTask task);
        bool IsFfdInterfaceSuppored();
        void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, IViewManager viewManager);
        CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, IViewManager viewManager);
        CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier);
        FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier);
        DirectIoResult DirectIo(DirectIoTask task, IUser cashier, IViewManager viewManager);
        bool IsAutoSearchCashRegister();
        AutosearchDeviceSettingsResult SearchSettings(AutosearchDeviceSettingsTask task);
        ConfigureDeviceSettingsResult ConfigureSettings(ConfigureDeviceSettingsTask task);
        CashRegisterDriverParameters GetCashRegisterDriverParameters();
    }
}
