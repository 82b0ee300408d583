using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Гость
	/// </summary>
	public interface IGuestItem : IDisposable
	{
		/// <summary>
		/// Название
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Левый выбран
		/// </summary>
		bool IsLeftSelected { get; set; }

		/// <summary>
		/// Правый выбран
		/// </summary>
		bool IsRightSelected { get; set; }

		/// <summary>
		/// Выделенные блюда
		/// </summary>
		IReadOnlyCollection<IDishItem> SelectedItems { get; }

		/// <summary>
		/// Общая цена
		/// </summary>
		decimal TotalCost { get; }

		/// <summary>
		/// Идентификатор гостя
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Доступные элементы
		/// </summary>
		ObservableCollectionEx<IDishListItem> AvaliableItems { get; }

		/// <summary>
		/// Выбрать все
		/// </summary>
		void SelectAll();

		/// <summary>
		/// Снять выделение
		/// </summary>
		void UnselectAll();

		/// <summary>
		/// Обновить цены
		/// </summary>
		/// <param name="baseOrder">Заказ</param>
		/// <param name="prices">Цены</param>
		/// <param name="now">Дата</param>
		void UpdatePrices(IBaseOrderEntity baseOrder, IOrderPrices prices, DateTime now);

		/// <summary>
		/// Добавить элемент блюда
		/// </summary>
		/// <param name="itemToAdd">Добавление</param>
		/// <param name="canMerge">Можно обьединить</param>
		void AddDishItem(IDishItem itemToAdd, bool canMerge);

		/// <summary>
		/// Добавить элементы блюда
		/// </summary>
		/// <param name="itemsToAdd">Добавление</param>
		void AddDishItems(IReadOnlyCollection<IDishItem> itemsToAdd);

		/// <summary>
		/// Удалить элемент блюда
		/// </summary>
		/// <param name="itemToRemove">Удаление</param>
		/// <param name="amount">Кол-во</param>
		IDishItem RemoveDishItem(IDishItem itemToRemove, decimal amount);

		/// <summary>
		/// Удалить элементы блюда
		/// </summary>
		/// <param name="items">Удаление</param>
		/// <param name="amount">Кол-во</param>
		IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> items, decimal amount);

		/// <summary>
		/// Удалить элементы блюда
		/// </summary>
		/// <param name="items">Удаление</param>
		IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> items);
	}
}
