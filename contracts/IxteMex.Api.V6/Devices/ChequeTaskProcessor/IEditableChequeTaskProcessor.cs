using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
    /// <summary>
    /// A cheque task processor that may change the pay-out sum when the session closes.
    /// </summary>
    public interface IEditableChequeTaskProcessor : IChequeTaskProcessor
    {
        void BeforePayIn(ICashRegisterInfo cashRegister, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager);

        void BeforePayOut(ICashRegisterInfo cashRegister, decimal sumToPayOut, IUser cashier, IViewManager viewManager);

        void BeforePayOutSessionClosed(ICashRegisterInfo cashRegister, decimal availableSum, ref decimal sumToPayOut, IUser cashier, IViewManager viewManager);
    }
}
