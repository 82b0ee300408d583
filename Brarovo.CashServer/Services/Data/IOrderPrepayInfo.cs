/*
 * Read-only snapshot of an order prepayment, consumed by IPaymentType.CreatePrepayTransaction. It
 * carries the session, the users involved, the order and payment type, the sum and currency, and
 * flags for a return, fiscal handling and a closed cafe session.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Информация о предоплате заказа
	/// </summary>
	public interface IOrderPrepayInfo
	{
		Guid SessionId { get; }

		int SessionNum { get; }

		IAuthData Auth { get; }

		IUser User { get; }

		DateTime Date { get; }

		IBaseOrder Order { get; }

		Guid OrderId { get; }

		IPaymentType PaymentType { get; }

		decimal PrepaySum { get; }

		bool IsReturn { get; }

		ICashDrawer ExternalCashDrawer { get; }

		CurrencyInfo CurrencyInfo { get; }

		bool IsFiscal { get; }

		bool PrepaidInClosedCafeSession { get; }
	}
}
