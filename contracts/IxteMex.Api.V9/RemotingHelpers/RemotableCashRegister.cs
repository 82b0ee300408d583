using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in cash register; the front calls it across the remoting boundary.
    /// </summary>
    public abstract class RemotableCashRegister : MarshalByRefObject, IxteMex.Api.Devices.IDevice
    {
        // The device calls every plug-in device answers (IDevice, V10's).
        public abstract string DeviceName { get; }

        public abstract DeviceInfo GetDeviceInfo();

        public abstract void Setup(DeviceSettings settings);

        public abstract void Start();

        public abstract void Stop();

        public abstract void RemoveDevice();

        public abstract CashRegisterResult DoCheque(ChequeTask task, IViewManager viewManager);

        public abstract CashRegisterResult GetCashRegisterData();

        public abstract CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task);

        public abstract CashRegisterResult DoXReport(XReportTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterResult PrintText(PrintTextTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterResult DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, IViewManager viewManager);

        public abstract void OpenDrawer(IUser cashier, IViewManager viewManager);

        public abstract bool IsDrawerOpened();

        public abstract void CustomerDisplayIdle(TimeSpan timeToIdle);

        public abstract void CustomerDisplayText(CustomerDisplayTextTask task);

        public abstract CashRegisterResult DoBillCheque(BillTask task, IViewManager viewManager);

        public abstract QueryInfoResult GetQueryInfo();

        public abstract bool IsFfdInterfaceSuppored();

        public abstract void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, IViewManager viewManager);

        public abstract CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, IViewManager viewManager);

        public abstract DirectIoResult DirectIo(DirectIoTask task, IUser cashier, IViewManager viewManager);

        public abstract CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier);

        public abstract CashRegisterDriverParameters GetCashRegisterDriverParameters();

        public abstract bool IsAutoSearchCashRegister();

        public abstract AutosearchDeviceSettingsResult SearchSettings(AutosearchDeviceSettingsTask task);

        public abstract ConfigureDeviceSettingsResult ConfigureSettings(ConfigureDeviceSettingsTask task);

        public abstract FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier);
    }
}
