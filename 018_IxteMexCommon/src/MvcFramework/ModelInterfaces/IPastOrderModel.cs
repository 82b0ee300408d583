using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель закрытого заказа</summary>
	public interface IPastOrderModel : IClosedOrderBaseModel
	{
		/// <summary>Возвращает PastOrder</summary>
		PastOrder PastOrder { get; }

		/// <summary>Возвращает PastOrderDto</summary>
		PastOrderDto PastOrderDto { get; }

		/// <summary>Возвращает Кассира</summary>
		IUser Cashier { get; }

		/// <summary>Возвращает имя ответственного</summary>
		string WaiterName { get; }

		/// <summary>Возвращает список блюд закрытого заказа </summary>
		IReadOnlyCollection<IPastOrderItemModel> Items { get; }

		/// <summary>Возвращает список платежей закрытого заказа</summary>
		IReadOnlyCollection<IPastOrderPaymentModel> Payments { get; }

		/// <summary>Возвращает список пожертвований закрытого заказа</summary>
		IReadOnlyCollection<IPastOrderPaymentModel> Donations { get; }

		/// <summary>Время открытия смены</summary>
		DateTime CafeSessionOpenTime { get; }

		/// <summary>Номер смены</summary>
		int CafeSessionNumber { get; }

		/// <summary>Номер точки</summary>
		int CashRegisterNumber { get; }

		/// <summary>Секция доставки</summary>
		IRestaurantSection RestaurantSection { get; }

		/// <summary>Возвращает сдачу закрытого заказа</summary>
		decimal Change { get; }

		/// <summary>Возвращает предоплату закрытого заказа</summary>
		decimal PrepaySum { get; }
	}
}
