/*
 * Defines the two steps for unbinding a cash drawer, Recalculate and PayOut. It holds the drawer
 * holder, waiter, session, a numpad for each step and the payout mode.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public enum UnbindCashDrawerStep
	{
		Recalculate,
		PayOut
	}

	public interface IUnbindCashDrawerModel : IDisposable
	{
		ICashDrawerHolder CashDrawerHolder { get; }

		IUser SelectedWaiter { get; }

		string WaiterNames { get; }

		ICafeSession CafeSession { get; }

		IMoneyValueInputModel RecalculateNumpadState { get; }

		IMoneyValueInputModel PayOutNumpadState { get; }

		PayOutMode PayOutMode { get; }

		UnbindCashDrawerStep CurrentStep { get; set; }
	}
}
