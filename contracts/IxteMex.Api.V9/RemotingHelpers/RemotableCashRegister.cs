using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.RemotingHelpers
{
    public abstract class RemotableCashRegister : MarshalByRefObject
    {
        public abstract object DoCheque(object arg0, object arg1);

        public abstract object GetCashRegisterData();

        public abstract object DoZReport(ICafeSession arg0, ZReportTask arg1, object arg2, object arg3);

        public abstract object GetCashRegisterStatus(GetCashRegisterStatusTask arg0);

        public abstract object DoXReport(XReportTask arg0, object arg1, object arg2);

        public abstract object PrintText(PrintTextTask arg0, object arg1);

        public abstract object DoOpenSession(OpenSessionTask arg0, object arg1, object arg2);

        public abstract object DoPayIn(PayInTask arg0, object arg1, object arg2);

        public abstract object DoPayOut(PayOutTask arg0, object arg1, object arg2);

        public abstract object OpenDrawer(object arg0, object arg1);

        public abstract object IsDrawerOpened();

        public abstract object CustomerDisplayIdle(TimeSpan arg0);

        public abstract object CustomerDisplayText(object arg0);

        public abstract object DoBillCheque(BillTask arg0, object arg1);

        public abstract object GetQueryInfo();

        public abstract bool IsFfdInterfaceSuppored();

        public abstract void DoFfd10Correction(Ffd10CorrectionTask arg0, object arg1, object arg2);

        public abstract void DoFfd11Correction(object arg0, object arg1, object arg2);

        public abstract object DirectIo(object arg0, object arg1);

        public abstract object CheckFfd12Marking(object arg0, object arg1);

        public abstract object GetCashRegisterDriverParameters();

        public abstract bool IsAutoSearchCashRegister();

        public abstract object SearchSettings(object arg0);

        public abstract object ConfigureSettings(object arg0);

        public abstract object GetDocumentFiscalTags(GetFiscalTagsTask arg0, object arg1);
    }
}
