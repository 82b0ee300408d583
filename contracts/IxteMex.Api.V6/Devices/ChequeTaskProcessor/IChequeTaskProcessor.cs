using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
    /// <summary>
    /// A plug-in that watches and extends the cheques a cash register prints.
    /// </summary>
    public interface IChequeTaskProcessor
    {
        CashRegisterChequeExtensions BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo cashRegister, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager);

        void AfterDoCheckAction(ChequeTask chequeTask, CashRegisterResult result, ICashRegisterInfo cashRegister, IViewManager viewManager);

        void BeforeZReport(ICashRegisterInfo cashRegister, decimal cashRest, IUser cashier, IViewManager viewManager);

        void AfterZReport(ICashRegisterInfo cashRegister, CashRegisterResult result, IUser cashier, IViewManager viewManager);

        void BeforeXReport(ICashRegisterInfo cashRegister, IUser cashier, IViewManager viewManager);

        void AfterXReport(ICashRegisterInfo cashRegister, CashRegisterResult result, IViewManager viewManager);

        void AfterPayIn(ICashRegisterInfo cashRegister, decimal sum, CashRegisterResult result, IViewManager viewManager);

        void AfterPayOut(ICashRegisterInfo cashRegister, decimal sum, CashRegisterResult result, IViewManager viewManager);
    }
}
