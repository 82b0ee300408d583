using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
    /// <summary>
    /// A cheque task processor told of pay-ins and pay-outs before they happen.
    /// </summary>
    public interface IReadonlyChequeTaskProcessor : IChequeTaskProcessor
    {
        void BeforePayIn(ICashRegisterInfo cashRegister, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager);

        void BeforePayOut(ICashRegisterInfo cashRegister, decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager);
    }
}
