using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Элемент блюда
	/// </summary>
	public interface IDishListItem
	{
		/// <summary>
		/// Идентификатор блюда
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Выбран
		/// </summary>
		bool IsSelected { get; set; }

		/// <summary>
		/// Элемент верхнего уровня
		/// </summary>
		bool IsTopLevel { get; }

		/// <summary>
		/// Компонент комбо
		/// </summary>
		bool IsComboPart { get; }

		/// <summary>
		/// Содержит скидки
		/// </summary>
		bool HasDiscounts { get; }

		/// <summary>
		/// Компоненты
		/// </summary>
		IReadOnlyCollection<IDishListItem> Components { get; }

		/// <summary>
		/// Кол-во
		/// </summary>
		decimal Amount { get; }

		/// <summary>
		/// Простое имя
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Цена
		/// </summary>
		decimal Price { get; }
	}
}
