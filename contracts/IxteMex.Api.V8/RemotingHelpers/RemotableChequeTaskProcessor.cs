using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// The cheque task processor a plug-in registers, as the front reaches it across the process
    /// boundary; it stands for the interface it implements.
    /// </summary>
    public abstract class RemotableChequeTaskProcessor : MarshalByRefObject, IRemotableChequeTaskProcessor
    {
        public abstract bool IsPrimary { get; }

        public abstract BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager);

        public abstract void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager);

        public abstract void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager);

        public abstract void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);

        public abstract void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager);

        public abstract void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);

        public abstract void BeforeOpenSession(ICashRegisterInfo device, IUser cashier, IViewManager viewManager);

        public abstract void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager);

        public abstract void BeforeXReport(ICashRegisterInfo device, IUser cashier, IViewManager viewManager);

        public abstract void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager);

        public abstract void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser cashier, IViewManager viewManager);

        public abstract void AfterZReport(ICashRegisterInfo device, PostResult result, IUser cashier, IViewManager viewManager);
    }
}
