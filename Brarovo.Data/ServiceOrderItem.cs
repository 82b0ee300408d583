using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

	/// <summary>
	/// Сервисный заказ - услуга.
	/// Например: подача, мороженное для детей - выдавается официантом бесплатно, 
	/// но услуга может стоить денег.
	/// </summary>
	[DataClass("ServiceOrderItem")]
	public abstract class ServiceOrderItem : OrderItem
	{

		/// <summary>Конструктор для RPC</summary>
		protected ServiceOrderItem() //Конструктор для RPC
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
		protected ServiceOrderItem(Guid id, Product dish, decimal? amount,
			decimal? fixedPrice, OrderDeletionMethod delMethod, RemovalType removalType,
			OrderItemStatus status, CookingCourse cookingCourse, bool delivered, bool printed, DateTime? cookingStartTime,
			OrderGuest guest, decimal? price)
			: base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed,
			cookingStartTime, guest)
		{
			// Price is nullable and is stored apart from the amount and fixed price passed to the
			// base class; null means no price was given.
			this.price = price;
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		protected ServiceOrderItem(Guid id)
			: base(id)
		{
		}


		/// <summary>
		/// Цена
		/// </summary>
		public decimal? Price
		{
			get { return price; }
			set { price = value; }
		}

		/// <summary>
		/// Only the full constructor sets this; the id-only constructor leaves it null.
		/// </summary>
		private decimal? price;

	}
}
