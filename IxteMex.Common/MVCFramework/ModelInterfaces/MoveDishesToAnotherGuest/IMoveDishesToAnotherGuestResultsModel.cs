using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Результаты для модели <see cref="IMoveDishesToAnotherGuestModel"/>
	/// </summary>
	public interface IMoveDishesToAnotherGuestResultsModel
	{
		/// <summary>
		/// Заказ
		/// </summary>
		IBaseOrderEntity Order { get; }

		/// <summary>
		/// Гости
		/// </summary>
		IReadOnlyCollection<Guid> Guests { get; }

		/// <summary>
		/// Выставить счета гостям
		/// </summary>
		bool BillGuests { get; }
	}
}
