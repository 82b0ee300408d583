using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Простая реализация сервисной позиции заказа.
	/// </summary>
	[DataClass("SimpleServiceOrderItem")]
	public class SimpleServiceOrderItem : ServiceOrderItem
	{

		/// <summary>Конструктор для RPC</summary>
		protected SimpleServiceOrderItem() // for rpc
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		/// <param name="dish">Программный блюдо</param>
		/// <param name="amount">Сумма</param>
		/// <param name="fixedPrice">Фиксированная цена</param>
		/// <param name="delMethod">Удаления метод</param>
		/// <param name="removalType">Тип уничтожения</param>
		/// <param name="status">Статус</param>
		/// <param name="cookingCourse">Приготовление блюд</param>
		/// <param name="delivered">Доставлен</param>
		/// <param name="printed">Распечатано</param>
		/// <param name="cookingStartTime">Приготовление время начала</param>
		/// <param name="guest">Гость</param>
		/// <param name="price">Цена</param>
		public SimpleServiceOrderItem(Guid id, Product dish, decimal? amount, decimal? fixedPrice,
			OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status,
			CookingCourse cookingCourse, bool delivered, bool printed, DateTime? cookingStartTime,
			OrderGuest guest, decimal? price)
			: base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price)
		{
		}


		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		public SimpleServiceOrderItem(Guid id)
			: base(id)
		{
		}
	}
}
