using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Элемент блюда
	/// </summary>
	public interface IDishItem : IDishListItem
	{
		/// <summary>
		/// Блюдо
		/// </summary>
		IDishEntry DishEntry { get; }

		/// <summary>
		/// Можно разделить
		/// </summary>
		bool CanSplit { get; }

		/// <summary>
		/// Дробное количество запрещено
		/// </summary>
		bool FractionAmountForbidden { get; }

		/// <summary>
		/// Разделено из
		/// </summary>
		IDishItem SplittedFrom { get; }

		/// <summary>
		/// Обновить
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="prices">Цены заказа</param>
		/// <param name="discounts">Скидки</param>
		/// <param name="now">Текущее время</param>
		void Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now);

		/// <summary>
		/// Разделить
		/// </summary>
		/// <param name="amountToSplit">Количество для разделения</param>
		/// <returns>Элемент блюда</returns>
		IDishItem Split(decimal amountToSplit);

		/// <summary>
		/// Обьединить
		/// </summary>
		/// <param name="item">Элемент блюда</param>
		void Merge(IDishItem item);
	}
}
