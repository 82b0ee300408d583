/*
 * Read-only view of a cash pay-in or pay-out event: the auth and users involved, source and target
 * accounts, the sum and transaction type, its IPayInOutType, the register and drawer, and flags
 * for change pay-ins and waiter debt.
 */
using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Интерфейс для события "Внесение/Изъятие" из серверной модели
	/// </summary>
	public interface IPayInOutEvent : IBrarovoEvent
	{
		IAuthData Auth { get; }

		string Comment { get; }

		UserActionEventType EventType { get; }

		/// <summary>
		/// SessionId, SessionNum and OrderId are nullable, so an event need not be tied to a
		/// session or an order.
		/// </summary>
		Guid? SessionId { get; }

		int? SessionNum { get; }

		IAccount Account { get; }

		IAccount AccountTo { get; }

		IUser Cashier { get; }

		IUser Counteragent { get; }

		decimal PaymentSum { get; }

		TransactionType Type { get; }

		IPayInOutType PayInOutType { get; }

		ICashRegister CashRegister { get; }

		ICashDrawer ExternalCashDrawer { get; }

		bool IsChangePayIn { get; }

		ICashFlowCategory CashFlowCategory { get; }

		bool IsWaiterDebt { get; }

		Guid? OrderId { get; }

		string Name { get; }
	}
}
