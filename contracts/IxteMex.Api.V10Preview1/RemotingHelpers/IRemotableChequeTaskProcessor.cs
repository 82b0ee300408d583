using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in hook around the cash register's operations, as the front reaches it across the
    /// process boundary (the correction hook takes no cheque extensions, as V9's): called before cheques and corrections, and before and after reports, sessions and cash deposits and withdrawals.
    /// </summary>
    public interface IRemotableChequeTaskProcessor
    {
        bool IsPrimary { get; }

        BeforeDoChequeActionResult BeforeDoChequeAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager);

        BeforeDoChequeActionResult BeforeDoFfd11CorrectionOnPaymentOrderAction(Ffd11CorrectionTask correctionTask, ICashRegisterInfo device, IViewManager viewManager);

        void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager);

        void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);

        void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager);

        void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);

        void BeforeOpenSession(ICashRegisterInfo device, IUser cashier, IViewManager viewManager);

        void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager);

        void BeforeXReport(ICashRegisterInfo device, IUser cashier, IViewManager viewManager);

        void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager);

        void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser cashier, IViewManager viewManager);

        void AfterZReport(ICashRegisterInfo device, PostResult result, IUser cashier, IViewManager viewManager);
    }
}
