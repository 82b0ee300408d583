using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.RemotingHelpers
{
    public abstract class RemotableCashRegister : MarshalByRefObject
    {
        public abstract object DoCheque(ChequeTask apiTask, object viewManager);

        public abstract object GetCashRegisterData();

        public abstract object DoZReport(ICafeSession cafeSession, ZReportTask task, object cashier, object viewManager);

        public abstract object GetCashRegisterStatus(GetCashRegisterStatusTask task);

        public abstract object DoXReport(XReportTask task, object cashier, object viewManager);

        public abstract object PrintText(PrintTextTask task, object cashier);

        public abstract object DoOpenSession(OpenSessionTask task, object cashier, object viewManager);

        public abstract object DoPayIn(PayInTask task, object cashier, object viewManager);

        public abstract object DoPayOut(PayOutTask task, object cashier, object viewManager);

        public abstract object OpenDrawer(object cashier, object viewManager);

        public abstract object IsDrawerOpened();

        public abstract object CustomerDisplayIdle(TimeSpan timeToIdle);

        public abstract object CustomerDisplayText(object apiTask);

        public abstract object DoBillCheque(BillTask apiTask, object viewManager);

        public abstract object GetQueryInfo();

        public abstract bool IsFfdInterfaceSuppored();

        public abstract void DoFfd10Correction(Ffd10CorrectionTask apiTask, object cashier, object viewManager);

        public abstract void DoFfd11Correction(object apiTask, object cashier, object viewManager);

        public abstract object DirectIo(DirectIoTask task, object cashier);

        public abstract object CheckFfd12Marking(object task, object cashier);

        public abstract object GetCashRegisterDriverParameters();

        public abstract bool IsAutoSearchCashRegister();

        public abstract object SearchSettings(object apiTask);

        public abstract object ConfigureSettings(object apiTask);

        public abstract object GetDocumentFiscalTags(GetFiscalTagsTask task, object cashier);
    }
}
