using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Интерфейс для события "Сторнирование заказа" из серверной модели
	/// </summary>
	public interface IOrderStornoEvent
	{
		/// <summary>
		/// The time and the cashier of an order storno, with the authorization it was done under.
		/// </summary>
		DateTime Date { get; }

		IAuthData Auth { get; }

		IUser Cashier { get; }
	}
}
