/*
 * Defines a list of waiter debts that can be refreshed through Update, alongside pay-in and
 * pay-out types.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterDebtModel : IDisposable
	{
		void Update();

		IReadOnlyObservableCollection<IWaiterDebtItemModel> Debts { get; }

		IPayInOutType PayInType { get; }

		IPayInOutType PayOutType { get; }
	}
}
