using System;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Модель для перемещения блюд к другому гостю
	/// </summary>
	public interface IMoveDishesToAnotherGuestModel : IDisposable
	{
		/// <summary>
		/// Левая сторона
		/// </summary>
		IGuestItem LeftGuest { get; set; }

		/// <summary>
		/// Правая сторона
		/// </summary>
		IGuestItem RightGuest { get; set; }

		/// <summary>
		/// Можно перенести на правую сторону
		/// </summary>
		bool CanMoveToRightGuest { get; }

		/// <summary>
		/// Можно перенести на левую сторону
		/// </summary>
		bool CanMoveToLeftGuest { get; }

		/// <summary>
		/// Можно перенести все на левую сторону
		/// </summary>
		bool CanMoveAllToLeft { get; }

		/// <summary>
		/// Можно перенести все на правую сторону
		/// </summary>
		bool CanMoveAllToRight { get; }

		/// <summary>
		/// Можно перенести по одному
		/// </summary>
		bool CanMoveByOne { get; }

		/// <summary>
		/// Можно перенести несколько
		/// </summary>
		bool CanMoveMultiple { get; }

		/// <summary>
		/// Можно разделить на равные доли
		/// </summary>
		bool CanSplitIntoEqualParts { get; }

		/// <summary>
		/// Можно разделить
		/// </summary>
		bool CanSplit { get; }

		/// <summary>
		/// Можно перенести в новый заказ
		/// </summary>
		bool CanMoveGuestToNewOrder { get; }

		/// <summary>
		/// Можно добавить гостя
		/// </summary>
		bool CanAddGuest { get; }

		/// <summary>
		/// Можно удалить гостя
		/// </summary>
		bool CanRemoveGuest { get; }

		/// <summary>
		/// Показывать модель с двумя гостями
		/// </summary>
		bool TwoGuestsModel { get; }

		/// <summary>
		/// Список доступных гостей
		/// </summary>
		ObservableCollectionEx<IGuestItem> AvaliableGuests { get; }

		/// <summary>
		/// Заказ
		/// </summary>
		IBaseOrderEntity Order { get; }

		/// <summary>
		/// Видимы кнопки управления заказом
		/// </summary>
		bool IsOrderControlButtonsVisible { get; }

		
		/// <summary>
		/// Обновить модель
		/// </summary>
		/// <param name="order">Заказ</param>
		void Update(IBaseOrderEntity order = null);

		/// <summary>
		/// Добавить гостя
		/// </summary>
		void AddGuest();

		/// <summary>
		/// Удалить гостя
		/// </summary>
		/// <param name="guest">Гость</param>
		void RemoveGuest(IGuestItem guest);

		/// <summary>
		/// Установить доступ к изменением количества гостей
		/// </summary>
		/// <param name="canChangeGuestCount">Доступ</param>
		void SetAccessToChangeGuestsCount(bool canChangeGuestCount);
	}
}
