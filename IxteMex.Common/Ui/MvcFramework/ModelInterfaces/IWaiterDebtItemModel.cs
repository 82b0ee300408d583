/*
 * Defines one waiter debt: the waiter, the cash register and the amount.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterDebtItemModel
	{
		IUser Waiter { get; }

		ICashRegister CashRegister { get; }

		decimal Debt { get; }
	}
}
