using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    public abstract class RemotableCashRegister : MarshalByRefObject
    {
        public abstract object DoCheque(ChequeTask apiTask, IViewManager viewManager);

        public abstract object GetCashRegisterData();

        public abstract object DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager);

        public abstract object GetCashRegisterStatus(GetCashRegisterStatusTask task);

        public abstract object DoXReport(XReportTask task, IUser cashier, IViewManager viewManager);

        public abstract object PrintText(PrintTextTask task, IUser cashier);

        public abstract object DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager);

        public abstract object DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager);

        public abstract object DoPayOut(PayOutTask task, IUser cashier, IViewManager viewManager);

        public abstract object OpenDrawer(IUser cashier, IViewManager viewManager);

        public abstract object IsDrawerOpened();

        public abstract object CustomerDisplayIdle(TimeSpan timeToIdle);

        public abstract object CustomerDisplayText(object apiTask);

        public abstract object DoBillCheque(BillTask apiTask, IViewManager viewManager);

        public abstract object GetQueryInfo();

        public abstract bool IsFfdInterfaceSuppored();

        public abstract void DoFfd10Correction(Ffd10CorrectionTask apiTask, IUser cashier, IViewManager viewManager);

        public abstract void DoFfd11Correction(object apiTask, IUser cashier, IViewManager viewManager);

        public abstract object DirectIo(DirectIoTask task, IUser cashier);

        public abstract object CheckFfd12Marking(object task, IUser cashier);

        public abstract object GetCashRegisterDriverParameters();

        public abstract bool IsAutoSearchCashRegister();

        public abstract object SearchSettings(object apiTask);

        public abstract object ConfigureSettings(object apiTask);

        public abstract object GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier);
    }
}
