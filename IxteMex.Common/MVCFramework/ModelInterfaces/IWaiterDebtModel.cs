/*
 * Waiter debts: each item pairs a waiter, a cash register and a debt. Update refreshes the
 * observable list, with pay-in and pay-out types alongside.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWaiterDebtItemModel
    {
        IUser Waiter { get; }
        ICashRegister CashRegister { get; }
        decimal Debt { get; }
    }

    public interface IWaiterDebtModel
    {
        void Update();
        IReadOnlyObservableCollection<IWaiterDebtItemModel> Debts { get; }
        IPayInOutType PayInType { get; }
        IPayInOutType PayOutType { get; }
    }
}
